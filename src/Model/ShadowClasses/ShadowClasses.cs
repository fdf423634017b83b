/*
 * MediaFile keeps one instance of each of these holders. Target holds the values the user wants,
 * where null means use the file's own value. The others hold video credits, a long-stream flag and
 * where a search result came from.
 */
namespace MediaManager.Model.ShadowClasses
{
	/// <summary>
	/// The values the user wants written to the file; they win over the file's own.
	/// </summary>
	public class Target
	{
		/// <summary>
		/// When this is null, MediaFile.NormalizedTitle falls back to the file's own MediaType.
		/// </summary>
		public MediaTypes? MediaType { get; set; }
		public string PureTitle { get; set; }
		public string TitleSuffix { get; set; }
		public int? TrackNumber { get; set; }
		public int? Year { get; set; }
	}

	public class Video
	{
		public string Actors { get; set; }
		public string Directors { get; set; }
		public string Producers { get; set; }
		public string Writers { get; set; }
		public string ProductionCompany { get; set; }
		public string Countries { get; set; }
		public string TvNetworkName { get; set; }
		public string Subtitles { get; set; }
		public int TvSeasonNumber { get; set; }
		public int TvEpisodeNumber { get; set; }
	}

	public class Autorip
	{
		public bool IsLongStream { get; set; }
	}

	/// <summary>
	/// MediaFile.MusicSearch stays null unless the file is a search result.
	/// </summary>
	public class MusicSearch
	{
		public string PluginName { get; set; }
		public string UniqueIdInSource { get; set; }
	}
}
