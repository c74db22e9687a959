/*
 * Colors one level number label blue when its character in a shared progress string is 'O', and
 * red otherwise. It subscribes to the string's change event in Start and recolors on every change.
 * It also recolors on each re-enable after Start, and it unsubscribes in OnDestroy. ChangeColor
 * lets a fade driver set colors and can skip labels that are mid-fade.
 */
using Sakura.Core;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class LevelNumberTextColor : CustomMonoBehaviour
{
    [SerializeField]
    SakuraString _levelProgress;
    [SerializeField]
    [Tooltip("Starts in 1, Level 1 = Index 1.")]
    int _levelIndex;

    [SerializeField]
    Color _blue;
    [SerializeField]
    Color _red;

    bool _startHasPassed;

    TextMeshProUGUI _thisText;

    public Color CurrentColor => _thisText.color;

    public void ChangeColor(Color newColor, bool ignoreIfSemiTransparent = false)
    {
        if (ignoreIfSemiTransparent)
        {
            // A color is skipped only when alpha is neither about 0 nor about 1; for example,
            // alpha 0.5 returns early, while alpha 0 or 1 takes the new color.
            if (System.Math.Abs(_thisText.color.a) > 0.01f)
                if (System.Math.Abs(_thisText.color.a - 1f) > 0.01f)
                {
                    return;
                }
        }

        _thisText.color = newColor;
    }

    private void OnValueChange(object sender, ValueChangedEventArgs<string> args)
    {
        ChangeTextColor();
    }

    private void ChangeTextColor()
    {
        // _levelIndex is 1-based, so level 1 reads character 0 of the string; an index of 0 or one
        // past the string length is out of range.
        _thisText.color = _levelProgress.LocalValue[_levelIndex - 1].Equals('O') ? _blue : _red;
    }

    private void OnEnable()
    {
        // On the first enable OnEnable runs before Start, and Start then does the coloring itself,
        // so this check colors only on later re-enables.
        if (_startHasPassed)
        {
            ChangeTextColor();
        }
    }


    private void Awake()
    {
        _thisText = gameObject.GetComponent<TextMeshProUGUI>();
    }

    private void Start()
    {
        // The handler is removed in OnDestroy, since the string outlives this component.
        _levelProgress.Instance.ValueHasChanged += OnValueChange;
        ChangeTextColor();

        _startHasPassed = true;
    }

    private void OnDestroy()
    {
        _levelProgress.Instance.ValueHasChanged -= OnValueChange;
    }
}
