using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Assertions;
using Sakura.Core.Tools;

namespace Sakura.Core.Quests
{

    /// <summary> 
    /// A list of Conditions linked to each other either by AND either by OR statements.
    /// Each condition can be grouped using an OpenGroup and a CloseGroup condition.
    /// Kind of emulates a boolean expression where () (aka opening and closing parenthesis) are replaced by OpenGroup and CloseGroup.    ///
    /// Whenever we encounter an OpenGroup, we will look ahead until we find a CloseGroup condition.
    /// While we are in a group, for a group to be TRUE as a whole it suffices to have one condition being equal to its expected value.
    /// </summary>
    [System.Serializable]
    public class ConditionList : CollapsableListItem
    {
        #region Fields
        /// <summary>
        /// Each entry is an operand or an operator (Or, OpenGroup, CloseGroup) in one flat
        /// sequence; the order of entries is the expression's order.
        /// </summary>
        [SerializeField] protected internal List<Condition> _conditionList;
        [SerializeField] private string _conditionDescription;
        #endregion

        #region Properties
        /// <summary>
        /// Method to check if the current list of conditions has any null quest referecences.
        /// </summary>
        public bool Debug_ListHasNullQuestFields
        {
            get
            {
                // Only QuestCompletedRequirement entries are checked for a missing quest, so a
                // null quest on any other category is not reported here.
                foreach (Condition cond in _conditionList)
                    if (cond._conditionCategory == Condition.EConditionCategory.QuestCompletedRequirement && cond.Debug_HasNullQuestReference)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Checks if the current list of conditions has any invalid condition fields. (2 constants with no variables).
        /// </summary>
        public bool Debug_ListHasInvalidConditionFieldTypes
        {
            get
            {
                // Returns on the first invalid condition, so an empty list reports no invalid
                // fields.
                foreach (Condition cond in _conditionList)
                    if (cond.ConditionFieldTypesAreInvalid)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Checks if the current list of conditions has an invalid extra condition when comparing numbers.
        /// </summary>
        public bool Debug_ListHasInvalidExtraNumericConditionFieldTypes
        {
            get
            {
                // Stops at the first numeric condition whose extra comparison is flagged invalid;
                // an empty list passes.
                foreach (Condition cond in _conditionList)
                    if (cond.NumericExtraConditionIsInvalid)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Method to check if the groups are used correctly.
        /// For groups to be valid any opening must have a corresponding closing [...Group ... Group].
        /// And no groups should only have an OpenGroup without any CLoseGroup condition and vice-versa.
        /// </summary>
        public bool Debug_GroupsAreUsedCorrectly
        {
            // An empty list passes, because the counter stays at zero and no position rule can
            // fire.
            get
            {
                /* Check if opposite groups are aligned.
                 * When we enter an opening group we increase the counter and when we enter the closing group we decrease it,
                 * if at the end of the list, the counter is not 'neutral' - That is ZERO - then it means that at one point or another we had 2 opening
                 * groups and didn't have the correct amount of closing ones, or vice-versa.
                 */
                int groupCounter = 0;
                /* Check if groups aren't incorrectly place.
                 * We have to check for :
                 * 1) If any closing group comes after another closing group in a row => invalid.
                 * 2) If any closing group has a negative counter => invalid. Meaning that at one point a closing group was entered without an opening group.
                 * 3) If any opening/closing group is at the extremities of the list. => For instance a OpenGroup at the last index of a list with 10 elements is impossible, and gross misuse of the tool. Same with the first element.
                 */
                bool lastWasConsecutiveClosing = false;

                // Start the loop
                for (int i = 0; i < _conditionList.Count; i++)
                {
                    // Save the condition
                    Condition cond = _conditionList[i];
                    // Check for correctness
                    groupCounter += cond._conditionCategory == Condition.EConditionCategory.OpenGroup ? 1 : cond._conditionCategory == Condition.EConditionCategory.CloseGroup ? -1 : 0;
                    // Check for case 1
                    if (lastWasConsecutiveClosing && cond._conditionCategory == Condition.EConditionCategory.CloseGroup)
                        return false;
                    // Check for case 2
                    if (groupCounter < 0)
                        return false;
                    // Check for case 3
                    if (i == 0 && cond._conditionCategory == Condition.EConditionCategory.CloseGroup)
                        return false;
                    // A list of one OpenGroup fails here even though it is also index 0.
                    if (i == _conditionList.Count - 1 && cond._conditionCategory == Condition.EConditionCategory.OpenGroup)
                        return false;
                    // At last set the 'lastWas' value corectly.
                    lastWasConsecutiveClosing = cond._conditionCategory == Condition.EConditionCategory.CloseGroup;
                }

                /* If by the end of the loop the counter isn't neutral, signal.
                 * For instance, [OpenGroup ... OpenGroup ... CloseGroup], at the end of the loop, the counter will be equal to 1.
                 * And if a [OpenGroup ... Closing Group ... CloseGroup] is encountered, the counter will be equal to -1, signaling an error.
                 */
                if (groupCounter != 0)
                    return false;

                // If we've gotten up to this line, it means that all conditions are verified, the groups are valid.
                return true;
            }
        }

        /// <summary>
        /// Method used to check if the current list of conditions has any unspecified conditions.
        /// This is meant to check as a last resource, any unchanged condition(s).
        /// </summary>
        public bool Debug_HasUnspecifiedConditions
        {
            get
            {
                // Unspecified is the category a fresh condition has before the user sets it, so
                // any hit means the list was never finished.
                foreach (Condition cond in _conditionList)
                    if (cond._conditionCategory == Condition.EConditionCategory.Unspecified)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Method used to check if the current condition list has any variables that are null.
        /// </summary>
        public bool Debug_HasNullVariableFields
        {
            get
            {
                // Only plain Condition entries are asked about null variables; quest requirements
                // are covered by Debug_ListHasNullQuestFields.
                foreach (Condition cond in _conditionList)
                    if (cond._conditionCategory == Condition.EConditionCategory.Condition && cond.Debug_HasNullVariables())
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Method to check if the OR conditions are used correctly.
        /// OR conditions can not be located at the beginning or end of a list nor can be used consecutively (as two ORs in a row are impossible),
        /// therefore these checks are made to test that.
        /// </summary>
        public bool Debug_OrConditionsAreUsedCorrectly
        {
            get
            {
                // Holds whether the previous entry was an Or, so two adjacent Ors can be caught in
                // one pass.
                bool lastWasOr = false;

                for (int i = 0; i < _conditionList.Count; i++)
                {
                    Condition cond = _conditionList[i];

                    /* Check for any errors i.e.
                    * 1) 2 ORs in a row -> impossible to have this condition without the groups condition. One or the other is valid, not both.
                    * 2) OR conditions at the start or end of the list.
                    * For case 1, we have a bool storing the last iteration's OR status.
                    */
                    if (lastWasOr && cond._conditionCategory == Condition.EConditionCategory.Or)
                        return false;

                    // For case 2, just check for each iterations' start and finish. 
                    if (i == 0 && cond._conditionCategory == Condition.EConditionCategory.Or)
                        return false;
                    // For a single-entry list this and the index-0 check both apply, so a lone Or
                    // fails either way.
                    if (i == _conditionList.Count - 1 && cond._conditionCategory == Condition.EConditionCategory.Or)
                        return false;

                    lastWasOr = cond._conditionCategory == Condition.EConditionCategory.Or;
                }

                // An empty list passes.
                return true;
            }
        }

        /// <summary>
        /// A method to check whether or not the entire list's boolean expression is valid.
        /// Essentially to make things easier to understand, we have to split our principal conditonlist by ORs.
        /// For our 'sub-lists' we will be checking if one of the conditions is fulfilled, if so the entire sub-list is considered as true,
        /// else we move to the other sub-list. If there's no other sub-list then we return false, meaning this entire condition is invalid.
        /// </summary>
        public bool IsCompoundConditionValid
        {
            // Walks the list once, left to right, with no lookahead; the result is the running
            // truth value after the last entry, so an empty list evaluates to true.
            get
            {
                // Running result of everything evaluated so far. It starts true so that the first
                // operand on an AND path simply sets it.
                bool arePreviousConditionsFulfilled = true;
                // Per nesting depth, whether an Or has been seen at that depth since its group
                // last closed. It is read when deciding whether an operand may overwrite the
                // running result.
                Dictionary<int, bool> groupLayerToLastOrCheck = new Dictionary<int, bool>();
                // Nesting depth: +1 on OpenGroup and -1 on CloseGroup, applied before the entry is
                // handled. A CloseGroup is therefore processed at the depth outside its group.
                int currentGroupLayer = 0;
                // True while operands are joined by AND. Any entry other than an operand or a
                // CloseGroup switches it to OR for the next operand.
                bool isOnAndPath = true; // false if OR, true if AND
                // Depth at which an Or was reached with everything before it already true. Entries
                // one level deeper are then skipped. It starts at -10 so that no real depth, which
                // starts at 0, matches it by accident.
                int lastGroupThatValidated = -10;

                for (int i = 0; i < _conditionList.Count; i++)
                {
                    Condition cond = _conditionList[i];
                    currentGroupLayer += cond._conditionCategory == Condition.EConditionCategory.OpenGroup ? 1 : cond._conditionCategory == Condition.EConditionCategory.CloseGroup ? -1 : 0;

                    // Makes sure every depth reached has an entry, so the index reads below never
                    // throw for a depth seen for the first time.
                    if (!groupLayerToLastOrCheck.ContainsKey(currentGroupLayer))
                        groupLayerToLastOrCheck.Add(currentGroupLayer, false);

                    if (cond._conditionCategory != Condition.EConditionCategory.Condition && cond._conditionCategory != Condition.EConditionCategory.QuestCompletedRequirement &&
                        cond._conditionCategory != Condition.EConditionCategory.CloseGroup)
                        isOnAndPath = false;


                    // Skips the entries one level below the depth that already validated through
                    // an Or. Example: with lastGroupThatValidated = 0, entries at depth 1 are not
                    // evaluated.
                    if (lastGroupThatValidated + 1 == currentGroupLayer)
                        continue;

                    switch (cond._conditionCategory)
                    {
                        case Condition.EConditionCategory.OpenGroup:
                            // Entering a group after a false AND chain ends the whole evaluation
                            // as false; a group right after an Or may still make it true.
                            if (!arePreviousConditionsFulfilled && _conditionList[i - 1]._conditionCategory != Condition.EConditionCategory.Or)
                                return false;
                            break;

                        case Condition.EConditionCategory.CloseGroup:
                            // The group just closed was one level deeper, so its Or marker is
                            // cleared for the next group at that depth.
                            groupLayerToLastOrCheck[currentGroupLayer + 1] = false;
                            isOnAndPath = true;
                            break;

                        case Condition.EConditionCategory.Or:
                            // Records the Or at this depth so the next operand may replace a false
                            // running result instead of ANDing with it.
                            groupLayerToLastOrCheck[currentGroupLayer] = true; // mark that our last check was an OR.
                            if (arePreviousConditionsFulfilled) // For OR if we find a valid condition then skip (because all OR conditions would be valid and we can stop iterating).
                                lastGroupThatValidated = currentGroupLayer;
                            break;

                        case Condition.EConditionCategory.QuestCompletedRequirement:
                        case Condition.EConditionCategory.Condition:
                            // AND path: once the result is false it stays false, because later
                            // operands are only read while it is still true.
                            if (isOnAndPath) // if we were on an AND path
                            {
                                // if previous conditions haven't been satisfied then skip, the entire thing is false
                                if (arePreviousConditionsFulfilled)
                                    arePreviousConditionsFulfilled = cond.ConditionFulfilled; // else assign the last one to this check.
                            }
                            else if (!groupLayerToLastOrCheck[currentGroupLayer] || !arePreviousConditionsFulfilled)
                                arePreviousConditionsFulfilled = cond.ConditionFulfilled;

                            // Each operand restores AND as the default link to the next operand.
                            isOnAndPath = true; // reset at the end of the loop.
                            break;
                    }
                }

                // The value of the last evaluated operand after the rules above; entries skipped
                // by the validated-group rule leave it unchanged.
                return arePreviousConditionsFulfilled;
            }
        }

        #endregion

        #region Class Utilities

        /// <summary>
        /// Method to call all individual Condition's SubsribeToValueChanges method.
        /// Each Condition's appropriate variable will be looked up first in a local dictionary and added.
        /// Otherwise a new one will be created with a new subscription being attached.
        /// </summary>
        /// <param name="variablesSubscribedTo"></param>
        /// <param name="reference"></param>
        public void SubscribeToAllValueChanges(ref Dictionary<string, int> variablesSubscribedTo, QuestInstance reference)
        {
            // Only operand entries carry variables; operators and group markers are skipped.
            foreach (Condition cond in _conditionList)
            {
                if (cond._conditionCategory != Condition.EConditionCategory.Condition && 
                    cond._conditionCategory != Condition.EConditionCategory.QuestCompletedRequirement) 
                    continue;
                // The shared dictionary is passed by ref, so every condition list of the quest
                // counts into the same per-variable tally.
                cond.SubscribeToValueChanges(ref variablesSubscribedTo, reference);
            }
        }

        /// <summary>
        /// Method used to unSubscribe from all value changes events.
        /// </summary>
        /// <param name="variablesSubscribedTo"></param>
        /// <param name="reference"></param>
        public void UnSubscribeFromAllValueChanges(ref Dictionary<string, int> variablesSubscribedTo, QuestInstance reference)
        {
            // Must visit the same entries as SubscribeToAllValueChanges, so the tallies in the
            // shared dictionary balance out.
            foreach (Condition cond in _conditionList)
            {
                if (cond._conditionCategory != Condition.EConditionCategory.Condition &&
                    cond._conditionCategory != Condition.EConditionCategory.QuestCompletedRequirement)
                    continue;
                cond.UnSubscribeToValueChanges(ref variablesSubscribedTo, reference);
            }
        }

        /// <summary>
        /// Method used to attempt to initialize all storage variables.
        /// This method is called to intialize the target variables that are to be used by the clear/prerequisites conditionlists.
        /// </summary>
        public void AttemptToInitializeStorageValues()
        {
            // Every entry is asked to initialize its storage, including operators. What each one
            // does with the call is up to Condition.
            foreach (Condition cond in _conditionList)
                cond.AttemptToInitializeStorage();
        }

        // Quick description generation for the condition lists.
        public void UpdateDescription()
        {
            // The field is given a placeholder when empty; it is overwritten by the builder result
            // at the end of this method anyway.
            if (_conditionDescription == string.Empty)
                _conditionDescription = "Whatever you have to do in order to avoid inspector warnings.";

            // Builds a rich-text summary of the expression, inserting a red && between adjacent
            // operands.
            StringBuilder sb = new StringBuilder();
            bool lastWasCondition = false;
            bool lastWasGroupDelimiter = false;

            // Inspector rich-text markup, so the AND separator renders in red.
            const string and = " <color=red>&&</color> ";

            for(int i = 0; i < _conditionList.Count; i++)
            {
                // True when the previous entry left the builder in operand state and this is not
                // the final entry.
                bool lastWasConditionBeforeFinal = lastWasCondition && i < _conditionList.Count - 1;
                Condition cond = _conditionList[i];

                // Remove the additional ][ that would be added if there was a group in between.
                if (cond._conditionCategory == Condition.EConditionCategory.Unspecified)
                {
                    if(lastWasGroupDelimiter && !lastWasConditionBeforeFinal)
                        sb.Remove(sb.Length - 22, 22);
                    continue;
                }

                // Remove the additional ][.
                if (lastWasGroupDelimiter && cond._conditionCategory == Condition.EConditionCategory.Or)
                    sb.Remove(sb.Length - 22, 22);

                // Add the and between each condition.
                if (lastWasCondition)
                {
                    if (cond._conditionCategory == Condition.EConditionCategory.Condition || cond._conditionCategory == Condition.EConditionCategory.OpenGroup)
                    {
                        // Index 1 is skipped because the index-0 branch below already appended the
                        // separator after the first operand.
                        if (i != 1)
                        {
                            sb.Append(and);
                        }
                    }
                }

                sb.Append(cond.ToString());

                // For conditions at the start of the list, be it first or after a logical group.
                if (i == 0 && _conditionList.Count > 1 && cond._conditionCategory == Condition.EConditionCategory.Condition && _conditionList[1]._conditionCategory != Condition.EConditionCategory.Unspecified && _conditionList[1]._conditionCategory != Condition.EConditionCategory.Or)
                {
                    sb.Append(and);
                }
                else if (i == 0 && _conditionList.Count > 1 && cond._conditionCategory == Condition.EConditionCategory.OpenGroup)
                {
                    // Drops the first character of the OpenGroup's text when the list opens with a
                    // group.
                    sb.Remove(0,1);
                }

                // For conditions at the end of the list, be it last or before a logical group.
                if (i == _conditionList.Count - 1 && cond._conditionCategory == Condition.EConditionCategory.CloseGroup)
                {
                    sb.Remove(sb.Length - 22, 22);
                }

                // The && binds tighter than ||, so a Condition always sets the flag regardless of
                // what came before.
                lastWasCondition = lastWasCondition && cond._conditionCategory == Condition.EConditionCategory.Unspecified || cond._conditionCategory == Condition.EConditionCategory.Condition;
                lastWasGroupDelimiter = lastWasCondition && cond._conditionCategory == Condition.EConditionCategory.Unspecified || cond._conditionCategory == Condition.EConditionCategory.CloseGroup;
            }
            // The finished string replaces the stored description.
            _conditionDescription = sb.ToString();
        }

        #endregion
    }
}
