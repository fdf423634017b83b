using System.Resources;

namespace MediaManager.Utils
{
	public static class GUIUtils
	{
		static readonly ResourceManager strings = new ResourceManager("MediaManager.Strings", typeof(GUIUtils).Assembly);

		/// <summary>
		/// The string held under key in the product's string resources, else defaultValue.
		/// </summary>
		public static string GetStringResourceWithDefaultValue(string key, string defaultValue)
		{
			return strings.GetString(key) ?? defaultValue;
		}
	}
}
