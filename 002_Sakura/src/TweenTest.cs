/*
 * Records and restores the world position. OnTween puts the object at (0, factor × 5, 0), so a
 * factor of 0.5 gives a height of 2.5.
 */
using UnityEngine;
using CydaLin.Tween.Tweener;

public class TweenTest : TweenAnimation
{
    Vector3 position;
    public override void OnRecord()
    {
        position = transform.position;
    }

    public override void OnRestore()
    {
        transform.position = position;
    }

    public override void OnTween(float factor)
    {
        transform.position = new Vector3(0, factor * 5, 0);
    }
}
