/*
 * Builds the Main scene's objects in a fixed order: the camera, then the framework managers, then
 * the extras, play, tutorial, daily-level and settings parts, and finally Host.Build.Finish.
 * BuildFramework fills the audio, video, save-file and initialization settings objects with named
 * variables before handing them to GameSettingsManager. Channels drives three things: the
 * persistent audio variable names, the AudioSettings field names, and the indices that
 * BuildSettingsArea casts to the controllers' EAudioType enums. Its order must therefore match
 * those enums.
 */
using System;
using Sakura.Core;
using Sakura.Core.Tools;
using Sakura.Core.UI;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Persistence = Sakura.Core.BaseSakuraVariableSO.EVariablePersistenceType;

namespace Host
{
    /// <summary>
    /// The Main scene, the one the game plays in: the framework's managers, the play part
    /// (MainScene.Play.cs), the title and menus (MainScene.Menu.cs), the extras
    /// (MainScene.Extras.cs), the daily levels (MainScene.Daily.cs) and the settings menu
    /// (MainScene.Settings.cs) with the audio and video controls built here.
    /// </summary>
    public static partial class MainScene
    {
        /// <summary>The audio channels in AudioSliderController.EAudioType's order.</summary>
        public static readonly string[] Channels = { "Master", "BGM", "SE", "Actions", "Footsteps", "Menus", "ME", "Ambient", "Jingles", "Voice" };

        public static void Build()
        {
            GameObject camera = BuildCamera();
            BuildFramework();
            BuildExtras();
            // The camera is built first because the play part receives it. BuildPlay's result then
            // goes straight to BuildTutorial.
            BuildTutorial(BuildPlay<GameManager>(camera));
            BuildDailyLevels();
            BuildSettingsMenu();
            // Runs once, after every part of the scene has been added.
            Host.Build.Finish();
        }

        /// <summary>The orthographic main camera.</summary>
        private static GameObject BuildCamera()
        {
            GameObject camera = Host.Build.Object("Main Camera");
            camera.tag = "MainCamera";
            Camera cameraComponent = Host.Build.Add<Camera>(camera);
            cameraComponent.orthographic = true;
            // An orthographic size of 5 is half the view height, so the camera shows 10 world
            // units from bottom to top.
            cameraComponent.orthographicSize = 5f;
            return camera;
        }

        /// <summary>The framework's managers; they live across scene loads.</summary>
        private static void BuildFramework()
        {
            GameObject managers = Host.Build.Object("Sakura Managers");
            Host.Build.Add<ScenePersistentGameObject>(managers);
            Host.Build.Add<SakuraVariableManager>(managers);

            var initialization = new InitializationSettings();
            // Private fields are set by name from the tuples. FirstTimePlaying starts true, and
            // the other two counters are created by Host.Build.Int with no value given here.
            Host.Build.Set(initialization,
                ("settings", Host.Build.Asset<InitializationSettingsSO>("Initialization Settings", ("targetFrameRate", 60))),
                ("_firstTimePlaying", Host.Build.Bool("FirstTimePlaying", true)),
                ("_funValue", Host.Build.Int("FunValue")),
                ("_secondsPlayed", Host.Build.Int("SecondsPlayed")));

            var audio = new AudioSettings { masterMixer = new AudioMixer { name = "Master Mixer" } };
            // Each channel gets two variables named from it, a volume starting at 1 and a mute
            // flag starting false. For "BGM" these are "BGMVolume" and "BGMIsMute".
            foreach (string channel in Channels)
            {
                var option = new AudioOption
                {
                    Volume = Host.Build.Variable<SakuraFloat, SakuraFloatSO, float>(channel + "Volume", 1f, Persistence.ImmediatePersistent),
                    IsMute = Host.Build.Variable<SakuraBool, SakuraBoolSO, bool>(channel + "IsMute", false, Persistence.ImmediatePersistent)
                };
                // The field name is the lowercased channel with a leading underscore. "Footsteps"
                // becomes "_footsteps", so each entry in Channels must match a field of
                // AudioSettings.
                Host.Build.Set(audio, ("_" + channel.ToLowerInvariant(), option));
            }

            var saveFile = new SaveFileSettings();
            saveFile.preDefinedSettings = Host.Build.Asset<SaveFileSettingsSO>("Save File Settings",
                ("divideTemporalFromPersistent", true), ("encryptFiles", true), ("keepLastValidSessionValues", true));

            // vSync starts at 1, which is "Every V Blank" in the dropdown options added in
            // BuildSettingsArea. Both resolution indices start at 0, and fullscreen starts on.
            var video = new VideoSettings
            {
                vSync = Host.Build.Variable<SakuraInt, SakuraIntSO, int>("VSync", 1, Persistence.ImmediatePersistent),
                selectedWindowedResolution = Host.Build.Variable<SakuraInt, SakuraIntSO, int>("SelectedWindowedResolution", 0, Persistence.ImmediatePersistent),
                selectedFullscreenResolution = Host.Build.Variable<SakuraInt, SakuraIntSO, int>("SelectedFullscreenResolution", 0, Persistence.ImmediatePersistent),
                usingFullscreen = Host.Build.Variable<SakuraBool, SakuraBoolSO, bool>("UsingFullscreen", true, Persistence.ImmediatePersistent)
            };

            // The manager is added only after all four settings objects are complete, and each is
            // passed under its field name.
            Host.Build.Add<GameSettingsManager>(managers,
                ("initializationSettings", initialization), ("audioSettings", audio),
                ("saveFileSettings", saveFile), ("videoSettings", video));
            Host.Build.Add<InitializationManager>(managers);
            Host.Build.Add<ResolutionManager>(managers);
            Host.Build.Add<UIHelper>(managers, ("areInteractablesLocked", RuntimeBool("AreInteractablesLocked")));
        }

