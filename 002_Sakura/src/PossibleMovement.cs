/*
 * One jump from a hole: the hole landed on, the hole jumped over, and forward and inverse Bezier
 * paths.
 */
using Sakura.Core;
using System;
using UnityEngine;
using CydaLin.Paths;

[Serializable]
public class PossibleMovement : CustomBaseClass
{
    #region Declarations

    public BoardHole newPosition;
    public BoardHole middleHole;

    public BezierPath pathToNewPosition;
    public BezierPath inversePathToNewPosition;

    #endregion
}
