/*
 * Plays the background music chosen by a shared integer setting. It uses that integer as an index
 * into a serialized list of clip assets. Start plays the track the setting currently holds and
 * subscribes to its change event, so any later change switches tracks at once. OnDestroy removes
 * the handler again. The AudioSource is cached in Awake because Start needs it.
 */
using System.Collections.Generic;
using UnityEngine;
using Sakura.Core;
using Sakura.Core.UI;
using Sakura.Core.Tools;

[RequireComponent(typeof(AudioSource))]
public class BGM : SubstitutablePrivateSingleton<BGM>
{
    /// <summary>
    /// Shared setting whose value is the list index of the track to play; both its local value and
    /// its change events are read.
    /// </summary>
    [SerializeField] private SakuraInt _selectedBGMTrack;
    // Components
    private AudioSource _thisAudioSource;

    /// <summary>
    /// Hidden from the Inspector but still serialized, so its contents are kept with the object;
    /// ordering matters because the index is positional.
    /// </summary>
    [HideInInspector, SerializeField] private List<AudioClipSO> _bgmList = new List<AudioClipSO>();

    #region Methods

    #region Private
    #region EventHandlers
    /// <summary>
    /// Forwards the new index carried by the change event, ignoring the sender.
    /// </summary>
    private void OnBGMIndexChanged(object sender, ValueChangedEventArgs<int> args)
    {
        ChangeBGMTrack(args.newValue);
    }
    #endregion
    #endregion

    #region Public

    /// <summary>
    /// No bounds check: an index outside the list makes the List indexer throw
    /// ArgumentOutOfRangeException and nothing plays. With three clips, valid indices are 0 to 2.
    /// </summary>
    public void ChangeBGMTrack(int newTrackIndex)
    {
        _bgmList[newTrackIndex].Play(_thisAudioSource);
    }

    #endregion
    #endregion

    #region Unity
    private void Awake()
    {
        _thisAudioSource = gameObject.GetComponent<AudioSource>();
    }

    protected override void Start()
    {
        base.Start();
        // Subscribing before the first Play means a change raised from here on is not missed; the
        // handler is removed in OnDestroy.
        _selectedBGMTrack.Instance.ValueHasChanged += OnBGMIndexChanged;
        _bgmList[_selectedBGMTrack.LocalValue].Play(_thisAudioSource);
    }

    private void OnDestroy()
    {
        _selectedBGMTrack.Instance.ValueHasChanged -= OnBGMIndexChanged;
    }
    #endregion

}
