/*
 * Links a UI Slider to a SakuraInt. Awake caches the Slider, Start moves it to the stored value,
 * and SetNewValue writes slider changes back.
 */
using UnityEngine;
using UnityEngine.UI;
using Sakura.Core;

[RequireComponent (typeof (Slider))]
public class SettingsSakuraIntSlider : CustomMonoBehaviour 
{
    #region Inspector Variables

    [SerializeField]
    private SakuraInt _variableToSet;

    #endregion

    #region Other Variables

    private Slider _thisSlider;

    #endregion

    #region Public Methods

    public void SetNewValue (float newValue)
    {
        // The cast drops the fraction toward zero, so 3.7 stores 3 and -2.5 stores -2.
        _variableToSet.LocalValue = (int) newValue;
    }

    #endregion

    #region Start & Destroy

    private void Awake ()
    {
        _thisSlider = gameObject.GetComponent <Slider> ();
    }

    private void Start ()
    {
        _thisSlider.value = _variableToSet.LocalValue;
    }

    #endregion
}
