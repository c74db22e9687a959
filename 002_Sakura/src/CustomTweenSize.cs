/*
 * Lets the float tween drive a uniform scale. Reading returns only the x scale, and writing sets
 * all three axes.
 */
using UnityEngine;
using CydaLin.Tween;

/// <summary>
/// Tweens a uniform scale.
/// </summary>
public class CustomTweenSize : TweenFloat
{
    public override float current
    {
        get
        {
            return transform.localScale.x;
        }
        set
        {
            transform.localScale = new Vector3(value, value, value);
        }
    }
}
