/*
 * Play/pause button for the settings-menu animation previews. It drives two
 * SettingsAnimationSpeedShowcase pieces and a ShowcasePathFollow together. One flag tracks whether
 * the preview is running, and each toggle flips that flag and every preview. Stopping also resets
 * all three and shows the play sprite. A change to either speed setting auto-starts a stopped
 * preview while this object is active. A movement-hints setting shows or hides two hint objects.
 */
using Sakura.Core;
using Sakura.Core.Tools;
using UnityEngine;
using UnityEngine.UI;

public class SettingsAnimationPreviewToggle : CustomMonoBehaviour
{
    #region Fields/Properties

    // Variables to subscribe to
    [Header("Variables To Subscribe To")]
    [SerializeField] private SakuraInt _pegPieceSpeed;
    /// <summary>
    /// Both speed settings share one handler, so a change to either starts the preview.
    /// </summary>
    [SerializeField] private SakuraInt _animationSpeed;
    [SerializeField] private SakuraBool _movementHints;

    // Scene Items
    [Header("Settings Scene Items")]
    [SerializeField] private SettingsAnimationSpeedShowcase _discardAnimation;
    [SerializeField] private SettingsAnimationSpeedShowcase _introOutroAnimation;
    [SerializeField] private ShowcasePathFollow _pathToFollowAnimation;
    [SerializeField] private GameObject _redHint;
    [SerializeField] private GameObject _blueHint;

    [SerializeField] private Sprite _pauseSprite;
    /// <summary>
    /// Shown while the preview is stopped; the pause sprite is shown while it runs.
    /// </summary>
    [SerializeField] private Sprite _playSprite;

    // Components
    private Image _thisImage;

    // Control variables
    private bool _previewIsRunning = false;

    #endregion

    #region Methods
    #region Private
    #region EventHandlers

    /// <summary>
    /// Starts the preview only if it is stopped and this object is active; a change while running
    /// does nothing.
    /// </summary>
    private void OnAnimationSpeedChange(object sender, ValueChangedEventArgs<int> args)
    {
        if (!_previewIsRunning && gameObject.activeSelf)
            TogglePreview();
    }

    private void OnMovementHintsChange(object sender, ValueChangedEventArgs<bool> args)
    {
        _redHint.SetActive(args.newValue);
        _blueHint.SetActive(args.newValue);
    }
    #endregion
    #endregion

    #region Public

    /// <summary>
    /// Called on its own when leaving the settings menu. Each showcase's ResetState also kills its
    /// preview coroutine, which leaves this flag and the previews stopped together.
    /// </summary>
    public void ResetPreview()
    {
        _discardAnimation.ResetState();
        _introOutroAnimation.ResetState();
        _pathToFollowAnimation.ResetState();
        _thisImage.sprite = _playSprite;
        _previewIsRunning = false;
    }

    /// <summary>
    /// The flag is flipped first so the branch below sees the new state: stopping runs a full
    /// reset, and starting only swaps to the pause sprite.
    /// </summary>
    public void TogglePreview()
    {
        _previewIsRunning = !_previewIsRunning;

        _discardAnimation.ToggleAnimationPreview();
        _introOutroAnimation.ToggleAnimationPreview();
        _pathToFollowAnimation.ToggleAnimationPreview();

        if (!_previewIsRunning)
            ResetPreview();
        else
            _thisImage.sprite = _pauseSprite;
    }

    #endregion
    #endregion

    #region Unity

    private void Awake()
    {
        _thisImage = gameObject.GetComponent<Image>();
    }

    private void Start()
    {
        // Applies the stored hint setting once, since the change handler only covers later
        // changes.
        bool movementHints = _movementHints.LocalValue;
        _redHint.SetActive(movementHints);
        _blueHint.SetActive(movementHints);
        _pegPieceSpeed.Instance.ValueHasChanged += OnAnimationSpeedChange;
        _animationSpeed.Instance.ValueHasChanged += OnAnimationSpeedChange;
        _movementHints.Instance.ValueHasChanged += OnMovementHintsChange;
    }

    /// <summary>
    /// Removes all three subscriptions added in Start, including both speed variables pointing at
    /// the same handler.
    /// </summary>
    private void OnDestroy()
    {
        _pegPieceSpeed.Instance.ValueHasChanged -= OnAnimationSpeedChange;
        _animationSpeed.Instance.ValueHasChanged -= OnAnimationSpeedChange;
        _movementHints.Instance.ValueHasChanged -= OnMovementHintsChange;
    }
    #endregion

}
