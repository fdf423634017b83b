/*
 * View model for an album that takes its year and its image list from its media files and
 * refreshes both when the base class recounts files. Year is computed once and cached until
 * UpdateCountInfo clears it.
 */
using System.Collections.Generic;
using System.Linq;
using MediaManager.Model;

namespace MediaManager.ViewModel
{
	public class AlbumVm : FilesCollectionVm<Album>
	{
		public AlbumVm(Album entity) : base(entity)
		{
		}
		
		public ArtistVm Artist { get; internal set; }

		private int? year;
		/// <summary>
		/// The first nonzero year among the files, or 0 if there is none. Because year then becomes
		/// non-null, a result of 0 is cached as well.
		/// </summary>
		public int Year => year ?? (int)(year = MediaFiles.Select(f => f.Entity.Year).FirstOrDefault(f => f != 0));

		public IEnumerable<string> ImagePaths => MediaFiles.SelectMany(f => f.Entity.PicturePaths).Distinct(); // All images paths from all files in album

		public void RefreshImage()
		{
			Notify(nameof(ImagePaths));
		}

		internal override void UpdateCountInfo()
		{
			base.UpdateCountInfo();
			RefreshImage();
			// Clearing the cache before Notify makes the next read of Year recompute it from the
			// current files.
			year = null;
			Notify(nameof(Year));
		}
	}
}
