using ManagedInterfaces;

namespace MediaManager.ViewModel
{
    /// <summary>
    /// View model for a MAE category.
    /// </summary>
    public class MaeCategoryVm : BindableObject
    {
    }
}
