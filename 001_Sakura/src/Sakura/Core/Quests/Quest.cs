using System;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Events;

using Sakura.Core.Tools;

namespace Sakura.Core.Quests
{
    /// <summary>
    /// Serializable reference to a quest, resolving its instance through the quest manager on first use.
    /// </summary>
    [Serializable]
    public class Quest : CustomBaseClass
    {
        /// <summary>
        /// Asset reference used as the lookup key; its iD selects the instance in the quest
        /// manager.
        /// </summary>
        [SerializeField] private QuestSO _questReference;
        private QuestInstance _instance;

        private QuestInstance Instance
        {
            // Lazily resolved and cached on first access. FindQuestInstance creates the instance
            // if it is missing, so this needs a live QuestManager singleton.
            get { return _instance ?? (_instance = Singleton<QuestManager>.Instance.FindQuestInstance(_questReference)); }
        }

        /// <summary>
        /// The value is read from the asset through the instance.
        /// </summary>
        public bool QuestHasBeenCompleted { get { return Instance.QuestHasBeenCompleted; } }
    }

    public class QuestCompletedEventArgs : EventArgs
    {
        public QuestSO questCompleted;

        public QuestCompletedEventArgs(QuestSO questCompleted)
        {
            this.questCompleted = questCompleted;
        }
    }

    public class RewardsReceivedEventArgs : EventArgs
    {
        public QuestSO questWithReceivedRewards;

        public RewardsReceivedEventArgs(QuestSO questWithReceivedRewards)
        {
            this.questWithReceivedRewards = questWithReceivedRewards;
        }
    }

    /// <summary>
    /// Class used to keep track of quests and their progress.
    /// </summary>
    [Serializable]
    public class QuestInstance : CustomBaseClass
    {
        /// <summary>
        /// Raised once the progress has been set to Completed, and before reward handling.
        /// </summary>
        public event EventHandler<QuestCompletedEventArgs> QuestCompleted;
        /// <summary>
        /// Raised after ApplyRewardChanges, so handlers see rewards that were already applied.
        /// </summary>
        public event EventHandler<RewardsReceivedEventArgs> RewardsReceived;

        #region Fields

        public QuestSO questReference;
        /// <summary>
        /// Shared per-variable tally handed by ref to every condition list of this quest when
        /// subscribing and unsubscribing.
        /// </summary>
        public Dictionary<string, int> variablesSubscribedTo;

        /* Debug/UX purposes.
         * This is used for debug/UX purposes only because the editor's collapsable lists update
         * only one time in between of each frames.
         * Which cause for displays' bugs to occur if there is just one frame in between the quest's
         * progress change (which tends to be a pretty usual situation).
         * @See the Debug_UpdateProgress method for more information.
         */
        [SerializeField] string _progress;

        #endregion

        #region Properties
        public bool QuestHasBeenCompleted { get { return questReference.QuestHasBeenCompleted; } }
        #endregion

        #region Constructors

        /// <summary>
        /// Construction runs SetQuestState right away. A quest whose start trigger is Immediately
        /// can therefore cascade through several states inside this constructor.
        /// </summary>
        public QuestInstance(QuestSO questReference)
        {
            this.questReference = questReference;
            variablesSubscribedTo = new Dictionary<string, int>();
            // Set before SetQuestState runs, so Debug_UpdateProgress never sees a null string.
            _progress = string.Empty;

            SetQuestState();
        }

        #endregion

        #region Debug
        /// <summary>
        /// Method used to update the _progress string.
        /// We use this only for in editor reasons because we could use the inspector's gui debug text element
        /// to show an animated quest progress text i.e. "Initializing..." -> "Waiting for conditions -> "Etc".
        /// However the editor renders collapsable lists only one time per frame, which cause really ugly errors.
        /// This would work because although inspector (editor) scripts only update one time per frame, and that
        /// our method would only be called once per frame, because it's called in an Update method of the Q.M,
        /// the editor would still re-build the list's collapsable editor's at the end of the frame, which would cause for this
        /// frame's previous states to never apparaître visuellement.
        /// </summary>
        public void Debug_UpdateProgress()
        {
            if (_progress.Equals(string.Empty))
                _progress = "One time set because of compiler, blah blah.";
            // Progress enum name split into separate words for display; "EMPTY" when the quest
            // reference is missing.
            _progress = questReference != null ? questReference.CurrentProgress.ToString().FromCamelCaseToSeparated(false) : "EMPTY";
        }
        #endregion

