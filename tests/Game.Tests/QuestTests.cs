/*
 * Checks the quest system in two ways: through play, where clearing Triangle levels unlocks the
 * Star board, and directly, by building conditions, quests and rewards and reading their results.
 * The direct tests create Sakura variables in a fresh Session and wire them into Condition and
 * ClearReward objects, some with private fields set by Build.Set. They then change the variables
 * and read ConditionFulfilled, IsCompoundConditionValid, the quest's progress or the changed
 * variable. A QuestSO added with MainScene.AddQuest is looked up through
 * QuestManager.FindQuestInstance, and after that it applies its reward when its variables change
 * to meet the conditions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using Sakura.Core;
using Sakura.Core.Quests;
using Xunit;
using BoardType = Board.BoardType;
using Category = Sakura.Core.Quests.Condition.EConditionCategory;

namespace Game.Tests
{
    /// <summary>
    /// The board unlocks (J20) run by the quests of the Main scene, and the quest rules they rest
    /// on (J7): the conditions of the kinds the game uses, conditions joined with Or and groups,
    /// the quest's way from started to rewarded, and the rewards.
    /// </summary>
    public class QuestTests
    {
        /// <summary>The taps that clear the level, with a pause after each jump.</summary>
        private static string[] Solve(BoardType board, int index) => Levels.Generate(board, index).solution
            .SelectMany(j => new[] { $"click Board {board}/Hole {j.from}", $"click Board {board}/Hole {j.to}", "wait 1.5" }).ToArray();

        /// <summary>What the command shows once the condition holds, waiting a quarter second at a time (20 s at most).</summary>
        private static string Until(Session session, string show, System.Func<string, bool> holds)
        {
            // Shows once, then up to 80 more times a quarter second apart, 20 s in all; if the
            // condition never holds, the last output is returned and the caller's assert fails on
            // it.
            string shown = session.Run(show);
            for (int i = 0; i < 80 && !holds(shown); i++) { shown = session.Run("wait 0.25", show); }
            return shown;
        }

        private static int Count(string shown, string name) => Regex.Matches(shown, Regex.Escape(name) + @"\(Clone\)").Count;

        [Fact]
        public void ClearingTheRequiredLevelsUnlocksTheNextBoardOnTheMenuAndItStaysUnlocked()
        {
            var first = new Session();
            // Saved on a first session and read back by the restart: the tutorial counts as
            // cleared, and so does Triangle level 1.
            Build.Bool("TutorialCleared").LocalValue = true;
            MainScene.BoardProgress(BoardType.Triangle).LocalValue = "O" + new string('X', 14);
            SakuraVariableManager.Instance.SaveAllValues();
            using Session session = first.Restart();
            const string StarLock = "Locked Star(Clone)/Board Lock(Clone)/Progress (36, 1.6) text=";
            Assert.Contains(StarLock + "\"1/3\"", session.Run("wait 2", "click Play Button", "wait 3", "show Locked Star"));

            // Level 2 is index 1; clearing it raises the Star lock to 2/3 but does not unlock the
            // board.
            session.Run("click Board Triangle/Select", "wait 7", "click Level 2", "wait 5");
            session.Run(Solve(BoardType.Triangle, 1));
            Assert.Contains("text=\"2/3\"", session.Run("wait 18", "show Locked Star/Board Lock/Progress"));
            Assert.False(Build.Bool("StarBoardUnlocked").LocalValue);

            // The third level unlocks the Star board: back on the menu the lock opens with its sound,
            // then the board's pegs come one by one and the lock moves on to the Square board.
            session.Run(Solve(BoardType.Triangle, 2));
            // Index 2 is loaded by the next-level step after index 1; by the end of its taps, the
            // third cleared level has unlocked Star.
            Assert.True(Build.Bool("StarBoardUnlocked").LocalValue);
            // Until waits out the pan back to the menu, the lock's Unlocked animation and the
            // arrival of the pegs; seeing 1 to 12 pegs shows they come in over time, not all 13 at
            // once.
            Assert.Contains("Main Camera (40, 0)", Until(session, "show Main Camera", s => s.Contains("(40, 0)")));
            Assert.Matches(@"Locked Star\(Clone\)/Board Lock\(Clone\)/Lock \(.*\) playing=Unlocked", Until(session, "show Locked Star", s => s.Contains("playing=Unlocked")));
            Assert.InRange(Count(Until(session, "show Board Star", s => Count(s, "Display Red Peg") > 0), "Board Star/Display Red Peg"), 1, 12);
            // Once Star shows its 13 pegs, the lock has moved on to Square at (46, 1.6) with 0/3.
            string shown = Until(session, "show", s => Count(s, "Board Star/Display Red Peg") == 13 && s.Contains("Locked Square(Clone)/Board Lock(Clone)/Progress"));
            Assert.DoesNotContain("Locked Star", shown);
            Assert.Contains("Locked Square(Clone)/Board Lock(Clone)/Progress (46, 1.6) text=\"0/3\"", shown);
            Assert.Contains("playing=Locked", Until(session, "show Locked Square", s => s.Contains("playing=Locked")));
            Assert.Contains("canvas=on", session.Run("click Board Star/Select", "wait 7", "show Board Star/Level Selection"));

            using Session again = session.Restart();
            // After the restart, Star's quest progress is saved as RewardsReceived, and the board
            // comes up unlocked with all 13 pegs.
            shown = again.Run("wait 2", "click Play Button", "wait 3", "show");
            Assert.Contains("Board Star/Select (35, 6) canvas=on [button]", shown);
            Assert.Equal((int)QuestSO.EQuestProgress.RewardsReceived, Build.Int("StarBoardUnlockQuestProgress").LocalValue);
            Assert.Equal(13, Count(shown, "Board Star/Display Red Peg"));
            Assert.DoesNotContain("Locked Star", shown);
            Assert.Contains("Locked Square(Clone)/Board Lock(Clone)/Progress (46, 1.6) text=\"0/3\"", shown);
        }

        [Fact]
        public void ACountOfLettersHoldsOnlyAtThatCountAndANumberFromItsMinimumOn()
        {
            using var session = new Session();
            SakuraString progress = Build.String("QuestTestProgress", "XXXX");
            // ContainsCharXTimes holds only at exactly that count, so four O's fail; AtLeast holds
            // from its minimum up.
            Condition threeCleared = MainScene.ContainsCharXTimes(progress, 'O', 3);
            SakuraInt cleared = Build.Int("QuestTestCleared");
            Condition eighty = MainScene.AtLeast(cleared, 80);

            // Select is deferred, so each value is set inside Assert.Equal's enumeration, just
            // before its condition is read.
            var counts = new[] { "OOXX", "OOOX", "OOOO" }.Select(p => { progress.LocalValue = p; return threeCleared.ConditionFulfilled; });
            Assert.Equal(new[] { false, true, false }, counts);
            var minimums = new[] { 79, 80, 81 }.Select(n => { cleared.LocalValue = n; return eighty.ConditionFulfilled; });
            Assert.Equal(new[] { false, true, true }, minimums);

            // The letter counted can be a char variable's; a quest follows it as it changes.
            SakuraChar letter = Build.Variable<SakuraChar, SakuraCharSO, char>("QuestTestLetter", 'X');
            Condition threeOfTheLetter = MainScene.ContainsCharXTimes(progress, 'O', 3);
            // The private fields are set so that the counted character comes from the char
            // variable, 'X' at first, instead of the constant 'O'.
            Build.Set(threeOfTheLetter, ("_specialStringFieldType", Condition.ESpecialStringFieldTypes.VariableChar),
                ("_rightCharVariableField", MainScene.Labelless<LabellessSakuraChar>(letter)));
            progress.LocalValue = "OOOX";
            // "OOOX" has one 'X', not three, so the condition fails.
            Assert.False(threeOfTheLetter.ConditionFulfilled);
            SakuraBool flag = Build.Bool("QuestTestFlag");
            QuestManager.Instance.FindQuestInstance(MainScene.AddQuest("QuestTestLetterCount", new[] { MainScene.Conditions(threeOfTheLetter) }, MainScene.SetFlag(flag)));
            Assert.False(flag.LocalValue);
            // Changing only the letter to 'O' gives three matches; the quest reacts and applies
            // its reward.
            letter.LocalValue = 'O';
            Assert.True(flag.LocalValue);
        }

        /// <summary>
        /// An expression of operands A, B, C (each holding or not, as the values say), "||" and
        /// groups "(" ")"; operands side by side are joined with And.
        /// </summary>
        [Theory]
        [InlineData("A || (B)", "FT", true)]
        [InlineData("A || (B)", "TF", true)]
        [InlineData("A || (B)", "FF", false)]
        [InlineData("A || (B C)", "FTF", false)]
        [InlineData("A || (B C)", "FTT", true)]
        [InlineData("(A) || (B)", "FT", true)]
        [InlineData("A (B)", "FT", false)]
        [InlineData("A (B)", "TT", true)]
        [InlineData("A || B", "FT", true)]
        [InlineData("A || B", "FF", false)]
        [InlineData("A B", "TF", false)]
        public void ConditionsJoinedWithOrAndGroupsHoldAsTheirExpression(string expression, string values, bool expected)
        {
            using var session = new Session();
            var entries = new List<Condition>();
            // Parentheses get spaces around them so that each becomes a token of its own; an
            // operand's letter indexes the values string, 'T' gives 1, and AtLeast(…, 1) then
            // holds.
            foreach (string token in expression.Replace("(", "( ").Replace(")", " )").Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
            {
                switch (token)
                {
                    case "||": entries.Add(MainScene.Entry(Category.Or)); break;
                    case "(": entries.Add(MainScene.Entry(Category.OpenGroup)); break;
                    case ")": entries.Add(MainScene.Entry(Category.CloseGroup)); break;
                    default:
                        SakuraInt operand = Build.Int("QuestTestOperand" + token, values[token[0] - 'A'] == 'T' ? 1 : 0);
                        entries.Add(MainScene.AtLeast(operand, 1));
                        break;
                }
            }
            // For "A || (B C)" with FTF, A fails and the group B C fails as an And because C
            // fails, so the whole expression is false.
            Assert.Equal(expected, MainScene.Conditions(entries.ToArray()).IsCompoundConditionValid);
        }

        [Fact]
        public void AQuestWaitsForItsConditionsThenGrantsItsRewardsOnceOrWhenClaimed()
        {
            using var session = new Session();
            SakuraString progress = Build.String("QuestTestProgress", "XXX");
            SakuraBool flag = Build.Bool("QuestTestFlag");
            // Each quest waits for exactly two O's and sets the flag as its reward.
            QuestSO Quest(string name) => MainScene.AddQuest(name, new[] { MainScene.Conditions(MainScene.ContainsCharXTimes(progress, 'O', 2)) }, MainScene.SetFlag(flag));

            QuestSO quest = Quest("QuestTestImmediate");
            QuestInstance instance = QuestManager.Instance.FindQuestInstance(quest);
            // A new quest is Started; one O isn't enough, and two complete it and pay the reward
            // in the same change.
            Assert.Equal(QuestSO.EQuestProgress.Started, quest.CurrentProgress);
            progress.LocalValue = "OXX";
            Assert.False(flag.LocalValue);
            progress.LocalValue = "OOX";
            Assert.Equal(QuestSO.EQuestProgress.RewardsReceived, quest.CurrentProgress);
            Assert.True(instance.QuestHasBeenCompleted && flag.LocalValue);

            // Rewarded once: it no longer listens.
            flag.LocalValue = false;
            progress.LocalValue = "OXX";
            progress.LocalValue = "OOX";
            Assert.False(flag.LocalValue);

            // Conditions that already hold complete it as it is loaded; a reward moment of
            // WhenCalled keeps the rewards until they are claimed.
            QuestSO claimed = Quest("QuestTestClaimed");
            // The reward moment is set before the instance is found; progress is still "OOX" and
            // the flag false from above, so the conditions hold at once but the flag waits for
            // ClaimRewards.
            Build.Set(claimed, ("rewardMoment", QuestSO.EQuestRewardMoment.WhenCalled));
            instance = QuestManager.Instance.FindQuestInstance(claimed);
            Assert.Equal(QuestSO.EQuestProgress.Completed, claimed.CurrentProgress);
            Assert.False(flag.LocalValue);
            instance.ClaimRewards();
            Assert.Equal(QuestSO.EQuestProgress.RewardsReceived, claimed.CurrentProgress);
            Assert.True(flag.LocalValue);
        }

        [Fact]
        public void RewardsSetOrNegateAFlagAndChangeANumber()
        {
            using var session = new Session();
            SakuraBool flag = Build.Bool("QuestTestFlag"), source = Build.Bool("QuestTestSource", true);
            SakuraInt number = Build.Int("QuestTestNumber", 7);
            // Builds a ClearReward whose private fields are set by name through Build.Set.
            ClearReward Reward(params (string, object)[] fields)
            {
                var reward = new ClearReward();
                Build.Set(reward, fields);
                return reward;
            }

            // SetFlag sets true by default, and false when asked.
            MainScene.SetFlag(flag).ApplyRewardChanges();
            Assert.True(flag.LocalValue);
            MainScene.SetFlag(flag, false).ApplyRewardChanges();
            Assert.False(flag.LocalValue);
            // With the Variable field type, the flag copies source, which is true; NegateValue
            // then flips it to false.
            Reward(("_boolToChange", MainScene.Labelless<LabellessSakuraBool>(flag)), ("_fieldType", ClearReward.EFieldType.Variable),
                ("_boolVariableFactor", MainScene.Labelless<LabellessSakuraBool>(source))).ApplyRewardChanges();
            Assert.True(flag.LocalValue);
            Reward(("_boolToChange", MainScene.Labelless<LabellessSakuraBool>(flag)), ("_boolChange", ClearReward.EBoolChange.NegateValue)).ApplyRewardChanges();
            Assert.False(flag.LocalValue);

            ClearReward Number(ClearReward.ENumericChange change, int factor) => Reward(("_unlockType", ClearReward.EUnlockType.Numeric),
                ("_intToChange", MainScene.Labelless<LabellessSakuraInt>(number)), ("_numericChange", change), ("_intConstantFactor", factor));
            // Starting from 7: +5 gives 12, ÷5 gives 2 by integer division, Set gives 0, +3 gives
            // 3 and ×0 gives 0.
            Number(ClearReward.ENumericChange.IncrementBy, 5).ApplyRewardChanges();
            Assert.Equal(12, number.LocalValue);
            Number(ClearReward.ENumericChange.DivideBy, 5).ApplyRewardChanges();
            Assert.Equal(2, number.LocalValue);
            Number(ClearReward.ENumericChange.SetValue, 0).ApplyRewardChanges();
            Assert.Equal(0, number.LocalValue);
            Number(ClearReward.ENumericChange.IncrementBy, 3).ApplyRewardChanges();
            Number(ClearReward.ENumericChange.MultiplyBy, 0).ApplyRewardChanges();
            Assert.Equal(0, number.LocalValue);
        }
    }
}
