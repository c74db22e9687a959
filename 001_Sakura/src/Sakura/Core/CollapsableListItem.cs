/*
 * Serializable item with a name and an expanded flag that starts false.
 */
using System;

namespace Sakura.Core
{
    [Serializable]
    public class CollapsableListItem : CustomBaseClass
    {
        public string itemName;
        public bool itemIsUncollapsed = false;
    }
}
