/*
 * Skip-button handler that hides its parent canvas and has the logo sequence fade out and switch
 * scenes.
 */
using UnityEngine;
using Sakura.Core;

public class ButtonSkipAnimation : CustomMonoBehaviour
{
    [Header("Pre-Defined")]
    [SerializeField] private LogoAnimationSequence _toStop;
    [SerializeField] private Canvas _parentCanvas;

    public void SkipLogoAnimation()
    {
        _parentCanvas.enabled = false;
        _toStop.ForceSceneSwitch();
    }
}
