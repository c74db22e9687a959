/*
 * Drives the game through Session commands to check the logo intro, the values set on first
 * launch, saving and loading of variables, and the audio and video settings. Each test starts its
 * own Session, moves it on with "wait", "click" and "set" commands, and reads either the text that
 * "show" returns or live singletons such as GameSettingsManager and SakuraVariableManager. Saving
 * is checked by saving, then calling Restart or opening a new Session on the same DataPath, and
 * reading the values back.
 */
using System.IO;
using Sakura.Core;
using Sakura.Core.SceneManagement;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The logo intro, first launch, saved progress and the audio and video settings in the settings menu (J1-J5).</summary>
    public class FrameworkTests
    {
        /// <summary>
        /// Reads one exposed parameter of the master mixer in decibels; the bool that GetFloat
        /// returns is ignored, so only the caller's assert checks the name.
        /// </summary>
        private static float MixerDecibels(string exposedName)
        {
            GameSettingsManager.Instance.audioSettings.masterMixer.GetFloat(exposedName, out float value);
            return value;
        }

        [Fact]
        public void LogoIntroRevealsTheTextPlaysTheStampAndSwitchesToMain()
        {
            using var session = new Session(Host.Scenes.Logo);
            // The waits add up across calls: the text is empty at 0 s, partly revealed at 5 s, the
            // stamp plays at 10.5 s, the logo is still up at 15.5 s and Main has replaced it by
            // 18.5 s.
            Assert.Contains("Patronage Text (0, 0) text=\"\"", session.Run("show Logo Canvas"));
            Assert.Contains("text=\"With the pa", session.Run("wait 5", "show Logo Canvas"));
            string stamped = session.Run("wait 5.5", "show Stamp");
            Assert.Contains("Stamp (0, 0) playing=Stamp", stamped);
            Assert.Contains("Logo Canvas", session.Run("wait 5", "show"));
            session.Run("wait 3");
            Assert.Contains("Sakura Managers", session.Run("show"));
            Assert.DoesNotContain("Logo Canvas", session.Run("show"));
        }

        [Fact]
        public void SkipButtonGoesStraightToTheSwitch()
        {
            using var session = new Session(Host.Scenes.Logo);
            // Skipped at 1 s, the switch is done by 4 s instead of 18.5 s; the skip canvas turns
            // off, so a second tap finds the button not clickable.
            session.Run("wait 1", "click Skip Button");
            Assert.Contains("canvas=off", session.Run("show Skip Canvas"));
            Assert.Contains("not clickable", session.Run("click Skip Button"));
            session.Run("wait 3");
            Assert.Contains("Sakura Managers", session.Run("show"));
        }

        [Fact]
        public void FirstLaunchRollsAndFreezesFunValueOnceAndCountsSeconds()
        {
            var session = new Session();
            session.Run("wait 2.1");
            Assert.Equal(60, Application.targetFrameRate);
            // FunValue is rolled in 0..100 on the first launch and frozen, so the restart below
            // must read the same number back; 2.1 s of play counts as 2 whole seconds.
            int funValue = GameSettingsManager.Instance.FunValue.LocalValue;
            Assert.InRange(funValue, 0, 100);
            Assert.True(GameSettingsManager.Instance.FunValue.IsLocalValueFrozen);
            Assert.False(GameSettingsManager.Instance.IsFirstTimePlaying.LocalValue);
            Assert.Equal(2, GameSettingsManager.Instance.SecondsPlayed.LocalValue);

            using (session = session.Restart())
            {
                session.Run("wait 1");
                Assert.Equal(funValue, GameSettingsManager.Instance.FunValue.LocalValue);
                Assert.False(GameSettingsManager.Instance.IsFirstTimePlaying.LocalValue);
            }
        }

        [Fact]
        public void SavedValuesLoadAgainOnTheNextStartAndKeepTheBackup()
        {
            var session = new Session();
            session.Run("wait 0.5");
            // Saved twice with different values so that Blossom_Night.sakura exists; the restart
            // must load the later 4400.
            GameSettingsManager.Instance.SecondsPlayed.LocalValue = 4321;
            SakuraVariableManager.Instance.SaveAllValues();
            GameSettingsManager.Instance.SecondsPlayed.LocalValue = 4400;
            SakuraVariableManager.Instance.SaveAllValues();
            Assert.True(File.Exists(Path.Combine(session.DataPath, "Blossom_Night.sakura")));

            using (session = session.Restart())
            {
                // The range allows for one second counted between the load and this check.
                Assert.InRange(GameSettingsManager.Instance.SecondsPlayed.LocalValue, 4400, 4401);
            }
        }

        [Fact]
        public void ASaveCutOffAfterTheBackupLoadsTheBackup()
        {
            var session = new Session();
            session.Run("wait 0.5");
            GameSettingsManager.Instance.SecondsPlayed.LocalValue = 777;
            SakuraVariableManager.Instance.SaveAllValues();
            // The second save gives Blossom_Night.sakura, as in the test above; the session is
            // disposed before Blossom.sakura is deleted, and a new Session on the same data path
            // must still find 777.
            SakuraVariableManager.Instance.SaveAllValues();
            session.Dispose();
            File.Delete(Path.Combine(session.DataPath, "Blossom.sakura"));

            using (session = new Session(dataPath: session.DataPath))
            {
                Assert.InRange(GameSettingsManager.Instance.SecondsPlayed.LocalValue, 777, 778);
            }
        }

        [Fact]
        public void VolumeSliderAndMuteToggleChangeTheMixerAndAreSaved()
        {
            var session = SettingsTests.InSettingsMenu();
            session.Run("set Master Volume 0.5");
            // A slider value of 0.5 is 20·log10(0.5) ≈ −6.0206 dB, compared to three decimals; the
            // label shows the slider value, not decibels.
            Assert.Equal(-6.0206f, MixerDecibels(AudioSettings.EXPOSED_MASTER_VOLUME_MIXER), 3);
            Assert.Contains("text=\"0.5\"", session.Run("show Master Volume Text"));
            session.Run("set BGM Mute on");
            // Mute drives the BGM parameter down to −80 dB and is kept in IsMute.
            Assert.Equal(-80f, MixerDecibels(AudioSettings.EXPOSED_BGM_VOLUME_MIXER), 3);
            Assert.True(GameSettingsManager.Instance.audioSettings.BGM.IsMute.LocalValue);

            using (session = session.Restart())
            {
                // After the restart, the slider, the toggle and the mixer are set from the saved
                // values; unmuting brings BGM back to 0 dB.
                session.Run("wait 0.5");
                Assert.Contains("slider=0.5", session.Run("show Master Volume"));
                Assert.Contains("toggle=on", session.Run("show BGM Mute"));
                Assert.Equal(-80f, MixerDecibels(AudioSettings.EXPOSED_BGM_VOLUME_MIXER), 3);
                session.Run("set BGM Mute off");
                Assert.Equal(0f, MixerDecibels(AudioSettings.EXPOSED_BGM_VOLUME_MIXER), 3);
            }
        }

        [Fact]
        public void VideoSettingsApplyAndAreSaved()
        {
            var session = SettingsTests.InSettingsMenu();
            Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
            // Starting from 1920x1080 fullscreen, the toggle, dropdown index 1 and VSync 0 are
            // only staged, so vSyncCount stays 1 until Apply.
            session.Run("set Fullscreen off", "set Resolution 1", "set VSync 0");
            Assert.Equal(1, QualitySettings.vSyncCount);
            session.Run("click Apply");
            Assert.Equal((1366, 768, false), (Screen.width, Screen.height, Screen.fullScreen));
            Assert.Equal(0, QualitySettings.vSyncCount);

            using (session = session.Restart())
            {
                // The restart shows dropdown index 1, labelled 1366 x 768, and applies the saved
                // resolution and window mode at start.
                string shown = session.Run("wait 0.5", "show Settings Area");
                Assert.Contains("Resolution (8, 23) dropdown=1 \"1366 x 768\"", shown);
                Assert.Contains("Fullscreen (8, 23) toggle=off", shown);
                Assert.Equal((1366, 768, false), (Screen.width, Screen.height, Screen.fullScreen));
            }
        }
    }
}
