using System.IO;

namespace MediaManager.Model
{
	public class RootDirectory
	{
		public RootDirectory(string fullPath)
		{
			FullPath = fullPath;
		}

		public string FullPath { get; }

		internal NormalizedString NormalizedPath => FullPath.ToNormalizedString();

		/// <summary>
		/// True when the path lies strictly below this directory; case and surrounding spaces are
		/// ignored.
		/// </summary>
		internal bool Contains(NormalizedString path)
		{
			return path != null && path.Normalized.StartsWith(NormalizedPath.Normalized.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
		}
	}
}
