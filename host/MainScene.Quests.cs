using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sakura.Core;
using Sakura.Core.Quests;
using UnityEngine;
using EConditionCategory = Sakura.Core.Quests.Condition.EConditionCategory;

namespace Host
{
    /// <summary>
    /// The quests of the Main scene: the QuestManager with its preloaded quests, built as their
    /// assets held them (a fixed id and a saved progress each, the clear conditions and rewards),
    /// and the board unlocks, one quest for each locked menu board.
    /// </summary>
    public static partial class MainScene
    {
        #region Board unlocks

        /// <summary>
        /// A quest for each locked board (every unlock entry after the first): cleared when the
        /// previous board's progress holds the board's required count of 'O's, its reward sets the
        /// board's unlock flag (which BoardUnlockManager watches to play the unlock).
        /// </summary>
        private static void BuildBoardUnlockQuests(List<BoardUnlockInformation> unlocks, List<BoardInformation> boards)
        {
            for (int i = 1; i < unlocks.Count; i++)
            {
                AddQuest(unlocks[i].itemName + "BoardUnlock",
                    new[] { Conditions(ContainsCharXTimes(boards[i - 1].boardLevelClearProgress, 'O', unlocks[i].requiredLevelsToUnlock)) },
                    SetFlag(unlocks[i].hasBoardBeenUnlocked));
            }
        }

        #endregion

        #region Quest assets

        /// <summary>
        /// A quest asset (started and rewarded immediately) with the name as its fixed id and a
        /// saved progress (its name followed by "QuestProgress"), added to the scene's QuestManager (built on the
        /// first call) so that it is loaded at start.
        /// </summary>
        public static QuestSO AddQuest(string name, IEnumerable<ConditionList> clearConditions, params ClearReward[] rewards)
        {
            QuestSO quest = Host.Build.Asset<QuestSO>(name, ("questName", name), ("iD", name), ("hasBeenInitialized", true),
                ("startTrigger", QuestSO.EQuestStartTrigger.Immediately), ("rewardMoment", QuestSO.EQuestRewardMoment.Immediately),
                ("questProgress", Host.Build.Int(name + "QuestProgress")), ("clearConditions", clearConditions.ToList()), ("clearRewards", rewards.ToList()));
            QuestManager manager = EngineLoop.RootObjects().Select(o => o.GetComponent<QuestManager>()).FirstOrDefault(m => m != null)
                ?? Host.Build.Add<QuestManager>(Host.Build.Object("Quest Manager"));
            manager.preLoadedQuests.Add(quest);
            return quest;
        }

        /// <summary>The conditions (operands, Or and group entries) in the order of their expression.</summary>
        public static ConditionList Conditions(params Condition[] conditions)
        {
            var list = new ConditionList();
            Host.Build.Set(list, ("_conditionList", conditions.ToList()));
            return list;
        }

        /// <summary>A condition entry of the category with the named fields set.</summary>
        public static Condition Entry(EConditionCategory category, params (string field, object value)[] fields)
        {
            var condition = new Condition();
            Host.Build.Set(condition, ("_conditionCategory", category));
            Host.Build.Set(condition, fields);
            return condition;
        }

        /// <summary>The text variable holds the letter exactly that many times.</summary>
        public static Condition ContainsCharXTimes(SakuraString text, char letter, int times) => Entry(EConditionCategory.Condition,
            ("_conditionType", Condition.EConditionType.String), ("_stringConditionType", Condition.EStringConditionType.ContainsCharXTimes),
            ("_leftFieldType", Condition.EFieldType.Variable), ("_leftStringVariableField", Labelless<LabellessSakuraString>(text)),
            ("_rightFieldType", Condition.EFieldType.Constant), ("_rightCharConstantField", letter), ("_leftIntConstantField", times));

        /// <summary>The int variable is at least the value.</summary>
        public static Condition AtLeast(SakuraInt value, int minimum) => Entry(EConditionCategory.Condition,
            ("_conditionType", Condition.EConditionType.Numeric), ("_numericConditionType", Condition.ENumericConditionType.IsGreaterOrEqualThan),
            ("_numericLeftFieldType", Condition.ENumericFieldType.VariableInt), ("_leftIntVariableField", Labelless<LabellessSakuraInt>(value)),
            ("_numericRightFieldType", Condition.ENumericFieldType.ConstantInt), ("_rightIntConstantField", minimum));

        /// <summary>A reward that sets the flag to the value.</summary>
        public static ClearReward SetFlag(SakuraBool flag, bool value = true)
        {
            var reward = new ClearReward();
            Host.Build.Set(reward, ("_unlockType", ClearReward.EUnlockType.Bool), ("_fieldType", ClearReward.EFieldType.Constant),
                ("_boolToChange", Labelless<LabellessSakuraBool>(flag)), ("_boolChange", ClearReward.EBoolChange.SetValue), ("_boolConstantFactor", value));
            return reward;
        }

        /// <summary>The labelless form (as quests hold their variables) of a variable, on the same asset.</summary>
        public static T Labelless<T>(object variable) where T : new()
        {
            var labelless = new T();
            Host.Build.Set(labelless, ("_sakuraVariableSOReference", variable.GetType()
                .GetField("_sakuraVariableSOReference", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(variable)));
            return labelless;
        }

        #endregion
    }
}
