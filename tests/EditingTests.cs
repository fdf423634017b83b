/*
 * Tests cover MoEditableData, the editable view of a media file. Setting a property writes to the
 * file or its Target, sets TemporaryStates flags, and reports the file in an update message. In
 * edit mode the change is instead held pending until SaveChanges. With NotifyChanges off the value
 * is written at once, but flags and reports wait for NotifyChangesNow. The tests also pin down
 * which conditions mark a file for sync from the database, which also mark it for reorganizing,
 * and when a file is not reported at all.
 */
using System.Linq;
using MediaManager.Model;
using MediaManager.ViewModel;
using Xunit;

namespace MediaManager.Tests;

public class EditingTests : TestHost
{
    const TemporaryStates Sync = TemporaryStates.ToBeSynchronizedFromDb;
    const TemporaryStates Reorganize = TemporaryStates.ToBeReorganized;

    /// <summary>
    /// Counts the update messages in Updates whose Items contain the file.
    /// </summary>
    int Reports(MediaFile file) => Updates.Count(m => m.Items.Contains(file));

    [Fact]
    public void SettingAPropertyWritesFlagsAndReportsTheFile()
    {
        // Together with the compliant file on a writable device, this lets a tag change mark the
        // file for reorganizing as well as sync. SyncReorganizeAndReportRules removes one of these
        // conditions at a time.
        Device.ReapplyRulesWhenTagsChanged = true;
        var file = NewMediaFile("a.mp3", "Old", "Song");
        file.IsRuleCompliant = true;
        var data = new MediaFileVm(file).EditableData;

        // The artist is written to the file itself. Track number, year and media type go to the
        // file's Target, leaving the file's own values at 0, 0 and Music.
        data.Artist.Value = "New";
        data.TrackNumber.Value = 3;
        data.Year.Value = 1999;
        data.MediaType.Value = MediaTypes.TVSeries;

        Assert.Equal("New", file.Artist);
        Assert.Equal(3, file.Target.TrackNumber);
        Assert.Equal(1999, file.Target.Year);
        Assert.Equal(MediaTypes.TVSeries, file.Target.MediaType);
        Assert.Equal((0, 0, MediaTypes.Music), (file.TrackNumber, file.Year, file.MediaType));
        Assert.Equal(Sync | Reorganize, file.TemporaryStates);
        // Each of the four sets sends its own report.
        Assert.Equal(4, Reports(file));
    }

    [Fact]
    public void SyncReorganizeAndReportRules()
    {
        Device.ReapplyRulesWhenTagsChanged = true;
        var notCompliant = NewMediaFile("a.mp3");
        var noReapply = NewMediaFile("b.mp3");
        noReapply.IsRuleCompliant = true;
        noReapply.Device = new Device();
        var readOnly = NewMediaFile("c.mp3");
        readOnly.IsRuleCompliant = true;
        readOnly.Device = new Device { IsReadOnly = true, ReapplyRulesWhenTagsChanged = true };
        var reviewed = NewMediaFile("d.mp3");
        reviewed.IsRuleCompliant = true;
        var detached = NewMediaFile("e.mp3");
        detached.Device = null;

        // Each file misses one condition: the first is not compliant, the second's device does not
        // reapply rules, the third's device is read only, the fourth changes only IsReviewed, and
        // the fifth has no device.
        new MoEditableData(notCompliant).Artist.Value = "X";
        new MoEditableData(noReapply).Artist.Value = "X";
        new MoEditableData(readOnly).Artist.Value = "X";
        new MoEditableData(reviewed).IsReviewed.Value = true;
        new MoEditableData(detached).Artist.Value = "X";

        Assert.Equal(Sync, notCompliant.TemporaryStates);
        Assert.Equal(Sync, noReapply.TemporaryStates);
        // A read-only device gets neither flag.
        Assert.Equal(TemporaryStates.None, readOnly.TemporaryStates);
        Assert.True(reviewed.IsReviewed);
        // Changing IsReviewed sets no flag but is still reported once.
        Assert.Equal(TemporaryStates.None, reviewed.TemporaryStates);
        Assert.Equal(1, Reports(reviewed));
        Assert.Equal("X", detached.Artist);
        // A file without a device still takes the value but is never reported.
        Assert.Equal(0, Reports(detached));
    }

