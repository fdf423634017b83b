using System.IO;

namespace MediaManager.Model
{
	/// <summary>
	/// A file of the library; it belongs to a device once attached.
	/// </summary>
	public class FileBase : EntityBase
	{
		private string path;
		private Device device;
		private FilePathInfo pathInfo;

		public string Path
		{
			get { return path; }
			set { path = value; pathInfo = null; }
		}

		public Device Device
		{
			get { return device; }
			set { device = value; pathInfo = null; }
		}

		internal NormalizedString NormalizedPath => path.ToNormalizedString();

		/// <summary>
		/// Rebuilt after Path or Device changes.
		/// </summary>
		internal FilePathInfo PathInfo => pathInfo ?? (pathInfo = FilePathInfo.New(this));

		public FileInfo FileInfo => new FileInfo(path);

		public TemporaryStates TemporaryStates { get; set; }

		public bool IsAttached => device != null;
	}

	public class OtherFile : FileBase
	{
	}
}
