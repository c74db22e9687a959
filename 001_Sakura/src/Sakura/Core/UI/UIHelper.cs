namespace Sakura.Core.UI
{
    using UnityEngine;
    using UnityEngine.UI;
    
    /// <summary>
    /// UIHelper class that has commum fields and data related to UI objects used through different levels and menus.
    /// </summary>
    public class UIHelper : Singleton<UIHelper>
    {
        #region Fields

        /// <summary>
        /// SakuraBool used by different objects to determine if they can be interacted with or not.
        /// </summary>
        [Header("Runtime")]
        public SakuraBool areInteractablesLocked;

        #endregion
    }
}
