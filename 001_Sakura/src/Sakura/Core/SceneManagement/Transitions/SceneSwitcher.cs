using UnityEngine;
using UnityEngine.SceneManagement;

namespace Sakura.Core.SceneManagement.Transitions
{
    /// <summary>
    /// Contains methods o switch scenes with pre-defined transitions.
    /// </summary>
    public static class SceneSwitcher
    {
        /// <summary>
        /// Makes a transition to a new scene that fades the current screen to a background colour and then fades in the new scene.
        /// </summary>
        /// <param name="sceneToLoad">Scene to load.</param>
        /// <param name="transitionDuration">Transition duration.</param>
        /// <param name="fadeColor">Fade color.</param>
        public static void FadeToScene(AsyncOperation sceneToLoad, float transitionDuration, Color fadeColor, float fadeDelay = 0f, LoadSceneMode loadSceneMode = LoadSceneMode.Single)
        {
            // sceneToLoad is an AsyncOperation the caller has already started;
            // usingAsyncOperations is set true only here, paired with it. Every helper defaults to
            // LoadSceneMode.Single, which unloads the current scenes, while Additive keeps them
            // loaded.
            var transition = new FadeTransition()
            {
                loadSceneMode = loadSceneMode,
                duration = transitionDuration,
                fadedDelay = fadeDelay,
                fadeToColor = fadeColor,
                sceneToLoad = sceneToLoad,
                usingAsyncOperations = true
            };

            // Every helper hands its transition to the single TransitionKit instance, and none of
            // them waits for the scene to load.
            TransitionKit.Instance.TransitionWithDelegate(transition);
        }
        /// <summary>
        /// Makes a transition to a new scene that fades the current screen to a background colour and then fades in the new scene.
        /// </summary>
        /// <param name="sceneToLoad">Scene to load.</param>
        /// <param name="transitionDuration">Transition duration.</param>
        /// <param name="fadeColor">Fade color.</param>
        public static void FadeToScene(string newSceneName, float transitionDuration, Color fadeColor, float fadeDelay = 0f, LoadSceneMode loadSceneMode = LoadSceneMode.Single)
        {
            // Name-based load: sceneToLoad is null and usingAsyncOperations is false, the opposite
            // pairing to the overload above.
            var transition = new FadeTransition()
            {
                nextSceneName = newSceneName,
                loadSceneMode = loadSceneMode,
                duration = transitionDuration,
                fadedDelay = fadeDelay,
                fadeToColor = fadeColor,
                sceneToLoad = null,
                usingAsyncOperations = false
            };

            TransitionKit.Instance.TransitionWithDelegate(transition);
        }

        /// <summary>
        /// Switches the scenes using multiple, horizontal slices to transition.
        /// </summary>
        /// <param name="newSceneName">New scene name.</param>
        /// <param name="transitionDuration">Transition duration.</param>
        /// <param name="numberOfDivisions">Number of divisions.</param>
        public static void VerticalSlicesToScene(string newSceneName, float transitionDuration, int numberOfDivisions, LoadSceneMode loadSceneMode = LoadSceneMode.Single)
        {
            // Only name, mode, duration and division count are set; all other transition fields
            // keep their own defaults.
            var transition = new VerticalSlicesTransition()
            {
                nextSceneName = newSceneName,
                loadSceneMode = loadSceneMode,
                duration = transitionDuration,
                divisions = numberOfDivisions
            };

            TransitionKit.Instance.TransitionWithDelegate(transition);
        }

        /// <summary>
        /// Switches the scenes using multiple, triangle slices to transition.
        /// </summary>
        /// <param name="newSceneName">New scene name.</param>
        /// <param name="transitionDuration">Transition duration.</param>
        /// <param name="numberOfDivisions">Number of divisions.</param>
        public static void TriangleSlicesToScene(string newSceneName, float transitionDuration, int numberOfDivisions, LoadSceneMode loadSceneMode = LoadSceneMode.Single)
        {
            // As with the slices above, numberOfDivisions is passed through as given.
            var transition = new TriangleSlicesTransition()
            {
                nextSceneName = newSceneName,
                loadSceneMode = loadSceneMode,
                duration = transitionDuration,
                divisions = numberOfDivisions
            };

            TransitionKit.Instance.TransitionWithDelegate(transition);
        }

