using HutongGames.PlayMaker;
using Sakura.Core;
using Sakura.Core.Tools;
using UnityEngine;
using CydaLin.Paths;

/// <summary>
/// Basic PEGPiece that is only used for the display in the UI.
/// </summary>
public class DisplayPEGPiece : PEGPiece
{
    #region Class Functions

    /// <summary>
    /// This is left empty so the base class's disable handling does not run for display pieces.
    /// </summary>
    protected override void OnDisable()
    {
    }

    protected override void OnEnable()
    {
        // Each time it is enabled, the display piece starts in the idle and pushed animation
        // state, with the go-up and go-out animations off.
        CallIdleAnimation(true);
        CallPushedAnimation(true);
        SetGoUpAnimation(false);
        SetGoOutAnimation(false);
    }

    #endregion
}