        /// <summary>
        /// The settings menu's audio and video controls (MainScene.Settings.cs): a volume text,
        /// slider and mute toggle for each channel on the audio canvas, and the resolution,
        /// fullscreen and vSync controls with their Apply button on the visuals canvas.
        /// </summary>
        private static void BuildSettingsArea(Transform audioCanvas, Transform visualsCanvas)
        {
            for (int i = 0; i < Channels.Length; i++)
            {
                // The channel index becomes the enum value. For example, i = 2 gives "SE" and the
                // third EAudioType value, so reordering Channels would pair the wrong names and
                // types.
                var type = (AudioSliderController.EAudioType)i;
                GameObject text = Host.Build.Object(Channels[i] + " Volume Text", audioCanvas);
                Host.Build.Add<Text>(text);
                VolumeText volumeText = Host.Build.Add<VolumeText>(text, ("audioType", type));

                GameObject slider = Host.Build.Object(Channels[i] + " Volume", audioCanvas);
                Slider sliderComponent = Host.Build.Add<Slider>(slider);
                AudioSliderController sliderController = Host.Build.Add<AudioSliderController>(slider, ("audioType", type));
                // Listeners run in the order they were added, so on each slider change the
                // settings value is updated before the volume text is refreshed.
                sliderComponent.onValueChanged.AddListener(sliderController.UpdateSettingsValue);
                sliderComponent.onValueChanged.AddListener(value => volumeText.UpdateText());

                GameObject mute = Host.Build.Object(Channels[i] + " Mute", audioCanvas);
                Toggle toggle = Host.Build.Add<Toggle>(mute);
                // The toggle uses its own EAudioType enum but the same index, so that enum must
                // follow Channels' order as well.
                AudioToggleController toggleController = Host.Build.Add<AudioToggleController>(mute, ("audioType", (AudioToggleController.EAudioType)i));
                toggle.onValueChanged.AddListener(toggleController.UpdateSettingsValue);
            }

            GameObject resolution = Host.Build.Object("Resolution", visualsCanvas);
            Dropdown resolutionDropdown = Dropdown(resolution);
            ResolutionDropdownController resolutionController = Host.Build.Add<ResolutionDropdownController>(resolution);
            resolutionDropdown.onValueChanged.AddListener(resolutionController.UpdateSettingsValue);

            GameObject fullscreen = Host.Build.Object("Fullscreen", visualsCanvas);
            Toggle fullscreenToggle = Host.Build.Add<Toggle>(fullscreen);
            // The fullscreen controller is given the resolution controller as its resolutionsList,
            // which is why the resolution dropdown is built first.
            FullscreenToggleController fullscreenController = Host.Build.Add<FullscreenToggleController>(fullscreen, ("resolutionsList", resolutionController));
            fullscreenToggle.onValueChanged.AddListener(fullscreenController.UpdateSettingsValue);

            GameObject vSync = Host.Build.Object("VSync", visualsCanvas);
            Dropdown vSyncDropdown = Dropdown(vSync);
            // Option indices 0 to 2 are the values the dropdown reports to the vSync controller,
            // and they line up with the persistent VSync variable.
            vSyncDropdown.AddOptions(new System.Collections.Generic.List<string> { "No vSync", "Every V Blank", "Every Second V Blank" });
            VSyncDropdownController vSyncController = Host.Build.Add<VSyncDropdownController>(vSync);
            vSyncDropdown.onValueChanged.AddListener(vSyncController.UpdateSettingsValue);

            GameObject apply = Host.Build.Object("Apply", visualsCanvas);
            Button applyButton = Host.Build.Add<Button>(apply);
            VideoSettingsApplyButtonController applyController = Host.Build.Add<VideoSettingsApplyButtonController>(apply);
            // ApplyChanges is the only listener on the Apply button.
            applyButton.onClick.AddListener(applyController.ApplyChanges);
        }

        /// <summary>A dropdown with its caption label.</summary>
        private static Dropdown Dropdown(GameObject item)
        {
            // The caption Text sits on a child named "Label", and it is the dropdown's
            // captionText.
            GameObject label = Host.Build.Object("Label", item.transform);
            return Host.Build.Add<Dropdown>(item, ("captionText", Host.Build.Add<Text>(label)));
        }
    }
}
