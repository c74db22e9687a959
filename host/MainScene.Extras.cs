using System.Collections.Generic;
using Sakura.Core.DebugTools;
using Sakura.Core.Extras.Achievements;
using Sakura.Core.Extras.Leaderboards;
using Sakura.Core.Platforms;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// What the Main scene offers beside play: the platform (Google Play) with its settings and the
    /// rate-the-game prefab, the achievements, the leaderboards, the in-game console with the debug
    /// tools, the social links, the quit button and the secret code.
    /// </summary>
    public static partial class MainScene
    {
        /// <summary>The id of the bro-duck flag that GameManager sets and the achievement watches.</summary>
        public const string BroDuckFlagId = "BroDuckAchievementObtained";

        /// <summary>The leaderboard asset of the scene (LeaderboardsManager has no caller in the game).</summary>
        public static LeaderboardSO Leaderboard { get; private set; }

        /// <summary>The letters of the secret code's pegs.</summary>
        public static readonly char[] SecretCodeLetters = { 'A', 'M', 'I', 'L', 'E' };

        private static void BuildExtras()
        {
            BuildPlatform();
            BuildConsole();
            BuildLinks();
            BuildQuitButton();
            BuildSecretCode();
        }

        #region Platform, achievements, leaderboards

        /// <summary>
        /// The platform manager handing on to the scene's Google Play platform, the achievement
        /// manager with the bro-duck achievement, and the leaderboards manager. The scene's platform
        /// is an instance of the platform prefab; the rate screen's rate button calls the prefab's
        /// platform (a prefab can only point at assets), which reads the same settings.
        /// </summary>
        private static void BuildPlatform()
        {
            PlatformSO settings = Host.Build.Asset<PlatformSO>("Google Play Platform Settings",
                ("hasAchievements", true), ("hasAchievementsScreen", true), ("gameCanBeRated", true),
                ("gameRateLink", "https://play.google.com/store/apps/details?id=com.exampledev.sakura"));

            GameObject platformPrefab = EngineLoop.CreatePrefab("Google Play Platform");
            GooglePlayPlatformManager prefabPlatform = Host.Build.Add<GooglePlayPlatformManager>(platformPrefab, ("settings", settings));
            Host.Build.Set(settings, ("gameRateScreen", RateTheGamePrefab(prefabPlatform)));

            GameObject platform = Host.Build.Object("Google Play Platform");
            GooglePlayPlatformManager scenePlatform = Host.Build.Add<GooglePlayPlatformManager>(platform, ("settings", settings));
            Host.Build.Add<PlatformManager>(Host.Build.Object("Platform Manager"), ("_platform", scenePlatform));

            AchievementSO broDuck = Host.Build.Asset<AchievementSO>("Bro Duck",
                ("iD", "BroDuck"), ("achievementName", "Bro Duck"),
                ("shortDescription", "Clear the bro-duck level moving at most one red peg."),
                ("achievementHasBeenUnlocked", Host.Build.Bool(BroDuckFlagId)),
                ("dateAchievementWasObtained", Host.Build.String("BroDuckAchievementDate")),
                ("hasBeenInitialized", true), ("googlePlayID", "CgkIbroduck_achievement"));
            Host.Build.Add<AchievementManager>(Host.Build.Object("Achievement Manager"),
                ("preLoadedAchievements", new List<AchievementSO> { broDuck }));

            Leaderboard = Host.Build.Asset<LeaderboardSO>("Levels Cleared Leaderboard", ("androidLeaderboard", "CgkIlevels_cleared_leaderboard"));
            Host.Build.Add<LeaderboardsManager>(Host.Build.Object("Leaderboards Manager"));
        }

        /// <summary>
        /// The rate-the-game prefab: its background and two buttons start transparent and fade in;
        /// exit fades it out and destroys it, rate opens the rate link through the platform and then
        /// fades it out too.
        /// </summary>
        private static GameObject RateTheGamePrefab(APlatform platform)
        {
            GameObject prefab = EngineLoop.CreatePrefab("Rate The Game");
            Host.Build.Add<Canvas>(prefab);
            Image background = Host.Build.Add<Image>(PrefabChild("Background", prefab), ("m_Color", new Color(0.1f, 0.1f, 0.1f, 0f)));
            Button rate = PrefabButton("Rate Button", background.gameObject, "Rate the game");
            Button exit = PrefabButton("Exit Rate Button", background.gameObject, "Not now");
            RateTheGame rateTheGame = Host.Build.Add<RateTheGame>(prefab,
                ("_rateTheGameBackground", background), ("_buttonRateGame", rate), ("_exitRateTheGameScreen", exit));
            rate.onClick.AddPersistentListener(platform, nameof(APlatform.AttemptToRateGame));
            rate.onClick.AddPersistentListener(rateTheGame, nameof(RateTheGame.FadeOutAndDestroy));
            exit.onClick.AddPersistentListener(rateTheGame, nameof(RateTheGame.FadeOutAndDestroy));
            return prefab;
        }

        /// <summary>A transparent button of a prefab with its label.</summary>
        private static Button PrefabButton(string name, GameObject parent, string label)
        {
            GameObject item = PrefabChild(name, parent);
            Host.Build.Add<Image>(item, ("m_Color", new Color(1f, 1f, 1f, 0f)));
            Host.Build.Add<Text>(PrefabChild("Label", item), ("m_Text", label));
            return Host.Build.Add<Button>(item);
        }

        /// <summary>A child object inside a prefab (it gets no messages while it is part of the asset).</summary>
        private static GameObject PrefabChild(string name, GameObject parent)
        {
            var item = new GameObject(name);
            item.transform.SetParent(parent.transform, false);
            return item;
        }

        #endregion

        #region Console

        /// <summary>
        /// The debug tools (FPS counter off at start) and the in-game console: its hidden UI with the
        /// log rows' container and the command input, whose end of edit runs the command.
        /// </summary>
        private static void BuildConsole()
        {
            GameObject tools = Host.Build.Object("Debug Tools");
            FPSCounter fps = Host.Build.Add<FPSCounter>(tools);
            Host.Build.Add<DebugTools>(tools, ("_fpsCounter", fps),
                ("_preferences", Host.Build.Asset<DebugToolsPreferencesSO>("Debug Tools Preferences", ("fpsCounter", false), ("inGameConsole", false))));

            GameObject console = Host.Build.Object("In-Game Console");
            GameObject ui = Host.Build.Object("Console UI", console.transform);
            Host.Build.Add<Canvas>(ui);
            Host.Build.Add<Image>(ui, ("m_Color", new Color(0f, 0f, 0f, 0.8f)));
            GameObject logs = Host.Build.Object("Logs", ui.transform);
            GameObject input = Host.Build.Object("Command Input", ui.transform);
            InputField field = Host.Build.Add<InputField>(input);

            InGameConsole consoleComponent = Host.Build.Add<InGameConsole>(console,
                ("uiContainer", ui), ("logContainer", logs), ("commandInputField", field),
                ("headerColour", new Color(1f, 0.8f, 0f)), ("headerText", "Sakura In-Game Console (type help)"),
                ("logPrefab", LogPrefab("Log", Color.white)),
                ("warningLogPrefab", LogPrefab("Warning Log", Color.yellow)),
                ("errorLogPrefab", LogPrefab("Error Log", Color.red)),
                ("assertLogPrefab", LogPrefab("Assert Log", Color.red)),
                ("exceptionLogPrefab", LogPrefab("Exception Log", Color.red)),
                ("exceptionStackTracePrefab", LogPrefab("Exception Stack Trace", new Color(1f, 0.5f, 0.5f))));
            field.onEndEdit.AddPersistentListener(consoleComponent, nameof(InGameConsole.OnEndEdit));
        }

        /// <summary>A console row prefab: a text in the row's colour.</summary>
        private static DeviceLogUI LogPrefab(string name, Color color)
        {
            GameObject prefab = EngineLoop.CreatePrefab(name);
            return Host.Build.Add<DeviceLogUI>(prefab, ("textUI", Host.Build.Add<Text>(prefab, ("m_Color", color))));
        }

        #endregion

        #region Links, quit, secret code

        /// <summary>The Facebook, Twitter and Wordpress buttons.</summary>
        private static void BuildLinks()
        {
            GameObject links = Host.Build.Object("Links");
            Host.Build.Add<Canvas>(links);
            GameObject facebook = AreaButton("Facebook Button", links.transform, out Button facebookButton);
            facebookButton.onClick.AddListener(Host.Build.Add<FacebookButton>(facebook).OpenFacebookUrl);
            GameObject twitter = AreaButton("Twitter Button", links.transform, out Button twitterButton);
            twitterButton.onClick.AddListener(Host.Build.Add<TwitterButton>(twitter).OpenTwitterUrl);
            GameObject wordpress = AreaButton("Wordpress Button", links.transform, out Button wordpressButton);
            wordpressButton.onClick.AddListener(Host.Build.Add<WordpressButton>(wordpress).OpenWordpressUrl);
        }

        /// <summary>The quit button: it fades the screen to black and quits.</summary>
        private static void BuildQuitButton()
        {
            GameObject quit = AreaButton("Quit Button", null, out Button quitButton);
            Host.Build.Add<Canvas>(quit);
            quitButton.onClick.AddListener(Host.Build.Add<CloseApplicationButton>(quit).CloseApplication);
        }

        /// <summary>
        /// The secret code: a letter peg for each letter of the code (each raises itself when tapped
        /// and adds its letter), and the secret area the camera moves to once the code is entered.
        /// </summary>
        private static void BuildSecretCode()
        {
            GameObject secretArea = Host.Build.Object("Secret Area", null, new Vector3(0f, -60f, 0f));
            GameObject code = Host.Build.Object("Secret Code", null, new Vector3(0f, -4f, 0f));
            Host.Build.Add<EmilaiaCode>(code, ("_secretAreaTransform", secretArea.transform), ("_secretAreaOrtographicSize", 5f));
            for (int i = 0; i < SecretCodeLetters.Length; i++)
            {
                GameObject peg = AreaButton("Letter " + SecretCodeLetters[i], code.transform, out Button button);
                peg.transform.localPosition = new Vector3(-4f + 2f * i, 0f, 0f);
                Host.Build.Add<SpriteRenderer>(peg);
                Animator animator = Host.Build.Add<Animator>(peg);
                button.onClick.AddListener(Host.Build.Add<EmilaiaCodeButton>(peg, ("_combinationValue", SecretCodeLetters[i]), ("_pegPiece", animator)).AddToCode);
            }
        }

        /// <summary>An object with a button.</summary>
        private static GameObject AreaButton(string name, Transform parent, out Button button)
        {
            GameObject item = Host.Build.Object(name, parent);
            button = Host.Build.Add<Button>(item);
            return item;
        }

        #endregion
    }
}
