/*
 * Holds the files of a named entity such as a genre in a sorted collection that allows duplicates,
 * and caches a CountInfo summary built from them. Files are normally added and removed one at a
 * time by the file view models' setters, and each change refreshes the cached count. Replacing
 * Files from outside, as for search results, drops the cached count and makes any later Add or
 * Remove throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MediaManager.Model;
using BelsaTra.Utils;

namespace MediaManager.ViewModel
{
    /// <summary>
    /// Vm representing a collection of files (eg, an artist or album)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class FilesCollectionVm<T> : EntityVm<T> where T : EntityBase, INamedEntity
    {
        private bool isFilesSetExternally;
        private CountInfo countInfo;
        private bool isPlaying;
        private IEnumerable<FileVm> files = new SortedCollectionTs<FileVm> { AllowDuplicates = true };

        /// <summary>
        /// Construct new FilesCollectionVm
        /// </summary>
        /// <param name="entity"></param>
        public FilesCollectionVm(T entity)
            : base(entity)
        {
        }

        public IEnumerable<FileVm> Files
        {
            get => files;
            internal set // set externally for search result
            {
                // This runs only when the reference actually changes. Clearing countInfo makes the
                // next CountInfo read rebuild it from the new sequence, and the flag blocks Add
                // and Remove from then on.
                if (SetAndNotify(ref files, value))
                {
                    countInfo = null;
                    isFilesSetExternally = true;
                    Notify(nameof(CountInfo));
                }
            }
        }

        public IEnumerable<MediaFileVm> MediaFiles => files.OfType<MediaFileVm>();
        /// <summary>
        /// Uses the collection's stored count when it has one; otherwise it enumerates the
        /// sequence.
        /// </summary>
        public int FilesCount => (files as ICollection<FileVm>)?.Count ?? files.Count();

        // Used for Playlist naming/saving
        public string Name => Entity.Name;
        public CountInfo CountInfo => countInfo ?? (countInfo = new CountInfo(Files, Duplicates));

        public bool IsPlaying
        {
            get => isPlaying;
            set { SetAndNotify(ref isPlaying, value); }
        }

        protected virtual DuplicatesConfig Duplicates => DuplicatesConfig.MusicDuplicates;

        internal void Add(FileVm file)
        {
            CheckIsFilesSetExternally();
            (files as SortedCollectionTs<FileVm>).Add(new FileVm[] { file });
            UpdateCountInfo();
        }

        internal void Remove(FileVm file)
        {
            CheckIsFilesSetExternally();
            (files as SortedCollectionTs<FileVm>).Remove(new FileVm[] { file });
            UpdateCountInfo();
        }

        internal virtual void UpdateCountInfo()
        {
            countInfo?.UpdateCount();
        }

        private void CheckIsFilesSetExternally()
        {
            if (isFilesSetExternally) throw new InvalidOperationException("Cannot modify files collection when set externally");
        }

        public override string ToString() => Name;
    }
}
