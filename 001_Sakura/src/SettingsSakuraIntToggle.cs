/*
 * Makes a UI Toggle one choice for a SakuraInt. Start turns the toggle on only when the stored
 * value equals _toggleValue. SetNewValue stores _toggleValue only when the toggle turns on, so
 * turning it off leaves the value unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using Sakura.Core;

public class SettingsSakuraIntToggle : CustomMonoBehaviour 
{
    #region Inspector Variables

    [SerializeField]
    private SakuraInt _variableToSet;

    [SerializeField]
    private int _toggleValue;

    #endregion

    #region Other Variables

    private Toggle _thisToggle;

    #endregion

    #region Public Methods

    public void SetNewValue (bool toggleWasTurnedOn)
    {
        if (toggleWasTurnedOn)
        {
            _variableToSet.LocalValue = _toggleValue;
        }
    }

    #endregion

    #region Start & Destroy

    private void Awake ()
    {
        _thisToggle = gameObject.GetComponent <Toggle> ();
    }

    private void Start ()
    {
        _thisToggle.isOn = _toggleValue == _variableToSet.LocalValue;
    }

    #endregion
}
