/*
 * Tests cover MediaFileVm, the view model around a media file. They check that IsReviewed goes
 * through EditableData, and cover the fallbacks of title and display text, item type, playability,
 * filtering of image paths, update messages and the default sort order. Vm wraps a fresh file with
 * no artist and an optional title.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MediaManager.Model;
using MediaManager.Model.ShadowClasses;
using MediaManager.Utils;
using MediaManager.ViewModel;
using Xunit;

namespace MediaManager.Tests;

public class MediaFileVmTests : TestHost
{
    MediaFileVm Vm(string name, string title = null) => new(NewMediaFile(name, null, title));

    [Fact]
    public void IsReviewedGoesThroughEditableData()
    {
        var f = Vm("x.mp3");
        // Outside edit mode the value reaches the entity at once. In edit mode the Vm shows the
        // pending value, while the entity keeps the old one until SaveChanges.
        f.IsReviewed = true;
        Assert.True(f.Entity.IsReviewed);
        f.EditableData.IsInEditMode = true;
        f.IsReviewed = false;
        Assert.False(f.IsReviewed);
        Assert.True(f.Entity.IsReviewed);
        f.EditableData.IsReviewed.SaveChanges();
        f.EditableData.IsInEditMode = false;
        Assert.False(f.Entity.IsReviewed);
    }

    [Fact]
    public void TitleAndToStringFallBack()
    {
        var f = Vm("x.mp3");
        Assert.Equal("x.mp3", f.Title);
        // Without a title the file name is used, and without any artist the text starts with
        // Unknown Artist.
        Assert.Equal("Unknown Artist - x.mp3", f.ToString());
        f.Entity.PureTitle = "Song";
        f.AlbumArtist = new ArtistVm(new Artist { Name = "Band" });
        // AlbumArtist is used when no Artist is set.
        Assert.Equal("Band - Song", f.ToString());
        f.Entity.Target.PureTitle = "Wanted";
        f.Artist = new ArtistVm(new Artist { Name = "Singer" });
        // A title set on Target takes priority over the file's own PureTitle, and Artist takes
        // priority over AlbumArtist.
        Assert.Equal("Wanted", f.Title);
        Assert.Equal("Singer - Wanted", f.ToString());
    }

    [Fact]
    public void ItemTypeFollowsLongStreamSearchAndVideo()
    {
        var f = Vm("x.mp3");
        Assert.Equal(ItemTypes.AudioMusicFile, f.ItemType);
        f.Entity.IsVideo = true;
        Assert.Equal(ItemTypes.VideoMusicFile, f.ItemType);
        f.Entity.MusicSearch = new MusicSearch();
        // A search result takes priority over a plain file, and a long stream over both. IsVideo
        // chooses between audio and video for plain files and for search results.
        Assert.Equal(ItemTypes.VideoSearchResult, f.ItemType);
        f.Entity.IsVideo = false;
        Assert.Equal(ItemTypes.AudioSearchResult, f.ItemType);
        f.Entity.Autorip.IsLongStream = true;
        Assert.Equal(ItemTypes.LongStream, f.ItemType);
    }

    [Fact]
    public void IsPlayableNeedsAnOnlineEnabledDeviceAndNoGhost()
    {
        var f = Vm("x.mp3");
        // A file with no collection has no device and cannot play.
        Assert.False(f.IsPlayable);
        var device = new DeviceVm(Device);
        f.Collection = new CollectionVm(device);
        Assert.True(f.IsPlayable);
        device.IsEnabled = false;
        Assert.False(f.IsPlayable);
        device.IsEnabled = true;
        f.Entity.TemporaryStates = TemporaryStates.IsGhostFile | TemporaryStates.ToBeReorganized;
        // The ghost flag makes the file unplayable even when another flag is set alongside it.
        Assert.False(f.IsPlayable);
        f.Entity.TemporaryStates = TemporaryStates.None;
        var offline = new Device();
        // A device whose only root directory does not exist counts as offline.
        offline.RootDirectories.Add(new RootDirectory(Path.Combine(Folder, "none")));
        f.Collection = new CollectionVm(new DeviceVm(offline));
        Assert.False(f.IsPlayable);
    }

    [Fact]
    public void ImagePathsKeepWebAndExistingPicturesAndResyncWhenAllAreGone()
    {
        // PicturesFolder is static, so it is restored in finally for the other tests.
        var old = FileUtils.PicturesFolder;
        FileUtils.PicturesFolder = Folder;
        try
        {
            var (kept, elsewhere) = (NewFile("a.jpg"), NewFile("sub/b.png"));
            var f = Vm("x.mp3");
            f.Entity.PictureNames.AddRange(new[] { "a.jpg", "gone.jpg", "HTTP://h/c.jpg", elsewhere });
            // Bare names are looked up under PicturesFolder. A missing one is dropped from
            // ImagePaths but kept in PictureNames. Web paths are kept whatever the case of their
            // scheme, and full paths of existing files are kept as given.
            Assert.Equal(new[] { kept, "HTTP://h/c.jpg", elsewhere }, f.ImagePaths);
            Assert.Equal(4, f.Entity.PictureNames.Count);
            var none = Vm("y.mp3");
            Assert.Empty(none.ImagePaths);
            Assert.Equal(TemporaryStates.None, none.Entity.TemporaryStates);
            var gone = Vm("z.mp3");
            gone.Entity.PictureNames.AddRange(new[] { "gone.jpg", Path.Combine(Folder, "gone.png") });
            // When every name is gone, PictureNames is cleared and the file is marked to be
            // synchronized from the file. A file with no names at all is not marked.
            Assert.Empty(gone.ImagePaths);
            Assert.Empty(gone.Entity.PictureNames);
            Assert.Equal(TemporaryStates.ToBeSynchronizedFromFile, gone.Entity.TemporaryStates);
        }
        finally
        {
            FileUtils.PicturesFolder = old;
        }
    }

    [Fact]
    public void NotifyUpdatedSendsTheVm()
    {
        var f = Vm("x.mp3");
        f.NotifyUpdated();
        // The message carries the Vm itself.
        Assert.Same(f, Assert.Single(Updates.SelectMany(m => m.Items)));
    }

    [Fact]
    public void DefaultComparerSortsByTitleElseFileName()
    {
        var files = new List<MediaFileVm> { Vm("a.mp3", "Zed"), Vm("c.mp3"), Vm("z.mp3", "b") };
        // Sorting is by Title, which falls back to the file name. b sorts before c.mp3 and before
        // Zed, so the comparison ignores case.
        files.Sort(MediaFileVm.DefaultComparer);
        Assert.Equal(new[] { "b", "c.mp3", "Zed" }, files.Select(f => f.Title));
    }
}
