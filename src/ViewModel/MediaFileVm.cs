/*
 * Extends the file view model with music metadata: editable data, links to genre, artist, album
 * artist, album and category, item type, playability and image paths. Each link setter removes the
 * file from the old collection, stores and notifies the new value, then adds the file to the new
 * one, so the collections' file lists follow the links. Image paths are filtered to web addresses
 * and existing files and cached until RefreshImage clears them. GetImage loads one path
 * asynchronously and returns null on error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using GalaSoft.MvvmLight.Messaging;
using MediaManager.Data;
using MediaManager.Model;
using MediaManager.Model.ShadowClasses;
using MediaManager.Utils;
using BelsaTra.Utils;

namespace MediaManager.ViewModel
{
    public class MediaFileVm : FileVm
    {
        private MoEditableData editableData;
        private GenreVm genre;
        private ArtistVm artist;
        private ArtistVm albumArtist;
        private AlbumVm album;
        private CategoryVm category;
        private bool isChecked;
        private string[] imagePaths;

        public MediaFileVm(MediaFile mediaFile)
            : base(mediaFile)
        {
            this.editableData = new MoEditableData(mediaFile);
        }

        internal static IImageCacheProvider ImageCacheProvider { get; set; } = new ImageCacheProvider();

        public new MediaFile Entity => base.Entity as MediaFile;
        public MoEditableData EditableData => editableData ?? (editableData = new MoEditableData(Entity));
        /// <summary>
        /// Falls back to the file name when the entity has no normalized title.
        /// </summary>
        internal NormalizedString NormalizedTitle => Entity.NormalizedTitle ?? NormalizedFileName;
        public string Title => NormalizedTitle.Original;
        
        public GenreVm Genre
        {
            get => genre;
            internal set
            {
                genre?.Remove(this);
                SetAndNotify(ref genre, value);
                genre?.Add(this);
            }
        }

        public ArtistVm Artist
        {
            get => artist;
            internal set
            {
                // When artist and album artist are the same object, the file sits in that
                // collection only once. Whichever setter makes the two equal skips its Add, and
                // whichever makes them differ skips its Remove. For example, with both set to A,
                // setting Artist to B leaves the file in A, now held there through AlbumArtist,
                // and adds it to B.
                if (artist != null && artist != albumArtist)
                    artist.Remove(this);
                // ArtistToUse is notified too, because it is derived from this field.
                SetAndNotify(ref artist, value, nameof(Artist), nameof(ArtistToUse));
                if (artist != null && artist != albumArtist)
                    artist.Add(this);
            }
        }

        public ArtistVm AlbumArtist
        {
            get => albumArtist;
            internal set
            {
                if (albumArtist != null && artist != albumArtist)
                    albumArtist.Remove(this);
                SetAndNotify(ref albumArtist, value, nameof(AlbumArtist), nameof(ArtistToUse));
                if (albumArtist != null && artist != albumArtist)
                    albumArtist.Add(this);
            }
        }

        // May return null if no Artist nor AlbumArtist set
        public ArtistVm ArtistToUse => artist ?? albumArtist;

        public AlbumVm Album
        {
            get => album;
            internal set
            {
                album?.Remove(this);
                SetAndNotify(ref album, value);
                album?.Add(this);
            }
        }

        public CategoryVm Category
        {
            get => category;
            internal set
            {
                category?.Remove(this);
                SetAndNotify(ref category, value);
                category?.Add(this);
            }
        }

        public bool IsSearchResult => Entity.IsSearchResult;
        public string SearchResultUid => Entity.SearchResultUid;
        public string PluginName => Entity.MusicSearch?.PluginName;
        public string UniqueIdInSource => Entity.MusicSearch?.UniqueIdInSource;
        public int TrackNumber => Entity.TrackNumber;

        /// <summary>
        /// A long stream takes precedence over the search-result flag; otherwise search results and
        /// local files are each split into audio and video.
        /// </summary>
        public ItemTypes ItemType
        {
            get
            {
                if (Entity.Autorip.IsLongStream) return ItemTypes.LongStream;
                if (IsSearchResult) return Entity.IsVideo ? ItemTypes.VideoSearchResult : ItemTypes.AudioSearchResult;
                return Entity.IsVideo ? ItemTypes.VideoMusicFile : ItemTypes.AudioMusicFile;
            }
        }

        public bool IsReviewed
        {
            get => EditableData.IsReviewed.Value;
            set
            {
                EditableData.IsReviewed.Value = value;
                Notify(nameof(IsReviewed));
            }
        }

        /// <summary>
        /// Playable only when the file's collection has a device that is online and enabled, and
        /// the file is not a ghost.
        /// </summary>
        public bool IsPlayable => Device != null && Device.IsOnline && Device.IsEnabled && !IsGhost;

        public bool IsChecked
        {
            get => isChecked;
            set => SetAndNotify(ref isChecked, value);
        }

        public string[] ImagePaths
        {
            get
            {
                // The result is cached after the first computation, an empty one included, until
                // RefreshImage resets it.
                if (imagePaths != null) return imagePaths;
                else
                {
                    string[] allImages = Entity.PicturePaths.ToArray();
                    // Paths starting with http, in any case, are kept without a check; all others
                    // must exist on disk.
                    imagePaths = allImages.Where(
                            f => f.StartsWith("http", StringComparison.OrdinalIgnoreCase) || File.Exists(f))
                        .ToArray();
                    // Images were listed but none remain, so the picture names are cleared and the
                    // entity is queued to be synchronized from its file.
                    if (allImages.Length > 0 && imagePaths.Length == 0)
                    {
                        LogHelper.Logger.Info($"MediaFileVm.RequestImage: The image for file {Entity.Id} ({Device?.Name}) does not exist anymore in cache folder. Trying to recreate it...");
                        Entity.PictureNames.Clear();
                        BackgroundJobsHolder.BackgroundJobs.AddTempState(Entity, TemporaryStates.ToBeSynchronizedFromFile);
                    }
                    return imagePaths;
                }
            }
        }

        public void RefreshImage()
        {
            // Notifies only when a cached value existed; the next read then recomputes the list.
            if (imagePaths != null)
            {
                imagePaths = null;
                Notify(nameof(ImagePaths));
            }
        }

        public static async Task<ImageSource> GetImage(String path)
        {
            try
            {
                // Web paths go through the image cache provider, and local files are loaded on a
                // thread-pool task. Any exception, including one raised by the await, is logged
                // and yields null.
                return await (path.StartsWith("http", StringComparison.OrdinalIgnoreCase)
                    ? ImageCacheProvider.GetImageAsync(path)
                    : Task.Run(() => ImageUtils.GetImageFromFile(path)));
            }
            catch (Exception e)
            {
                LogHelper.Info("Error in MediaFileVm.GetImage", e);
                return null;
            }
        }

        /// <summary>
        /// Refreshes the bindings on this object, then reloads the display data and editable data
        /// from the entity.
        /// </summary>
        internal override void NotifyAll()
        {
            base.NotifyAll();
            ItemDisplayData.Reload();
            EditableData.Reload();
        }

        public void NotifyUpdated() =>
            Messenger.Default.Send(new DataUpdateMessage(new EntityVm[] { this }), MessengerTokens.DataUpdate);

        public override string ToString() =>
            (ArtistToUse?.Name ?? "Unknown Artist") + " - " + (Title ?? Entity.PathInfo.Name.Original);

        /// <summary>
        /// Default comparer (used when sorting by Genre)
        /// </summary>
        public static IComparer<MediaFileVm> DefaultComparer { get; } = 
            Comparer<MediaFileVm>.Create((x, y) => ComparerHelper
                .CompareDefaultLast(x, y, f => f.NormalizedTitle ?? f.NormalizedFileName));
    }
}
