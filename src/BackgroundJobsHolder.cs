/*
 * Holds one process-wide IBackgroundJobs instance that other code assigns and reads.
 */
namespace MediaManager
{
	public class BackgroundJobsHolder
	{
		public static IBackgroundJobs BackgroundJobs { get; set; }
	}
}
