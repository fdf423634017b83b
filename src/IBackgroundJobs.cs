/*
 * Queues work only by OR-ing a flag into each file's TemporaryStates. Nothing here clears a flag,
 * and setting one that is already set changes nothing.
 */
using System.Collections.Generic;
using MediaManager.Model;

namespace MediaManager
{
	/// <summary>
	/// Queues work on files by flagging their temporary states.
	/// </summary>
	public interface IBackgroundJobs
	{
		void AddTempState(FileBase file, TemporaryStates state);
		void AddTempState(IEnumerable<FileBase> files, TemporaryStates state);
	}

	public class BackgroundJobs : IBackgroundJobs
	{
		public void AddTempState(FileBase file, TemporaryStates state)
		{
			// A bitwise OR keeps earlier flags, so calls with different states add up.
			file.TemporaryStates |= state;
		}

		public void AddTempState(IEnumerable<FileBase> files, TemporaryStates state)
		{
			foreach (var file in files)
				AddTempState(file, state);
		}
	}
}
