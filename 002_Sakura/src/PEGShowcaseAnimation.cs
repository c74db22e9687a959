/*
 * Loops a preview of an object travelling along a sequence of Bezier paths, triggering a press
 * animation on each path's peg Animator. ToggleAnimationPreview restarts from initialPosition and,
 * when switching on, starts a SlowUpdate coroutine. For each path, that coroutine waits half the
 * move time, fires the press trigger, waits the other half, then points MoveAlongPathWithSpeed at
 * the next path. ResetState stops the preview and restores the starting local position.
 */
using System.Collections.Generic;
using MovementEffects;
using Sakura.Core;
using UnityEngine;
using CydaLin.Paths;

[System.Serializable]
public class ShowcasePath
{
    public BezierPath toFollow;
    public Animator peg;
    public float offsetPress = 0.2f;
}
    
[RequireComponent(typeof(MoveAlongPathWithSpeed))]
public class ShowcasePathFollow : MonoBehaviour
{
    /// <summary>
    /// Each entry pairs a path with the peg that is pressed midway through following it.
    /// </summary>
    public ShowcasePath[] pathSequence = new ShowcasePath[3];
    public string pressedTrigger = "Pressed";
    public string goOut = "Go Out";
    public int initialPosition;

    MoveAlongPathWithSpeed _moveAlongPath;
    int _pathID;
    Vector3 _originalPosition;
    CoroutineHandle _previewCoroutineHandle;
    bool _isAnimationOn;

    void Awake(){
        _originalPosition = gameObject.transform.localPosition;
    }

    public void ResetState(){
        // Clears the toggle too, so the next ToggleAnimationPreview call turns the preview on.
        _moveAlongPath.move = false;
        _moveAlongPath.distance = 0f;
        _isAnimationOn = false;
        gameObject.transform.localPosition = _originalPosition;
        _pathID = 0;
        Timing.KillCoroutines(_previewCoroutineHandle);
    }

    void OnEnable(){
        GetComponent<Animator>().SetBool(goOut, true);
    }

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Animator>().SetBool(goOut, true);
        _moveAlongPath = GetComponent<MoveAlongPathWithSpeed>();
    }

    public void ToggleAnimationPreview(){
        _isAnimationOn = !_isAnimationOn;

        _moveAlongPath.move = false;
        // Each toggle restarts from initialPosition, which must be a valid index into
        // pathSequence, at the start of its path.
        _pathID = initialPosition;
        _moveAlongPath.path = pathSequence[_pathID].toFollow;
        _moveAlongPath.distance = 0f;
        _moveAlongPath.transitionTime = PEGPieceManager.Instance.settings.MoveTransitionTime;

        if(_isAnimationOn){
            _moveAlongPath.move = true;
            _previewCoroutineHandle = Timing.RunCoroutine(EStartPreviewAnimation(), Segment.SlowUpdate);
        }
        else{
            Timing.KillCoroutines(_previewCoroutineHandle);
        }
    }

    IEnumerator<float> EStartPreviewAnimation(){
        while(true){
            yield return Timing.WaitForSeconds(_moveAlongPath.transitionTime/2f);
            pathSequence[_pathID].peg.SetTrigger(pressedTrigger);
            yield return Timing.WaitForSeconds(_moveAlongPath.transitionTime/2f);
            // The move time is reread from settings once per path, so a changed setting applies
            // from the next path on.
            _moveAlongPath.transitionTime = PEGPieceManager.Instance.settings.MoveTransitionTime;
            // Wraps around to the first path; with three entries the index runs 0, 1, 2, 0.
            _pathID = (_pathID + 1) % pathSequence.Length;
            _moveAlongPath.move = false;
            _moveAlongPath.path = pathSequence[_pathID].toFollow;
            _moveAlongPath.distance = 0f;
            _moveAlongPath.move = true;
        }
    }
}
