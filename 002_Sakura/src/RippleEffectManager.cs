/*
 * Singleton exposing the ripple settings and the audio sources for level-cleared sounds.
 */
using Sakura.Core;
using System.Collections.Generic;
using UnityEngine;

public class RippleEffectManager : Singleton<RippleEffectManager>
{
    public RippleSettingsSO settings;
    public List<AudioSource> levelClearedSEAudioSources;
}
