using System;
using System.Collections.Generic;

namespace MediaManager.Utils
{
	public static class ComparerHelper
	{
		/// <summary>
		/// Compares by the selected key; null or empty keys sort after all others.
		/// </summary>
		public static int CompareDefaultLast<T, TKey>(T x, T y, Func<T, TKey> keySelector)
		{
			TKey keyX = keySelector(x), keyY = keySelector(y);
			bool isDefaultX = string.IsNullOrEmpty(keyX?.ToString()), isDefaultY = string.IsNullOrEmpty(keyY?.ToString());
			if (isDefaultX || isDefaultY)
				return isDefaultX.CompareTo(isDefaultY);
			return Comparer<TKey>.Default.Compare(keyX, keyY);
		}
	}
}
