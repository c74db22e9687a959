/*
 * Scene singleton that gathers the piece settings asset, four audio sources for piece sounds, and
 * the idle-animation toggle in one place.
 */
using Sakura.Core;
using UnityEngine;

public class PEGPieceManager : Singleton<PEGPieceManager>
{
    public PEGPieceManagerSO settings;

    [Header("Audio Management")]
    [Space(5f)]
    public AudioSource clickDownAudioSource;
    public AudioSource clickUpAudioSource;
    public AudioSource clickUpLightAudioSource;
    public AudioSource slideAudioSource;

    [Header("Settings")]
    [Space(5f)]
    public SakuraBool enableIdleAnimations;
}
