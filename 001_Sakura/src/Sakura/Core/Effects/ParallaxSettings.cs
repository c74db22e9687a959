/*
 * Moves one transform so that its place inside one rectangle mirrors where a second, watched
 * transform sits inside another rectangle. Each rectangle is given by a bottom-left and a
 * top-right transform. The watched position becomes a 0 to 1 progress per axis, optionally
 * inverted, and that progress is mapped onto the moved rectangle, again optionally inverted.
 * UpdatePosition, called by ParallaxManager each frame, eases toward that target, while the Debug_
 * methods snap or scrub for previews. Each positioning method returns early while any corner
 * transform is missing.
 */
namespace Sakura.Core.Effects {
   using System;
   using UnityEngine;

   [Serializable]
   public class ParallaxSettings : CustomBaseClass {
      /// <summary>
      /// Only Simple2D is acted on in UpdatePosition, so Undefined, the default, leaves the
      /// transform where it is.
      /// </summary>
      public enum EParallaxType {
         Undefined = 0,
         Simple2D  = 1,
      }

      /// <summary>
      /// Picks which axes follow the watched transform: with X alone the moved transform keeps its
      /// y, and with Y alone it keeps its x.
      /// </summary>
      public enum ESimple2DAxesToUse {
         XY = 0,
         X  = 1, 
         Y  = 2
      }

      [SerializeField]
      private EParallaxType      _parallaxType           = default(EParallaxType);

      [SerializeField]
      private ESimple2DAxesToUse _simple2DAxesToUse      = default(ESimple2DAxesToUse);

      [SerializeField]
      private Transform          _toMove                 = null;
      /// <summary>
      /// Inverting the move side puts progress 0 at the top-right corner instead of the
      /// bottom-left.
      /// </summary>
      [SerializeField]
      private bool               _simple2DInvertXToMove  = false;
      [SerializeField]
      private bool               _simple2DInvertYToMove  = false;

      /// <summary>
      /// Inverting the check side flips the progress, so the watched transform at the bottom-left
      /// reads as 1. Inverting both the check and move sides cancels out.
      /// </summary>
      [SerializeField]
      private bool               _simple2DInvertXToCheck = false;
      [SerializeField]
      private bool               _simple2DInvertYToCheck = false;

      [SerializeField]
      private Transform          _toMoveBottomLeft       = null;
      [SerializeField]
      private Transform          _toMoveTopRight         = null;

      [SerializeField]
      private Transform          _toCheck                = null;
      [SerializeField]
      private Transform          _toCheckBottomLeft      = null;
      [SerializeField]
      private Transform          _toCheckTopRight        = null;

      [SerializeField]
      [Range(0F, 1F)]
      private float              _debug_simple2DToMoveSlider  = 0F;
      [SerializeField]
      [Range(0F, 1f)]
      private float              _debug_simple2DToCheckSlider = 0F;
      /// <summary>
      /// Cleared on the first UpdatePosition call and never set back to true in this class.
      /// </summary>
      [SerializeField]
      private bool               _debug_collapse              = true;

      /// <summary>
      /// Multiplied by Time.deltaTime to give the share of the remaining gap closed each frame; see
      /// Simple2DUpdate.
      /// </summary>
      [SerializeField]
      private float              _lerpSpeed                   = 1.5F;
      [SerializeField]
      private string             _debug_itemName              = string.Empty;

      public void Debug_Simple2DDrawArea() {
         Vector3 toCheckBB = new Vector3() { 
            x = _toCheckTopRight.position.x - _toCheckBottomLeft.position.x,
            y = _toCheckTopRight.position.y - _toCheckBottomLeft.position.y,
            z = _toCheckTopRight.position.z - _toCheckBottomLeft.position.z
         };
         Vector3 toCheckHalfBB = new Vector3() {
            x = (_toCheckTopRight.position.x - _toCheckBottomLeft.position.x) / 2F,
            y = (_toCheckTopRight.position.y - _toCheckBottomLeft.position.y) / 2F,
            z = (_toCheckTopRight.position.z - _toCheckBottomLeft.position.z) / 2F
         };
      }

      /// <summary>
      /// Returns how far the watched transform, or debugTransform when given, is across the check
      /// rectangle in x, clamped to 0..1 by the two edge branches. The middle branch runs only when
      /// bottom-left x &lt; position &lt; top-right x, so its width is positive there and the
      /// division never sees zero. Example: corners at x 0 and 10 with the watched transform at 2.5
      /// give 0.25, or 0.75 when inverted.
      /// </summary>
      private float Simple2DCurrentToCheckXProgress(Transform debugTransform = null) {
         Transform toUseCheck = debugTransform != null ? debugTransform : ToCheck;
         if (toUseCheck.position.x <= _toCheckBottomLeft.position.x) {
            return _simple2DInvertXToCheck ? 1F : 0F;
         } else if (toUseCheck.position.x >= _toCheckTopRight.position.x) {
            return _simple2DInvertXToCheck ? 0F : 1F;
         } else {
            float maxX = _toCheckTopRight.position.x - _toCheckBottomLeft.position.x;
            float distanceFromStart  = 0;

            // calculate the difference to the base position ourselves, just to be
            // very explicit about what's happening.
            if (!_simple2DInvertXToCheck) {
               distanceFromStart = toUseCheck.position.x - _toCheckBottomLeft.position.x;
            } else {
               distanceFromStart = _toCheckTopRight.position.x - toUseCheck.position.x;
            }

            return distanceFromStart / maxX;
         }
      }

