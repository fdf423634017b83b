using System.Text.RegularExpressions;

namespace MediaManager.Utils
{
	public static class MediaFileUtils
	{
		static readonly Regex suffixRegex = new Regex(@"^(.+?)\s*(\([^()]*\)|\[[^\[\]]*\])\s*$");

		/// <summary>
		/// Splits a trailing bracketed part off the title: "Song (Live)" gives "(Live)" and the
		/// pure title "Song". A title without one gives the empty string and the title itself.
		/// </summary>
		public static string GetSuffix(string title, out string pureTitle)
		{
			var match = title == null ? null : suffixRegex.Match(title);
			if (match == null || !match.Success)
			{
				pureTitle = title;
				return string.Empty;
			}
			pureTitle = match.Groups[1].Value.Trim();
			return match.Groups[2].Value;
		}
	}
}
