// Small working replacement for the vendor library TormeraItems,
// written from its callers, with only the members the product calls.

using ManagedInterfaces;

namespace TormeraItems
{
	/// <summary>Display data of an item.</summary>
	public class ItemDisplayData : BindableObject
	{
		/// <summary>Notifies that all properties changed.</summary>
		public virtual void Reload()
		{
			NotifyAll();
		}
	}

	/// <summary>Provides display data of an item.</summary>
	public interface IItemDisplayDataProvider
	{
		ItemDisplayData getDisplayItem();
	}
}
