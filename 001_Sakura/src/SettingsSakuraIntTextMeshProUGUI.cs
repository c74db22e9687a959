/*
 * Shows a SakuraInt as text on the attached TextMeshProUGUI. It refreshes in Start and on every
 * ValueHasChanged event from the variable's Instance until the object is destroyed. Optional limit
 * texts replace the number when the value reaches a configured minimum or maximum.
 */
using UnityEngine;
using TMPro;
using Sakura.Core;

[RequireComponent (typeof (TextMeshProUGUI))]
public class SettingsSakuraIntTextMeshProUGUI : CustomMonoBehaviour 
{
    #region Inspector Variables

    [Header ("Value Settings")]
    [SerializeField]
    private SakuraInt _variableToUse;

    [Header ("Min Value Settings")]
    [SerializeField]
    private bool _changeTextWhenMinPossibleNumberReached;

    [SerializeField]
    private string _textToUseWhenMinPossibleNumberReached;

    [SerializeField]
    private int _minPossibleNumber;

    [Header ("Max Value Settings")]
    [SerializeField]
    private bool _changeTextWhenMaxPossibleNumberReached;

    [SerializeField]
    private string _textToUseWhenMaxPossibleNumberReached;

    [SerializeField]
    private int _maxPossibleNumber;

    #endregion

    #region Other Variables

    private TextMeshProUGUI _thisTextMeshProUGUI;

    #endregion

    #region Public Methods

    /// <summary>
    /// Ignores the event arguments and rereads LocalValue through UpdateText.
    /// </summary>
    private void ValueChanged (object sender, ValueChangedEventArgs<int> args)
    {
        UpdateText ();
    }

    public void UpdateText ()
    {
        // A value at or past _minPossibleNumber or _maxPossibleNumber shows that limit's text.
        int _currentValue = _variableToUse.LocalValue;
        string _stringToUse = _currentValue.ToString ();

        if (_changeTextWhenMinPossibleNumberReached && _minPossibleNumber >= _currentValue)
        {
            _stringToUse = _textToUseWhenMinPossibleNumberReached;
        }

        // Checked after the minimum, so when both limits match (for example min 0, max 0 and value
        // 0) the max text wins.
        if (_changeTextWhenMaxPossibleNumberReached && _maxPossibleNumber <= _currentValue)
        {
            _stringToUse = _textToUseWhenMaxPossibleNumberReached;
        }

        _thisTextMeshProUGUI.text = _stringToUse;
    }

    #endregion

    #region Start & Destroy

    private void Awake ()
    {
        // Cached in Awake so that the first UpdateText in Start can use it.
        _thisTextMeshProUGUI = gameObject.GetComponent <TextMeshProUGUI> ();
    }

    private void Start ()
    {
        UpdateText ();

        // The handler is subscribed after the first UpdateText, so the initial text does not
        // depend on an event firing. OnDestroy unsubscribes it.
        _variableToUse.Instance.ValueHasChanged += ValueChanged;
    }

    private void OnDestroy ()
    {
        // Unsubscribing stops the Instance's event from holding and calling this destroyed
        // component.
        _variableToUse.Instance.ValueHasChanged -= ValueChanged;
    }

    #endregion
}
