/*
 * Fades the screen to black, then quits the application, run as a coroutine so the fade can play
 * first.
 */
using MovementEffects;
using Sakura.Core.SceneManagement.Transitions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CloseApplicationButton : MonoBehaviour
{
    [SerializeField]
    private float _fadeScreenToBlackTime = 1f;

    public void CloseApplication()
    {
        Timing.RunCoroutine(EFadeOut());
    }
    private IEnumerator<float> EFadeOut()
    {
        SceneSwitcher.FadeToScene(string.Empty, _fadeScreenToBlackTime, Color.black, 0f, LoadSceneMode.Single);
        // Waits as long as the fade so the quit comes after the screen is black.
        yield return Timing.WaitForSeconds(_fadeScreenToBlackTime);
        Application.Quit();
    }
}
