/*
 * Runs the startup flow. It snaps the camera to the title screen or the tutorial area, depending
 * on the saved tutorial-cleared flag, waits for the fade, then either starts the title animation
 * or loads the tutorial level sequence. When the tutorial completes, the flag is set and saved and
 * the camera moves to the title area over a longer transition. The loaded board is hidden once the
 * camera arrives, and the title animation starts after the same delay.
 */
using MovementEffects;

using Sakura.Core;

using System.Collections.Generic;

using UnityEngine;

public class GameLoadManager : CustomMonoBehaviour
{
    [Header("Tutorial Cleared Flag")]
    [SerializeField] private SakuraBool _tutorialCleared;

    private bool ShouldLoadNormalTitleScreen { get { return _tutorialCleared.LocalValue; } }

    [Header("Title Screen Animated (Scene)")]
    [SerializeField] GameObject _titleScreen;
    [SerializeField] PlayMakerFSM _titleScreenAnimation;

    [Header("Title Screen Area")]
    [SerializeField] float _titleScreenOrtographicSize;
    [SerializeField] Transform _titleScreenTargetPosition;

    [Header("Tutorial Related")]
    [SerializeField] SakuraString _tutorialClearedLevels;
    [SerializeField] float _tutorialOrtographicSize;
    [SerializeField] Transform _tutorialTargetPosition;
    [SerializeField] LevelCollectionSO _tutorialLevelSequence;

    [Header("Generic")]
    [SerializeField] float _fadeWaitTime = 1.5f;
    [SerializeField] float _transitionTimeFromTutorialToHome = 3f;

    /// <summary>
    /// The title screen stays hidden until its loading sequence activates it.
    /// </summary>
    private void Awake()
    {
        _titleScreen.SetActive(false);
    }

    private void Start()
    {
        Timing.RunCoroutine(EStart());
    }

    IEnumerator<float> EStart()
    {
        var pos = new NewCameraPosition(ShouldLoadNormalTitleScreen ? _titleScreenTargetPosition.position : _tutorialTargetPosition.position,
            ShouldLoadNormalTitleScreen ? _titleScreenOrtographicSize : _tutorialOrtographicSize);

        // A duration of 0 places the camera at once, so the fade reveals the right area.
        Singleton<MainCamera>.Instance.MoveCamera(pos, 0);

        yield return Timing.WaitForSeconds(_fadeWaitTime);
        if (ShouldLoadNormalTitleScreen)
        {
            Timing.RunCoroutine(StartNormalLoadingSequence(0));
            yield break;
        }
        StartTutorial();
    }

    private void OnNormalTitleScreenInCamera()
    {
        if (Singleton<GameManager>.Instance.loadedLevelBoard != null) Singleton<GameManager>.Instance.loadedLevelBoard.gameObject.SetActive(false);
    }

    private void LoadNormalTitleScreen(float transitionTime = 0)
    {
        var pos = new NewCameraPosition(_titleScreenTargetPosition.position, _titleScreenOrtographicSize);

        Singleton<MainCamera>.Instance.MoveCamera(pos, OnNormalTitleScreenInCamera, transitionTime);

        Timing.RunCoroutine(StartNormalLoadingSequence(transitionTime));
    }

    System.Collections.Generic.IEnumerator<float> StartNormalLoadingSequence(float transitionTime)
    {
        yield return Timing.WaitForSeconds(transitionTime);
        Timing.RunCoroutine(ENormalTitleScreenLoadingSequence());
    }

    void StartTutorial()
    {
        // Hands the GameManager the tutorial's own progress variable, then loads the sequence from
        // index 0, passing TutorialComplete as a callback.
        Singleton<GameManager>.Instance.loadedBoardProgress = _tutorialClearedLevels;
        Singleton<GameManager>.Instance.LoadLevel(_tutorialLevelSequence, 0, TutorialComplete, null, true);
    }

    private void TutorialComplete()
    {
        _tutorialCleared.LocalValue = true;
        // Saved straight away, so the next start reads the flag as set and goes to the normal
        // title screen.
        SakuraVariableManager.Instance.SaveAllValues();

        LoadNormalTitleScreen(_transitionTimeFromTutorialToHome);
    }

    private IEnumerator<float> ENormalTitleScreenLoadingSequence()
    {
        _titleScreen.SetActive(true);
        _titleScreenAnimation.SendEvent("Start");

        var animationIsRunning = _titleScreenAnimation.FsmVariables.GetFsmBool("O - Animation Is Running");
        // Polls the FSM's running flag every 0.3 seconds until it turns false.
        while (animationIsRunning.Value)
        {
            yield return Timing.WaitForSeconds(0.3f);
        }
    }
}
