using System.Collections.Generic;
using System.Linq;
using CydaLin.Paths;
using Sakura.Core;
using Sakura.Core.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Persistence = Sakura.Core.BaseSakuraVariableSO.EVariablePersistenceType;

namespace Host
{
    /// <summary>
    /// The settings menu of the Main scene: the settings area with its static and interactable
    /// canvases (audio, visuals, animation, statistics), the game's settings bound to the
    /// variables the game reads, the animation previews, the statistics texts and the exit button;
    /// the buttons that lead there from the title, the board menu and a chosen board; the music
    /// (BGM) and the backgrounds that follow their settings.
    /// </summary>
    public static partial class MainScene
    {
        #region Data

        /// <summary>Where the camera looks at the settings menu, and its size there.</summary>
        public static readonly Vector3 SettingsAreaPosition = new Vector3(0f, 20f, 0f);
        public const float SettingsOrthographicSize = 8f;

        /// <summary>The BGM tracks (placeholder clips) in the order of the track setting.</summary>
        public static readonly string[] BGMTracks = { "BGM 1", "BGM 2", "BGM 3" };

        /// <summary>The backgrounds in the order of the background setting (the last shows none).</summary>
        public static readonly string[] Backgrounds = { "Squares", "Circles", "Triangles", "None" };

        /// <summary>A game setting: kept with the player's values, which the settings menu saves when it is left.</summary>
        public static SakuraInt SettingInt(string id, int value) => Host.Build.Variable<SakuraInt, SakuraIntSO, int>(id, value, Persistence.UntilApplyPersistent, true);

        public static SakuraBool SettingBool(string id, bool value) => Host.Build.Variable<SakuraBool, SakuraBoolSO, bool>(id, value, Persistence.UntilApplyPersistent, true);

        #endregion

        #region Settings menu

