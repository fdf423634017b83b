/*
 * Sets up the host's background jobs, messenger, settings and log, then builds a device rooted in
 * a new temporary folder that holds two empty media files and a text file. It runs the editing
 * view models against those files and prints what each edit leaves on the model, on disk and in
 * the settings. The folder is deleted at the end.
 */
using System;
using System.IO;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using log4net.Config;
using ManagedConfig;
using MediaManager;
using MediaManager.Model;
using MediaManager.ViewModel;

// The host's part: background jobs, the messenger, the settings and the log.
BackgroundJobsHolder.BackgroundJobs = new BackgroundJobs();
CustomMessenger.SetAsDefault();
MediaManagerConfig.Instance.RegisterConfigValues();
BasicConfigurator.Configure(LogManager.GetRepository(typeof(LogHelper).Assembly));

// A device whose root directory is a temporary folder, with two media files and another file.
var folder = Directory.CreateTempSubdirectory("MediaManagerExample").FullName;
var device = new Device { Name = "Example device" };
device.RootDirectories.Add(new RootDirectory(folder));
// Writes an empty file at each path, so the media file exists on disk under the device's root and
// the later File.Exists check can succeed.
MediaFile NewMediaFile(string name, string artist)
{
    var path = Path.Combine(folder, name);
    File.WriteAllText(path, "");
    return new MediaFile { Path = path, Device = device, Artist = artist };
}
var first = NewMediaFile("track01.mp3", "Nobody");
var second = NewMediaFile("track02.mp3", "Somebody");
File.WriteAllText(Path.Combine(folder, "notes.txt"), "");
var notes = new OtherFileVm(new OtherFile { Path = Path.Combine(folder, "notes.txt"), Device = device });
Console.WriteLine($"Other file: {notes.FileName}, text: {notes.IsText}");

var editor = new MoEditableData(first);
// The edit goes through the editor, not the model; the print then reads the MediaFile's Artist and
// TemporaryStates directly.
editor.Artist.Value = "The Band";
Console.WriteLine($"Artist: {first.Artist}, states: {first.TemporaryStates}");

editor.Title = "Song (Live)";
// Prints the whole title beside the Target's PureTitle and TitleSuffix, showing how the title was
// split.
Console.WriteLine($"Title: '{editor.Title}' = PureTitle '{first.Target.PureTitle}' + TitleSuffix '{first.Target.TitleSuffix}'");

// Edits both files at once, and DisplayText is printed before and after one assignment.
var both = new MultiEditableData(new[] { first, second });
Console.WriteLine($"Both artists before: {both.Artist.DisplayText}");
both.Artist.Value = "Everybody";
Console.WriteLine($"Both artists after: {both.Artist.DisplayText}");

editor.FileNameWithoutExtension.Value = "Song: live";
// File.Exists on the new path tells whether the file on disk was renamed along with the model.
Console.WriteLine($"Renamed to: {Path.GetFileName(first.Path)}, on disk: {File.Exists(first.Path)}");

MediaManagerConfig.Instance.ShowGenres = true;
// Reads a new MediaManagerConfig instance to show whether the value set through Instance is
// shared.
Console.WriteLine($"Setting ShowGenres: {new MediaManagerConfig().ShowGenres}");

// Sets DialogResult to true on any DialogMessage sent for this device under the DeviceConfig
// token.
Messenger.Default.Register<DialogMessage>(device, MessengerTokens.DeviceConfig, m => m.DialogResult = true);
Console.WriteLine($"Device config dialog answered: {DialogHelper.ShowDeviceConfigDialog()}");

// Deletes the folder recursively, along with whatever the steps left in it.
Directory.Delete(folder, true);
