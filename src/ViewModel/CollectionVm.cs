using MediaManager.Model;

namespace MediaManager.ViewModel
{
    /// <summary>
    /// All files of one device.
    /// </summary>
    public class CollectionVm : FilesCollectionVm<Device>
    {
        public CollectionVm(DeviceVm device)
            : base(device.Entity)
        {
            Device = device;
        }

        public DeviceVm Device { get; }
    }
}
