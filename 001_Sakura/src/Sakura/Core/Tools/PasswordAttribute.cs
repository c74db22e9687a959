/*
 * Holds settings for showing a string as a masked password in the Inspector: length bounds, the
 * mask character and whether masking is on. Each constructor sets only its own arguments, and the
 * rest keep their field defaults.
 */
using UnityEngine;

namespace Sakura.Core.Tools
{
    // Used to show an hidden string in a password way on the inspector, hiding characters on screen with '*' character.
    public class PasswordAttribute : PropertyAttribute
    {
        #region Public Variables

        public int minLength = 0;
        public char mask = '*';
        public bool useMask = true;
        public int maxLength = int.MaxValue;

        #endregion

        #region Class Constructor

        public PasswordAttribute() { }

        public PasswordAttribute(int minLength, int maxLength)
        {
            this.minLength = minLength;
            this.maxLength = maxLength;
        }

        /// <summary>
        /// maxLength stays int.MaxValue here, so only minLength bounds the length.
        /// </summary>
        public PasswordAttribute(int minLength, bool useMask)
        {
            this.useMask = useMask;
            this.minLength = minLength;
        }

        public PasswordAttribute(int minLength, int maxLength, bool useMask)
        {
            this.useMask = useMask;
            this.minLength = minLength;
            this.maxLength = maxLength;
        }
            
        #endregion
    }
}