        /// <summary>
        /// The settings area and its eight canvases (off until the menu is entered), the controls,
        /// the previews (the inactive "Settings Showcase" the menu switches on), the statistics,
        /// the exit button, the ways in, and the music and backgrounds.
        /// </summary>
        private static void BuildSettingsMenu()
        {
            GameObject area = Host.Build.Object("Settings Area", null, SettingsAreaPosition);
            SettingsMenuEnabler enabler = Host.Build.Add<SettingsMenuEnabler>(area, ("_settingsMenuPosition", area.transform),
                ("_settingsMenuOrtographicSize", SettingsOrthographicSize));
            var canvases = new Dictionary<string, Transform>();
            foreach ((string part, Vector3 position) in new[] { ("Audio", new Vector3(-8f, 3f, 0f)), ("Visuals", new Vector3(8f, 3f, 0f)),
                ("Animation", new Vector3(-8f, -4f, 0f)), ("Stats", new Vector3(8f, -4f, 0f)) })
            {
                Canvas OffCanvas(string name)
                {
                    Canvas canvas = Host.Build.Add<Canvas>(Host.Build.Object(name, area.transform, position));
                    canvas.enabled = false;
                    return canvas;
                }
                Canvas still = OffCanvas(part + " Static Canvas"), live = OffCanvas(part + " Canvas");
                Host.Build.Add<TextMeshProUGUI>(Host.Build.Object(part + " Heading", still.transform), ("m_text", part));
                Host.Build.Set(enabler, ("_static" + part + "Canvas", still), ("_interactable" + part + "Canvas", live));
                canvases[part] = live.transform;
            }
            BuildSettingsArea(canvases["Audio"], canvases["Visuals"]);

            SakuraInt track = SettingInt("SelectedBGMTrack", 0), background = SettingInt("SelectedBackground", 0);
            Choices(canvases["Audio"], "BGM Track", BGMTracks.Select((t, i) => (i + 1).ToString()).ToArray(), track);
            Choices(canvases["Visuals"], "Background", Backgrounds, background);

            Transform animation = canvases["Animation"];
            SakuraInt animationSpeed = SettingInt("AnimationSpeed", 3), pegSpeed = SettingInt("PEGPieceSpeed", 3);
            SakuraBool hints = SettingBool("ShowHints", true);
            foreach ((string name, SakuraInt speed) in new[] { ("Animation Speed", animationSpeed), ("PEG Speed", pegSpeed) })
            {
                GameObject item = Host.Build.Object(name, animation);
                Slider slider = Host.Build.Add<Slider>(item, ("m_MinValue", 1f), ("m_MaxValue", 7f), ("m_WholeNumbers", true), ("m_Value", 1f));
                slider.onValueChanged.AddListener(Host.Build.Add<SettingsSakuraIntSlider>(item, ("_variableToSet", speed)).SetNewValue);
                Host.Build.Add<SettingsSakuraIntTextMeshProUGUI>(Host.Build.Object(name + " Text", animation), ("_variableToUse", speed));
            }
            GameObject hintsItem = Host.Build.Object("Hints", animation);
            Host.Build.Add<Toggle>(hintsItem).onValueChanged.AddListener(Host.Build.Add<SettingsSakuraBoolToggle>(hintsItem, ("_variableToSet", hints)).SetNewValue);

            GameObject showcase = Host.Build.Object("Settings Showcase", area.transform, new Vector3(-8f, -7f, 0f), active: false);
            GameObject preview = Host.Build.Object("Preview Toggle", animation);
            Host.Build.Add<Image>(preview);
            SettingsAnimationPreviewToggle previewToggle = Host.Build.Add<SettingsAnimationPreviewToggle>(preview, ("_pegPieceSpeed", pegSpeed),
                ("_animationSpeed", animationSpeed), ("_movementHints", hints));
            BuildShowcase(showcase.transform, previewToggle);
            Button previewButton = Sounded(Host.Build.Add<Button>(preview));
            previewButton.onClick.AddPersistentListener(previewToggle, nameof(SettingsAnimationPreviewToggle.TogglePreview));

            Transform stats = canvases["Stats"];
            SettingsSakuraIntTextMeshProUGUI Count(string name, string id) => Host.Build.Add<SettingsSakuraIntTextMeshProUGUI>(Host.Build.Object(name, stats), ("_variableToUse", Host.Build.Int(id)));
            Host.Build.Set(enabler, ("_settingsGO", showcase), ("_animationPreviewToggle", previewToggle),
                ("_movementsDoneText", Host.Build.Add<SettingsMovementsDoneText>(Host.Build.Object("Moves Done", stats), ("_PEGPiecesMoved", Host.Build.Int("PEGPiecesMoved")))),
                ("_timePlayedText", Host.Build.Add<SettingsTimePlayedText>(Host.Build.Object("Time Played", stats), ("_secondsPlayed", Host.Build.Int("SecondsPlayed")))),
                ("_levelsClearedText", Count("Levels Cleared", "LevelsCleared")), ("_dailyLevelsClearedText", Count("Daily Levels Cleared", "DailyLevelsCleared")));

            // The exit button leaves as the back key does, and takes the back key's step off its stack.
            MobileBackButton back = EngineLoop.RootObjects().Select(o => o.GetComponent<MobileBackButton>()).First(b => b != null);
            Button exit = Sounded(Host.Build.Add<Button>(Host.Build.Object("Exit Button", stats)));
            exit.onClick.AddPersistentListener(enabler, nameof(SettingsMenuEnabler.ExitSettingsMenu));
            exit.onClick.AddPersistentListener(back, nameof(MobileBackButton.RemoveLastBackButtonFunctionality));

            // The ways in: each opens the menu and puts its exit on the back key's stack. The title's
            // and the board menu's buttons say where to come back to; the button beside a chosen
            // board moves the camera itself, and leaving goes back to the board.
            void Entry(GameObject item, Object target, string method)
            {
                Button button = Host.Build.Add<Button>(item);
                button.onClick.AddPersistentListener(target, method);
                button.onClick.AddPersistentListener(enabler, nameof(SettingsMenuEnabler.MobileButtonAddExitSettingsMenu));
                Sounded(button);
            }
            GameObject titleButton = Host.Build.Object("Title Settings Button", TitleScreen.transform, new Vector3(3.5f, -3.5f, 0f));
            Entry(titleButton, Host.Build.Add<ButtonSettingsMenu>(titleButton, ("_currentCameraPos", Root("Title Area").transform), ("_currentCameraOrtographicSize", 5f)),
                nameof(ButtonSettingsMenu.GoToSettings));
            Transform menu = Root("Board Menu").transform;
            GameObject menuButton = menu.Find("Menu Settings Button").gameObject, boardButton = menu.Find("Settings Button").gameObject;
            Entry(menuButton, menuButton.GetComponent<ButtonSettingsMenu>(), nameof(ButtonSettingsMenu.GoToSettings));
            Entry(boardButton, boardButton.GetComponent<ButtonMoveToSettings>(), nameof(ButtonMoveToSettings.PrepareSettingsMenu));
            boardButton.GetComponent<Button>().onClick.AddPersistentListener(CameraButton(boardButton, area.transform, SettingsOrthographicSize), nameof(MoveMainCameraButton.MoveCamera));

            GameObject music = Host.Build.Object("BGM");
            Host.Build.Add<BGM>(music, ("_selectedBGMTrack", track),
                ("_bgmList", BGMTracks.Select(t => Host.Build.Asset<AudioClipSO>(t, ("audioClip", Scenes.Clip(t)), ("loop", true))).ToList()));
            GameObject particles = Host.Build.Object("Background Particles");
            Host.Build.Add<BackgroundParticlesManager>(particles, ("_selectedActiveBackground", background), ("squares", Host.Build.Object("Squares", particles.transform)),
                ("circles", Host.Build.Object("Circles", particles.transform)), ("triangles", Host.Build.Object("Triangles", particles.transform)));
        }

