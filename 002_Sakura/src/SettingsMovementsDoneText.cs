/*
 * Shows the stored count of PEG pieces moved in the settings menu, capped at "99 999+" for values
 * above 99999. It refreshes in Start and whenever the settings menu is entered.
 */
using Sakura.Core;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class SettingsMovementsDoneText : CustomMonoBehaviour
{
    #region Fields/Properties

    [SerializeField] private SakuraInt _PEGPiecesMoved;

    // Components
    private TextMeshProUGUI _thisText;
    #endregion

    #region Methods

    #region Public

    public void UpdateText()
    {
        int value = _PEGPiecesMoved.LocalValue;
        // Values up to 99999 go through AddCharEveryNthChar with a space every third character;
        // anything larger shows the fixed cap text.
        _thisText.text = value > 99999 ? "99 999+" : value.ToString().AddCharEveryNthChar(' ', 3, true);
    }
    #endregion

    #region Unity
    private void Awake()
    {
        _thisText = gameObject.GetComponent<TextMeshProUGUI>();
    }

    private void Start()
    {
        UpdateText();
    }
    #endregion

    #endregion
}
