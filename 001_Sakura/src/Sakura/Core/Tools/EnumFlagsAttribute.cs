using UnityEngine;

namespace Sakura.Core.Tools
{
    //You still need an editor script to get it working
    //Usage [EnumFlags] var myOptions : MyOptions;
    public class EnumFlagsAttribute : PropertyAttribute
    {
        public int buttonsPerRow;

        public EnumFlagsAttribute()
        {
            // -1 means no row width was given.
            buttonsPerRow = -1;
        }

        public EnumFlagsAttribute(int buttonsPerRow)
        {
            this.buttonsPerRow = buttonsPerRow;
        }
    }
}