        /// <summary>
        /// A toggle for each choice (named prefix and choice), in a group so that one is on, each
        /// setting the variable to its index when turned on.
        /// </summary>
        private static void Choices(Transform canvas, string prefix, string[] choices, SakuraInt variable)
        {
            ToggleGroup group = Host.Build.Add<ToggleGroup>(Host.Build.Object(prefix + "s", canvas));
            for (int i = 0; i < choices.Length; i++)
            {
                GameObject item = Host.Build.Object(prefix + " " + choices[i], group.transform);
                Toggle toggle = Host.Build.Add<Toggle>(item);
                toggle.group = group;
                toggle.onValueChanged.AddListener(Host.Build.Add<SettingsSakuraIntToggle>(item, ("_variableToSet", variable), ("_toggleValue", i)).SetNewValue);
            }
        }

        /// <summary>
        /// The previews: a peg going up and down at the board's intro/outro pace, one going through
        /// the discard, and one jumping round a triangle of three pegs (each pressed as it is jumped
        /// and idling now and then) at the pegs' pace, with the red and blue hints where it lands.
        /// </summary>
        private static void BuildShowcase(Transform showcase, SettingsAnimationPreviewToggle previewToggle)
        {
            PEGPieceManagerSO pegs = PEGPieceManagerSettings();
            GameObject Peg(string name, Vector3 position)
            {
                GameObject peg = Host.Build.Object(name, showcase, position);
                Host.Build.Add<SpriteRenderer>(peg);
                Host.Build.Add<Animator>(peg);
                return peg;
            }
            SettingsAnimationSpeedShowcase SpeedShowcase(string name, float x, bool discard)
            {
                GameObject peg = Peg(name, new Vector3(x, 0f, 0f));
                PegGraphs(peg, pegs);
                return Host.Build.Add<SettingsAnimationSpeedShowcase>(peg, ("_isDiscardAnimation", discard));
            }

            Vector3[] corners = { new Vector3(2f, 0f, 0f), new Vector3(4f, 0f, 0f), new Vector3(3f, 1.5f, 0f) };
            var sequence = new ShowcasePath[corners.Length];
            for (int i = 0; i < corners.Length; i++)
            {
                Vector3 from = corners[i], to = corners[(i + 1) % corners.Length];
                GameObject jumped = Peg("Jumped Peg " + (i + 1), (from + to) / 2f);
                Host.Build.Add<ShowcaseAnimation>(jumped, ("isTrigger", true), ("parameterName", pegs.idleParameterName), ("animationCooldown", new RangedFloat(2f, 5f)));
                BezierPath path = Host.Build.Add<BezierPath>(Host.Build.Object("Path " + (i + 1), showcase, from));
                path.SetLocalPoints(Vector3.zero, to - from);
                sequence[i] = new ShowcasePath { toFollow = path, peg = jumped.GetComponent<Animator>() };
            }
            GameObject Hint(string name, Vector3 position)
            {
                GameObject hint = Host.Build.Object(name, showcase, position);
                Host.Build.Add<SpriteRenderer>(hint);
                return hint;
            }

            Host.Build.Set(previewToggle, ("_introOutroAnimation", SpeedShowcase("Intro Outro Showcase", -2f, false)),
                ("_discardAnimation", SpeedShowcase("Discard Showcase", 0f, true)),
                ("_pathToFollowAnimation", Host.Build.Add<ShowcasePathFollow>(Peg("Path Showcase", corners[0]), ("pathSequence", sequence))),
                ("_redHint", Hint("Red Hint", corners[1])), ("_blueHint", Hint("Blue Hint", corners[2])));
        }

        /// <summary>The button with the menus' click sound (ButtonSoundEffect) added to its clicks.</summary>
        private static Button Sounded(Button button)
        {
            button.onClick.AddPersistentListener(Host.Build.Add<ButtonSoundEffect>(button.gameObject), nameof(ButtonSoundEffect.PlaySE));
            return button;
        }

        /// <summary>The scene object of that name at the root.</summary>
        private static GameObject Root(string name) => EngineLoop.RootObjects().First(o => o.name == name);

        #endregion
    }
}
