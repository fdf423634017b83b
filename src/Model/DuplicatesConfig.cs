namespace MediaManager.Model
{
	/// <summary>
	/// Tells which files count as duplicates of each other.
	/// </summary>
	public class DuplicatesConfig
	{
		/// <summary>
		/// Music files are duplicates when their artist and title (else file name) match, normalized.
		/// </summary>
		public static DuplicatesConfig MusicDuplicates { get; } = new DuplicatesConfig();

		internal string GetKey(MediaFile file)
		{
			return NormalizedString.Normalize(file.Artist) + "\n" + (file.NormalizedTitle ?? file.PathInfo.Name).Normalized;
		}
	}
}
