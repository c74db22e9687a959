using System.Collections.Generic;
using UnityEngine;
using Sakura.Core;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class LevelCollectionSO : CustomScriptableObject
{
    [HideInInspector]
    public List<LevelSO> levels;
}
