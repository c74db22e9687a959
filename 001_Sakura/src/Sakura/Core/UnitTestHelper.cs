using UnityEngine;

namespace Sakura.Core
{
    #region Helper Classes

    public static class UnitTestHelper
	{
		#region Enums

		public enum EBooleanTestResults
		{
			True = 0,
			False = 1,
			LogErrorThrown = 2,
			ErrorThrown = 3
		}

		#endregion
		#region Windows & Mac Helpers

		///	<summary>
		///	Problems were encountered with the unit tests as we cannot filter out WindowsEditorLog and MacEditorLog errors
		///	Currently we have to accept Log Errors on those platforms
		///	</summary>
		public static System.Text.RegularExpressions.Regex AnyString
		{
			get
			{
				// A regex built from an empty pattern matches every string, so any logged message
				// counts as a match.
				return new System.Text.RegularExpressions.Regex(
					string.Empty,
					System.Text.RegularExpressions.RegexOptions.CultureInvariant
				);
			}
		}

		///	<summary>
		///	Converts a UnitTestHelper.TestResult to bool on Windows & Mac editors
		///	</summary>
		public static bool ExpectedBooleanTestResultToConcrete(EBooleanTestResults expectedResult)
		{
			// Only True maps to true. False, LogErrorThrown and ErrorThrown all give false.
			if (expectedResult == EBooleanTestResults.True)
			{
				return true;
			}
			else if (expectedResult == EBooleanTestResults.False)
			{
				return false;
			}

			return false;
		}

		#endregion
	}

    #endregion
}
