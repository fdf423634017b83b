// Small working replacement for the vendor library ManagedInterfaces,
// written from its callers, with only the members the product calls.

using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ManagedInterfaces
{
	/// <summary>Base class raising PropertyChanged.</summary>
	public class BindableObject : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>Raises PropertyChanged for one property.</summary>
		protected void Notify(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>Raises PropertyChanged once with an empty name (all properties).</summary>
		public void NotifyAll()
		{
			Notify("");
		}

		/// <summary>Stores a changed value and notifies the calling property.</summary>
		protected bool SetAndNotify<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			return SetAndNotify(ref field, value, new[] { propertyName });
		}

		/// <summary>Stores a changed value and notifies each given property.</summary>
		protected bool SetAndNotify<T>(ref T field, T value, params string[] propertyNames)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return false;
			}
			field = value;
			foreach (string name in propertyNames)
			{
				Notify(name);
			}
			return true;
		}
	}
}
