using MediaManager.Model;

namespace MediaManager.ViewModel
{
    /// <summary>
    /// Files grouped by category.
    /// </summary>
    public class CategoryVm : FilesCollectionVm<Category>
    {
        public CategoryVm(Category category)
            : base(category)
        {
        }
    }
}
