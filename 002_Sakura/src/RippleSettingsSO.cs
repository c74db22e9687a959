/*
 * Ripple prefabs, sounds and timings. The two time getters divide a value taken from a range by
 * this asset's own speed factor.
 */
using Sakura.Core;
using Sakura.Core.Tools;
using System;
using UnityEngine;

public class RippleSettingsSO : CustomScriptableObject
{
    public SakuraInt animationSpeed;

    /// <summary>
    /// The factor is 0.25 + 0.25 × animationSpeed. A setting of 1 gives 0.5, so a 0.75 s value
    /// becomes 1.5 s; a setting of 3 gives 1.0 and keeps values as set.
    /// </summary>
    private float AnimationSpeedFactor
    {
        get { return 0.25f + (0.25f * animationSpeed.LocalValue); }
    }

    [Header("Level Cleared Ripple")]
    public GameObject levelClearedRedRipple;
    public GameObject levelClearedBlueRipple;
    public float rippleYOffset;
    [Space(5f)]
    public AudioClipSO redLevelClearedSE;
    public AudioClipSO blueLevelClearedSE;
    [Header("Single Ripple")]
    public GameObject redRipple;
    public GameObject blueRipple;
    public GameObject yellowRipple;
    [Header("Double Ripples")]
    public GameObject doubleRedRipple;
    public GameObject doubleBlueRipple;
    public GameObject doubleYellowRipple;

    [Space(5f)]
    [RangedFloat(0f, 3f)]
    [SerializeField]
    private RangedFloat _timeBetweenClearedRipple = new RangedFloat(.75f, 1f);

    /// <summary>
    /// The float conversion of the default 0.75–1 range picks the value that is divided.
    /// </summary>
    public float TimeBetweenClearedRipple
    {
        get { return (float)_timeBetweenClearedRipple / AnimationSpeedFactor; }
    }

    [RangedFloat(0f, 3f)]
    [SerializeField]
    private RangedFloat _timeBeforeOutroAnimation = new RangedFloat(.75f, 1f);

    public float TimeBeforeOutroAnimation
    {
        get { return (float)_timeBeforeOutroAnimation / AnimationSpeedFactor; }
    }
}
