/*
 * Counts the files of a collection, and the media files whose duplicates key repeats one seen
 * before. Counting runs once in the constructor and again on each UpdateCount, which then raises
 * change notifications.
 */
using System.Collections.Generic;
using System.Linq;
using ManagedInterfaces;
using MediaManager.Model;

namespace MediaManager.ViewModel
{
    /// <summary>
    /// How many files a collection holds, and how many of them duplicate another one.
    /// </summary>
    public class CountInfo : BindableObject
    {
        /// <summary>
        /// Enumerated again on each recount, so a live collection gives current numbers.
        /// </summary>
        private readonly IEnumerable<FileVm> files;
        private readonly DuplicatesConfig duplicates;

        public CountInfo(IEnumerable<FileVm> files, DuplicatesConfig duplicates)
        {
            this.files = files;
            this.duplicates = duplicates;
            Recount();
        }

        public int Count { get; private set; }
        public int DuplicatesCount { get; private set; }

        public void UpdateCount()
        {
            Recount();
            Notify(nameof(Count));
            Notify(nameof(DuplicatesCount));
        }

        private void Recount()
        {
            var fileList = files.ToList();
            var mediaFiles = fileList.OfType<MediaFileVm>().ToList();
            Count = fileList.Count;
            // Files minus distinct keys: keys A, A, B give 3 − 2 = 1. Files that are not media
            // files count only toward Count.
            DuplicatesCount = mediaFiles.Count - mediaFiles.Select(f => duplicates.GetKey(f.Entity)).Distinct().Count();
        }
    }
}
