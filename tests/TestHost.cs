using System;
using System.Collections.Generic;
using System.IO;
using GalaSoft.MvvmLight.Messaging;
using MediaManager;
using MediaManager.Data;
using MediaManager.Model;
using Xunit;

// The tests share the program's static state (Messenger.Default, the config store, the holders).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MediaManager.Tests
{
    /// <summary>
    /// Does the host's part once, and gives each test a temporary folder on a device and the
    /// DataUpdateMessages sent meanwhile.
    /// </summary>
    public class TestHost : IDisposable
    {
        static TestHost()
        {
            BackgroundJobsHolder.BackgroundJobs = new BackgroundJobs();
            CustomMessenger.SetAsDefault();
        }

        public TestHost()
        {
            Folder = Directory.CreateTempSubdirectory("mm-test").FullName;
            Device = new Device { Name = "Test device" };
            Device.RootDirectories.Add(new RootDirectory(Folder));
            Messenger.Default.Register<DataUpdateMessage>(this, MessengerTokens.DataUpdate, m => Updates.Add(m));
        }

        public string Folder { get; }
        public Device Device { get; }
        public List<DataUpdateMessage> Updates { get; } = new List<DataUpdateMessage>();

        /// <summary>
        /// A media file that exists on disk in the folder and belongs to the device.
        /// </summary>
        public MediaFile NewMediaFile(string name, string artist = null, string pureTitle = null)
        {
            return new MediaFile { Path = NewFile(name), Device = Device, Artist = artist, PureTitle = pureTitle };
        }

        public OtherFile NewOtherFile(string name)
        {
            return new OtherFile { Path = NewFile(name), Device = Device };
        }

        public string NewFile(string name)
        {
            var path = Path.Combine(Folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, name);
            return path;
        }

        public void Dispose()
        {
            Messenger.Default.Unregister(this);
            Directory.Delete(Folder, true);
        }
    }
}
