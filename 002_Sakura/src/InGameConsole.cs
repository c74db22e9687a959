/*
 * Shows the entries held by DebugLogs as rows of UI and runs typed commands through DebugCommands.
 * Awake prints a header, replays the logs that already exist, subscribes to the log-added and
 * logs-cleared events and registers the console's own commands. OnDestroy removes the two
 * subscriptions. Each row is a DeviceLogUI copy chosen by log type, and the oldest rows are
 * destroyed once the total text length of all rows passes MaxCharCount. Update handles stepping
 * through command history with the arrow keys and toggles the panel with the backquote key or a
 * three-finger touch. OnEndEdit splits the entered text on spaces and hands the tokens to
 * ExecuteCommand.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sakura.Core;
using Sakura.Core.DebugTools;
using System.Linq;
using Sakura.Core.Tools;
using System;
using Sakura.Core.SceneManagement;
using Sakura.Core.Platforms;
using Sakura.Core.Extras.Achievements;

public class InGameConsole : CustomMonoBehaviour
{
    #region Variables & Properties

    [SerializeField]
    private GameObject uiContainer = null;

    [SerializeField]
    private GameObject logContainer = null;

    [SerializeField]
    private InputField commandInputField = null;

    [SerializeField]
    private Color headerColour;

    [SerializeField]
    private string headerText;

    [SerializeField]
    private DeviceLogUI logPrefab = null;

    [SerializeField]
    private DeviceLogUI warningLogPrefab = null;

    [SerializeField]
    private DeviceLogUI errorLogPrefab = null;

    [SerializeField]
    private DeviceLogUI assertLogPrefab = null;

    [SerializeField]
    private DeviceLogUI exceptionLogPrefab = null;

    [SerializeField]
    private DeviceLogUI exceptionStackTracePrefab = null;

    [SerializeField]
    private bool autoFocusInputField = true;

    [SerializeField]
    private bool _startActive = false;

    /// <summary>
    /// Rows on screen, oldest first; AddLogToContainer trims from index 0 and appends at the end.
    /// </summary>
    private List<DeviceLogUI> logs = null;
    /// <summary>
    /// The limit applies to the combined text length of all rows, not to the number of rows.
    /// </summary>
    private static int MaxCharCount = 15000;
    /// <summary>
    /// Running sum of the text lengths in logs. AddLogToContainer keeps it matched to the list, and
    /// DestroyLogs sets it back to zero.
    /// </summary>
    private int curCharCount = 0;

    /// <summary>
    /// Cursor into CommandHistory. A value equal to Count means the cursor is past the newest
    /// entry, which is shown as an empty input field.
    /// </summary>
    private int commandHistoryIndex = 0;

    /// <summary>
    /// These flags record whether the first and second touches are still held, so that the start of
    /// a third touch can toggle the console.
    /// </summary>
    private bool oneDown = false;
    private bool twoDown = false;

    #endregion

    #region Functions

    private void Awake()
    {
        logs = new List<DeviceLogUI>();
        // Starting the cursor past the last entry makes the first Up arrow recall the most recent
        // command.
        commandHistoryIndex = DebugCommands.Instance.CommandHistory.Count;

        // The header is printed before the replay so that it sits above every earlier log.
        PrintHeader();
        PrintLogs();

        // OnDestroy removes both handlers; otherwise the singleton would keep calling into a
        // destroyed console.
        DebugLogs.Instance.OnLogAdded += OnLogAdded;
        DebugLogs.Instance.OnLogsCleared += OnLogsCleared;

        // Each command takes a name, a handler, a description and an optional argument hint;
        // PrintHelp prints all of these.
        DebugCommands.Instance.AddCommand("help", PrintHelp, "Prints list of commands.");
        DebugCommands.Instance.AddCommand("clear", Clear, "Clears all text from the debug console.");
        DebugCommands.Instance.AddCommand("loadscene", LoadScene, "Loads the scene with the given name.", "<scene_name> <Single|Additive>");
        DebugCommands.Instance.AddCommand("tfps", ToggleFPSCounter, "Toggle the FPS Counter.");

        DebugCommands.Instance.AddCommand("prachs", PrintAchievementsList, "Print All Pre-Loaded Achievements");
        DebugCommands.Instance.AddCommand("ulplatach", UnlockPlatformAchievement, "UNLOCK A Selected Platform Achievement.", "<achievement_index>");
        DebugCommands.Instance.AddCommand("ulallplatachs", UnlockAllPlatformAchievements, "Unlock ALL Platform (Steam, Google Play, etc) Achievements Progress");

        DebugCommands.Instance.AddCommand("rplatach", ResetPlatformAchievement, "RESET A Selected Platform Achievement.", "<achievement_index>");
        DebugCommands.Instance.AddCommand("rallplatachs", ResetAllPlatformAchievements, "Reset All Platform (Steam, Google Play, etc) Achievements Progress");

        DebugCommands.Instance.AddCommand("quit", CloseApp, "Closes the game.");
    }

    private void Update()
    {
        if (commandInputField != null)
        {
            // The guard stops Up at the oldest entry, index 0.
            if (Input.GetKeyDown(KeyCode.UpArrow) && commandHistoryIndex > 0)
            {
                commandHistoryIndex--;
                commandInputField.text = DebugCommands.Instance.CommandHistory[commandHistoryIndex];
                // MoveTextEnd(false) moves the caret to the end of the text without selecting it.
                commandInputField.MoveTextEnd(false);
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow) && commandHistoryIndex < DebugCommands.Instance.CommandHistory.Count)
            {
                commandHistoryIndex++;

                if (commandHistoryIndex == DebugCommands.Instance.CommandHistory.Count)
                {
                    commandInputField.text = string.Empty;
                }
                else
                {
                    commandInputField.text = DebugCommands.Instance.CommandHistory[commandHistoryIndex];
                    commandInputField.MoveTextEnd(false);
                }
            }
        }

        // Open the debug console with desktop input.
        if (Input.GetKeyDown(KeyCode.BackQuote))
        {
            // The toggle reads activeInHierarchy, so a container hidden by an inactive parent
            // counts as closed.
            SetVisible(!uiContainer.activeInHierarchy);
        }

        // Open the debug console with mobile input.
        if (!oneDown && Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                oneDown = true;
            }
        }
        if (oneDown && Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                oneDown = false;
            }
        }
        if (!twoDown && Input.touchCount > 1)
        {
            if (Input.GetTouch(1).phase == TouchPhase.Began)
            {
                twoDown = true;
            }
        }
        if (twoDown && Input.touchCount > 1)
        {
            if (Input.GetTouch(1).phase == TouchPhase.Ended)
            {
                twoDown = false;
            }
        }

        // The toggle fires only on the frame the third touch begins while the first two are still
        // held.
        if (Input.touchCount == 3 && oneDown && twoDown)
        {
            if (Input.GetTouch(2).phase == TouchPhase.Began)
            {
                SetVisible(!uiContainer.activeInHierarchy);
            }
        }
    }

    private void OnDestroy()
    {
        DebugLogs.Instance.OnLogAdded -= OnLogAdded;
        DebugLogs.Instance.OnLogsCleared -= OnLogsCleared;

        DebugCommands.Instance.RemoveCommand("plogs");
        DebugCommands.Instance.RemoveCommand("setAF");
    }

    private static void PrintHistory(string[] args)
    {
        for (int i = 0; i < DebugCommands.Instance.CommandHistory.Count; i++)
        {
        }
    }

    private static void PrintLogCount(string[] args)
    {
    }

    /// <summary>
    /// Expects exactly three tokens: the command name and two indices. The range is clamped to the
    /// stored logs, the rows on screen are replaced with that slice, and each row is prefixed with
    /// its index.
    /// </summary>
    private void PLogs(string[] args)
    {
        if (args.Length != 3)
        {
            return;
        }

        int index1;
        if (!int.TryParse(args[1], out index1))
        {
            return;
        }

        int index2;
        if (!int.TryParse(args[2], out index2))
        {
            return;
        }

        if (index1 > index2)
        {
            int temp = index1;
            index1 = index2;
            index2 = temp;
            return;
        }

        // Clamping example: "plogs -5 99" with 10 stored logs prints indices 0 to 9.
        if (index1 < 0)
        {
            index1 = 0;
        }
        if (index2 >= DebugLogs.Instance.Logs.Count)
        {
            index2 = DebugLogs.Instance.Logs.Count - 1;
        }

        // DestroyLogs sets the character count to zero, so the slice is trimmed against the full
        // MaxCharCount budget.
        DestroyLogs();

        for (int i = index1; i <= index2; i++)
        {
            PrintToConsole(DebugLogs.Instance.Logs[i], ((i).ToString() + ":"));
        }
    }

    /// <summary>
    /// Accepts t, true, f or false. Any other argument, or a wrong token count, leaves the setting
    /// as it is.
    /// </summary>
    private void SetAF(string[] args)
    {
        if (args.Length != 2)
        {
            return;
        }

        if (args[1] == "t" || args[1] == "true")
        {
            autoFocusInputField = true;
        }
        else if (args[1] == "f" || args[1] == "false")
        {
            autoFocusInputField = false;
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// The input is cleared whenever the panel is shown or hidden, and focus is requested only when
    /// it is shown.
    /// </summary>
    public void SetVisible(bool visible)
    {
        uiContainer.SetActive(visible);

        if (commandInputField != null)
        {
            commandInputField.text = string.Empty;

            if (visible)
            {
                InputFieldObtainFocus();
            }
        }
    }

    public void OnEndEdit()
    {
        // Edits that end while the panel is hidden run nothing.
        if (!uiContainer.activeSelf)
        {
            return;
        }

        string commandInput = commandInputField.text;

        // Only the first newline is removed; any later ones stay in the command text.
        int endlineIndex = commandInput.IndexOf('\n');
        if (endlineIndex >= 0)
        {
            commandInput = commandInput.Remove(endlineIndex, 1);
        }

        if (string.IsNullOrEmpty(commandInput))
        {
            return;
        }

        // Splitting is on single spaces, so "loadscene Main_Menu Single" becomes three tokens, and
        // two spaces in a row produce an empty token.
        string[] commands = commandInput.Split(' ');
        string commandName = commands[0];
        if (!DebugCommands.Instance.ExecuteCommand(commands))
        {
            // User has entered a command that does not exist, log the command here.
        }

        // The cursor moves back to the end of the history so that the next Up recalls the newest
        // entry.
        commandHistoryIndex = DebugCommands.Instance.CommandHistory.Count;
        commandInputField.text = string.Empty;
        InputFieldObtainFocus();
    }

    /// <summary>
    /// Plain text falls back to logPrefab when no prefab is given.
    /// </summary>
    private void PrintToConsole(string text, DeviceLogUI prefab = null)
    {
        if (logContainer != null)
        {
            AddLogToContainer(prefab != null ? prefab : logPrefab, text);
        }
    }

    /// <summary>
    /// Chooses a prefab by LogType and adds the prefix in front of the message. Exceptions get a
    /// second row that holds the stack trace.
    /// </summary>
    private void PrintToConsole(DebugLogs.Log log, string prefix = "")
    {
        if (logContainer != null)
        {
            DeviceLogUI prefab = null;
            switch (log.type)
            {
                case LogType.Log:
                    prefab = logPrefab;
                    break;
                case LogType.Warning:
                    prefab = warningLogPrefab;
                    break;
                case LogType.Error:
                    prefab = errorLogPrefab;
                    break;
                case LogType.Assert:
                    prefab = assertLogPrefab;
                    break;
                case LogType.Exception:
                    prefab = exceptionLogPrefab;
                    break;
            }

            string text = log.message;
            text = prefix + text;
            AddLogToContainer(prefab, text);

            if (log.type == LogType.Exception)
            {
                PrintToConsole(log.stackTrace, exceptionStackTracePrefab);
            }

            return;
        }
    }

    private void PrintHeader()
    {
        // Wraps headerText in a rich-text color tag built from headerColour.
        PrintToConsole("<color=#" + ColourToHex(headerColour) + ">" + headerText + "</color>");
    }

    private void PrintLogs()
    {
        for (int i = 0; i < DebugLogs.Instance.Logs.Count; i++)
        {
            PrintToConsole(DebugLogs.Instance.Logs[i], string.Empty);
        }
    }

    /// <summary>
    /// Destroys every row and sets the character total back to zero. The next row added starts a
    /// fresh budget.
    /// </summary>
    private void DestroyLogs()
    {
        if (logs != null)
        {
            for (int i = 0; i < logs.Count; i++)
            {
                Destroy(logs[i].gameObject);
            }
        }

        logs.Clear();

        curCharCount = 0;
    }

    /// <summary>
    /// Trimming happens before the new row goes into logs, so the new row is never removed. A
    /// single row longer than 15000 characters stays on screen by itself.
    /// </summary>
    private void AddLogToContainer(DeviceLogUI prefab, string text)
    {
        DeviceLogUI log = Instantiate(prefab);
        log.textUI.text = text;
        log.transform.SetParent(logContainer.transform);
        // The scale is set back to one after reparenting, because SetParent keeps the world
        // transform by default.
        log.transform.localScale = Vector3.one;
        curCharCount += log.textUI.text.Length;

        // Example: rows totalling 14990 characters plus a 20-character row gives 15010, so the
        // oldest rows are destroyed until the total is 15000 or less.
        while (curCharCount > MaxCharCount && logs.Count > 0)
        {
            curCharCount -= logs[0].textUI.text.Length;
            Destroy(logs[0].gameObject);
            logs.RemoveAt(0);
        }

        logs.Add(log);
    }

    private void OnLogAdded(DebugLogs.Log log)
    {
        PrintToConsole(log, string.Empty);
    }

    private void OnLogsCleared()
    {
        // After a clear, the header is printed again so the panel is not left empty.
        DestroyLogs();

        PrintHeader();
    }

    private void InputFieldObtainFocus()
    {
        if (autoFocusInputField && commandInputField != null)
        {
            commandInputField.Select();
            commandInputField.ActivateInputField();
        }
    }

    /// <summary>
    /// headerColour is converted to Color32 when passed in, and each byte is written as two
    /// uppercase hex digits. For example, (255, 128, 0) gives "FF8000". Alpha is dropped.
    /// </summary>
    private string ColourToHex(Color32 color)
    {
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }

    #endregion

    #region Debug Commands

    private static void ToggleFPSCounter(string[] args)
    {
        Singleton<DebugTools>.Instance.ToggleFPSCounter();
    }
    
    /// <summary>
    /// Writes one Debug.Log line per command in the form "name args - description", leaving out any
    /// part that is empty.
    /// </summary>
    private static void PrintHelp(string[] args)
    {
        for (int i = 0; i < DebugCommands.Instance.Commands.Count; i++)
        {
            DebugCommands.Command command = DebugCommands.Instance.Commands[i];

            string line = string.Format("{0}", command.name);

            if (!string.IsNullOrEmpty(command.argsDescription))
            {
                line = line.GetStringWithAppend(string.Format(" {0}", command.argsDescription));
            }

            if (!string.IsNullOrEmpty(command.description))
            {
                line = line.GetStringWithAppend(string.Format(" - {0}", command.description));
            }

            Debug.Log(line);
        }
    }

    private static void Clear(string[] args)
    {
        DebugLogs.Instance.ClearLogs();
    }

    /// <summary>
    /// Expects exactly three tokens. Underscores in the scene name become spaces, because spaces
    /// already separate the tokens. Only the exact word "Single" picks Single mode; any other word
    /// loads the scene as Additive.
    /// </summary>
    private static void LoadScene(string[] args)
    {
        if (args.Length != 3)
        {
            return;
        }

        UnityEngine.SceneManagement.LoadSceneMode mode = (args[2].Equals("Single")) ? UnityEngine.SceneManagement.LoadSceneMode.Single : UnityEngine.SceneManagement.LoadSceneMode.Additive;
        try
        {
            SakuraSceneManager.LoadScene(args[1].Replace('_', ' '), mode);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
    
    private static void CloseApp(string[] args)
    {
        Application.Quit();
    }

    private static void ResetAllPlatformAchievements(string[] args)
    {
        Singleton<PlatformManager>.Instance.Debug_ResetAllPlatformAchievementsProgress();
    }

    private static void UnlockAllPlatformAchievements(string[] args)
    {
        // Every pre-loaded achievement is sent to PlatformManager one by one.
        foreach (AchievementSO achievement in Singleton<AchievementManager>.Instance.preLoadedAchievements)
        {
            Singleton<PlatformManager>.Instance.AttemptToUnlockAchievement(achievement);
        }
    }
    #endregion

    #region Help Debug Commands
    /// <summary>
    /// Resets one achievement by index. The index must parse as an integer and lie within 0 to
    /// Count-1; with 4 achievements, "rplatach 4" does nothing. An empty list does nothing.
    /// </summary>
    private static void ResetPlatformAchievement(string[] args)
    {
        if (args.Length != 2)
        {
            return;
        }

        try
        {
            int achievementIndex = 0;
            RangedInt validIndexRange = new RangedInt(0, Singleton<AchievementManager>.Instance.preLoadedAchievements.Count - 1);
            if (int.TryParse(args[1], out achievementIndex) && Singleton<AchievementManager>.Instance.preLoadedAchievements.Count > 0)
            {
                if (achievementIndex < validIndexRange.min || achievementIndex > validIndexRange.max)
                {
                    return;
                }

                Singleton<PlatformManager>.Instance.Debug_ResetPlatformAchievement(achievementIndex);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Uses the same index checks as ResetPlatformAchievement. The range comes from
    /// preLoadedAchievements, matching the numbers shown by prachs.
    /// </summary>
    private static void UnlockPlatformAchievement(string[] args)
    {
        if (args.Length != 2)
        {
            return;
        }

        try
        {
            int achievementIndex = 0;
            RangedInt validIndexRange = new RangedInt(0,  Singleton<AchievementManager>.Instance.preLoadedAchievements.Count - 1);
            if (int.TryParse(args[1], out achievementIndex) && Singleton<AchievementManager>.Instance.preLoadedAchievements.Count > 0)
            {
                if (achievementIndex < validIndexRange.min || achievementIndex > validIndexRange.max)
                {
                    return;
                }

                Singleton<PlatformManager>.Instance.Debug_UnlockPlatformAchievement(achievementIndex);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Prints "index: name" for each pre-loaded achievement, giving the indices used by ulplatach
    /// and rplatach.
    /// </summary>
    private static void PrintAchievementsList(string[] args)
    {
        for (int i = 0; i < Singleton<AchievementManager>.Instance.preLoadedAchievements.Count; i++)
        {
            AchievementSO achievement = Singleton<AchievementManager>.Instance.preLoadedAchievements[i];
            Debug.Log(string.Format("{0}: {1}", i, achievement.achievementName));
        }
    }
    #endregion

    private void Start()
    {
        // This runs after Awake has already built the rows, so the log is filled in even when the
        // panel starts hidden.
        uiContainer.SetActive(_startActive);
    }
}
