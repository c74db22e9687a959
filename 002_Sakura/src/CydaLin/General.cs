using System;
using UnityEngine;

namespace CydaLin
{
    /// <summary>
    /// Time speed mode
    /// </summary>
    public enum TimeMode
    {
        /// <summary>
        /// Normal speed, affected by  Time.timeScale .
        /// </summary>
        Normal,
        /// <summary>
        /// Unscaled speed, not affected by  Time.timeScale .
        /// </summary>
        Unscaled
    }
    /// <summary>
    /// Common update cycle
    /// </summary>
    public enum UpdateMode
    {
        /// <summary>
        /// This update cycle occurs once for each rendered frame.
        /// </summary>
        Update = 1,
        /// <summary>
        /// This update cycle occurs once for each rendered frame after all Update  functions  have  been called.
        /// </summary>
        LateUpdate = 2,
        /// <summary>
        /// This update cycle occurs at a fixed time interval, an equal amount of time passes between updates.
        /// </summary>
        FixedUpdate = 3,
    }
    /// <summary>
    /// This struct has a  type  field that can range from  BasicValueTypes.Bool  to  BasicValueTypes.Quaternion , and a matched value
    /// field of  UnionValue  which has the same member layout as  Vector4 
    /// </summary>
    [Serializable]
    public struct TypedUnionValue
    {
        /// <summary>
        /// Value type name.
        /// </summary>
        public BasicValueTypes type;
        /// <summary>
        /// Value.
        /// </summary>
        public UnionValue data;
    }
    /// <summary>
    /// A toggle has three state.
    /// </summary>
    public enum ToggleState
    {
        /// <summary>
        /// This toggle has not been initialized with FSM events.
        /// </summary>
        Uninitialized = -1,
        /// <summary>
        /// Toggle off
        /// </summary>
        Off = 0,
        /// <summary>
        /// Toggle on
        /// </summary>
        On = 1
    }
}
