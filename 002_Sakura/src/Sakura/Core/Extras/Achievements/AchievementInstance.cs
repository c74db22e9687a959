/*
 * Wraps one AchievementSO and watches its achievementHasBeenUnlocked value until it becomes true.
 * At that point it stops listening, stores the current time as the unlock date, freezes that date,
 * and sends the achievement to PlatformManager. An achievement that is already unlocked when the
 * instance is built is never watched; AchievementManager sends it to the platform instead.
 */
using Sakura.Core;
using Sakura.Core.Platforms;
using UnityEngine;

namespace Sakura.Core.Extras.Achievements
{
    [System.Serializable]
    public class AchievementInstance
    {
        public AchievementSO achievementReference;

        public AchievementInstance(AchievementSO achievementReference)
        {
            this.achievementReference = achievementReference;
            // A listener is attached only while the achievement is still locked.
            if (!achievementReference.achievementHasBeenUnlocked.LocalValue) SubscribeToVariableListeners();
        }

        public void SubscriptionToValueChange_Bool(object sender, ValueChangedEventArgs<bool> args)
        {
            // Only a change to true starts the unlock; a change to false is ignored.
            if (args.newValue) UnlockAchievement();
        }

        private void SubscribeToVariableListeners()
        {
            achievementReference.achievementHasBeenUnlocked.Instance.ValueHasChanged += SubscriptionToValueChange_Bool;
        }

        private void UnSubscribeToVariableListeners()
        {
            achievementReference.achievementHasBeenUnlocked.Instance.ValueHasChanged -= SubscriptionToValueChange_Bool;
        }

        public void UnlockAchievement()
        {
            // Unsubscribing first stops later changes to the value from running the unlock a
            // second time.
            UnSubscribeToVariableListeners();
            
            achievementReference.dateAchievementWasObtained.LocalValue = CommonlyUsedStrings.DateTimeNowFull;
            
            // Freeze the Date. The player has obtained the achievment, no need to unlock it again.
            achievementReference.dateAchievementWasObtained.IsLocalValueFrozen = true;
            
            AttemptToUnlockOnPlatform();
        }

        public void AttemptToUnlockOnPlatform()
        {
            Singleton<PlatformManager>.Instance.AttemptToUnlockAchievement(achievementReference);
        }
    }
}
