using System;
using System.Text;

namespace MediaManager.Utils
{
	public static class ExceptionHelper
	{
		/// <summary>
		/// One line for each exception of the inner chain, its type and message, each followed by
		/// its stack trace when details is true.
		/// </summary>
		public static string GetExceptionMessage(Exception ex, bool details)
		{
			var sb = new StringBuilder();
			for (var e = ex; e != null; e = e.InnerException)
			{
				sb.AppendLine(e.GetType().FullName + ": " + e.Message);
				if (details && e.StackTrace != null)
					sb.AppendLine(e.StackTrace);
			}
			return sb.ToString().TrimEnd();
		}
	}
}
