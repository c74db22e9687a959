/*
 * Serializable list of animation lines; Board keeps a list of these in levelClearedAnimations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sakura.Core;

[Serializable]
public class LevelClearedAnimationInformation : CollapsableListItem
{
    public List<LevelClearedAnimationLine> animationLines = new List<LevelClearedAnimationLine>();
}
