/*
 * Tests check how file view models join and leave genre, album, category, artist and collection
 * view models. Assigning one of these properties moves the file from the old group's Files to the
 * new one, and a collection also sets the file's Device. Each group's count, duplicate count, year
 * and image paths are derived from the files it currently holds. Vm wraps a fresh media file from
 * NewMediaFile with optional artist and title, so each test starts with a file that belongs to no
 * group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MediaManager.Model;
using MediaManager.Utils;
using MediaManager.ViewModel;
using Xunit;

namespace MediaManager.Tests;

public class CollectionsTests : TestHost
{
    MediaFileVm Vm(string name, string artist = null, string title = null) => new(NewMediaFile(name, artist, title));

    [Fact]
    public void SettingACollectionMovesTheFile()
    {
        var f = Vm("x.mp3");
        var g = new[] { new GenreVm(new Genre()), new GenreVm(new Genre()) };
        var a = new[] { new AlbumVm(new Album()), new AlbumVm(new Album()) };
        var c = new[] { new CategoryVm(new Category()), new CategoryVm(new Category()) };
        // d[0] wraps the host's Device and d[1] a new one, so the asserted f.Device shows that the
        // collection assigned last decides the device.
        var d = new[] { new DeviceVm(Device), new DeviceVm(new Device()) };
        var co = d.Select(x => new CollectionVm(x)).ToArray();
        Assert.Null(f.Device);
        // Two passes are made so that the second assignment must take the file out of each first
        // group as well as put it into the second.
        for (int i = 0; i < 2; i++)
            (f.Genre, f.Album, f.Category, f.Collection) = (g[i], a[i], c[i], co[i]);
        Assert.Same(d[1], f.Device);
        foreach (var (old, now) in new (IEnumerable<FileVm>, IEnumerable<FileVm>)[] {
            (g[0].Files, g[1].Files), (a[0].Files, a[1].Files), (c[0].Files, c[1].Files), (co[0].Files, co[1].Files) })
        {
            Assert.Empty(old);
            Assert.Same(f, Assert.Single(now));
        }
        (f.Genre, f.Album, f.Category, f.Collection) = (null, null, null, null);
        // Assigning null empties every group, and it also clears the device that came from the
        // collection.
        Assert.Equal(0, g[1].FilesCount + a[1].FilesCount + c[1].FilesCount + co[1].FilesCount);
        Assert.Null(f.Device);
    }

    [Fact]
    public void SharedArtistAndAlbumArtistHoldTheFileOnce()
    {
        var f = Vm("x.mp3");
        var (a, b) = (new ArtistVm(new Artist()), new ArtistVm(new Artist()));
        // When Artist and AlbumArtist point at the same ArtistVm the file is held once, and an
        // artist keeps the file as long as either property still points at it.
        f.Artist = a;
        f.AlbumArtist = a;
        Assert.Equal(1, a.FilesCount);
        f.Artist = b;
        Assert.Same(f, Assert.Single(a.Files));
        Assert.Same(f, Assert.Single(b.Files));
        f.AlbumArtist = b;
        Assert.Empty(a.Files);
        Assert.Same(f, Assert.Single(b.Files));
        f.Artist = null;
        Assert.Same(f, Assert.Single(b.Files));
        f.AlbumArtist = null;
        Assert.Empty(b.Files);
    }

    [Fact]
    public void CountInfoFollowsFilesAndCountsDuplicates()
    {
        var g = new GenreVm(new Genre());
        Assert.Equal(0, g.CountInfo.Count);
        // Files 1 and 2 differ only in letter case and surrounding spaces, so they form the one
        // duplicate pair. Files 5 and 6 share an artist but have no title and are not counted.
        // Removing file 2 therefore gives five files and no duplicates.
        var files = new[] { Vm("1.mp3", "Band", "Song"), Vm("2.mp3", " band ", "SONG "), Vm("3.mp3", "Band", "Other"), Vm("4.mp3", "Other", "Song"), Vm("5.mp3", "Band"), Vm("6.mp3", "Band") };
        foreach (var f in files)
            f.Genre = g;
        Assert.Equal((6, 1), (g.CountInfo.Count, g.CountInfo.DuplicatesCount));
        files[1].Genre = null;
        Assert.Equal((5, 0), (g.CountInfo.Count, g.CountInfo.DuplicatesCount));
    }

    [Fact]
    public void AlbumYearAndImagePathsComeFromItsFiles()
    {
        var al = new AlbumVm(new Album());
        var files = new[] { Vm("1.mp3"), Vm("2.mp3"), Vm("3.mp3") };
        (files[1].Entity.Year, files[2].Entity.Year) = (2001, 1999);
        // The web path is kept as it is, while the local name a.jpg is held by two files.
        files[0].Entity.PictureNames.AddRange(new[] { "a.jpg", "http://h/b.jpg" });
        files[1].Entity.PictureNames.Add("a.jpg");
        Assert.Equal(0, al.Year);
        foreach (var f in files)
            f.Album = al;
        // The year comes from the member files: it is 2001 while file 1 belongs and 1999 once it
        // leaves, and the file with no year never wins.
        Assert.Equal(2001, al.Year);
        // a.jpg appears only once even though two files name it, mapped through
        // FileUtils.GetPicturePath. The web path is not mapped.
        Assert.Equal(new[] { FileUtils.GetPicturePath("a.jpg"), "http://h/b.jpg" }, al.ImagePaths);
        files[1].Album = null;
        Assert.Equal(1999, al.Year);
    }

    [Fact]
    public void FilesSetForASearchResultRefuseChanges()
    {
        var al = new AlbumVm(new Album());
        var (f, g) = (Vm("1.mp3", "A", "T"), Vm("2.mp3", "a", "t"));
        f.Album = al;
        Assert.Equal(1, al.CountInfo.Count);
        // Assigning Files directly, as for a search result, replaces the set and counts f and g as
        // a duplicate pair despite their letter case. After that, both removing a file and adding
        // one through the Album property throw InvalidOperationException and leave the count
        // unchanged.
        al.Files = new FileVm[] { f, g };
        Assert.Equal(2, al.FilesCount);
        Assert.Equal((2, 1), (al.CountInfo.Count, al.CountInfo.DuplicatesCount));
        Assert.Throws<InvalidOperationException>(() => f.Album = null);
        Assert.Throws<InvalidOperationException>(() => Vm("3.mp3").Album = al);
        Assert.Equal(2, al.FilesCount);
    }

    [Fact]
    public void GenresSortByNameWithNamelessLast()
    {
        // Named genres sort first, A before b, and genres with a null or an empty name both end up
        // after them.
        var genres = new[] { null, "b", "", "A" }.Select(n => new GenreVm(new Genre { Name = n })).ToList();
        genres.Sort(GenreVm.DefaultComparer);
        Assert.Equal(new[] { "A", "b" }, genres.Take(2).Select(g => g.Name));
        Assert.All(genres.Skip(2), g => Assert.True(string.IsNullOrEmpty(g.Name)));
    }
}
