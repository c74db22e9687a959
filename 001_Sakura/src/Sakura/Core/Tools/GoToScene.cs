/*
 * Loads sceneToLoad in Single mode, replacing all open scenes, five frames after Awake through a
 * Timing coroutine.
 */
using MovementEffects;
using Sakura.Core.SceneManagement;
using System.Collections.Generic;
using UnityEngine;

namespace Sakura.Core.Tools
{
	public class GoToScene : MonoBehaviour
	{
		[SceneName] public string sceneToLoad;

		void Awake()	{ Timing.RunCoroutine(ESuperLateStart()); }

		private IEnumerator<float> ESuperLateStart()
		{
			// Five one-frame waits put the load several frames after this object wakes.
			yield return Timing.WaitForOneFrame;
			yield return Timing.WaitForOneFrame;
			yield return Timing.WaitForOneFrame;
			yield return Timing.WaitForOneFrame;
			yield return Timing.WaitForOneFrame;

			SakuraSceneManager.LoadScene (sceneToLoad, UnityEngine.SceneManagement.LoadSceneMode.Single);
		}
	}
}
