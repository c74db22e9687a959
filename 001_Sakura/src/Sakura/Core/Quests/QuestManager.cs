using System;
using System.Collections.Generic;
using UnityEngine;

using Rotorz.Extras.Collections;

using Sakura.Core.Tools;

namespace Sakura.Core.Quests
{

    /// <summary>
    /// An editable ordered dictionary.
    /// This is required to keep track of the quests we want to dynamically load.
    /// Using a dictionary is far more optimized than using an api call or a for loop every time something changes.
    /// So instead we load the quests into this dictionary, which lets us access a quest instance by its quest's id.
    /// </summary>
    [Serializable]
    [EditableEntry(typeof(EditableOrderedDictionary_String_QuestInstance))]
    public sealed class OrderedDictionary_String_QuestInstance : Rotorz.Extras.Collections.OrderedDictionary<string, QuestInstance> { }

    /// <summary>
    /// Boilerplate class. Required for code readability purposes and to have an easier to write code.
    /// @See the OrderedDictionary class for more information.
    /// </summary>
    public sealed class EditableOrderedDictionary_String_QuestInstance : EditableEntry<OrderedDictionary_String_QuestInstance> { }

    public class QuestManager : Singleton<QuestManager>
    {
        #region HideInNormalInspector
        [HideInInspector]
        public List<QuestSO> preLoadedQuests = new List<QuestSO>();
        [HideInInspector]
        public OrderedDictionary_String_QuestInstance loadedQuests = new OrderedDictionary_String_QuestInstance();
        #endregion

        #region HeaderSeperator - PreDefined

        [Header("Pre-Defined")]
        public SakuraBool messagesAreEnabled;
        public SakuraBool progressMessagesAreEnabled;
        public SakuraBool questStartMessageIsEnabled;
        public SakuraBool questCompleteMessageIsEnabled;
        #endregion

        protected override void Start()
        {
            base.Start();
            // Preloading in Start means instances are built, and Immediately quests may start,
            // during this frame.
            PreLoadQuests();
        }

        /// <summary>
        /// Method used to find a quest instance associated to whatever quest reference we
        /// are passing. If the quest reference does not exist yet, we do create it and add it to the dictionary.
        /// Therefore this method will never return null.
        /// </summary>
        /// <param name="toFind"></param>
        /// <returns></returns>
        public QuestInstance FindQuestInstance(QuestSO toFind)
        {
            // Unloaded quests are created on demand, so a lookup also registers the quest.
            QuestInstance result;
            // Loaded quests do not contain the quest we are looking for.
            if (!loadedQuests.TryGetValue(toFind.iD, out result))
            {
                // We create a new instance.
                CreateQuestInstance(toFind);
                // And try to query the dictionary again. This will always yield a value.
                loadedQuests.TryGetValue(toFind.iD, out result);
            }
            return result;
        }

        /// <summary>
        /// Method that is in charge of creating a questInstance from a questReference.
        /// </summary>
        /// <param name="questReference"> The quest reference to base the quest instance from. </param>
        public void CreateQuestInstance(QuestSO questReference)
        {
            // Dictionary Add throws on a duplicate iD, so callers create only an iD not yet
            // loaded.
            loadedQuests.Add(questReference.iD, new QuestInstance(questReference));
        }

        private void PreLoadQuests()
        {
            // Each preloaded asset gets an instance, unless a lookup before Start (or an asset with
            // the same iD) already created it.
            foreach (QuestSO quest in preLoadedQuests)
                FindQuestInstance(quest);
        }
    }
}
