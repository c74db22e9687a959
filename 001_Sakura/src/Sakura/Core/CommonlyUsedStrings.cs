/*
 * Shared strings: a placeholder asset description, an empty notes template, and the current local
 * time as a short day-month-year date or a full timestamp.
 */
using System;

namespace Sakura.Core
{
	public static class CommonlyUsedStrings
	{
        public static string ScriptableObjectDescription
            => "[Overview]\n-- Placeholder\n\n[Uses]\n-- Placeholder";

        public static string GenericNotesTemplate
            => "";

        // Commonly used DateTimes
        public static string DateTimeNow
            => string.Format("{0:dd-MM-yyyy}", DateTime.Now);

        /// <summary>
        /// Year first with 24-hour time, so these strings sort in time order when compared as text.
        /// </summary>
        public static string DateTimeNowFull
            => string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now);
    }
}
