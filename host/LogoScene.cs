using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The Logo scene: the logo intro sequence with its patronage text, stamp, wind and black
    /// overlay, and the skip button; it switches to the Main scene.
    /// </summary>
    public static class LogoScene
    {
        public static void Build()
        {
            GameObject camera = Host.Build.Object("Main Camera");
            camera.tag = "MainCamera";
            Host.Build.Add<Camera>(camera).orthographic = true;

            GameObject canvas = Host.Build.Object("Logo Canvas");
            Host.Build.Add<Canvas>(canvas);
            GameObject text = Host.Build.Object("Patronage Text", canvas.transform);
            TextMeshProUGUI patronage = Host.Build.Add<TextMeshProUGUI>(text);
            patronage.text = "With the patronage of our players";

            GameObject wind = Host.Build.Object("Wind");
            AudioSource windSource = Host.Build.Add<AudioSource>(wind);
            windSource.clip = Scenes.Clip("Wind");
            windSource.loop = true;
            windSource.volume = 0.6f;
            windSource.playOnAwake = true;

            GameObject stamp = Host.Build.Object("Stamp", active: false);
            Host.Build.Add<AudioSource>(stamp);
            SkeletonAnimation skeleton = Host.Build.Add<SkeletonAnimation>(stamp);
            skeleton.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            skeleton.skeletonDataAsset.skeletonData.AddAnimation("Stamp", 1f, (0.3f, "Stamp"));
            Host.Build.Set(skeleton, ("_animationName", "Stamp"));
            Host.Build.Add<LogoStamp>(stamp, ("toPlay", Scenes.Clip("Stamp")));

            GameObject logo = Host.Build.Object("Logo Animation Sequence");
            Host.Build.Add<AudioSource>(logo);
            LogoAnimationSequence sequence = Host.Build.Add<LogoAnimationSequence>(logo,
                ("blackTexture", new Texture2D(1, 1)),
                ("writingME", Scenes.Clip("Writing")),
                ("sceneToTransitionTo", Scenes.Main),
                ("patronageText", patronage),
                ("stamp", stamp),
                ("windAudioSource", windSource));

            GameObject skipCanvas = Host.Build.Object("Skip Canvas");
            Canvas skipCanvasComponent = Host.Build.Add<Canvas>(skipCanvas);
            GameObject skip = Host.Build.Object("Skip Button", skipCanvas.transform);
            Button skipButton = Host.Build.Add<Button>(skip);
            ButtonSkipAnimation skipAnimation = Host.Build.Add<ButtonSkipAnimation>(skip,
                ("_toStop", sequence), ("_parentCanvas", skipCanvasComponent));
            skipButton.onClick.AddListener(skipAnimation.SkipLogoAnimation);

            Host.Build.Finish();
        }
    }
}
