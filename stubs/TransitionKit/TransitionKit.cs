// Stand-in for TransitionKit (prime31, as customised by the project): the TransitionKit singleton
// (a MonoBehaviour on a DontDestroyOnLoad GameObject), the ITransitionKitDelegate interface and the
// scene transitions SceneSwitcher builds. Nothing is drawn: a transition obscures the screen over
// half its duration (Progress 0 -> 1), loads the next scene (activates its AsyncOperation, or
// SceneManager.LoadScene(nextSceneName, loadSceneMode) when a name is set), waits its delay, then
// reveals over the other half (Progress 1 -> 0). It runs as an MEC coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>What a transition gives TransitionKit.</summary>
public interface ITransitionKitDelegate
{
    Shader ShaderForTransition();
    Mesh MeshForDisplay();
    Texture2D TextureForDisplay();

    /// <summary>The transition's sequence; yield null for a frame, an IEnumerator to run it, an AsyncOperation to wait for it.</summary>
    IEnumerator OnScreenObscured(TransitionKit transitionKit);
}

/// <summary>Runs one transition at a time.</summary>
public class TransitionKit : MonoBehaviour
{
    private static TransitionKit _instance;

    public static TransitionKit Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("TransitionKit");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<TransitionKit>();
            }
            return _instance;
        }
    }

    /// <summary>True while a transition runs (a new one is ignored then).</summary>
    public bool IsInTransition { get; private set; }

    /// <summary>How much the effect covers the screen: 0 clear, 1 obscured.</summary>
    public float Progress { get; set; }

    public void TransitionWithDelegate(ITransitionKitDelegate transitionKitDelegate)
    {
        if (IsInTransition || transitionKitDelegate == null)
        {
            return;
        }
        IsInTransition = true;
        Timing.RunCoroutine(Run(transitionKitDelegate));
    }

    private IEnumerator<float> Run(ITransitionKitDelegate transition)
    {
        transition.ShaderForTransition();
        transition.MeshForDisplay();
        transition.TextureForDisplay();
        var stack = new Stack<IEnumerator>();
        stack.Push(transition.OnScreenObscured(this));
        while (stack.Count > 0)
        {
            var top = stack.Peek();
            bool moved;
            try
            {
                moved = top != null && top.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                break;
            }
            if (!moved)
            {
                stack.Pop();
            }
            else if (top.Current is IEnumerator nested)
            {
                stack.Push(nested);
            }
            else if (top.Current is AsyncOperation operation)
            {
                while (!operation.isDone)
                {
                    yield return Timing.WaitForOneFrame;
                }
            }
            else
            {
                yield return Timing.WaitForOneFrame;
            }
        }
        Progress = 0f;
        IsInTransition = false;
    }

    /// <summary>Moves Progress from <paramref name="from"/> to <paramref name="to"/> over <paramref name="duration"/> seconds.</summary>
    public IEnumerator TickProgress(float from, float to, float duration)
    {
        for (float elapsed = 0f; elapsed < duration; elapsed += Time.deltaTime)
        {
            Progress = Mathf.Lerp(from, to, elapsed / duration);
            yield return null;
        }
        Progress = to;
    }

    public IEnumerator WaitForSeconds(float seconds)
    {
        for (float elapsed = 0f; elapsed < seconds; elapsed += Time.deltaTime)
        {
            yield return null;
        }
    }

    private void OnDestroy()
    {
        if (ReferenceEquals(_instance, this))
        {
            _instance = null;
        }
    }
}

/// <summary>Common part of the scene transitions: obscure, load, delay, reveal.</summary>
public abstract class SceneTransition : ITransitionKitDelegate
{
    public string nextSceneName;
    public LoadSceneMode loadSceneMode;
    public float duration = 0.5f;

    /// <summary>Time the screen stays obscured after the load.</summary>
    protected virtual float ObscuredDelay
    {
        get { return 0f; }
    }

    public virtual Shader ShaderForTransition() { return null; }
    public virtual Mesh MeshForDisplay() { return null; }
    public virtual Texture2D TextureForDisplay() { return null; }

    public virtual IEnumerator OnScreenObscured(TransitionKit transitionKit)
    {
        yield return transitionKit.TickProgress(0f, 1f, duration / 2f);
        yield return LoadNextScene();
        if (ObscuredDelay > 0f)
        {
            yield return transitionKit.WaitForSeconds(ObscuredDelay);
        }
        yield return transitionKit.TickProgress(1f, 0f, duration / 2f);
    }

    protected virtual IEnumerator LoadNextScene()
    {
        if (!string.IsNullOrEmpty(nextSceneName))
        {
            SceneManager.LoadScene(nextSceneName, loadSceneMode);
            yield return null;
        }
    }
}

public class FadeTransition : SceneTransition
{
    public Color fadeToColor = Color.black;
    public float fadedDelay;
    /// <summary>An already started load, activated once the screen is obscured (when usingAsyncOperations).</summary>
    public AsyncOperation sceneToLoad;
    public bool usingAsyncOperations;

    protected override float ObscuredDelay
    {
        get { return fadedDelay; }
    }

    protected override IEnumerator LoadNextScene()
    {
        if (usingAsyncOperations && sceneToLoad != null)
        {
            sceneToLoad.allowSceneActivation = true;
            yield return sceneToLoad;
            yield break;
        }
        yield return base.LoadNextScene();
    }
}

public class VerticalSlicesTransition : SceneTransition
{
    public int divisions = 5;
}

public class TriangleSlicesTransition : SceneTransition
{
    public int divisions = 5;
}

public class PixelateTransition : SceneTransition
{
    public enum PixelateFinalScaleEffect
    {
        ToPoint
    }

    public float pixellateMin = 1f;
    public float pixellateMax = 40f;
    public float pixelatedDelay;
    public PixelateFinalScaleEffect finalScaleEffect = PixelateFinalScaleEffect.ToPoint;

    protected override float ObscuredDelay
    {
        get { return pixelatedDelay; }
    }
}

public class TwirlTransition : SceneTransition
{
}

public class BlurTransition : SceneTransition
{
    public float blurMin;
    public float blurMax = 0.01f;
}

public class SquaresTransition : SceneTransition
{
    public Color squareColor = Color.black;
    public float fadedDelay;
    public Vector2 squareSize = new Vector2(13f, 9f);
    public float smoothness = 0.5f;

    protected override float ObscuredDelay
    {
        get { return fadedDelay; }
    }
}

public class RippleTransition : SceneTransition
{
    public float amplitude = 100f;
    public float speed = 50f;
}

public class FishEyeTransition : SceneTransition
{
    public float size = 0.2f;
    public float zoom = 100f;
    public float colorSeparation = 0.2f;
}

public class DoorwayTransition : SceneTransition
{
    public float perspective = 1.5f;
    public float depth = 3f;
    public bool runEffectInReverse;
}

public class WindTransition : SceneTransition
{
    public float size = 0.3f;
    public bool useCurvedWind;
    public float windVerticalSegments = 300f;
}

public class ImageMaskTransition : SceneTransition
{
    public Texture2D maskTexture;
    public Color backgroundColor = Color.black;
}