    [Fact]
    public void EditModeKeepsValuesPendingUntilSavedOrDiscarded()
    {
        var file = NewMediaFile("a.mp3", "A");
        file.Album = "Al";
        // In edit mode the file, its flags and the reports are unaffected until a property is
        // saved.
        var data = new MoEditableData(file) { IsInEditMode = true };

        data.Artist.Value = "B";
        data.Album.Value = "X";

        Assert.Equal(("A", "Al"), (file.Artist, file.Album));
        Assert.Equal("B", data.Artist.Value);
        Assert.True(data.Artist.IsModified);
        Assert.True(data.IsModified);
        Assert.Equal(TemporaryStates.None, file.TemporaryStates);
        Assert.Equal(0, Reports(file));

        // Saving one property writes and reports only that property. Discarding restores the other
        // property to the file's value, so nothing is left modified.
        data.Artist.SaveChanges();
        data.Album.DiscardChanges();

        Assert.Equal(("B", "Al"), (file.Artist, file.Album));
        Assert.Equal("Al", data.Album.Value);
        Assert.False(data.IsModified);
        Assert.Equal(Sync, file.TemporaryStates);
        Assert.Equal(1, Reports(file));
    }

    [Fact]
    public void EditModeTreatsEmptyAndNullAsEqual()
    {
        var file = NewMediaFile("a.mp3", null);
        file.Genre = "";
        file.Album = "A";
        var data = new MoEditableData(file) { IsInEditMode = true };

        // Null and empty strings count as equal, and setting a value back to the file's own value
        // clears IsModified.
        data.Artist.Value = "";
        data.Genre.Value = null;
        data.Album.Value = "B";
        data.Album.Value = "A";

        Assert.False(data.Artist.IsModified);
        Assert.False(data.Genre.IsModified);
        Assert.False(data.Album.IsModified);
        foreach (var property in data.AllProperties)
            property.SaveChanges();
        // Saving unmodified properties writes nothing. Artist stays null and Genre stays empty
        // rather than being exchanged, and no report is sent.
        Assert.Equal((null, "", "A"), (file.Artist, file.Genre, file.Album));
        Assert.Equal(0, Reports(file));
    }

    [Fact]
    public void CloneAndCopyModifiedPropertiesToCarryPendingEdits()
    {
        var file = NewMediaFile("a.mp3", "A");
        var data = new MoEditableData(file) { IsInEditMode = true };
        data.Artist.Value = "B";

        // The clone carries the pending value and its modified state. Edit mode is switched on for
        // the clone so that its own edits stay pending too.
        var clone = data.Clone();
        clone.IsInEditMode = true;
        Assert.Equal("B", clone.Artist.Value);
        Assert.True(clone.Artist.IsModified);

        clone.Artist.Value = "C";
        clone.Album.Value = "D";
        // Edits on the clone do not reach the original until they are copied over.
        Assert.Equal("B", data.Artist.Value);
        Assert.False(data.Album.IsModified);

        // Only pending values are copied into data. The file is unchanged until data saves the
        // property.
        clone.CopyModifiedPropertiesTo(data);
        Assert.Equal(("C", "D"), (data.Artist.Value, data.Album.Value));
        Assert.Null(file.Album);
        data.Album.SaveChanges();
        Assert.Equal("D", file.Album);
    }

