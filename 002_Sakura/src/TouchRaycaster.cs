using UnityEngine;
using Sakura.Core.Performance;
using Sakura.Core;

/// <summary>
/// This script is used to detect the location of touch inputs. When the user taps the title screen, it will spawn a ripple at that location.
/// </summary>
public class TouchRaycaster : Singleton<TouchRaycaster>
{
    public ObjectSpawner yellowRipple, redRipple, blueRipple;

    private bool usingTouch;

    RaycastHit hit;

    private void Awake()
    {
        usingTouch = true;
    }

    private void Update()
    {
        // The mouse branch also runs whenever no finger is down, so clicks still spawn ripples.
        if (usingTouch && Input.touches.Length > 0)
        {
            foreach (var touch in Input.touches)
            {
                // Only touches that just began spawn a ripple, one per finger.
                if (touch.phase == TouchPhase.Began)
                {
                    Vector3 pos = touch.position;
                    // ScreenToWorldPoint takes z as the distance from the camera, so the ripple is
                    // placed 2 units in front of it.
                    pos.z = 2f;
                    Vector3 worldPos = Camera.main.ScreenToWorldPoint(pos);

                    yellowRipple.Spawn(worldPos, Quaternion.identity);
                }
            }
        }
        else
        {
            if (Input.GetButtonDown("Fire1"))
            {
                Vector3 pos = Input.mousePosition;
                pos.z = 2f;
                Vector3 worldPos = Camera.main.ScreenToWorldPoint(pos);

                yellowRipple.Spawn(worldPos, Quaternion.identity);
            }
        }
    }
}
