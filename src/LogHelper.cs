/*
 * Wraps one shared log4net logger named MediaManager. Each helper appends, on a new line after the
 * message, the text returned by ExceptionHelper.GetExceptionMessage called with true.
 */
using System;
using log4net;
using MediaManager.Utils;

namespace MediaManager
{
	public static class LogHelper
	{
		public static ILog Logger { get; } = LogManager.GetLogger("MediaManager");

		public static void Error(string message, Exception ex)
		{
			Logger.Error(message + "\n" + ExceptionHelper.GetExceptionMessage(ex, true));
		}

		public static void Warn(string message, Exception ex)
		{
			Logger.Warn(message + "\n" + ExceptionHelper.GetExceptionMessage(ex, true));
		}

		public static void Info(string message, Exception ex)
		{
			Logger.Info(message + "\n" + ExceptionHelper.GetExceptionMessage(ex, true));
		}
	}
}
