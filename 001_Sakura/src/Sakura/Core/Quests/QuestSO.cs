using System;
using System.Collections.Generic;

using UnityEngine;
using System.Text;

using Sakura.Core.Tools;


namespace Sakura.Core.Quests
{
    [CreateAssetMenu(fileName = "__ Please Initialize Quest By Clicking On The Button In The Inspector.", menuName = "Extras/Quest", order = 2)]
    public class QuestSO : CustomScriptableObject
    {
        #region Enums

        /// <summary>
        /// WHEN the quest is detected by the QM as existing and unique: 
        /// </summary>
        public enum EQuestStartTrigger
        {
            Immediately,
            WhenCalled,
        }

        /*
         * Do not remove states from this as this would impact programming by casting to ints.
         * Instead use comments to specify new initialization steps
         */
        public enum EQuestProgress
        {
            /// <summary>
            /// The values are stored as ints in questProgress and compared with &gt;=, so the order
            /// is the progression order.
            /// </summary>
            FirstTimeCalled,
            InitializingPreRequisitesStorageVariables,
            WaitingForPreRequisites,
            InitializingClearConditionStorageVariables,
            Started,    //once target value got decided, clear conditions can begin to take place
            Completed,  //Originally this state = ClearConditionsAreFulfilled.
            RewardsReceived,
        }

        public enum EQuestRewardMoment
        {
            Immediately,
            WhenCalled
        }
        #endregion

        #region Fields

        [Space(10)]
        public string questName;
        [TextArea(5, 7)]
        public string questDescription;
        public EQuestStartTrigger startTrigger;
        public EQuestRewardMoment rewardMoment;

        [Space(10)]
        //@See Sakura.Core.Tools.SakuraInt.cs for details.
        public SakuraInt questProgress;
        [HideInInspector]
        public List<ConditionList> preRequisites;

        [HideInInspector]
        public List<ConditionList> clearConditions;
        [HideInInspector]
        public List<ClearReward> clearRewards;
        [HideInInspector]
        public bool hasBeenInitialized;

        [Header("Quest Information")]
        [ReadOnly]
        public string iD = string.Empty;

        #endregion

        #region Constructors

        public QuestSO()
        {
            // A fresh GUID is only generated while iD is still empty.
            if (iD.Equals(string.Empty))
            {
                questDescription = CommonlyUsedStrings.ScriptableObjectDescription;
                // The GUID is the key in QuestManager.loadedQuests.
                iD = Guid.NewGuid().ToString();
            }
            preRequisites = new List<ConditionList>();
            clearConditions = new List<ConditionList>();
            clearRewards = new List<ClearReward>();
        }

        #endregion

        #region Properties

        public EQuestProgress CurrentProgress
        {
            get { return (EQuestProgress)questProgress.LocalValue; }
        }

        /// <summary>
        /// Both Completed and RewardsReceived count as completed, because the comparison relies on
        /// the enum order.
        /// </summary>
        public bool QuestHasBeenCompleted { get { return questProgress.LocalValue >= (int)EQuestProgress.Completed; } }

        public bool ArePreRequisitesFulfilled
        {
            get
            {
                // All lists must hold (AND across lists); an empty prerequisites list counts as
                // fulfilled.
                foreach (ConditionList conditionList in preRequisites)
                    if (!conditionList.IsCompoundConditionValid)
                        return false;
                return true;
            }
        }
        public bool AreClearConditionsFulfilled
        {
            get
            {
                // An empty clear-condition list is fulfilled at once, so such a quest completes as
                // soon as it starts.
                foreach (ConditionList conditionList in clearConditions)
                    if (!conditionList.IsCompoundConditionValid)
                        return false;
                return true;
            }
        }
        #endregion

        #region Class Utilities
        // This should be in the quest class and not in the quest instance class.
        public void SubscribeToConditionListList(List<ConditionList> toSubscribeTo, ref Dictionary<string, int> variablesSubscribedTo, QuestInstance toSubscribe)
        {
            foreach (ConditionList conditionList in toSubscribeTo)
                conditionList.SubscribeToAllValueChanges(ref variablesSubscribedTo, toSubscribe);
        }

