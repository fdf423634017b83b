/*
 * Genre view model whose DefaultComparer orders genres by normalized name through
 * ComparerHelper.CompareDefaultLast; a null genre supplies a null key.
 */
using System.Collections.Generic;
using MediaManager.Model;
using MediaManager.Utils;

namespace MediaManager.ViewModel
{
    public class GenreVm : FilesCollectionVm<Genre>
    {
        public GenreVm(Genre genre)
            : base(genre)
        {
        }

        /// <summary>
        /// Comparer to use when sorting Genres
        /// </summary>
        public static Comparer<GenreVm> DefaultComparer { get; } =
            Comparer<GenreVm>.Create((x, y) => ComparerHelper
                .CompareDefaultLast(x, y, g => g?.Entity.NormalizedName));
    }
}
