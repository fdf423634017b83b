/*
 * Checks renaming through FileNameWithoutExtension for media and other files. The file moves on
 * disk, invalid characters become underscores, and a taken name gets a " (2)" suffix without
 * overwriting. Nothing moves when the device is missing or read-only or the name is blank. Every
 * IgnorePathMessage is recorded together with whether the watched old file still existed when it
 * arrived, which shows when the messages are sent relative to the move.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using MediaManager.Model;
using MediaManager.ViewModel;
using Xunit;

namespace MediaManager.Tests;

public class RenameTests : TestHost, IDisposable
{
    /// <summary>
    /// Each entry is an ignored path plus whether the watched file existed at the moment the
    /// message arrived.
    /// </summary>
    readonly List<(string Path, bool OldStillThere)> ignored = new();
    string watched;

    public RenameTests()
    {
        // File.Exists runs when the message arrives; while watched is still null it returns false.
        Messenger.Default.Register<IgnorePathMessage>(this, m => ignored.Add((m.Path, File.Exists(watched))));
    }

    /// <summary>
    /// The class lists IDisposable itself, so the interface call maps to this method, which
    /// unregisters the handler before the base cleanup.
    /// </summary>
    public new void Dispose()
    {
        Messenger.Default.Unregister(this);
        base.Dispose();
    }

    [Fact]
    public void RenamingAMediaFileMovesItOnDisk()
    {
        // With rule reapplication on and the file marked compliant, the rename must clear
        // compliance without queuing a reorganization.
        Device.ReapplyRulesWhenTagsChanged = true;
        var file = NewMediaFile(Path.Combine("Sub", "Old.mp3"));
        file.IsRuleCompliant = true;
        var data = new MediaFileVm(file).EditableData;
        watched = file.Path;

        data.FileNameWithoutExtension.Value = "New";

        var renamed = Path.Combine(Folder, "Sub", "New.mp3");
        Assert.Equal(renamed, file.Path);
        Assert.True(File.Exists(renamed));
        Assert.False(File.Exists(watched));
        Assert.Equal("New", data.FileNameWithoutExtension.Value);
        // Both the old and new paths are announced while the old file still exists, so the
        // messages come before the move.
        Assert.Equal(new[] { (watched, true), (renamed, true) }, ignored);
        Assert.False(file.IsRuleCompliant);
        Assert.False(file.TemporaryStates.HasFlag(TemporaryStates.ToBeReorganized));
    }

    [Fact]
    public void RenameReplacesInvalidCharactersAndAvoidsTakenNames()
    {
        // Occupies the name that b will ask for.
        var taken = NewFile("Taken.mp3");
        var a = NewMediaFile("a.mp3");
        var b = NewMediaFile("b.mp3");

        new MoEditableData(a).FileNameWithoutExtension.Value = "Live: A/B?";
        new MoEditableData(b).FileNameWithoutExtension.Value = "Taken";

        // ':', '/' and '?' each become '_', so "Live: A/B?" turns into "Live_ A_B_".
        Assert.Equal(Path.Combine(Folder, "Live_ A_B_.mp3"), a.Path);
        Assert.Equal(Path.Combine(Folder, "Taken (2).mp3"), b.Path);
        // The contents show that b was moved and that Taken.mp3 was not overwritten.
        Assert.Equal("b.mp3", File.ReadAllText(b.Path));
        Assert.Equal("Taken.mp3", File.ReadAllText(taken));
    }

    [Fact]
    public void NoRenameWithoutWritableDeviceOrWithAnEmptyName()
    {
        var detached = NewMediaFile("a.mp3");
        detached.Device = null;
        var readOnly = NewMediaFile("b.mp3");
        readOnly.Device = new Device { IsReadOnly = true };
        // The device has a root directory, so only IsReadOnly blocks the rename.
        readOnly.Device.RootDirectories.Add(new RootDirectory(Folder));
        var unnamed = NewMediaFile("c.mp3");

        new MoEditableData(detached).FileNameWithoutExtension.Value = "X";
        var readOnlyData = new MoEditableData(readOnly);
        readOnlyData.FileNameWithoutExtension.Value = "Y";
        // A whitespace-only name counts as empty and is refused.
        new MoEditableData(unnamed).FileNameWithoutExtension.Value = " ";

        Assert.True(readOnlyData.FileNameWithoutExtension.IsReadOnly);
        Assert.Equal(new[] { "a.mp3", "b.mp3", "c.mp3" }, Directory.GetFiles(Folder).Select(Path.GetFileName).Order());
        Assert.Equal(Path.Combine(Folder, "a.mp3"), detached.Path);
        Assert.Equal(Path.Combine(Folder, "b.mp3"), readOnly.Path);
        Assert.Equal(Path.Combine(Folder, "c.mp3"), unnamed.Path);
        // No refused rename sends an IgnorePathMessage.
        Assert.Empty(ignored);
    }

    [Fact]
    public void RenamingAnOtherFileMovesItOnDisk()
    {
        NewFile("Taken.txt");
        var file = NewOtherFile("notes.txt");
        var vm = new OtherFileVm(file);

        vm.EditableData.FileNameWithoutExtension.Value = "Taken";

        Assert.Equal(Path.Combine(Folder, "Taken (2).txt"), file.Path);
        Assert.Equal("notes.txt", File.ReadAllText(file.Path));
        // The displayed name reports the suffixed name actually used.
        Assert.Equal("Taken (2)", vm.EditableData.FileNameWithoutExtension.Value);
    }

    [Fact]
    public void OtherFileRenameNeedsAWritableDeviceAndAValidName()
    {
        var detached = new OtherFileVm(NewOtherFile("a.txt"));
        detached.Entity.Device = null;
        var readOnly = new OtherFileVm(NewOtherFile("b.txt"));
        readOnly.Entity.Device = new Device { IsReadOnly = true };
        var unnamed = new OtherFileVm(NewOtherFile("c.txt"));

        detached.EditableData.FileNameWithoutExtension.Value = "X";
        readOnly.EditableData.FileNameWithoutExtension.Value = "Y";
        unnamed.EditableData.FileNameWithoutExtension.Value = "";

        Assert.True(readOnly.EditableData.FileNameWithoutExtension.IsReadOnly);
        Assert.Equal(new[] { "a.txt", "b.txt", "c.txt" }, Directory.GetFiles(Folder).Select(Path.GetFileName).Order());
        Assert.Equal(Path.Combine(Folder, "c.txt"), unnamed.Entity.Path);
    }

    [Fact]
    public void OtherFileKindFollowsTheExtension()
    {
        // Extensions are matched without regard to case: .JPG is an image and .Str is text, while
        // .mp3 and a file with no extension are neither.
        var picture = new OtherFileVm(new OtherFile { Path = "/x/cover.JPG" });
        var subtitles = new OtherFileVm(new OtherFile { Path = "/x/movie.Str" });
        var other = new OtherFileVm(new OtherFile { Path = "/x/song.mp3" });

        Assert.Equal((true, false), (picture.IsImage, picture.IsText));
        Assert.Equal((false, true), (subtitles.IsImage, subtitles.IsText));
        Assert.Equal((false, false), (other.IsImage, other.IsText));
        Assert.False(new OtherFileVm(new OtherFile { Path = "/x/README" }).IsImage);
    }
}
