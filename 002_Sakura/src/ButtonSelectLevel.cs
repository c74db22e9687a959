/*
 * Starts a level from the board selection menu. It swaps the board's selection canvas for the
 * in-level canvases, hides the level numbers, registers the back button and sends each displayed
 * menu piece away in a coroutine. It then loads either the normal level or the daily level for
 * this button's hole. The hole id is one-based, while the level index passed to GameManager is
 * zero-based. When the last level is cleared, the callback tells MenuBoardSelection to prepare to
 * exit the level.
 */
using MovementEffects;
using Sakura.Core;
using Sakura.Core.UI;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A class to be used by level selection buttons to change which level is currently loaded in the game along with its logically position.
/// </summary>
public class ButtonSelectLevel : Sakura.Core.CustomMonoBehaviour
{
    #region Pre-Defined
    [SerializeField]
    private int _holeID;
    #endregion

    #region Public Methods
    public void SelectLevel()
    {
        Singleton<GameManager>.Instance.loadedLevelBoard.levelSelectionButtonsCanvas.enabled = false;
        Singleton<GameManager>.Instance.loadedLevelBoard.levelNumbersHandler.HideLevelNumbers();
        Singleton<GameManager>.Instance.loadedLevelBoard.levelButtonsCanvas.enabled = true;
        Singleton<GameManager>.Instance.loadedLevelBoard.undoRedoCanvas.enabled = true;
        Singleton<MobileBackButton>.Instance.AddBackButtonFunctionality(Singleton<MenuBoardSelection>.Instance.GoBack);
        BoardInformation currentInfo = Singleton<MenuBoardSelection>.Instance.GetCurrentlyLoadedBoardInformation();
        foreach (KeyValuePair<int, DisplayPEGPiece> currentPair in currentInfo.spawnedPEGPieces)
        {
            Timing.RunCoroutine(EMovePegPieceOut(currentPair.Value));
        }
        Singleton<MenuBoardSelection>.Instance.PrepareToPlayALevel();
        if(!Singleton<GameManager>.Instance.isDailyLevel)
        {
            // For example, hole id 3 loads index 2 of the loaded sequence; the early return keeps
            // the daily path from also running.
            Singleton<GameManager>.Instance.LoadLevel(Singleton<GameManager>.Instance.loadedLevelSequence, _holeID - 1, ActionWhenLastLevelCleared, 
                Singleton<GameManager>.Instance.loadedLevelBoard);
            return;
        }
        Singleton<GameManager>.Instance.LoadDailyLevel(Singleton<DailyLevelManager>.Instance.GetDailyLevel(
            Singleton<GameManager>.Instance.loadedLevelBoard.boardType, _holeID -1), _holeID - 1, ActionWhenLastLevelCleared, Singleton<GameManager>.Instance.loadedLevelBoard);
    }

    private IEnumerator<float> EMovePegPieceOut(DisplayPEGPiece toMoveOut)
    {
        // Each piece plays its go-out animation, waits, and rises 10 units over
        // LevelOutroMoveTime. It is then cleaned, shifted 50 units on every axis and deactivated
        // after another go-out wait plus half a second.
        toMoveOut.PieceGoOutAnimation();
        yield return Timing.WaitForSeconds(Singleton<PEGPieceManager>.Instance.settings.goOutWaitTime);
        float elapsedTime = 0f;
        Vector3 startingPos = toMoveOut.gameObject.transform.position;
        Vector3 targetPos = startingPos + new Vector3(0, 10, 0);
        float movementTime = Singleton<PEGPieceManager>.Instance.settings.LevelOutroMoveTime;
        while (elapsedTime < movementTime)
        {
            toMoveOut.gameObject.transform.position = Vector3.Lerp(startingPos, targetPos, (elapsedTime / movementTime));
            elapsedTime += Time.deltaTime;
            yield return Timing.WaitForOneFrame;
        }
        toMoveOut.PieceWasDeselected();
        toMoveOut.CleanPiece();
        toMoveOut.transform.position += Vector3.one * 50f;
        yield return Timing.WaitForSeconds(Singleton<PEGPieceManager>.Instance.settings.goOutWaitTime + 0.5f);
        toMoveOut.gameObject.SetActive(false);
    }
    #endregion

    private void ActionWhenLastLevelCleared()
    {
        Singleton<MenuBoardSelection>.Instance.PrepareToExitLevel();
    }
}
