/*
 * Button-side driver for MainCamera that builds a target from a Transform's position and an
 * inspector orthographic size. It applies one list of Canvas and GameObject state changes when the
 * move starts. When MainCamera reports the move finished, it applies another list and runs any
 * queued one-shot actions. The back-button methods register these same moves with MobileBackButton
 * instead of running them immediately. NewCameraPosition is the plain target record passed to
 * MainCamera.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;
using Sakura.Core;

public class MoveMainCameraButton : CustomMonoBehaviour
{
    //Target camera position
    [Header("New Camera Position")]
    [SerializeField] float _ortographicSize;
    [SerializeField] Transform _targetPosition;

    [SerializeField, HideInInspector] List<ActiveStateChanger> _toModifyOnMoveStart;
    [SerializeField, HideInInspector] List<ActiveStateChanger> _toModifyOnMoveEnd;

    Queue<System.Action> toDoOnEnd;


    /// <summary>
    /// Target used by the WithTmp variants; it is only set through SwitchTemporalTarget and must be
    /// assigned before those run.
    /// </summary>
    Transform tmp;

    void Awake(){
        toDoOnEnd = new Queue<System.Action>();
    }
    
    public void BackButtonAddCameraMovement(){
        MobileBackButton.Instance.AddBackButtonFunctionality(MoveCamera);
    }

    public void BackButtonAddCameraMovementAndChangeObjects(){
        MobileBackButton.Instance.AddBackButtonFunctionality(MoveCameraAndChangeObjects);
    }

    public void BackButtonAddCameraMovementAndChangeObjectsWithTmp(){
        MobileBackButton.Instance.AddBackButtonFunctionality(MoveCameraAndChangeObjectsWithTmp);
    }


    //Movement transition
    //Move to a determined position
    public void MoveCamera()
    {
        OnMovementStart();
        
        NewCameraPosition newCameraPosition = new NewCameraPosition(_targetPosition.position, _ortographicSize);
        MainCamera.Instance.MoveCamera(newCameraPosition);
    }

    public void MoveCameraAndChangeObjects(){
        MoveCameraAndChangeObjects(_targetPosition);
    }

    public void SwitchTemporalTarget(Transform newTemp){
        tmp = newTemp;
   }

    public void MoveCameraAndChangeObjectsWithTmp(){
        MoveCameraAndChangeObjects(tmp);
   }

    //Move to a determined position and change the state of a Game Object and/or a Canvas
    public void MoveCameraAndChangeObjects(Transform targetPosition)
    {
        // Start changes are applied before MainCamera.MoveCamera, which first runs the pending end
        // callback of any interrupted move, so that earlier move's end changes land after these
        // start changes.
        OnMovementStart();
        PEGPieceManager.Instance.settings.clickDown.Play(PEGPieceManager.Instance.clickDownAudioSource);

        NewCameraPosition newCameraPosition = new NewCameraPosition(targetPosition.position, _ortographicSize);
        MainCamera.Instance.MoveCamera(newCameraPosition, OnMovementEnd);
    }

    public void AddActionToDoOnCameraMovementEnd(System.Action toDoOnEnd)
    {
        this.toDoOnEnd.Enqueue(toDoOnEnd);
    }

    void OnMovementStart()
    {
        foreach (ActiveStateChanger item in _toModifyOnMoveStart)
        {
            if (item.canvasToModify != null) item.canvasToModify.enabled = item.canvasNewActiveState;
            if (item.gameObjectToModify != null) item.gameObjectToModify.SetActive(item.gameObjectNewActiveState);
        }
    }

    void OnMovementEnd()
    {
        foreach (ActiveStateChanger item in _toModifyOnMoveEnd)
        {
            if (item.canvasToModify != null) item.canvasToModify.enabled = item.canvasNewActiveState;
            if (item.gameObjectToModify != null) item.gameObjectToModify.SetActive(item.gameObjectNewActiveState);
        }

        // Iterates a copied array and clears the queue afterwards, so each queued action runs
        // once, on the next move that ends through this callback.
        foreach (System.Action item in toDoOnEnd.ToArray())
        {
            item.Invoke();
        }

        toDoOnEnd.Clear();
    }
}

[System.Serializable]
public class NewCameraPosition
{
    public Vector3 newPosition;
    public float otrographicSize;

    public NewCameraPosition(Vector3 newPosition, float ortographicSize)
    {
        this.newPosition = newPosition;
        this.otrographicSize = ortographicSize;
    }
}
