namespace Sakura.Core.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Custom inheretance from UnityEngine.UI.Button. 
    /// 
    /// This class can be used to create button with common funtionalities.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class SakuraButton : CustomMonoBehaviour
    {
        #region Fields

        protected Button _thisButton;
        protected bool _startHasPassed;

        #endregion

        #region Properties

        /// <summary>
        /// A button is interactable only while the shared lock is false. Subclasses can override
        /// this to add further conditions.
        /// </summary>
        protected virtual bool ToBeUnlockedCondition { get { return !UIHelper.Instance.areInteractablesLocked.LocalValue; } }

        #endregion

        #region OnInteractableValueChanged

        protected virtual void OnInteractableValueChanged(object sender, ValueChangedEventArgs<bool> args)
        {
            // Changes that arrive before Start are ignored because Start applies the current value
            // itself.
            if (!_startHasPassed)
            {
                return;
            }

            SetInteractableValue();
        }
        
        protected virtual void OnInteractableValueChanged(object sender, ValueChangedEventArgs<int> args)
        {
            if (!_startHasPassed)
            {
                return;
            }

            SetInteractableValue();
        }

        #endregion

        #region SetInteractableValue

        /// <summary>
        /// Set the button new interactable value.
        /// </summary>
        protected virtual void SetInteractableValue()
        {
            _thisButton.interactable = ToBeUnlockedCondition;
        } 

        #endregion

        #region Unity Events

        /// <summary>
        /// Handle events that occur at the object start time.
        /// </summary>
        protected virtual void Start()
        {
            // The flag is set only after the first update, so OnEnable calls that come before
            // Start are skipped and Start does the initial sync.
            UIHelper.Instance.areInteractablesLocked.Instance.ValueHasChanged += OnInteractableValueChanged;
            SetInteractableValue();
            _startHasPassed = true;
        }

        /// <summary>
        /// Stops listening to the shared lock, which outlives this button.
        /// </summary>
        protected virtual void OnDestroy()
        {
            // The lock's owner may already be gone when everything is torn down.
            if (UIHelper.Instance != null)
            {
                UIHelper.Instance.areInteractablesLocked.Instance.ValueHasChanged -= OnInteractableValueChanged;
            }
        }

        /// <summary>
        /// Handle events that occur at the object awake time.
        /// </summary>
        protected virtual void Awake()
        {
            // RequireComponent guarantees a Button on this object, so this lookup finds one.
            _thisButton = gameObject.GetComponent<Button>();
        }

        /// <summary>
        /// When the object is being reactivated, handles events that 
        /// occur at its activation time.
        /// </summary>
        protected virtual void OnEnable()
        {
            // On first activation OnEnable runs before Start. Skip here and let Start subscribe
            // and apply the value.
            if (!_startHasPassed)
            {
                return;
            }

            SetInteractableValue();
        }

        #endregion
    }
}
