// Stand-in for UnityEngine.UI's Selectable and Button (Unity UI package): the interactable state,
// the target graphic and the click event, plus a host-facing Press() for a player's tap.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Base of the interactive UI controls.</summary>
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        /// <summary>The graphic the control tints; when unset, the Graphic on the same object.</summary>
        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null)
                {
                    m_TargetGraphic = GetComponent<Graphic>();
                }
                return m_TargetGraphic;
            }
            set => m_TargetGraphic = value;
        }

        /// <summary>The target graphic as an Image.</summary>
        public Image image
        {
            get => targetGraphic as Image;
            set => m_TargetGraphic = value;
        }

        public virtual bool IsInteractable() => m_Interactable;

        /// <summary>Makes this the selected control; there is no EventSystem, so only input fields react.</summary>
        public virtual void Select()
        {
        }

        /// <summary>True when a player's tap would reach this control: active, enabled and interactable.</summary>
        protected bool CanBePressed => IsActive() && IsInteractable();
    }

    /// <summary>A push button.</summary>
    public class Button : Selectable
    {
        /// <summary>The event raised by a click.</summary>
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick ??= new ButtonClickedEvent();
            set => m_OnClick = value;
        }

        /// <summary>
        /// Host-facing: a player's tap. Invokes onClick only when the button is active in the
        /// hierarchy, enabled and interactable; returns whether it did.
        /// </summary>
        public bool Press()
        {
            if (!CanBePressed)
            {
                return false;
            }
            onClick.Invoke();
            return true;
        }
    }
}
