using System.Collections.Generic;
using System.Linq;

namespace MediaManager.Model
{
	/// <summary>
	/// A disk or folder set that holds media files under its root directories.
	/// </summary>
	public class Device : EntityBase, INamedEntity
	{
		public string Name { get; set; }
		public bool IsReadOnly { get; set; }
		public bool ReapplyRulesWhenTagsChanged { get; set; }
		public List<RootDirectory> RootDirectories { get; } = new List<RootDirectory>();

		/// <summary>
		/// The root directory equal to or holding the path; the outermost one where roots nest,
		/// null when none does.
		/// </summary>
		internal RootDirectory GetRootDirectory(NormalizedString path)
		{
			return RootDirectories
				.Where(r => r.NormalizedPath == path || r.Contains(path))
				.OrderBy(r => r.FullPath.Length)
				.FirstOrDefault();
		}
	}
}