        public void UnSubscribeFromConditionListList(List<ConditionList> toUnsubscribeFrom, ref Dictionary<string, int> variablesSubscribedTo, QuestInstance toUnSubscribe)
        {
            foreach (ConditionList conditionList in toUnsubscribeFrom)
                conditionList.UnSubscribeFromAllValueChanges(ref variablesSubscribedTo, toUnSubscribe);

        }

        public void UpdateDescriptions()
        {
            foreach (ConditionList conditionList in preRequisites)
                conditionList.UpdateDescription();

            foreach (ConditionList conditionList in clearConditions)
                conditionList.UpdateDescription();
        }

        #endregion

        #region Quest Dependecy Utilities
        /// <summary>
        /// Method used to generate a list of all direct quests that this quest is depending on.
        /// Direct meaning that the quest that this quests is depending on are inherent to quests and not
        /// dependent on Dynamic Variables.
        /// </summary>
        /// <param name="questDependencys">a list of quests.</param>
        /// <param name="isPreReqList"> Is the desired list of quests dependencys the pre-requisites list. </param>
        /// <returns></returns>
        public List<QuestSO> Debug_DirectQuestDependencys(ref List<QuestSO> questDependencys, bool isPreReqList, bool crossCheck = false)
        {
            // For the pre-requirements or clear conditions (depending on the isPreReqList bool). 
            foreach (ConditionList conditionList in (isPreReqList ? preRequisites : clearConditions))
            {
                // For each condition of these lists.
                foreach (Condition cond in conditionList._conditionList)
                {
                    // If the condition is a quest requirement, else we don't care.
                    if (cond._conditionCategory == Condition.EConditionCategory.QuestCompletedRequirement)
                    {
                        /* If the quest that we are looking at is the requirement isn't empty, else we don't care.
                         * Also sets the desired quest to look up down below.
                         */
                        QuestSO preReqQuest = cond._questPreRequirement;

                        // If the quest reference is not existant, else we don't care.
                        // We should not throw an error there is another method for that purpose.
                        // Just don't add this quest because it lead to a circular dependency break.
                        if (preReqQuest == null)
                            continue;

                        // If this quest dependency hasn't already been encountered.
                        if (!questDependencys.Contains(preReqQuest))
                        {
                            // Add it to the list.
                            questDependencys.Add(preReqQuest);

                            // Look inside that quests' preRequirements for any potential circular dependencys.
                            preReqQuest.Debug_DirectQuestDependencys(ref questDependencys, crossCheck ? !isPreReqList : isPreReqList, false);
                        }
                    }
                    else
                        continue;
                }
            }
            return questDependencys;
        }

        /// <summary>
        /// Checks if this quest preRequirement has any circular dependencys, by this we mean that for the
        /// Quest prerequisites to be TRUE it must be TRUE itself, which is impossible and therefore a circular
        /// logic error in order to avoid bug untracability this check is very necessary for manual error checking.
        /// You will likely receive false alarms from time to time due to the fact that some warnings that are popped aren't
        /// always correct as the tool can not foretell what the user's intention is.
        ///  E.g, Quest 1 requires Quest 2 to start, however Quest 2 requires Quest 1 to finish, in this case the tool
        /// will display a thrown error, however there was the intent to do so.
        /// </summary>
        /// <param name="message"> If an error has been encountered, then this string is set to an appropriate description. </param>
        /// <param name="isPreReqList"> Is the desired list of quests dependencys the pre-requirements list. </param>
        /// <returns></returns>
        public bool Debug_QuestPreRequirementsHasCircularDependency(out string message, bool isPreReqList, bool crossCheck = false)
        {
            // Get the list of quests that this quest depends on.
            List<QuestSO> listOfQuestDependencys = new List<QuestSO>();
            // The quest finds itself in its own dependency closure only when a chain of
            // requirements leads back to it.
            Debug_DirectQuestDependencys(ref listOfQuestDependencys, isPreReqList, crossCheck);

            // If we encounter a quest that depends on this one's preLists 
            for (int i = 0; i < listOfQuestDependencys.Count; i++)
            {
                QuestSO questDependency = listOfQuestDependencys[i];
                // Compared by iD rather than by reference.
                if (questDependency.iD.Equals(iD))
                {
                    StringBuilder sb = new StringBuilder();
                    if(!crossCheck)
                        sb.Append($"Currently this quest has a circular dependency. Essentially meaning that the current quest USES ITSELF AS A {(isPreReqList ? "PRE-REQUIREMENT" : "CLEAR CONDITION")}. This is a design flaw that should be addressed.");
                    else
                    {
                        sb.Append($"One of the quest {(isPreReqList ? "pre-requirements" : "clear conditions")} has a ");
                        sb.Append($"{(isPreReqList ? "CLEAR CONDITION" : "PRE-REQUIREMENT")} that requires the current quest for it to be ");
                        sb.Append($"{(isPreReqList ? "cleared" : "started")}");
                        sb.Append($". Meaning that it will be impossible to ever {(isPreReqList ? "start this quest." : "finish this quest.")}");
                        sb.Append("\n\nTo clarify think the following: ").Append($@"{(isPreReqList ? 
                            "Quest A (This Quest) needs Quest B to be completed before it can start. However, for Quest B to be completed, it needs Quest A to be completed. Therefore neither Quest A (this Quest) will be able to start, nor Quest B to finish." : 
                            "Quest A (This Quest) can only be completed once Quest B is completed. However, for Quest B to even start, it needs Quest A to be completed. Therefore neither Quest A (this Quest) will be able to finish, nor Quest B to begin.")}");
                    }
                    message = sb.ToString();
                    return true;
                }
            }

