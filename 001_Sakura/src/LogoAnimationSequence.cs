/*
 * Plays the logo intro. A full-screen black texture drawn in OnGUI fades away, and the patronage
 * text is typed out one character at a time with a writing sound. A stamp object is then shown,
 * and the screen fades back to black while the wind sound fades down, after which the loading
 * scene is switched in. Start begins loading the next scene and chains every step as a coroutine
 * that waits on the previous step's handle, so the steps run one after another. The shared _alpha
 * drives both the overlay opacity and the wind volume. ForceSceneSwitch can cut the chain short at
 * any point.
 */
using System;
using System.Collections.Generic;
using MovementEffects;
using Sakura.Core.SceneManagement;
using Sakura.Core.SceneManagement.Transitions;
using Sakura.Core.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Awake fetches this AudioSource with GetComponent, so the attribute guarantees it exists.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class LogoAnimationSequence : MonoBehaviour
{
    [Header("Pre-Defined")]
    public Texture2D blackTexture;
    public AudioClip writingME;
    [SceneName(false)]
    public string sceneToTransitionTo;

    [Header("Pre-Defined - Scene Items")]
    public TextMeshProUGUI patronageText;
    public GameObject stamp;
    public AudioSource windAudioSource;

    private CoroutineHandle _animationSequenceHandle;
    private AudioSource _thisAudioSource;
    private Rect _rect;
    /// <summary>
    /// Alpha change per second, the reciprocal of the fade time; 1.75 s gives about 0.571 per
    /// second.
    /// </summary>
    private float _screenFadeFactor;
    /// <summary>
    /// Captured once so the fade-out can scale the wind volume down from its starting level.
    /// </summary>
    private float _initialWindVolume;
    /// <summary>
    /// Started in Start and later handed to SceneSwitcher.FadeToScene.
    /// </summary>
    private AsyncOperation _sceneToLoad;
    /// <summary>
    /// Tag on the sequence steps that a skip kills, the fade-in among them; the fade-out carries
    /// no tag, so a kill leaves it running.
    /// </summary>
    private const string SEQUENCE = "SEQUENCE_ANIMATION";

    [Header("Pre-Defined - Wait Times")]
    public float screenFadeTime = 1.75f;
    public float timeToWaitBeforeWriting = 1.5f;
    public float timeToWaitBeforeStamp = 1.5f;
    public float timeToWaitBeforeFadeOut = 3f;
    public float timeToWaitBeforeSceneSwitch = 1f;
    public float characterRevealTime = 0.15f;
    public float onNewSceneLoadedFadeTime = 1f;

    /// <summary>
    /// Lower GUI depth draws on top, so -1000 keeps the black overlay above other OnGUI drawing.
    /// </summary>
    private int _drawDepth = -1000;
    /// <summary>
    /// Starts fully opaque so the very first frame is already covered in black.
    /// </summary>
    private float _alpha = 1f;

    /// <summary>
    /// Stops the running sequence, fades out and switches to the next scene.
    /// </summary>
    public void ForceSceneSwitch()
    {
        // Killing the tagged steps leaves the untagged fade-out running. The new fade-out and
        // scene switch below carry no tag, so this kill cannot reach them.
        Timing.KillCoroutines(SEQUENCE);
        // ENothing finishes at once, giving a handle that lets the fade-out start straight away;
        // the switch then follows the fade with no extra wait.
        CoroutineHandle handle = Timing.RunCoroutine(ENothing());
        handle = Timing.RunCoroutine(EFadeOut(handle));
        Timing.RunCoroutine(ESwitchScenes(handle));
    }

    private IEnumerator<float> ENothing()
    {
        yield break;
    }

    private void Awake()
    {
        // The rect covers the screen; both fades resize it every frame to follow resolution
        // changes.
        _rect = new Rect(0f, 0f, Screen.width, Screen.height);
        _screenFadeFactor = 1f / screenFadeTime;
        _thisAudioSource = GetComponent<AudioSource>();
        _thisAudioSource.clip = writingME;
        // Hides all text until RevealCharacters starts increasing the count.
        patronageText.maxVisibleCharacters = 0;
        _initialWindVolume = windAudioSource.volume;
    }

    private void Start()
    {
        // The scene load starts before the animation so it can progress while the logo plays.
        _sceneToLoad = SakuraSceneManager.LoadSceneAsync(sceneToTransitionTo, LoadSceneMode.Single, false);
        _animationSequenceHandle = Timing.RunCoroutine(EFadeIn(), SEQUENCE);
        _animationSequenceHandle = Timing.RunCoroutine(EWait(timeToWaitBeforeWriting, _animationSequenceHandle), SEQUENCE);
        _animationSequenceHandle = Timing.RunCoroutine(RevealCharacters(_animationSequenceHandle), SEQUENCE);
        _animationSequenceHandle = Timing.RunCoroutine(EWait(timeToWaitBeforeStamp, _animationSequenceHandle), SEQUENCE);
        _animationSequenceHandle = Timing.RunCoroutine(EStampAnimation(_animationSequenceHandle), SEQUENCE);
        _animationSequenceHandle = Timing.RunCoroutine(EWait(timeToWaitBeforeFadeOut, _animationSequenceHandle), SEQUENCE);
        _animationSequenceHandle = Timing.RunCoroutine(EFadeOut(_animationSequenceHandle));
        _animationSequenceHandle = Timing.RunCoroutine(EWait(timeToWaitBeforeSceneSwitch, _animationSequenceHandle), SEQUENCE);
        Timing.RunCoroutine(ESwitchScenes(_animationSequenceHandle), SEQUENCE);
    }

    private IEnumerator<float> EStampAnimation(CoroutineHandle toWait)
    {
        yield return Timing.WaitUntilDone(toWait);
        stamp.SetActive(true);
    }

    private IEnumerator<float> ESwitchScenes(CoroutineHandle toWait)
    {
        yield return Timing.WaitUntilDone(toWait);
        SceneSwitcher.FadeToScene(_sceneToLoad, onNewSceneLoadedFadeTime, Color.black, 0f, LoadSceneMode.Single);
    }

    private IEnumerator<float> RevealCharacters(CoroutineHandle toWait)
    {
        yield return Timing.WaitUntilDone(toWait);

        // Forces TextMeshPro to rebuild now, so characterCount matches the current text before it
        // is read.
        patronageText.ForceMeshUpdate();
        TMP_TextInfo textInfo = patronageText.textInfo;
        int totalVisibleCharacters = textInfo.characterCount;
        int visibleCount = 0;

        _thisAudioSource.Play();
        // Runs from 0 through the total inclusive. For example, 10 characters at 0.15 s take 11
        // steps, about 1.65 s, with the last step showing everything.
        while (visibleCount <= totalVisibleCharacters)
        {
            patronageText.maxVisibleCharacters = visibleCount;
            visibleCount++;
            yield return Timing.WaitForSeconds(characterRevealTime);
        }
    }

    private IEnumerator<float> EWait(float toWait, CoroutineHandle toWaitBefore)
    {
        yield return Timing.WaitUntilDone(toWaitBefore);
        yield return Timing.WaitForSeconds(toWait);
    }

    private IEnumerator<float> EFadeOut(CoroutineHandle toWait)
    {
        yield return Timing.WaitUntilDone(toWait);

        // Clamping lets _alpha land exactly on 1, which ends the loop. At 60 fps with a factor of
        // 0.571, each frame adds about 0.0095, so the fade takes roughly 105 frames.
        while (Math.Abs(_alpha - 1f) > 0.01f)
        {
            _rect.width = Screen.width;
            _rect.height = Screen.height;
            _alpha += 1f * _screenFadeFactor * Timing.DeltaTime;
            _alpha = Mathf.Clamp01(_alpha);
            // Volume falls as the screen darkens and reaches silence at full black.
            windAudioSource.volume = (1f - _alpha) * _initialWindVolume;
            yield return Timing.WaitForOneFrame;
        }
    }

    private IEnumerator<float> EFadeIn()
    {
        // Resets to opaque so the fade-in always begins from black.
        _alpha = 1f;
        while (Math.Abs(_alpha) > 0.01f)
        {
            _rect.width = Screen.width;
            _rect.height = Screen.height;
            _alpha += -1f * _screenFadeFactor * Timing.DeltaTime;
            _alpha = Mathf.Clamp01(_alpha);
            yield return Timing.WaitForOneFrame;
        }
    }

    private void OnGUI()
    {
        // Only the alpha of the current GUI color changes, which tints the black texture to the
        // fade level.
        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, _alpha);
        GUI.depth = _drawDepth;
        GUI.DrawTexture(_rect, blackTexture);
    }
}
