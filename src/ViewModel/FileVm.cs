/*
 * Presents a file entity to the UI: name, folder and extension come from the entity's path info,
 * the ghost flag from its temporary states, and display data is built lazily. The file also
 * belongs to a collection view model. Assigning Collection moves it between collections: it is
 * removed from the old one, the new value is stored and notified, and then it is added to the new
 * one.
 */
using System;
using System.IO;
using TormeraItems;
using MediaManager.ItemDisplay;
using MediaManager.Model;
using Collections = System.Collections.Generic;

namespace MediaManager.ViewModel
{
    public class FileVm : EntityVm<FileBase>, IItemDisplayDataProvider
    {
        private CollectionVm collection;
        private MoItemDisplayData itemDisplayData;

        public FileVm(FileBase entity) : base(entity)
        {
        }

        public CollectionVm Collection
        {
            get => collection;
            // Removal has to run before SetAndNotify because it needs the old reference; a null on
            // either side just skips that step.
            internal set
            {
                collection?.Remove(this);
                SetAndNotify(ref collection, value);
                collection?.Add(this);
            }
        }

        public DeviceVm Device => collection?.Device;

        /// <summary>
        /// The normalized file name of this item.
        /// </summary>
        internal NormalizedString NormalizedFileName => Entity.PathInfo.Name;

        /// <summary>
        /// Filename (text part only)
        /// </summary>
        public string FileName => NormalizedFileName.Original;

        /// <summary>
        /// Path (text part only)
        /// </summary>
        public string FolderPath => Entity.PathInfo.Parent?.FullPath;

        public string FileNameWithoutExtension => Path.GetFileNameWithoutExtension(NormalizedFileName.Original);
        public string FileExtension => Path.GetExtension(NormalizedFileName.Original);
        public bool IsGhost => Entity.TemporaryStates.HasFlag(TemporaryStates.IsGhostFile);

        /// <summary>
        /// Built on first access and cached, so later reads return the same object.
        /// </summary>
        public MoItemDisplayData ItemDisplayData => itemDisplayData ?? (itemDisplayData = ItemDisplayFactory.New(this, false));

        /// <summary>
        /// Comparer by file name
        /// </summary>
        public static Collections.IComparer<FileVm> FileNameComparer { get; } =
            Collections.Comparer<FileVm>.Create((x, y) => x.NormalizedFileName.CompareTo(y.NormalizedFileName));

        public ItemDisplayData getDisplayItem()
        {
            return ItemDisplayData;
        }
    }
}