        /// <summary>
        /// Switches the scenes by pixelating the outcoming scene and fading in the incoming one.
        /// </summary>
        /// <param name="newSceneName">New scene name.</param>
        /// <param name="transitionDuration">Transition duration.</param>
        /// <param name="pixellateMin">Pixellate minimum.</param>
        /// <param name="pixellateMax">Pixellate max.</param>
        /// <param name="pixelateEffect">Pixelate effect.</param>
        public static void PixelateToScene(string newSceneName, float transitionDuration, float pixellateMin, float pixellateMax, PixelateTransition.PixelateFinalScaleEffect pixelateEffect, float fadeDelay = 0f, LoadSceneMode loadSceneMode = LoadSceneMode.Single)
        {
            // fadeDelay fills the transition's pixelatedDelay field. pixellateMin and pixellateMax
            // are passed in the order received and are not reordered.
            var transition = new PixelateTransition()
            {
                nextSceneName = newSceneName,
                loadSceneMode = loadSceneMode,
                duration = transitionDuration,
                pixellateMin = pixellateMin,
                pixellateMax = pixellateMax,
                pixelatedDelay = fadeDelay,
                finalScaleEffect = pixelateEffect
            };

            TransitionKit.Instance.TransitionWithDelegate(transition);
        }

        /// <summary>
        /// Makes transitions to a new scene by twirling the outcoming scene to the center then twirling in the new scene
        /// Use to instantiate twirlTransition the special ways :").
        /// </summary>
        public static void TwirlToScene(TwirlTransition transition)
        {
            // The caller configures the whole transition, including nextSceneName and
            // loadSceneMode, and it is passed on unchanged.
            TransitionKit.Instance.TransitionWithDelegate(transition);
        }

        /// <summary>
        /// Makes a transition to a new scene that blurs the current screen and then fades in the new scene.
        /// </summary>
        /// <param name="newSceneName">New scene name.</param>
        /// <param name="transitionDuration">Transition duration.</param>
        /// <param name="blurMin">Blur minimum.</param>
        /// <param name="blurMax">Blur max.</param>
        public static void BlurToScene(string newSceneName, float transitionDuration, float blurMin, float blurMax, LoadSceneMode loadSceneMode = LoadSceneMode.Single)
        {
            // blurMin and blurMax are passed in the order received and are not reordered.
            var transition = new BlurTransition()
            {
                nextSceneName = newSceneName,
                loadSceneMode = loadSceneMode,
                duration = transitionDuration,
                blurMin = blurMin,
                blurMax = blurMax,
            };

            TransitionKit.Instance.TransitionWithDelegate(transition);
        }

        /// <summary>
        /// Transitions the scene.
        /// </summary>
        /// <param name="newSceneName">New scene name.</param>
        /// <param name="transitionDuration">Transition duration.</param>
        /// <param name="squaresColor">Squares color.</param>
        /// <param name="squareSize">Square size.</param>
        /// <param name="smoothness">Smoothness.</param>
        /// <param name="fadeDelay">Fade delay.</param>
        public static void SquaresToScene(string newSceneName, float transitionDuration, Color squaresColor, Vector2 squareSize, float smoothness, float fadeDelay = 0f, LoadSceneMode loadSceneMode = LoadSceneMode.Single)
        {
            // fadeDelay goes to fadedDelay, the same field FadeToScene sets.
            var transition = new SquaresTransition()
            {
                nextSceneName = newSceneName,
                loadSceneMode = loadSceneMode,
                duration = transitionDuration,
                squareColor = squaresColor,
                fadedDelay = fadeDelay,
                squareSize = squareSize,
                smoothness = smoothness
            };

            TransitionKit.Instance.TransitionWithDelegate(transition);
        }

