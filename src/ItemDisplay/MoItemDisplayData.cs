using MediaManager.ViewModel;
using TormeraItems;

namespace MediaManager.ItemDisplay
{
	/// <summary>
	/// Display data of one file's row in a list.
	/// </summary>
	public class MoItemDisplayData : ItemDisplayData
	{
		public MoItemDisplayData(FileVm file)
		{
			File = file;
		}

		/// <summary>
		/// True while the rows are edited in place; every MoEditableData is then in edit mode.
		/// </summary>
		public static bool IsInEditMode { get; set; }

		public FileVm File { get; }
	}

	public static class ItemDisplayFactory
	{
		public static MoItemDisplayData New(FileVm file, bool isMultiSelection)
		{
			return new MoItemDisplayData(file);
		}
	}
}