            // The out message is always set; callers read it only when true is returned.
            message = "All green";
            return false;
        }
        #endregion

        #region Debug Utilities
        /// <summary>
        /// The per-list Debug_ checks below share one shape: they report only the first failing
        /// list index and return true on a problem.
        /// </summary>
        public bool Debug_ListHasNullQuestFields(out string message, string elementName, List<ConditionList> conditionList)
        {
            for (int i = 0; i < conditionList.Count; i++)
            {
                ConditionList cndLst = conditionList[i];
                if (cndLst.Debug_ListHasNullQuestFields)
                {
                    StringBuilder sb = new StringBuilder(elementName);
                    sb.Append(" at index ");
                    sb.Append(i.ToString());
                    sb.Append(" has an empty quest field.");

                    message = sb.ToString();
                    return true;
                }
            }
            message = "All green";
            return false;
        }

        public bool Debug_ListHasInvalidConditionFieldTypes(out string message, string elementName, List<ConditionList> conditionList)
        {
            for (int i = 0; i < conditionList.Count; i++)
            {
                ConditionList cndLst = conditionList[i];
                if (cndLst.Debug_ListHasInvalidConditionFieldTypes)
                {
                    StringBuilder sb = new StringBuilder(elementName);
                    sb.Append(" at index ");
                    sb.Append(i.ToString());
                    sb.Append(" contains one or more conditions that compare two constants, making no use of variables.");

                    message = sb.ToString();
                    return true;
                }
            }
            message = "All green";
            return false;
        }

        public bool Debug_ListHasInvalidExtraNumericConditions(out string message, string elementName, List<ConditionList> conditionList)
        {
            for (int i = 0; i < conditionList.Count; i++)
            {
                ConditionList cndLst = conditionList[i];
                if (cndLst.Debug_ListHasInvalidExtraNumericConditionFieldTypes)
                {
                    StringBuilder sb = new StringBuilder(elementName);
                    sb.Append(" at index ");
                    sb.Append(i.ToString());
                    sb.Append(" contains one or more numeric conditions with extra conditions that use 0.");

                    message = sb.ToString();
                    return true;
                }
            }
            message = "All green";
            return false;
        }

        public bool Debug_ListHasGroupsUsedIncorrectly(out string message, string elementName, List<ConditionList> conditionList)
        {
            for (int i = 0; i < conditionList.Count; i++)
            {
                ConditionList cndLst = conditionList[i];
                // The ConditionList property returns true when valid, so it is negated here.
                if (!cndLst.Debug_GroupsAreUsedCorrectly)
                {
                    StringBuilder sb = new StringBuilder(elementName);
                    sb.Append(" at index ");
                    sb.Append(i.ToString());
                    sb.Append(" uses groups but uses incorrectly the group opening/closings.");

                    message = sb.ToString();
                    return true;
                }
            }
            message = "All green";
            return false;
        }

