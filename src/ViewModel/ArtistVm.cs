using MediaManager.Model;

namespace MediaManager.ViewModel
{
    /// <summary>
    /// Files grouped by artist.
    /// </summary>
    public class ArtistVm : FilesCollectionVm<Artist>
    {
        public ArtistVm(Artist artist)
            : base(artist)
        {
        }
    }
}
