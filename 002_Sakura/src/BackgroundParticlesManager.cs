/*
 * Shows at most one of three background objects based on a shared integer setting. It applies the
 * stored value on Start, then follows each change through the setting's ValueHasChanged event
 * until the object is destroyed.
 */
using Sakura.Core.Tools;
using UnityEngine;

public class BackgroundParticlesManager : Sakura.Core.CustomMonoBehaviour
{
    [SerializeField]
    private Sakura.Core.SakuraInt _selectedActiveBackground;

    [SerializeField]
    private GameObject squares;

    [SerializeField]
    private GameObject circles;

    [SerializeField]
    private GameObject triangles;

    private void OnSelectedBackgroundChanged(object sender, Sakura.Core.ValueChangedEventArgs<int> args)
    {
        ChangeActiveBackground(args.newValue);
    }

    /// <summary>
    /// Index 0 shows squares, 1 shows circles, 2 shows triangles and 3 hides all three; any other
    /// value leaves the current active states as they are.
    /// </summary>
    private void ChangeActiveBackground(int backgroundToSetAsActive)
    {
        switch (backgroundToSetAsActive)
        {
            case 0:
                squares.SetActive(true);
                circles.SetActive(false);
                triangles.SetActive(false);
            break;
            case 1:
                squares.SetActive(false);
                circles.SetActive(true);
                triangles.SetActive(false);
            break;
            case 2:        
                squares.SetActive(false);
                circles.SetActive(false);
                triangles.SetActive(true);
            break;
            case 3:
                squares.SetActive(false);
                circles.SetActive(false);
                triangles.SetActive(false);
            break;
            default:
            break;
        }
    }

    private void Start() 
    {       
        _selectedActiveBackground.Instance.ValueHasChanged += OnSelectedBackgroundChanged;
        ChangeActiveBackground(_selectedActiveBackground.LocalValue);
    }

    private void OnDestroy()
    {
        // Unsubscribing here stops the shared setting from calling back into a destroyed
        // component.
        _selectedActiveBackground.Instance.ValueHasChanged -= OnSelectedBackgroundChanged;
    }
}
