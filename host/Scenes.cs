using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>The game's scenes, registered by name with the code that builds each.</summary>
    public static class Scenes
    {
        public const string Logo = "Logo";
        public const string Main = "Main";
        public const string Demo = "Demo";

        public static void Register()
        {
            SceneManager.Register(Logo, LogoScene.Build);
            SceneManager.Register(Main, MainScene.Build);
            SceneManager.Register(Demo, MainScene.BuildDemo);
        }

        /// <summary>A blank placeholder for missing art and sound.</summary>
        public static AudioClip Clip(string name)
        {
            AudioClip clip = AudioClip.Create(name, 44100, 1, 44100, false);
            return clip;
        }
    }
}
