using System;

namespace Sakura.Core
{
    public static class EnumExtension
    {
        /// <summary>
        /// Gets if the current enum has the compare flag.
        /// </summary>
        /// <param name="value">Current value.</param>
        /// <param name="compareValue">Flag to look for.</param>
        public static bool HasFlag(this Enum value, Enum compareValue)
        {
            // A null value counts as having no flag, while a null compare value throws.
            if (value == null)
            {
                return false;
            }

            if (compareValue == null)
            {
                throw new ArgumentNullException(nameof(compareValue));
            }

            // Check that the compare value is of the value's enum type; a combination of its flags
            // need not be a declared member.
            if (value.GetType() != compareValue.GetType())
            {
                throw
                    new ArgumentException(
                        $"Enum type mismatch. The source enum is of type '{value.GetType()}' compared to type '{compareValue.GetType()}'."
                    );
            }

            // get the value as ulong
            ulong compare = Convert.ToUInt64(compareValue);
            // All bits of compareValue must be set; a zero flag always matches.
            return (Convert.ToUInt64(value) & compare) == compare;
        }

    }
}
