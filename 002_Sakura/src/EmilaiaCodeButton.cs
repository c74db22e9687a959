/*
 * One clickable letter for the code puzzle. Each press appends this button's letter to the running
 * code. It then toggles the raised state of the PEG piece linked to it.
 */
using HutongGames.PlayMaker;
using Sakura.Core;
using Sakura.Core.Tools;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class EmilaiaCodeButton : CustomMonoBehaviour
{
    #region Fields/Properties
    /// <summary>
    /// The letter this button adds to the code.
    /// </summary>
    [SerializeField] private char _combinationValue;
    [SerializeField] private Animator _pegPiece;
    #endregion

    #region Methods

    #region Public
    public void AddToCode()
    {
        EmilaiaCode.Instance.AddLetterToCurrentCode(_combinationValue);
        // Runs after the letter is added; pressing the same button twice enters its letter twice
        // but lowers the piece on the second press.
        EmilaiaCode.Instance.AttemptToSelectPiece(_pegPiece);
    }
    #endregion

    #endregion
}