        public bool Debug_ListHasOrConditionsUsedIncorrectly(out string message, string elementName, List<ConditionList> conditionList)
        {
            for (int i = 0; i < conditionList.Count; i++)
            {
                ConditionList cndLst = conditionList[i];
                if (!cndLst.Debug_OrConditionsAreUsedCorrectly)
                {
                    StringBuilder sb = new StringBuilder(elementName);
                    sb.Append(" at index ");
                    sb.Append(i.ToString());
                    sb.Append(" uses OR conditions but uses them in incorrect positions.");

                    message = sb.ToString();
                    return true;
                }
            }
            message = "All green";
            return false;
        }

        /// <summary>
        /// Method used to check if any conditions inside a conditionList exist are not set.
        /// For Instance when a user wants to add a prerequisite or clear list, by default some unset conditions will appear.
        /// this boolean should output true if at least one is still unset.
        /// The user has to notify this class that he did set a condition, by changing and either :
        /// ~ Changing the variable type dropdown order when choosing a variable of its' KEY.
        /// ~ Changing the condition enum type.
        /// </summary>
        /// <param name="message"> Base on whether or not a problem was encountered, this message is set to an appropriate value. </param>
        /// <param name="elementName"> Just some string to be able to know which condition list was evaluated when an error was encountered. </param>
        /// <param name="conditionList"> The condition list to debug. </param>
        /// <returns></returns>
        public bool Debug_ListHasUnspecifiedConditions(out string message, string elementName, List<ConditionList> conditionList)
        {
            for (int i = 0; i < conditionList.Count; i++)
            {
                ConditionList cndLst = conditionList[i];
                if (cndLst.Debug_HasUnspecifiedConditions)
                {
                    StringBuilder sb = new StringBuilder(elementName);
                    sb.Append(" at index ");
                    sb.Append(i.ToString());
                    sb.Append(" has \"Unspecified\" conditions.");

                    message = sb.ToString();
                    return true;
                }
            }
            message = "All green";
            return false;
        }

        /// <summary>
        /// Method used to check if any conditions inside a conditionList exist yet contain empty variables.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="elementName"></param>
        /// <param name="conditionList"></param>
        /// <returns></returns>
        public bool Debug_ListHasNullVariableFields(out string message, string elementName, List<ConditionList> conditionList)
        {
            for (int i = 0; i < conditionList.Count; i++)
            {
                ConditionList cndLst = conditionList[i];
                if (cndLst.Debug_HasNullVariableFields)
                {
                    StringBuilder sb = new StringBuilder(elementName);
                    sb.Append(" at index ");
                    sb.Append(i.ToString());
                    sb.Append(" has empty variable fields.");

                    message = sb.ToString();
                    return true;
                }
            }
            message = "All green";
            return false;
        }

        public bool Debug_ClearRewardListHasNullVariableFields(out string message)
        {
            for (int i = 0; i < clearRewards.Count; i++)
            {
                ClearReward clearReward = clearRewards[i];
                if (clearReward.Debug_HasNullVariableFields)
                {
                    StringBuilder sb = new StringBuilder("ClearReward at index ");
                    sb.Append(i.ToString());
                    sb.Append(" has empty variable fields.");

                    message = sb.ToString();
                    return true;
                }
            }
            message = "All green";
            return false;
        }

        #endregion

        #region MenuItem attributed methods
        /// <summary>
        /// Context menu entry that toggles whether the current values are frozen.
        /// </summary>
        [ContextMenu("Toggle -- Freeze Current Values", false, 1)]
        protected override void ToggleFreezeCurrentValues()
        {
            // Flips a flag defined in the base class; what freezing does is handled there.
            areValuesFrozen = !areValuesFrozen;
        }
        #endregion

        #region SetCurrentValues

        /// <summary>
        /// Used for both prerequisites and clear conditions, at their Initializing states.
        /// </summary>
        internal void AttemptToInitializeStorageValues(List<ConditionList> toSetTargetValuesFrom)
        {
            foreach (ConditionList condList in toSetTargetValuesFrom)
                condList.AttemptToInitializeStorageValues();
        }

        public void ApplyRewardChanges()
        {
            // Rewards are applied in list order.
            for (int i = 0; i < clearRewards.Count; i++)
                clearRewards[i].ApplyRewardChanges();
        }

        #endregion
    }
}
