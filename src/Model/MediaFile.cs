using System;
using System.Collections.Generic;
using System.Linq;
using MediaManager.Model.ShadowClasses;
using MediaManager.Utils;

namespace MediaManager.Model
{
	/// <summary>
	/// A music or video file with its tags.
	/// </summary>
	public class MediaFile : FileBase
	{
		public MediaTypes MediaType { get; set; }
		public string Genre { get; set; }
		public string Artist { get; set; }
		public string AlbumArtist { get; set; }
		public string Album { get; set; }
		public string PureTitle { get; set; }
		public string TitleSuffix { get; set; }
		public int TrackNumber { get; set; }
		public int Year { get; set; }
		public string Lyrics { get; set; }
		public bool IsReviewed { get; set; }
		public bool IsRuleCompliant { get; set; }
		public bool IsVideo { get; set; }

		/// <summary>
		/// Names of pictures in the pictures folder; web addresses and pictures kept elsewhere are
		/// held as their full address.
		/// </summary>
		public List<string> PictureNames { get; } = new List<string>();

		public IEnumerable<string> PicturePaths => PictureNames.Select(FileUtils.GetPicturePath);

		public Target Target { get; } = new Target();
		public Video Video { get; } = new Video();
		public Autorip Autorip { get; } = new Autorip();

		/// <summary>
		/// Null unless the file is a search result.
		/// </summary>
		public MusicSearch MusicSearch { get; set; }
		public bool IsSearchResult => MusicSearch != null;
		public string SearchResultUid { get; set; }

		public void AddPictureName(string name)
		{
			if (!PictureNames.Contains(name))
				PictureNames.Add(name);
		}

		/// <summary>
		/// The title as the user wants it (Target first); for music the suffix follows the pure
		/// title. Null when there is no title.
		/// </summary>
		internal NormalizedString NormalizedTitle
		{
			get
			{
				var pureTitle = Target.PureTitle ?? PureTitle;
				var title = (Target.MediaType ?? MediaType).IsMusic() ? (pureTitle + " " + (Target.TitleSuffix ?? TitleSuffix)).Trim() : pureTitle;
				return string.IsNullOrEmpty(title) ? null : title.ToNormalizedString();
			}
		}
	}
}
