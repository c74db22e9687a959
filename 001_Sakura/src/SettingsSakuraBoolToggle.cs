/*
 * Links a UI Toggle to a SakuraBool. Awake caches the Toggle, and Start copies the stored value
 * into it once. SetNewValue takes a bool, matching the Toggle's change signature, and writes it
 * back.
 */
using UnityEngine;
using UnityEngine.UI;
using Sakura.Core;

[RequireComponent (typeof (Toggle))]
public class SettingsSakuraBoolToggle : CustomMonoBehaviour 
{
    #region Inspector Variables

    [SerializeField]
    private SakuraBool _variableToSet;

    #endregion

    #region Other Variables

    private Toggle _thisToggle;

    #endregion

    #region Public Methods

    public void SetNewValue (bool newValue)
    {
        _variableToSet.LocalValue = newValue;
    }

    #endregion

    #region Start & Destroy

    private void Awake ()
    {
        _thisToggle = gameObject.GetComponent <Toggle> ();
    }

    private void Start ()
    {
        _thisToggle.isOn = _variableToSet.LocalValue;
    }

    #endregion
}
