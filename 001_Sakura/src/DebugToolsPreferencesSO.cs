/*
 * Holds two flags saying whether the FPS counter and the in-game console start enabled.
 */
using Sakura.Core;
using System;
using UnityEngine;

[Serializable]
public class DebugToolsPreferencesSO : CustomScriptableObject
{
	[Header("Is Enabled From Start?")]
	public bool fpsCounter;
	public bool inGameConsole;
}
