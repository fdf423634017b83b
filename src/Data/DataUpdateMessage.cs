using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;

namespace MediaManager.Data
{
	/// <summary>
	/// Tells that the items (view models or media files) were updated.
	/// </summary>
	public class DataUpdateMessage : MessageBase
	{
		public DataUpdateMessage(IEnumerable<object> items)
		{
			Items = items.ToArray();
		}

		public IReadOnlyList<object> Items { get; }
	}
}
