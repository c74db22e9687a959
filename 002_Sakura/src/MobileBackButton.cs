/*
 * Keeps a stack of back-navigation callbacks. Callers push one with AddBackButtonFunctionality. A
 * coroutine started in Start checks every frame whether Escape is held while the camera is still
 * and interactables are unlocked; if so, it pops and runs the newest callback and plays a click
 * sound.
 */
using MovementEffects;
using Sakura.Core;
using Sakura.Core.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CydaLin;

public class MobileBackButton : Singleton<MobileBackButton>
{
    /// <summary>
    /// Cooldown in seconds after each Escape-triggered action. GetKey stays true every frame while
    /// the key is held, so a held key at 60 fps runs about one action per six frames instead of one
    /// per frame.
    /// </summary>
    private const float MIN_WAIT_TIMER = 0.1f;
    protected float _minWaitTimer;

    protected Stack<Action> backButtonCurrentAction = new Stack<Action>();

    public int _DebugActionCount
    {
        get { return backButtonCurrentAction.Count; }
    }

    public void AddBackButtonFunctionality(Action toAdd)
    {
        backButtonCurrentAction.Push(toAdd);
    }

    /// <summary>
    /// Discards the newest action without running it. The on-screen back actions call it; when
    /// Escape ran the action, it has already been popped.
    /// </summary>
    public void RemoveLastBackButtonFunctionality()
    {
        if (!Input.GetKey(KeyCode.Escape)
            && backButtonCurrentAction.Count >= 1)
        {
            backButtonCurrentAction.Pop();
        }
    }

    protected override void Start()
    {
        base.Start();
        Timing.RunCoroutine(IESlowUpdate());
    }

    protected IEnumerator<float> IESlowUpdate()
    {
        while (true)
        {
            _minWaitTimer -= Time.deltaTime;

            if (Input.GetKey(KeyCode.Escape)
                && !Singleton<MainCamera>.Instance.IsCameraMoving
                && !Singleton<UIHelper>.Instance.areInteractablesLocked.LocalValue
                && backButtonCurrentAction.Count >= 1
                && _minWaitTimer <= 0f)
            {
                // Popping before Invoke takes the action off the stack before it runs, so it is
                // already gone while its own code executes.
                backButtonCurrentAction.Pop().Invoke();
                Singleton<PEGPieceManager>.Instance.settings.clickUp.Play(Singleton<PEGPieceManager>.Instance.clickUpLightAudioSource);
                _minWaitTimer = MIN_WAIT_TIMER;
            }

            yield return Timing.WaitForOneFrame;
        }
    }
}
