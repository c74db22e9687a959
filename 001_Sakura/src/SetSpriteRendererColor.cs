/*
 * A PlayMaker action that sets a sprite renderer's color on the owner or on a chosen game object,
 * taking RGB from spriteColor and alpha from spriteAlpha. It runs once on entering the state, or
 * each frame while everyFrame is set, in either Update or LateUpdate depending on lateUpdate.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("Sakura.Color")]
[Tooltip("Sets the sprite color of the Sprite Renderer")]
public class SetSpriteRendererColor : FsmStateAction {
   [RequiredField]
	[CheckForComponent(typeof(SpriteRenderer))]
   [Tooltip("Game Object to set the color on.")]
   public FsmOwnerDefault gameObject;
   [UIHint(UIHint.FsmColor)]
   [Tooltip("The color to set the sprite renderer to.")]
   public FsmColor spriteColor;
   [UIHint(UIHint.FsmFloat)]
   [Tooltip("The color to set the sprite renderer's aplha to.")]
   public FsmFloat spriteAlpha;
   [Tooltip("Repeat every frame.")]
   public bool everyFrame;
   [Tooltip("Perform in LateUpdate. This is useful if you want to override the position of objects that are animated or otherwise positioned in Update.")]
   public bool lateUpdate;

	/// <summary>
	/// Fetched again on every SetSpriteColor call rather than kept across frames.
	/// </summary>
	private SpriteRenderer _spriteRenderer;

   public override void Reset() {
      gameObject  = null;
      spriteColor = Color.white;
      spriteAlpha = 1F;
   }

   public override void OnEnter() {
      SetSpriteColor();

      if (!everyFrame) {
         Finish();
      }
   }

   public override void OnUpdate() {
      if (!lateUpdate) {
         SetSpriteColor();
      }
   }

   /// <summary>
   /// With lateUpdate set, this is the only per-frame place that applies the color.
   /// </summary>
   public override void OnLateUpdate() {
      if (lateUpdate) {
         SetSpriteColor();
      }

      if (!everyFrame) {
         Finish();
      }
   }

   /// <summary>
   /// Set the color and alpha of the sprite
   /// </summary>
   void SetSpriteColor() {
      // A missing target or renderer ends the action instead of retrying on the next frame.
      GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);

      if (go == null) {
         Finish();
         return;
      }

      _spriteRenderer = go.GetComponent<SpriteRenderer>();

      if (_spriteRenderer == null) {
         LogWarning("Missing sprite renderer component on GameObject: [" + go.name + "]");
         Finish();
         return;
      }

      Color color = spriteColor.Value;
      // The alpha of spriteColor is ignored, and spriteAlpha supplies it instead.
      _spriteRenderer.color = new Color(color.r, color.g, color.b, spriteAlpha.Value);
   }
}
