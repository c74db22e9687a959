using System;

namespace Sakura.Core
{
    /// <summary>
    /// Contract of a Sakura variable wrapper: a local value backed by a <see cref="SakuraVariableSO{TValueType}"/> asset,
    /// which can be frozen and follows the database its asset is stored in.
    /// </summary>
    /// <typeparam name="TValueType">The value type encased in the variable.</typeparam>
    /// <typeparam name="TSOValueType">The value type encased in the ScriptableObject associated to the variable.</typeparam>
    public interface ISakuraVariable<TValueType, TSOValueType>
        where TValueType : IComparable<TValueType>, IEquatable<TValueType>
        where TSOValueType : SakuraVariableSO<TValueType>
    {
        #region Properties

        /// <summary>
        /// Current local value of the variable.
        /// </summary>
        TValueType LocalValue { get; set; }

        /// <summary>
        /// While frozen, writes to <see cref="LocalValue"/> are ignored.
        /// </summary>
        bool IsLocalValueFrozen { get; set; }

        /// <summary>
        /// ID of the associated asset.
        /// </summary>
        string ID { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Resolves the runtime instance the variable reads and writes.
        /// </summary>
        void InitializeValue();

        /// <summary>
        /// Starts listening for database reloads.
        /// </summary>
        void SubscribeToEvents();

        /// <summary>
        /// Stops listening for database reloads.
        /// </summary>
        void UnsubscribeFromEvents();

        #endregion
    }
}
