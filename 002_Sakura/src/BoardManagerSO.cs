/*
 * Settings asset for boards and their intro/outro animations: the board prefabs, the names of the
 * FSMs, events and variables used to animate boards and buttons, their timings, and the undo
 * button's starting position. The private intro, outro and overshoot-correction times are base
 * values. The public properties divide them by a factor derived from the stored animation speed,
 * so a higher speed shortens every one of them.
 */
using Sakura.Core;

using UnityEngine;

public class BoardManagerSO : CustomScriptableObject
{
    public SakuraInt animationSpeed;

    [Header("Boards")]
    public GameObject lineBoard;
    public GameObject triangleBoard;
    public GameObject starBoard;
    public GameObject squareBoard;
    public GameObject doubleDiamondBoard;
    public GameObject circleBoard;
    public GameObject hexagonBoard;
    public GameObject crossBoard;

    [Header("FSM - Intro / Outro Animation")]
    public string fsmNameIntroOutroAnimation = "Intro/Outro";
    public string fsmIntroOutroEvent = "Move";
    public string introOutroMovementTime = "1 - Movement Time";
    public string introOutroOvershoot = "1 - Overshoot";
    public string introOutroTargetPosition = "1 - Target Position";
    public string introOutroOffsetCorrectionTime = "2 - Offset Correction Time";
    public string introOutroIsAnimationRunning = "O - Is Movement Animation Running";

    public Vector3 overshootPosition = new Vector3(0, 2, 0);
    [Space(5)]
    [SerializeField] float _introTime = 1.4f;
    [SerializeField] float _outroTime = 0.9f;
    public float introOutroPositionOffset = 10;
    [SerializeField] float _overshootCorrectionTime = 0.3f;
    [Header("FSM - Button Intro / Outro")]
    public string fsmNameButtonIntroOutro = "Intro/Outro";
    public string fsmButtonIntroEvent = "Intro";
    public string fsmButtonOutroEvent = "Outro";
    public string isButtonAnimationRunning = "O - Is Button Animation Running";
    public float buttonMoveUpTime = 0.8f;
    public float buttonIntroOffsetCorrectionTime = 0.4f;
    public float buttonMoveToTheSideTime = 0.8f;
    public string fsmButtonIntroMoveUpTime = "Intro - 1 - Move-Up Time";
    public string fsmButtonIntroOffsetCorrectionTime = "Intro - 2 - Correct Position Offset Time";
    public string fsmButtonIntroMoveToTheSideTime = "Intro - 3 - Move To The Side Time";
    public float buttonMoveToTheCenterTime = 0.75f;
    public float buttonOutroOffsetCorrectionTime = 0.4f;
    public float buttonMoveDownTime = 0.5f;
    public string fsmButtonOutroMoveToTheCenter = "Outro - 1 - Move To The Center Time";
    public string fsmButtonOutroOffsetCorrectionTime = "Outro - 2 - Correct Position Offset Time";
    public string fsmButtonOutroMoveDownTime = "Outro - 3 - Move-Down Time";

    [Header("Movement Manager Buttons")]
    public Vector3 undoButtonInitialPosition = new Vector3(-2.5f, -4.3f, 0);

    /// <summary>
    /// Speed 3 gives a factor of 1.0 and leaves the times unchanged. Speed 1 gives 0.5 and doubles
    /// them, so IntroTime is 1.4 / 0.5 = 2.8. Speed 0 gives 0.25, which makes the times four times
    /// longer.
    /// </summary>
    public float AnimationSpeedFactor { get { return 0.25f + 0.25f * animationSpeed.LocalValue; } }

    public float IntroTime { get { return _introTime / AnimationSpeedFactor; } }

    public float OutroTime { get { return _outroTime / AnimationSpeedFactor; } }

    public float OvershootCorrectionTime { get { return _overshootCorrectionTime / AnimationSpeedFactor; } }
}
