using UnityEngine;
using CydaLin.Paths;

/// <summary>
/// Pushes an object along its path toward the mouse while the button is held; otherwise only gravity applies.
/// </summary>
[RequireComponent(typeof(MoveAlongPathPhysics))]
public class DragAlongPath : MonoBehaviour
{

    private MoveAlongPathPhysics _move;

    public float forceScale = 0.1f;
    public Vector3 gravity = new Vector3(0, -10f, 0);

    private void Awake()
    {
        _move = GetComponent<MoveAlongPathPhysics>();
    }

    private void Update()
    {
        if (Input.GetMouseButton(0))
        {
            Vector3 objectPos = Camera.main.WorldToScreenPoint(transform.position); // position of the object
            // The force is the pixel offset from the object to the cursor, scaled, plus gravity.
            // For example, 200 px to the right with 0.1 adds 20 on x.
            _move.force = (Input.mousePosition - objectPos) * forceScale + gravity;

            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition); // position of the mouse
            // z is zeroed only for the debug line.
            mousePos.z = 0;
            Debug.DrawLine(transform.position, mousePos, Color.white); // draw force
        }
        else
        {
            _move.force = gravity;
        }
    }
}