      /// <summary>
      /// Same as the x version, but along y with the y invert flag.
      /// </summary>
      private float Simple2DCurrentToCheckYProgress(Transform debugTransform = null) {
         Transform toUseCheck = debugTransform != null ? debugTransform : ToCheck;
         if (toUseCheck.position.y <= _toCheckBottomLeft.position.y) {
            return _simple2DInvertYToCheck ? 1F : 0F;
         } else if (toUseCheck.position.y >= _toCheckTopRight.position.y) {
            return _simple2DInvertYToCheck ? 0F : 1F;
         } else {
            float maxY = _toCheckTopRight.position.y - _toCheckBottomLeft.position.y;
            float distanceFromStart  = 0;

            // calculate the difference to the base position ourselves, just to be
            // very explicit about what's happening.
            if (!_simple2DInvertYToCheck) {
               distanceFromStart = toUseCheck.position.y - _toCheckBottomLeft.position.y;
            } else {
               distanceFromStart = _toCheckTopRight.position.y - toUseCheck.position.y;
            }

            return distanceFromStart / maxY;
         }
      }
      /// <summary>
      /// Maps x progress onto the move rectangle. A debugProgress of 0 or more replaces the
      /// computed progress, and the default -1 means read it from the watched transform. Example:
      /// move corners at x -4 and 4 give a width of 8, so progress 0.25 yields 8 * 0.25 - 4 = -2,
      /// or 4 - 2 = 2 when inverted. With only Y in use, the current x is returned so x stays put.
      /// </summary>
      private float Simple2DToMoveXPosition(float debugProgress = -1F, Transform debugTransform = null) {
         if (_simple2DAxesToUse == ESimple2DAxesToUse.Y) {
            return _toMove.position.x;
         } else {
            // where are we, relative to the two points we're doing the distance check on?
            float maxX = _toMoveTopRight.position.x - _toMoveBottomLeft.position.x;
            if (!_simple2DInvertXToMove) {
               return (maxX * (debugProgress >= 0F ? debugProgress : Simple2DCurrentToCheckXProgress(debugTransform))) + _toMoveBottomLeft.position.x;
            } else {
               return _toMoveTopRight.position.x - (maxX * (debugProgress >= 0F ? debugProgress : Simple2DCurrentToCheckXProgress(debugTransform)));
            }
         }
      }

      /// <summary>
      /// The y counterpart of Simple2DToMoveXPosition; with only X in use, the current y is kept.
      /// </summary>
      private float Simple2DToMoveYPosition(float debugProgress = -1F, Transform debugTransform = null) {
         if (_simple2DAxesToUse == ESimple2DAxesToUse.X) {
            return _toMove.position.y;
         } else {
            // where are we, relative to the two points we're doing the distance check on?
            float maxY = _toMoveTopRight.position.y - _toMoveBottomLeft.position.y;
            if (!_simple2DInvertYToMove) {
               return (maxY * (debugProgress >= 0F ? debugProgress : Simple2DCurrentToCheckYProgress(debugTransform))) + _toMoveBottomLeft.position.y;
            } else {
               return _toMoveTopRight.position.y - (maxY * (debugProgress >= 0F ? debugProgress : Simple2DCurrentToCheckYProgress(debugTransform)));
            }
         }
      }

      /// <summary>
      /// Maps progress back onto the check rectangle, the reverse of
      /// Simple2DCurrentToCheckYProgress, so scrubbing can place the watched transform where that
      /// progress would be read. Using the same invert flag makes the round trip return the same
      /// progress.
      /// </summary>
      private float Debug_Simple2DToCheckYPosition(float debugProgress = -1F, Transform debugTransform = null) {
         if (_simple2DAxesToUse == ESimple2DAxesToUse.X) {
            return ToCheck.position.y;
         } else {
            // where are we, relative to the two points we're doing the distance check on?
            float maxY = _toCheckTopRight.position.y - _toCheckBottomLeft.position.y;
            if (!_simple2DInvertYToCheck) {
               return (maxY * (debugProgress >= 0F ? debugProgress : Simple2DCurrentToCheckYProgress(debugTransform))) + _toCheckBottomLeft.position.y;
            } else {
               return _toCheckTopRight.position.y - (maxY * (debugProgress >= 0F ? debugProgress : Simple2DCurrentToCheckYProgress(debugTransform)));
            }
         }
      }

