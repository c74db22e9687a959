using System;
using UnityEngine;

namespace CydaLin
{
    /// <summary>
    ///団 Time speed mode
    /// </summary>
    public enum TimeMode
    {
        /// <summary>
        ///団 Normal speed, affected by  Time.timeScale .
        /// </summary>
        Normal,
        /// <summary>
        ///団 Unscaled speed, not affected by  Time.timeScale .
        /// </summary>
        Unscaled
    }
    /// <summary>
    ///団 Common update cycle
    /// </summary>
    public enum UpdateMode
    {
        /// <summary>
        ///团 This update cycle occurs once for each rendered frame.
        /// </summary>
        Update = 1,
        /// <summary>
        ///团 This update cycle occurs once for each rendered frame after all Update  functions  have  been called.
        /// </summary>
        LateUpdate = 2,
        /// <summary>
        ///認 This update cycle occurs at a fixed time interval, an equal amount of time passes between updates.
        /// </summary>
        FixedUpdate = 3,
    }
    /// <summary>
    ///团 This struct has a  type  field that can range from  BasicValueTypes.Bool  to  BasicValueTypes.Quaternion , and a matched value
    ///団 field of  UnionValue  which has the same member layout as  Vector4 
    /// </summary>
    [Serializable]
    public struct TypedUnionValue
    {
        /// <summary>
        ///団 Value type name.
        /// </summary>
        public BasicValueTypes type;
        /// <summary>
        ///団 Value.
        /// </summary>
        public UnionValue data;
    }
    /// <summary>
    ///団 A toggle has three state.
    /// </summary>
    public enum ToggleState
    {
        /// <summary>
        ///団 This toggle has not been initialized with FSM events.
        /// </summary>
        Uninitialized = -1,
        /// <summary>
        ///団 Toggle off
        /// </summary>
        Off = 0,
        /// <summary>
        ///団 Toggle on
        /// </summary>
        On = 1
    }
}
