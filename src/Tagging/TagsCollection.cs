using System.Collections.Generic;
using MediaManager.ViewModel;

namespace MediaManager.Tagging
{
	/// <summary>
	/// The edited tag values, keyed by their column.
	/// </summary>
	public class TagsCollection : Dictionary<MoColumns, object>
	{
	}
}
