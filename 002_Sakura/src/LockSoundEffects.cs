/*
 * Plays the locked, unlocked and shake clips on this object's AudioSource, each only while
 * shouldPlaySE is true. BoardUnlockProgress sets that flag for each lock run and clears it after
 * the fade.
 */
using Sakura.Core;
using Sakura.Core.Tools;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class LockSoundEffects : CustomMonoBehaviour
{
    /// <summary>
    /// Defaults to false, so these handlers stay silent unless a run enables sound.
    /// </summary>
    public bool shouldPlaySE = false;

    [SerializeField] AudioClipSO _lockedSE = null;
    [SerializeField] AudioClipSO _unlockedSE = null;
    [SerializeField] AudioClipSO _shakeSE = null;

    private AudioSource _thisAudioSource = null;

    private void Awake() => _thisAudioSource = gameObject.GetComponent<AudioSource>();

    private void Locked_SE()
    {
        if (!shouldPlaySE) return;
        _lockedSE.Play(_thisAudioSource);
    }

    private void Unlocked_SE()
    {
        if (!shouldPlaySE) return;
        _unlockedSE.Play(_thisAudioSource);
    }

    private void Shake_Start()
    {
        if (!shouldPlaySE) return;
        _shakeSE.Play(_thisAudioSource);
    }
}
