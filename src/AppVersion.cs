/*
 * Holds the app version as static state filled by SetVersion. GetVersion shows MainVersion and
 * adds the build in parentheses only when the build is non-blank and differs, e.g. "1.2.3 (456)".
 */
using System;

namespace Core
{
	public class AppVersion
	{
		public static string Build
		{
			get;
			private set; 
		}

		public static Version MainVersion
		{
			get;
			private set; 
		}

		public static string GetVersion()
		{
			string rtn = MainVersion.ToString();
			if (Build != null && !string.IsNullOrWhiteSpace(Build) && Build != MainVersion.ToString())
				rtn += $" ({Build})";
			return rtn;

		}

		public static void SetVersion(object mainVersion, object buildNumber = null)
		{
			if (buildNumber != null)
				Build = buildNumber.ToString();
			// Throws unless the text of the value parses as a Version. A null buildNumber keeps
			// any earlier Build.
			MainVersion = new Version(mainVersion.ToString());
		}

	}
}
