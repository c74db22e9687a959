/*
 * PlayMaker action that slides the owner GameObject linearly to a target position and then clears
 * a bool on its Animator. OnEnter starts a MEC coroutine that waits an initial offset,
 * interpolates over a duration frame by frame, and snaps to the target. waitUntilDone picks when
 * the action reports Finish: before the movement starts, letting the state machine move on while
 * the object keeps sliding, or only after the bool has been cleared.
 */
using MovementEffects;
using Sakura.Core;
using Sakura.Core.Tools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("PEG")]
    [Tooltip("Moves a PEG Piece to the specified position and sets the Go Up animator parameter as false.")]
    public class MovePieceAction : FsmStateAction
    {
        #region Fields

        [RequiredField, CheckForComponent(typeof(Animator)), Tooltip("")]
        public FsmOwnerDefault gameObject;

        [RequiredField, Tooltip("")]
        public FsmBool waitUntilDone;
  
        [RequiredField, Tooltip ("")]
        public FsmFloat transitionDuration;      

        [Tooltip("")]
        public FsmFloat initialOffset;

        [RequiredField, Tooltip("")]
        public FsmVector3 targetPosition;

        [RequiredField]
        public FsmString parameterName;
        #endregion

        #region Methods

        /// <summary>
        /// Assigns no defaults, so field values come only from what is set on the state.
        /// </summary>
        public override void Reset()
        {

        }

        public override void OnEnter()
        {
            GameObject toMove = Fsm.GetOwnerDefaultTarget(gameObject);
            // Fetched once here; the attribute on gameObject requires an Animator on the owner.
            Animator animator = toMove.GetComponent<Animator>();

            Timing.RunCoroutine(EMovePiece(toMove, animator));
        }

        IEnumerator<float> EMovePiece(GameObject toMove, Animator animator)
        {
            Vector3 targetPos = targetPosition.Value; // Will only get the value in the first frame

            float waitTime = initialOffset.Value;

            // Runs after the offset wait, so the starting position is read after the delay.
            yield return Timing.WaitForSeconds(waitTime);        

            if (!waitUntilDone.Value)
                Finish();     

            float elapsedTime = 0f;
            // Read after the delay, so any movement during the offset becomes the new start.
            Vector3 startingPos = toMove.transform.position;
            float movementTime = transitionDuration.Value;

            // Lerp factor is elapsed/duration: with a 0.5 s duration, at 0.25 s the object is
            // halfway. The first frame uses factor 0. A zero or negative duration skips the loop
            // and only the final snap happens.
            while (elapsedTime < movementTime)
            {
                toMove.gameObject.transform.position = Vector3.Lerp(startingPos, targetPos, elapsedTime / movementTime);
                elapsedTime += Time.deltaTime;

                yield return Timing.WaitForOneFrame;
            }

            toMove.gameObject.transform.position = targetPos; // Making sure it ends in the right place
            // Clears the named bool only after the snap.
            animator.SetBool(parameterName.Value, false);

            if (waitUntilDone.Value)
                Finish();
        }
        #endregion
    }
}
