/*
 * Serializable list of hole and piece-type pairs, held as one line inside
 * LevelClearedAnimationInformation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sakura.Core;

[Serializable]
public class LevelClearedAnimationLine : CollapsableListItem
{
    public List<LevelClearedAnimationHole> animationLineHoles = new List<LevelClearedAnimationHole>();
}
