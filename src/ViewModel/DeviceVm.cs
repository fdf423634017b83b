using System.IO;
using System.Linq;
using MediaManager.Model;

namespace MediaManager.ViewModel
{
    public class DeviceVm : EntityVm<Device>
    {
        private bool isEnabled = true;

        public DeviceVm(Device device)
            : base(device)
        {
        }

        public string Name => Entity.Name;

        /// <summary>
        /// A root directory of the device exists on disk.
        /// </summary>
        public bool IsOnline => Entity.RootDirectories.Any(r => Directory.Exists(r.FullPath));

        /// <summary>
        /// The user's switch; a device starts enabled.
        /// </summary>
        public bool IsEnabled
        {
            get => isEnabled;
            set => SetAndNotify(ref isEnabled, value);
        }
    }
}
