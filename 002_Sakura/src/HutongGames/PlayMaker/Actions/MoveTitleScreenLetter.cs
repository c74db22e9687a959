/*
 * PlayMaker action that slides a Spine-animated owner GameObject linearly to a target and then
 * plays a named animation once. A MEC coroutine waits an initial offset, interpolates position
 * over the duration frame by frame, and snaps to the target. Flagged title-screen letters also
 * play the shared click-down clip through PEGPieceManager's audio source. waitUntilDone decides
 * whether Finish is reported before the move begins or after the animation and sound are started.
 */
using MovementEffects;
using Sakura.Core;
using Sakura.Core.Tools;
using Sakura.Core.UI;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("PEG")]
    public class MoveTitleScreenLetter : FsmStateAction
    {
        #region Fields

        [RequiredField, CheckForComponent(typeof(SkeletonAnimation)), Tooltip("")]
        public FsmOwnerDefault gameObject;

        [RequiredField, Tooltip("")]
        public FsmBool waitUntilDone;

        [RequiredField, Tooltip("")]
        public FsmFloat transitionDuration;      

        [Tooltip("")]
        public FsmFloat initialOffset;

        [RequiredField, Tooltip("")]
        public FsmVector3 targetPosition;

        [RequiredField]
        public FsmString animationName;

        /// <summary>
        /// Selects whether the click-down sound is played on arrival.
        /// </summary>
        [RequiredField]
        public FsmBool isTitleScreenLetter;
        #endregion

        #region Methods

        public override void Reset()
        {

        }

        public override void OnEnter()
        {
            GameObject toMove = Fsm.GetOwnerDefaultTarget(gameObject);
            SkeletonAnimation skeletonAnimation = toMove.GetComponent<SkeletonAnimation>();

            // The coroutine runs under MEC, not the state's own update, so it continues after
            // Finish is called early.
            Timing.RunCoroutine(EMoveLetter(toMove, skeletonAnimation));
        }

        IEnumerator<float> EMoveLetter(GameObject toMove, SkeletonAnimation skeletonAnimation)
        {
            Vector3 targetPos = targetPosition.Value; // Will only get the value in the first frame

            float waitTime = initialOffset.Value;

            yield return Timing.WaitForSeconds(waitTime);        

            if (!waitUntilDone.Value)
                Finish();     

            float elapsedTime = 0f;
            // Captured after the offset wait, so the slide starts from wherever the object is at
            // that moment.
            Vector3 startingPos = toMove.transform.position;
            float movementTime = transitionDuration.Value;

            // Same linear interpolation as a fraction of the duration: at 0.3 s of 0.6 s the
            // letter is halfway. A non-positive duration skips straight to the snap.
            while (elapsedTime < movementTime)
            {
                toMove.gameObject.transform.position = Vector3.Lerp(startingPos, targetPos, elapsedTime / movementTime);
                elapsedTime += Time.deltaTime;

                yield return Timing.WaitForOneFrame;
            }

            toMove.gameObject.transform.position = targetPos; // Making sure it ends in the right place
            // Track 0 with loop false, so the named animation replaces whatever track 0 was
            // playing and plays one time.
            skeletonAnimation.AnimationState.SetAnimation(0, animationName.Value, false);

            // Both the settings clip and the audio source come from the global PEGPieceManager
            // singleton.
            if (isTitleScreenLetter.Value)
            global::PEGPieceManager.Instance.settings.clickDown.Play(global::PEGPieceManager.Instance.clickDownAudioSource);

            if (waitUntilDone.Value)
                Finish();
        }
        #endregion
    }
}
