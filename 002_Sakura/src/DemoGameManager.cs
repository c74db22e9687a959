/*
 * Plays a demo run through a level sequence in order. Start waits initialDemoWaitTime seconds and
 * then loads the first level. Each cleared level looks up the level after it, and when none is
 * left the current board is unloaded and demoClearedScene is shown. FindNextLevel reads the
 * loadedLevel and loadedLevelSequence state that GameManager holds.
 */
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

public class DemoGameManager : GameManager
{
    public GameObject demoClearedScene;
    public float initialDemoWaitTime = 3.0f;

    /// <summary>
    /// Returns levels[0] when nothing is loaded, and otherwise the entry after loadedLevel. It
    /// returns null when loadedLevel is last or not in the list; with 3 levels and loadedLevel at
    /// index 2, 2+1 = 3 ≥ 3 gives null.
    /// </summary>
    protected ILevel FindNextLevel()
    {
        if (loadedLevel == null)
        {
            return loadedLevelSequence.levels[0];
        }

        for (int index = 0; index < loadedLevelSequence.levels.Count; index++)
        {
            if (loadedLevel.Equals(loadedLevelSequence.levels[index]))
            {
                if (index + 1 >= loadedLevelSequence.levels.Count)
                {
                    return null;
                }

                return loadedLevelSequence.levels[index + 1];
            }
        }
        
        return null;
    }

    protected override void OnLevelCleared()
    {
        // Found before base.OnLevelCleared(), which already loads the next level and moves
        // loadedLevel on to it.
        ILevel nextLevel = FindNextLevel();
        base.OnLevelCleared();

        if (nextLevel == null)
        {
            Timing.RunCoroutine(DemoEndSequence());
            return;
        }
    }

    protected IEnumerator<float> DemoEndSequence()
    {
        yield return Timing.WaitUntilDone(Timing.RunCoroutine(EUnloadCurrentBoard()));
        demoClearedScene.SetActive(true);
    }

    protected override void Start()
    {
        base.Start();
        Application.targetFrameRate = 60;
        loadedLevel = FindNextLevel();
        Timing.RunCoroutine(StartDemo());
    }

    private IEnumerator<float> StartDemo()
    {
        yield return Timing.WaitForSeconds(initialDemoWaitTime);
        Timing.RunCoroutine(LoadLevelSequence(loadedLevel, Vector3.zero));
    }
}
