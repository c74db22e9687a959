/*
 * Checks a letter sequence typed through buttons against a fixed answer and moves the camera to a
 * hidden area when the whole answer is entered. It also keeps at most one PEG piece raised by
 * toggling an animator bool: selecting the raised piece lowers it, and selecting another lowers
 * the old one first. Letters and selections arrive separately from each button.
 */
using UnityEngine;
using Sakura.Core;
using Sakura.Core.Tools;

public class EmilaiaCode : Singleton<EmilaiaCode>
{
    #region Fields/Properties
    [Header("Emilaia Code")]
    [SerializeField] private Transform _secretAreaTransform;
    [SerializeField] private float _secretAreaOrtographicSize;
    /// <summary>
    /// Currently raised piece, or null when none is raised.
    /// </summary>
    private Animator _selectedPiece;

    [Header("Emilaia Code")]
    [SerializeField] private string _correctAnswer = "AMIALIEAMIEMILAIAIAMALIEIAMEMILAIAIAMME";
    [SerializeField, ReadOnly] private string _currentCode = string.Empty;
    #endregion

    #region Methods
    #region Public
    public void AttemptToDeselectSelectedPiece()
    {
        if (_selectedPiece != null)
        {
            _selectedPiece.SetBool(PEGPieceManager.Instance.settings.goUpParameterName, false);
            _selectedPiece = null;
        }
    }

    /// <summary>
    /// Equals is called on the argument, so pegPieceToSelect must not be null.
    /// </summary>
    public void AttemptToSelectPiece(Animator pegPieceToSelect)
    {
        if (pegPieceToSelect.Equals(_selectedPiece))
            AttemptToDeselectSelectedPiece();
        else
        {
            AttemptToDeselectSelectedPiece();
            _selectedPiece = pegPieceToSelect;
            _selectedPiece.SetBool(PEGPieceManager.Instance.settings.goUpParameterName, true);
        }
    }

    /// <summary>
    /// Keeps the typed code as a prefix of the answer. With answer "ABC": A then B stays "AB"; then
    /// C completes it, triggers EmilaiaCodeEntered and clears the code. A wrong letter clears
    /// everything, including that letter, so "AB" then "X" leaves "". Because a full match clears
    /// the code at once, its length never exceeds the answer's, which keeps the Substring call in
    /// range.
    /// </summary>
    public void AddLetterToCurrentCode(char toAdd)
    {
        _currentCode = _currentCode.GetStringWithAppend(toAdd.ToString());

        // If the current code matches the start of the correct answer
        if (_currentCode.Equals(_correctAnswer.Substring(0, _currentCode.Length)))
        {
            // If the current code has the same amount of letters as the correct answer
            if (_currentCode.Length == _correctAnswer.Length)
                EmilaiaCodeEntered();
        }
        else
            _currentCode = string.Empty;
    }
    #endregion
    #region Private
    /// <summary>
    /// Clears the code first so later letters start a fresh attempt, then sends the camera to the
    /// secret area's position at its serialized orthographic size.
    /// </summary>
    private void EmilaiaCodeEntered()
    {
        _currentCode = string.Empty;
        MainCamera.Instance.MoveCamera(new NewCameraPosition(_secretAreaTransform.transform.position, _secretAreaOrtographicSize));
    }
    #endregion

    #endregion

}
