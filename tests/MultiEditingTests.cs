/*
 * Checks MultiEditableData over several media files. Where every file agrees, a property shows the
 * shared value; where they differ, it shows an empty value plus a summary text. A write outside
 * edit mode reaches every file at once. In edit mode, changes are held until SaveChanges or
 * DiscardChanges, and files on a read-only device are never renamed. A single-file editor and a
 * multi editor on the same file see each other's changes, including buffered ones.
 */
using System.IO;
using System.Linq;
using ManagedInterfaces.EditableItems;
using MediaManager.Model;
using MediaManager.ViewModel;
using Xunit;

namespace MediaManager.Tests;

public class MultiEditingTests : TestHost
{
    /// <summary>
    /// Throws InvalidCastException if the property does not also implement IMultiEditableProperty.
    /// </summary>
    static string MultiText<T>(IEditableProperty<T> property) => ((IMultiEditableProperty<T>)property).MultiValueText;

    [Fact]
    public void MultiEditorShowsTheCommonValueAndWritesEveryFile()
    {
        var a = NewMediaFile("a.mp3", "X");
        var b = NewMediaFile("b.mp3", "Y");
        a.Target.Year = 2000;
        b.Target.Year = 2001;
        // Genre is shared, while Artist (X, Y) and Year (2000, 2001) differ, so each property
        // below takes a different case.
        a.Genre = b.Genre = "Rock";
        var multi = new MultiEditableData(new[] { a, b });

        Assert.Equal("Rock", multi.Genre.Value);
        // A null MultiValueText means all files agree.
        Assert.Null(MultiText(multi.Genre));
        Assert.Null(multi.Artist.Value);
        Assert.Equal("2 artists", MultiText(multi.Artist));
        Assert.Equal("2 artists", multi.Artist.DisplayText);
        // Year is an int, so differing years read as 0 instead of null, with "Various (2)" as the
        // summary.
        Assert.Equal(0, multi.Year.Value);
        Assert.Equal("Various (2)", MultiText(multi.Year));

        // Outside edit mode this writes straight into both files.
        multi.Artist.Value = "Z";

        Assert.Equal(("Z", "Z"), (a.Artist, b.Artist));
        Assert.Equal("Z", multi.Artist.Value);
        Assert.Null(MultiText(multi.Artist));
        // ANDing the two flag sets equal to ToBeSynchronizedFromDb means both files carry that
        // flag and share no other.
        Assert.Equal(TemporaryStates.ToBeSynchronizedFromDb, a.TemporaryStates & b.TemporaryStates);
        // One DataUpdateMessage carries both files.
        Assert.Contains(Updates, m => m.Items.Contains(a) && m.Items.Contains(b));
    }

    [Fact]
    public void EditModeSavesAndDiscardsAcrossFilesAndSkipsReadOnlyOnes()
    {
        var a = NewMediaFile("a.mp3", "X");
        var b = NewMediaFile("b.mp3", "Y");
        var readOnly = NewMediaFile("c.mp3", "Y");
        readOnly.Device = new Device { IsReadOnly = true };
        // The read-only file shares artist Y with b.
        var multi = new MultiEditableData(new[] { a, b, readOnly }) { IsInEditMode = true };

        multi.Artist.Value = "Z";
        multi.Genre.Value = "G";
        multi.FileNameWithoutExtension.Value = "Same";

        // In edit mode nothing reaches the files or their temporary states until a save.
        Assert.Equal(("X", "Y", null), (a.Artist, b.Artist, a.Genre));
        Assert.Equal("Z", multi.Artist.Value);
        Assert.True(multi.Artist.IsModified);
        Assert.Equal(TemporaryStates.None, a.TemporaryStates);

        // Every property except Genre is saved; Genre is discarded, so it never reaches the files.
        foreach (var property in multi.AllProperties.Where(p => p != multi.Genre))
            property.SaveChanges();
        multi.Genre.DiscardChanges();

        Assert.Equal(("Z", "Z"), (a.Artist, b.Artist));
        Assert.Equal((null, null), (a.Genre, b.Genre));
        Assert.False(multi.IsModified);
        Assert.Equal(Path.Combine(Folder, "Same.mp3"), a.Path);
        // Both files asked for "Same", so the second one renamed gets the " (2)" suffix.
        Assert.Equal(Path.Combine(Folder, "Same (2).mp3"), b.Path);
        Assert.Equal(Path.Combine(Folder, "c.mp3"), readOnly.Path);
        Assert.True(File.Exists(readOnly.Path));
    }

    [Fact]
    public void ReadOnlyFilesAreNotRenamedOutsideEditMode()
    {
        var a = NewMediaFile("a.mp3");
        var readOnly = NewMediaFile("c.mp3");
        readOnly.Device = new Device { IsReadOnly = true };
        var multi = new MultiEditableData(new[] { a, readOnly });

        // One writable file keeps the name editable; a set holding only the read-only file makes
        // it read-only.
        Assert.False(multi.FileNameWithoutExtension.IsReadOnly);
        Assert.True(new MultiEditableData(new[] { readOnly }).FileNameWithoutExtension.IsReadOnly);

        multi.FileNameWithoutExtension.Value = "New";

        Assert.Equal(Path.Combine(Folder, "New.mp3"), a.Path);
        Assert.Equal(Path.Combine(Folder, "c.mp3"), readOnly.Path);
        Assert.True(File.Exists(readOnly.Path));
    }

    [Fact]
    public void SingleAndMultiEditorsSeeEachOthersChanges()
    {
        var a = NewMediaFile("a.mp3", "X");
        var b = NewMediaFile("b.mp3", "Y");
        var single = new MoEditableData(a);
        var multi = new MultiEditableData(new[] { a, b });
        Assert.Equal("X", single.Artist.Value);
        Assert.Null(multi.Artist.Value);

        multi.Artist.Value = "Z";
        Assert.Equal(("Z", "Z"), (single.Artist.Value, multi.Artist.Value));

        single.Artist.Value = "W";
        // The single editor made a and b differ again, so the multi editor falls back to the
        // summary.
        Assert.Null(multi.Artist.Value);
        Assert.Equal("2 artists", MultiText(multi.Artist));

        single.IsInEditMode = multi.IsInEditMode = true;
        multi.Album.Value = "P";
        Assert.Equal(("P", "P"), (single.Album.Value, multi.Album.Value));
        // The single editor counts a value buffered by the multi editor as its own pending
        // modification.
        Assert.True(single.Album.IsModified);

        single.Album.Value = "Q";
        Assert.Null(multi.Album.Value);
        Assert.Equal("2 albums", MultiText(multi.Album));
    }
}
