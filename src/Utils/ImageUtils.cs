using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MediaManager.Utils
{
	public static class ImageUtils
	{
		/// <summary>
		/// Loads the whole picture at once, so the file is not kept open, and freezes it so any
		/// thread may use it.
		/// </summary>
		public static ImageSource GetImageFromFile(string path)
		{
			var image = new BitmapImage();
			image.BeginInit();
			image.CacheOption = BitmapCacheOption.OnLoad;
			image.UriSource = new Uri(path, UriKind.Absolute);
			image.EndInit();
			image.Freeze();
			return image;
		}
	}
}
