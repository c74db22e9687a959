/*
 * A ScriptableObject asset that holds one achievement's display data, its stored unlocked flag and
 * unlock date, and its IDs for each platform. The constructor gives a new asset a GUID as its iD
 * when the field is empty. AchievementManager uses that iD as the lookup key.
 */
using System;
using UnityEngine;
using Sakura.Core.Tools;
using Sakura.Core.Platforms;

namespace Sakura.Core.Extras.Achievements
{
    [System.Serializable]
    public class AchievementSprite
    {
        public Sprite lockedImage;
        public Sprite unlockedImage;
    }

    [CreateAssetMenu(fileName = "__ Please Initialize The Achievement By Clicking On The Button In The Inspector.", menuName = "Extras/Achievement", order = 1)]
    public class AchievementSO : CustomScriptableObject
    {
        [Header("Achievement Information")]
        [ReadOnly]
        public string iD = string.Empty;
        
        public AchievementSprite achievementImages;

        public string achievementName;

        [TextArea(2, 2)]
        public string shortDescription;

        [TextArea(6, 6)]
        public string notes;

        /// <summary>
        /// AchievementInstance watches this value and unlocks the achievement when it becomes true.
        /// </summary>
        public SakuraBool achievementHasBeenUnlocked;
        public SakuraString dateAchievementWasObtained;

        [HideInInspector]
        public bool hasBeenInitialized;
        [HideInInspector]
        public string steamID;
        [HideInInspector]
        public string googlePlayID;
        [HideInInspector]
        public string playStoreID;

        /// <summary>
        /// Unity runs this constructor before it loads saved field values. A stored iD therefore
        /// replaces the new GUID, and only a fresh asset keeps it.
        /// </summary>
        public AchievementSO()
        {
            if (iD.Equals(string.Empty))
            {
                notes = CommonlyUsedStrings.GenericNotesTemplate;
                iD = Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// Turns areValuesFrozen on and off from the asset's context menu.
        /// </summary>
        [ContextMenu("Toggle -- Freeze Current Values", false, 1)]
        protected override void ToggleFreezeCurrentValues()
        {
            areValuesFrozen = !areValuesFrozen;
        }
    }
}
