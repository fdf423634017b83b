using System;
using System.IO;
using System.Linq;
using MediaManager.Model;

namespace MediaManager.Utils
{
	public static class FileUtils
	{
		static readonly char[] invalidNameChars = "<>:\"/\\|?*".Concat(Enumerable.Range(0, 32).Select(i => (char)i)).ToArray();

		/// <summary>
		/// The folder that keeps the pictures of the media files.
		/// </summary>
		internal static string PicturesFolder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MediaManager", "Pictures");

		/// <summary>
		/// Characters that Windows forbids in file names become '_', and the ends are trimmed.
		/// </summary>
		public static string AssureValidName(string name)
		{
			var validName = new string((name ?? "").Select(c => invalidNameChars.Contains(c) ? '_' : c).ToArray()).Trim();
			if (validName.Length == 0)
				throw new ArgumentException("The file name is empty", nameof(name));
			return validName;
		}

		/// <summary>
		/// The path itself when nothing stands there yet, else the first free "name (n).ext" beside
		/// it, from n = 2.
		/// </summary>
		public static string GetFinalPath(Device device, string path)
		{
			var finalPath = path;
			for (int n = 2; File.Exists(finalPath) || Directory.Exists(finalPath); n++)
				finalPath = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + " (" + n + ")" + Path.GetExtension(path));
			return finalPath;
		}

		/// <summary>
		/// The name that MediaFile.PictureNames keeps for a picture: the file name for a picture in
		/// the pictures folder, else the path or web address itself.
		/// </summary>
		public static string getPictureNameTag(string picturePath)
		{
			if (string.IsNullOrEmpty(picturePath) || IsWebPath(picturePath))
				return picturePath;
			return string.Equals(Path.GetDirectoryName(Path.GetFullPath(picturePath)), Path.GetFullPath(PicturesFolder).TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase)
				? Path.GetFileName(picturePath)
				: picturePath;
		}

		/// <summary>
		/// The inverse of getPictureNameTag.
		/// </summary>
		internal static string GetPicturePath(string pictureName)
		{
			return IsWebPath(pictureName) ? pictureName : Path.Combine(PicturesFolder, pictureName);
		}

		internal static bool IsWebPath(string path) => path.StartsWith("http", StringComparison.OrdinalIgnoreCase);
	}
}
