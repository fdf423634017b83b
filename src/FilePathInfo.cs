/*
 * Represents a path as a root directory plus a list of normalized path segments below it. Contains
 * compares two paths segment by segment, while Parent and Combine build new paths by dropping or
 * appending one segment. Both build a fresh list, so the source path's list is left unchanged.
 * Equality and hashing use only the normalized full-path text. The New factories cut the path text
 * that follows the root directory's FullPath and split it on the directory separator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MediaManager.Model;

namespace MediaManager
{
	/// <summary>
	/// Definuje celou cestu vcetne jmena / prackani souboru, adresare atd.
	/// Mel by reprezentovat jedine soubor (file) na hdd.
	/// </summary>
	internal class FilePathInfo
	{
		/// <summary>
		/// Stays Empty when the root directory is null.
		/// </summary>
		public NormalizedString Name { get; } = NormalizedString.Empty;
		public List<NormalizedString> SubNames { get { return subNames; } }
		public NormalizedString NormalizedPath { get { return fullPathNormalized; } }

		private readonly List<NormalizedString> subNames;
		private readonly NormalizedString fullPathNormalized;

		public string NameWithoutExtension { get { return Path.GetFileNameWithoutExtension(Name.Original); } }
		public string Extension { get { return Path.GetExtension(Name.Original); } }

		/// <summary>
		/// Name is the last segment, or the root folder's own name when there are no segments. The
		/// full path is the root, a backslash, and the segments joined by backslashes, with
		/// trailing backslashes trimmed. Example: root D:\Music with [Rock, a.mp3] gives
		/// D:\Music\Rock\a.mp3, and with no segments D:\Music\ trims to D:\Music. With a null root,
		/// fullPathNormalized stays null, so FullPath is null and the hash is 0.
		/// </summary>
		private FilePathInfo(RootDirectory rootDirectory, List<NormalizedString> subNames)
		{
			RootDirectory = rootDirectory;
			this.subNames = subNames ?? new List<NormalizedString>();
			if (rootDirectory != null)
			{
				Name = subNames.LastOrDefault() ?? Path.GetFileName(rootDirectory.FullPath).ToNormalizedString();
				fullPathNormalized = (RootDirectory.FullPath + @"\" + string.Join(@"\", this.subNames)).TrimEnd('\\').ToNormalizedString();
			}
		}

		public RootDirectory RootDirectory { get; }

		public string FullPath { get { return fullPathNormalized?.Original; } }

		/// <summary>
		/// Drops the last segment. A path with no segments denotes the root directory itself and
		/// gets null here, not the folder that contains the root.
		/// </summary>
		public FilePathInfo Parent { get { return subNames.Count > 0 ? new FilePathInfo(RootDirectory, subNames.Take(subNames.Count - 1).ToList()) : null; } }

		/// <summary>
		/// True only for a strict descendant. The child must have more segments, the same root
		/// directory, and start with all of this path's segments, compared without regard to letter
		/// case. Example: [A] contains [A, B] and [A, B, C], but not [A] itself or [B, C].
		/// </summary>
		public bool Contains(FilePathInfo child)
		{
			int cnt = this.subNames.Count;
			if (cnt >= child.subNames.Count)			// child ma min polozek
				return false;
			if (!Equals(RootDirectory, child.RootDirectory))	// nejde o stejny RD
				return false;
			for (int i = 0; i < cnt; i++)
				if (!Equals(subNames[i], child.subNames[i]))
					return false;

			return true;
		}

		public override bool Equals(object obj)
		{
			// object.Equals here is reference equality, a quick exit for the same instance.
			if (base.Equals(obj))
				return true;

			var fpi = obj as FilePathInfo;
			// NormalizedString == compares upper-cased text, so two paths that differ only in
			// letter case are equal.
			return fpi != null && fullPathNormalized == fpi.fullPathNormalized;
		}

		public override int GetHashCode()
		{
			return fullPathNormalized == null ? 0 : fullPathNormalized.GetHashCode();
		}

		public override string ToString()
		{
			return FullPath;
		}

		public static FilePathInfo New(FileBase file)
		{
			// Without a device, or without a root directory matching the file's path, rd is null
			// and the result has no root, no segments and a null FullPath.
			var rd = file.Device?.GetRootDirectory(file.NormalizedPath);

			List<NormalizedString> names = new List<NormalizedString>();
			// Example: root D:\Music and file D:\Music\Rock\a.mp3 leave \Rock\a.mp3, which gives
			// [Rock, a.mp3]. A file path no longer than the root path keeps the list empty.
			if (rd != null && file.Path.Length > rd.FullPath.Length)
				names = file.Path.Substring(rd.FullPath.Length).TrimStart(Path.DirectorySeparatorChar).Split(Path.DirectorySeparatorChar).Select(f => f.ToNormalizedString()).ToList();

			return new FilePathInfo(rd, names);
		}

		public static FilePathInfo New(RootDirectory rootDirectory, RootDirectory parentRootDirectory = null)
		{
			// With no parent, the same parent, or a root not nested in the parent, the root
			// becomes its own base with no segments. Otherwise the root is expressed relative to
			// the parent. Example: parent D:\Media and root D:\Media\Music give the parent plus
			// [Music].
			if (parentRootDirectory == null || Equals(parentRootDirectory, rootDirectory) || !parentRootDirectory.Contains(rootDirectory.NormalizedPath))
				return new FilePathInfo(rootDirectory, new List<NormalizedString>());

			List <NormalizedString> names = rootDirectory.FullPath.Substring(parentRootDirectory.FullPath.Length).TrimStart(Path.DirectorySeparatorChar).Split(Path.DirectorySeparatorChar).Select(f => f.ToNormalizedString()).ToList();
			return new FilePathInfo(parentRootDirectory, names);
		}

		public static FilePathInfo Combine(FilePathInfo pathInfo, NormalizedString name)
		{
			List<NormalizedString> newSubnames = pathInfo.subNames.ToList();
			newSubnames.Add(name);
			return new FilePathInfo(pathInfo.RootDirectory, newSubnames);
		}
	}
}