    [Fact]
    public void TitleSplitsTheSuffixForMusicOnly()
    {
        var song = NewMediaFile("a.mp3");
        var episode = NewMediaFile("b.mkv");
        episode.MediaType = MediaTypes.TVSeries;
        var songData = new MoEditableData(song);
        var episodeData = new MoEditableData(episode);

        // Only music splits a trailing parenthesised part into TitleSuffix. A TV series keeps the
        // whole string as PureTitle with no suffix, and both read back unchanged through Title.
        songData.Title = "Song (Live)";
        episodeData.Title = "Pilot (1)";

        Assert.Equal(("Song", "(Live)"), (song.Target.PureTitle, song.Target.TitleSuffix));
        Assert.Equal("Song (Live)", songData.Title);
        Assert.Equal(("Pilot (1)", null), (episode.Target.PureTitle, episode.Target.TitleSuffix));
        Assert.Equal("Pilot (1)", episodeData.Title);

        var live = NewMediaFile("c.mp3", pureTitle: "Song");
        live.TitleSuffix = "(Live)";
        var liveData = new MoEditableData(live);
        // Setting a title without a parenthesised part on a file whose suffix is (Live) reads back
        // without that suffix.
        liveData.Title = "Song";
        Assert.Equal("Song", liveData.Title);
    }

    [Fact]
    public void CategoryAndTvSeriesWriteTheArtists()
    {
        var song = NewMediaFile("a.mp3", "A");
        var episode = NewMediaFile("b.mkv", "A");
        episode.MediaType = MediaTypes.TVSeries;
        var songData = new MoEditableData(song);
        var episodeData = new MoEditableData(episode);

        // Setting Category writes both Artist and AlbumArtist.
        songData.Category.Value = "Cat";
        Assert.Equal(("Cat", "Cat"), (song.Artist, song.AlbumArtist));

        // TvSeries takes effect only for a TV series. For the song it stays null and leaves the
        // artists alone, while for the episode it writes both artists.
        songData.TvSeries.Value = "Series";
        episodeData.TvSeries.Value = "Series";
        Assert.Equal(("Cat", "Cat"), (song.Artist, song.AlbumArtist));
        Assert.Null(songData.TvSeries.Value);
        Assert.Equal(("Series", "Series"), (episode.Artist, episode.AlbumArtist));
    }

    [Fact]
    public void NotifyChangesNowSendsOneMessageWithEachFileOnce()
    {
        Device.ReapplyRulesWhenTagsChanged = true;
        var a = NewMediaFile("a.mp3");
        a.IsRuleCompliant = true;
        var b = NewMediaFile("b.mp3");
        var c = NewMediaFile("c.mp3");
        // With NotifyChanges false, values are written immediately, but flags and reports wait for
        // NotifyChangesNow.
        var dataA = new MoEditableData(a) { NotifyChanges = false };
        var dataB = new MoEditableData(b) { NotifyChanges = false };
        var dataC = new MoEditableData(c) { NotifyChanges = false };

        dataA.Artist.Value = "X";
        dataA.Genre.Value = "G";
        dataB.Artist.Value = "X";
        dataC.IsReviewed.Value = true;

        Assert.Equal(("X", "G"), (a.Artist, a.Genre));
        Assert.DoesNotContain(Updates, m => m.Items.Intersect(new[] { a, b, c }).Any());
        Assert.Equal(TemporaryStates.None, a.TemporaryStates);

        // The second call sends nothing that involves these files, so exactly one message holds
        // them, with three entries.
        MoEditableData.NotifyChangesNow();
        MoEditableData.NotifyChangesNow();

        var message = Assert.Single(Updates, m => m.Items.Intersect(new[] { a, b, c }).Any());
        Assert.Equal(3, message.Items.Count(i => i == a || i == b || i == c));
        // a meets every rule and gets both flags, b is not compliant and gets only Sync, and c
        // changed only IsReviewed and gets none.
        Assert.Equal(Sync | Reorganize, a.TemporaryStates);
        Assert.Equal(Sync, b.TemporaryStates);
        Assert.Equal(TemporaryStates.None, c.TemporaryStates);
    }
}