        #region Event utilities

        public void OnQuestCompleted()
        {
            if (QuestCompleted != null)
                QuestCompleted(this, new QuestCompletedEventArgs(questReference));
        }

        public void OnRewardsReceived()
        {
            if (RewardsReceived != null)
                RewardsReceived(this, new RewardsReceivedEventArgs(questReference));
        }

        #endregion

        #region Subscriptions used for clear/prerequisites

        /// <summary>
        /// Every value type funnels into the same check; the new value itself is ignored and the
        /// conditions are re-evaluated from scratch.
        /// </summary>
        public void SubscriptionToValueChange_Int(object sender, ValueChangedEventArgs<int> args) { AttemptToAdvanceQuest(sender); }
        public void SubscriptionToValueChange_Float(object sender, ValueChangedEventArgs<float> args) { AttemptToAdvanceQuest(sender); }
        public void SubscriptionToValueChange_Double(object sender, ValueChangedEventArgs<double> args) { AttemptToAdvanceQuest(sender); }
        public void SubscriptionToValueChange_String(object sender, ValueChangedEventArgs<string> args) { AttemptToAdvanceQuest(sender); }
        public void SubscriptionToValueChange_Char(object sender, ValueChangedEventArgs<char> args) { AttemptToAdvanceQuest(sender); }
        public void SubscriptionToValueChange_Bool(object sender, ValueChangedEventArgs<bool> args) { AttemptToAdvanceQuest(sender); }
        #endregion

        #region Conditionlist value change subscriptions

        private void SubscribeToConditionListVariableValueChanges(List<ConditionList> toSubscribeTo)
        { questReference.SubscribeToConditionListList(toSubscribeTo, ref variablesSubscribedTo, this); }

        private void UnSubscribeToConditionListVariableValueChanges(List<ConditionList> toUnsubscribeFrom)
        { questReference.UnSubscribeFromConditionListList(toUnsubscribeFrom, ref variablesSubscribedTo, this); }

        #endregion

        #region Quest State Related Methods

        /// <summary>
        /// Moves one step along the fixed order of EQuestProgress and then re-enters SetQuestState.
        /// Steps that need no waiting therefore chain recursively within this one call.
        /// </summary>
        private void AdvanceQuestState()
        {
            switch (questReference.CurrentProgress)
            {
                case QuestSO.EQuestProgress.FirstTimeCalled:
                    // The state lives on the asset's SakuraInt, so the int cast must match the
                    // enum order; reordering the enum shifts saved progress.
                    questReference.questProgress.LocalValue = (int)QuestSO.EQuestProgress.InitializingPreRequisitesStorageVariables;
                    break;

                case QuestSO.EQuestProgress.InitializingPreRequisitesStorageVariables:
                    questReference.questProgress.LocalValue = (int)QuestSO.EQuestProgress.WaitingForPreRequisites;
                    break;

                case QuestSO.EQuestProgress.WaitingForPreRequisites:
                    questReference.questProgress.LocalValue = (int)QuestSO.EQuestProgress.InitializingClearConditionStorageVariables;
                    break;

                case QuestSO.EQuestProgress.InitializingClearConditionStorageVariables:
                    questReference.questProgress.LocalValue = (int)QuestSO.EQuestProgress.Started;
                    break;

                case QuestSO.EQuestProgress.Started:
                    // Progress is set before the event is raised, so handlers already see
                    // QuestHasBeenCompleted as true.
                    questReference.questProgress.LocalValue = (int)QuestSO.EQuestProgress.Completed;
                    OnQuestCompleted();
                    break;

                case QuestSO.EQuestProgress.Completed:
                    // The state is advanced before rewards are applied; if ApplyRewardChanges
                    // throws, the quest still reads as RewardsReceived.
                    questReference.questProgress.LocalValue = (int)QuestSO.EQuestProgress.RewardsReceived;

                    questReference.ApplyRewardChanges();
                    OnRewardsReceived();
                    break;

                default:
                    break;
            }
            // Runs the entry logic for the new state, which may advance again.
            SetQuestState();
        }

