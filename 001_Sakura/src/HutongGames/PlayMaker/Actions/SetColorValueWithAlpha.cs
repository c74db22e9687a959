/*
 * A PlayMaker action that writes the color held in newColor into the chosen color variable, once
 * on entering the state or again on every frame while everyFrame is set.
 */
namespace HutongGames.PlayMaker.Actions
{
	using Sakura.Core;
	using UnityEngine;

	[ActionCategory("Sakura.Color")]
	[Tooltip("Sets the value of a Color Variable (and its alpha).")]
	public class SetColorValueWithAlpha : FsmStateAction
	{
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmColor targetColorVariable;
		[RequiredField]
		public FsmColor newColor;
		public bool everyFrame;

		public override void Reset()
		{
			targetColorVariable = null;
			newColor = null;
			everyFrame = false;
		}

		public override void OnEnter()
		{
			DoSetColorValue();

			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			DoSetColorValue();
		}

		void DoSetColorValue()
		{
			if (targetColorVariable != null) {
				// The alpha passed to GetColorWithNewAlpha is read from newColor itself.
				targetColorVariable.Value = newColor.Value.GetColorWithNewAlpha(newColor.Value.a);
			}
		}
	}
}
