/*
 * Moves the camera smoothly to a position and orthographic size, one transition at a time.
 * MoveCamera first runs any callbacks left by an interrupted move and stops that transition. It
 * then queues the new callback and starts a per-frame coroutine that interpolates, snaps to the
 * target, runs the queued callbacks and clears the moving flag.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;
using Sakura.Core;

[System.Serializable]
public class ActiveStateChanger : CollapsableListItem
{
    public Canvas canvasToModify;
    public bool canvasNewActiveState;
    public GameObject gameObjectToModify;
    public bool gameObjectNewActiveState;
}

[RequireComponent(typeof(Camera))]
public class MainCamera : Singleton<MainCamera>
{
    public NewCameraPosition CurrentPosition
    {
        // Builds a fresh snapshot on each call, so editing the returned object does not move the
        // camera.
        get{ return new NewCameraPosition(thisCamera.transform.position, thisCamera.orthographicSize); }
    }
    public bool IsCameraMoving{ get{ return isCameraMoving; } }

    //Movement variables
    [SerializeField] float _transitionTime = 0.5f;

    Camera thisCamera;
    CoroutineHandle activeTransition;
    Queue<System.Action> actionList;

    bool isCameraMoving;

    /// <summary>
    /// Shared no-op callback, so the overload without onTransitionEnd still enqueues something for
    /// the coroutine to drain.
    /// </summary>
    System.Action doNothing;

    void Awake()
    {
        doNothing = () => { };
        actionList = new Queue<System.Action>();
        thisCamera = gameObject.GetComponent<Camera>();
    }

    public void MoveCamera(NewCameraPosition newCameraPosition, float transitionTime = -1)
    {
        MoveCamera(newCameraPosition, doNothing, transitionTime);
    }

    public void MoveCamera(NewCameraPosition newCameraPosition, System.Action onTransitionEnd, float transitionTime = -1)
    {
        isCameraMoving = true;
        // Runs the previous move's pending callback now, before its coroutine is killed, so an
        // interrupted transition still gets its end callback even though it never reached its
        // target.
        AttemptToCallAction();

        Timing.KillCoroutines(activeTransition);

        actionList.Enqueue(onTransitionEnd);
        
        activeTransition = Timing.RunCoroutine(EMoveCamera(newCameraPosition, transitionTime));
    }

    void AttemptToCallAction()
    {
        // Count is read once, so anything queued while these callbacks run waits for the next
        // drain.
        int count = actionList.Count;
        for (int i = 0; i < count; i++)
        {
            actionList.Dequeue().Invoke();
        }
    }

    IEnumerator<float> EMoveCamera(NewCameraPosition newCameraPosition, float transitionTime = -1)
    {
        float elapsedTime = 0;
        Vector3 startingPos = thisCamera.gameObject.transform.position;
        float startingSize = thisCamera.orthographicSize;

        // A negative transitionTime, such as the default -1, falls back to _transitionTime, which
        // is 0.5 seconds unless changed in the inspector.
        float movementTime = transitionTime >= 0 ? transitionTime : _transitionTime;

        while (elapsedTime < movementTime)
        {
            thisCamera.orthographicSize = Mathf.Lerp(startingSize, newCameraPosition.otrographicSize, (
                elapsedTime / movementTime));

            thisCamera.gameObject.transform.position = Vector3.Lerp(startingPos, newCameraPosition.newPosition, (
                elapsedTime / movementTime));

            elapsedTime += Time.deltaTime;
            yield return Timing.WaitForOneFrame;
        }

        // The last interpolated frame uses a fraction below 1, so the exact target is set here.
        thisCamera.gameObject.transform.position = newCameraPosition.newPosition;
        thisCamera.orthographicSize = newCameraPosition.otrographicSize;
        AttemptToCallAction();
        isCameraMoving = false;
        yield return Timing.WaitForOneFrame;
    }
}
