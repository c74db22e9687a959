/*
 * A singleton that builds an AchievementInstance for every entry in preLoadedAchievements on Start
 * and keys each one by the asset's iD. FindAchievementInstance returns an existing instance or
 * builds a new one. Building an instance for an achievement that is already unlocked sends it to
 * the platform again straight away.
 */
using System.Collections.Generic;
using UnityEngine;
using Sakura.Core;
using Rotorz.Extras.Collections;

namespace Sakura.Core.Extras.Achievements
{
    /// <summary>
    /// A concrete, serializable subclass of the generic dictionary, so the inspector can edit it
    /// through EditableEntry.
    /// </summary>
    [System.Serializable]
    [EditableEntry(typeof(EditableOrderedDictionary_String_AchievementInstance))]
    public sealed class OrderedDictionary_String_AchievementInstance : Rotorz.Extras.Collections.OrderedDictionary<string, AchievementInstance> {}
    public sealed class EditableOrderedDictionary_String_AchievementInstance : EditableEntry<OrderedDictionary_String_AchievementInstance> {}

    public class AchievementManager : Singleton<AchievementManager>
    {
        [Header("Pre-Defined")]
        public SakuraBool messagesAreEnabled;

        [HideInInspector]
        public List<AchievementSO> preLoadedAchievements = new List<AchievementSO>();

        [HideInInspector]
        public OrderedDictionary_String_AchievementInstance loadedAchievements = new OrderedDictionary_String_AchievementInstance();

        protected override void Start()
        {
            base.Start();

            PreLoadAchievements();
        }

        public AchievementInstance FindAchievementInstance(AchievementSO toFind)
        {
            AchievementInstance retVal;

            // When the lookup misses, the instance is created and the value is read again by the
            // same iD.
            if (loadedAchievements.TryGetValue(toFind.iD, out retVal))
            {
                return retVal;
            }
            else
            {
                CreateAchievementInstance(toFind);
                loadedAchievements.TryGetValue(toFind.iD, out retVal);
                return retVal;
            }
        }
        
        public void CreateAchievementInstance(AchievementSO achievementReference)
        {
            AchievementInstance newAchievement = new AchievementInstance(achievementReference);
            // Instances are keyed by the asset's iD, so that string must be distinct for each
            // achievement.
            loadedAchievements.Add(achievementReference.iD, newAchievement);

            // AchievementInstance does not listen for achievements that are already unlocked, so
            // the platform report is sent here instead.
            if (achievementReference.achievementHasBeenUnlocked.LocalValue)
            {
                newAchievement.AttemptToUnlockOnPlatform();
            }
        }

        private void PreLoadAchievements()
        {
            for (int i = 0; i < preLoadedAchievements.Count; i++)
            {
                // Runs from Start, after base.Start.
                CreateAchievementInstance(preLoadedAchievements[i]);
            }
        }
    }
}