      /// <summary>
      /// The x counterpart; with only Y in use, the watched transform's current x is returned.
      /// </summary>
      private float Debug_Simple2DToCheckXPosition(float debugProgress = -1F, Transform debugTransform = null) {
         if (_simple2DAxesToUse == ESimple2DAxesToUse.Y) {
            return ToCheck.position.x;
         } else {
            // where are we, relative to the two points we're doing the distance check on?
            float maxX = _toCheckTopRight.position.x - _toCheckBottomLeft.position.x;
            if (!_simple2DInvertXToCheck) {
               return (maxX * (debugProgress >= 0F ? debugProgress : Simple2DCurrentToCheckXProgress(debugTransform))) + _toCheckBottomLeft.position.x;
            } else {
               return _toCheckTopRight.position.x - (maxX * (debugProgress >= 0F ? debugProgress : Simple2DCurrentToCheckXProgress(debugTransform)));
            }
         }
      }

      public float Debug_Simple2DToCheckSlider {
         get {
            return _debug_simple2DToCheckSlider;
         }
         set {
            _debug_simple2DToCheckSlider = value;
         }
      }

      public float Debug_Simple2DToMoveSlider {
         get {
            return _debug_simple2DToMoveSlider;
         }
         set {
            _debug_simple2DToMoveSlider = value;
         }
      }

      public Transform ToCheck {
         get { return _toCheck; }
         set { _toCheck         = value; }
      }

      public string Debug_ItemName {
         get { return _debug_itemName;  }
         set { _debug_itemName = value; }
      }

      public Transform ToMove {
         get { return _toMove;  }
         set { _toMove = value; }
      }

      /// <summary>
      /// Dispatches on the parallax type, and the collapse flag is cleared after the first call
      /// whatever the type.
      /// </summary>
      public void UpdatePosition() {
         switch (_parallaxType) {
            case EParallaxType.Simple2D:
               Simple2DUpdate();
               break;
         }
         if (_debug_collapse) {
            _debug_collapse = false;
         }
      }

      /// <summary>
      /// Snaps the moved transform straight to its target with no easing, reading the watched
      /// position from dummyToCheck when given, else from ToCheck.
      /// </summary>
      public void Debug_Simple2DUpdate(Transform dummyToCheck = null) {
         if (_toCheckBottomLeft == null || _toCheckTopRight == null || 
             _toMoveBottomLeft  == null || _toMoveTopRight  == null) {
            return;
         }

         _toMove.position = new Vector2(Simple2DToMoveXPosition(debugTransform: dummyToCheck),
                                        Simple2DToMoveYPosition(debugTransform: dummyToCheck));
      }

      /// <summary>
      /// Applies one progress to both rectangles. With a dummy and useDummy set, the dummy is
      /// placed on the check rectangle; with no dummy, ToCheck is placed there; a dummy without
      /// useDummy moves neither. The moved transform then goes to the same progress, so both stay
      /// in step.
      /// </summary>
      public void Debug_Simple2DScrubPosition(float progress, Transform dummyToMove = null, bool useDummy = false) {
         if (_toCheckBottomLeft == null || _toCheckTopRight == null || 
             _toMoveBottomLeft  == null || _toMoveTopRight  == null) {
            return;
         }

         if (dummyToMove != null && useDummy) {
            dummyToMove.position = new Vector2(Debug_Simple2DToCheckXPosition(progress, dummyToMove),
                                               Debug_Simple2DToCheckYPosition(progress, dummyToMove));
         } else if (dummyToMove == null) {
            ToCheck.position = new Vector2(Debug_Simple2DToCheckXPosition(progress), 
                                           Debug_Simple2DToCheckYPosition(progress));
         }

         _toMove.position = new Vector2(Simple2DToMoveXPosition(debugProgress: progress),
                                        Simple2DToMoveYPosition(debugProgress: progress));
      }

      /// <summary>
      /// Eases toward the target: with _lerpSpeed 1.5 and a 0.02 second frame, t is 0.03, so 3% of
      /// the remaining gap is closed this frame. If speed times frame time exceeds 1, Vector2.Lerp
      /// clamps t and the transform snaps to the target.
      /// </summary>
      private void Simple2DUpdate() {
         if (_toCheckBottomLeft == null || _toCheckTopRight == null || 
             _toMoveBottomLeft  == null || _toMoveTopRight  == null) {
            return;
         }

         Vector2 toMove = new Vector2(Simple2DToMoveXPosition(),
                                      Simple2DToMoveYPosition());

         // Converting position to Vector2 drops z, and assigning the Vector2 result back sets z to
         // 0.
         _toMove.position = Vector2.Lerp(_toMove.position, toMove, _lerpSpeed * Time.deltaTime);
      }
   }
}