        private void SetQuestState()
        {
            switch (questReference.CurrentProgress)
            {
                case QuestSO.EQuestProgress.FirstTimeCalled:
                    SetState_FirstTimeCalled();
                    break;

                case QuestSO.EQuestProgress.InitializingPreRequisitesStorageVariables:
                    SetState_InitializingPreRequisitesStorageVariables();
                    break;

                case QuestSO.EQuestProgress.WaitingForPreRequisites:
                    SetState_WaitingForPreRequisites();
                    break;

                case QuestSO.EQuestProgress.InitializingClearConditionStorageVariables:
                    SetState_InitializingClearConditionStorageVariables();
                    break;

                case QuestSO.EQuestProgress.Started:
                    SetState_Started();
                    break;

                case QuestSO.EQuestProgress.Completed:
                    SetState_Completed();
                    break;
                // Terminal state: no further transitions.
                case QuestSO.EQuestProgress.RewardsReceived:
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Manual start path for WhenCalled quests. It advances from whatever the current state is,
        /// so calling it in other states skips ahead one step.
        /// </summary>
        public void StartQuest()
        {
            AdvanceQuestState();
        }

        private void SetState_FirstTimeCalled()
        {
            // WhenCalled quests stay here until StartQuest is called.
            if (questReference.startTrigger == QuestSO.EQuestStartTrigger.Immediately)
                AdvanceQuestState();
        }

        private void SetState_InitializingPreRequisitesStorageVariables()
        {
            questReference.AttemptToInitializeStorageValues(questReference.preRequisites);
            // Initialization never waits, so the state moves straight on to
            // WaitingForPreRequisites.
            AdvanceQuestState();
        }

        private void SetState_WaitingForPreRequisites()
        {
            // If the prerequisites already hold, no subscription is made; otherwise value changes
            // call AttemptToAdvanceQuest.
            if (questReference.ArePreRequisitesFulfilled)
                AdvanceQuestState();
            else
                SubscribeToConditionListVariableValueChanges(questReference.preRequisites);
        }

        private void SetState_InitializingClearConditionStorageVariables()
        {
            // Take the current target values of the subscribed variables to set the quest's target.
            questReference.AttemptToInitializeStorageValues(questReference.clearConditions);
            // Storage is initialized before Started begins checking, so clear conditions compare
            // against values taken at this point.
            AdvanceQuestState();
        }

        private void SetState_Started()
        {
            if (questReference.AreClearConditionsFulfilled)
                AdvanceQuestState();
            else
                SubscribeToConditionListVariableValueChanges(questReference.clearConditions);
        }

        /// <summary>
        /// Manual reward path for WhenCalled reward moments. Like StartQuest, it advances from any
        /// state.
        /// </summary>
        public void ClaimRewards()
        {
            AdvanceQuestState();
        }

        private void SetState_Completed()
        {
            // WhenCalled rewards wait in Completed until ClaimRewards is called.
            if (questReference.rewardMoment == QuestSO.EQuestRewardMoment.Immediately)
                AdvanceQuestState();
        }

        /// <summary>
        /// Called from value-change events. It only acts in the two waiting states, and
        /// unsubscribes before advancing so that later changes no longer re-enter.
        /// </summary>
        public void AttemptToAdvanceQuest(object caller)
        {
            bool advance = false;
            switch (questReference.CurrentProgress)
            {
                case QuestSO.EQuestProgress.WaitingForPreRequisites:
                    advance = questReference.ArePreRequisitesFulfilled;
                    if (advance)
                        UnSubscribeToConditionListVariableValueChanges(questReference.preRequisites);
                    break;

                case QuestSO.EQuestProgress.Started:
                    advance = questReference.AreClearConditionsFulfilled;
                    if (advance)
                        UnSubscribeToConditionListVariableValueChanges(questReference.clearConditions);
                    break;

                default:
                    break;
            }
            if (advance)
                AdvanceQuestState();
        }

        #endregion

    }


}