        /// <summary>
        /// Transitions the scene.
        /// </summary>
        /// <param name="newSceneName">New scene name.</param>
        /// <param name="transitionDuration">Transition duration.</param>
        /// <param name="speed">Speed.</param>
        /// <param name="amplitude">Amplitude.</param>
        public static void RipplesToScene(string newSceneName, float transitionDuration, float speed, float amplitude, LoadSceneMode loadSceneMode = LoadSceneMode.Single)
        {
            var transition = new RippleTransition()
            {
                nextSceneName = newSceneName,
                loadSceneMode = loadSceneMode,
                duration = transitionDuration,
                amplitude = amplitude,
                speed = speed
            };

            TransitionKit.Instance.TransitionWithDelegate(transition);
        }

        /// <summary>
        /// Makes a transition to a new scene that is revealed through a `fish eye` shader effect.
        /// </summary>
        /// <param name="newSceneName">New scene name.</param>
        /// <param name="transitionDuration">Transition duration.</param>
        /// <param name="size">Size.</param>
        /// <param name="zoom">Zoom.</param>
        /// <param name="colorSeparation">Color separation.</param>
        public static void FishEyeToScene(string newSceneName, float transitionDuration, float size, float zoom, float colorSeparation, LoadSceneMode loadSceneMode = LoadSceneMode.Single)
        {
            var transition = new FishEyeTransition()
            {
                nextSceneName = newSceneName,
                loadSceneMode = loadSceneMode,
                duration = transitionDuration,
                size = size,
                zoom = zoom,
                colorSeparation = colorSeparation
            };

            TransitionKit.Instance.TransitionWithDelegate(transition);
        }

        /// <summary>
        /// Makes a transition akin to openning and closing a door (or it looks like it in 3D!).
        /// </summary>
        /// <param name="newSceneName">New scene name.</param>
        /// <param name="transitionDuration">Transition duration.</param>
        /// <param name="perspective">Perspective.</param>
        /// <param name="depth">Depth.</param>
        public static void DoorwayToScene(string newSceneName, float transitionDuration, float perspective, float depth, bool runInReverse, LoadSceneMode loadSceneMode = LoadSceneMode.Single)
        {
            // runInReverse maps to runEffectInReverse; perspective and depth are passed as given.
            var transition = new DoorwayTransition()
            {
                nextSceneName = newSceneName,
                loadSceneMode = loadSceneMode,
                duration = transitionDuration,
                perspective = perspective,
                depth = depth,
                runEffectInReverse = runInReverse
            };

            TransitionKit.Instance.TransitionWithDelegate(transition);
        }

        /// <summary>
        /// Makes a transition that blows in the next screen from the right in a violent wind.
        /// </summary>
        /// <param name="newSceneName">New scene name.</param>
        /// <param name="transitionDuration">Transition duration.</param>
        /// <param name="windVerticalSegments">Wind vertical segments.</param>
        /// <param name="size">Size.</param>
        public static void WindToScene(string newSceneName, float transitionDuration, float windVerticalSegments, float size, bool useCurvedWind, LoadSceneMode loadSceneMode = LoadSceneMode.Single)
        {
            // windVerticalSegments is a float here and is passed through as given.
            var transition = new WindTransition()
            {
                nextSceneName = newSceneName,
                loadSceneMode = loadSceneMode,
                duration = transitionDuration,
                size = size,
                useCurvedWind = useCurvedWind,
                windVerticalSegments = windVerticalSegments
            };

            TransitionKit.Instance.TransitionWithDelegate(transition);
        }

        /// <summary>
        /// Creates a transition between scenes using a mask.
        /// </summary>
        /// <param name="newSceneName">New scene name.</param>
        /// <param name="transitionDuration">Transition duration.</param>
        /// <param name="maskTexture">Mask texture.</param>
        /// <param name="backgroundColor">Background color.</param>
        public static void MaskToScene(string newSceneName, float transitionDuration, Texture2D maskTexture, Color backgroundColor, LoadSceneMode loadSceneMode = LoadSceneMode.Single)
        {
            // maskTexture is passed by reference; no fallback is used when it is null.
            var transition = new ImageMaskTransition()
            {
                nextSceneName = newSceneName,
                loadSceneMode = loadSceneMode,
                duration = transitionDuration,
                maskTexture = maskTexture,
                backgroundColor = backgroundColor
            };

            TransitionKit.Instance.TransitionWithDelegate(transition);
        }
    }
}
