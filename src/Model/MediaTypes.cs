using System;

namespace MediaManager.Model
{
	public enum MediaTypes
	{
		Music,
		TVSeries,
		All
	}

	public static class MediaTypesExtension
	{
		public static bool IsMusic(this MediaTypes mediaType) => mediaType == MediaTypes.Music;
	}

	/// <summary>
	/// Work the background jobs still have to do on a file.
	/// </summary>
	[Flags]
	public enum TemporaryStates
	{
		None = 0,
		IsGhostFile = 1,
		ToBeSynchronizedFromFile = 2,
		ToBeSynchronizedFromDb = 4,
		ToBeReorganized = 8
	}
}
