/*
 * Exposes the playlist user settings stored in the shared Config under USER.Playlist keys, in one
 * of two modes. In online mode, used by the static Instance, every getter reads the store and
 * every setter writes it at once, and the fields only cache the last value. In offline mode, the
 * default for new instances, the constructor loads all seven values once, reads and writes touch
 * only the fields, and SaveToConfig writes them back together. RegisterConfigValues declares each
 * key with its default and records its section, so that IsKeyMine can tell whether a changed
 * config key belongs to these settings.
 */
using System.Collections.Generic;
using BelsaTra.BaseServicesNet;

namespace ManagedConfig
{
	public class PlaylistConfig
	{
		/// <summary>
		/// Captured from Config.Instance at construction, whereas RegisterConfigValues calls
		/// Config.Instance directly.
		/// </summary>
		private readonly IConfig config;
		private readonly bool onlineMode;
		public const string key_RecentPlaylists = "USER.Playlist.RecentPlaylists";
		public const string key_CurrentPlaylist = "USER.Playlist.CurrentPlaylist";
		public const string key_CurrentPlaylistMp = "USER.Playlist.CurrentPlaylistMp";
		public const string key_AppendNewRecordings = "USER.Playlist.AppendNewRecordings";
		public const string key_AppendToBottom = "USER.Playlist.AppendToBottom";
		public const string key_SmartPlaylistSortBy = "USER.Playlist.SmartPlaylistSortBy";
		public const string key_SmartPlaylistGroupBy = "USER.Playlist.SmartPlaylistGroupBy";

		private string value_RecentPlaylists;
		private string value_CurrentPlaylist;
		private string value_CurrentPlaylistMp;
		private bool value_AppendNewRecordings;
		private bool value_AppendToBottom;
		private int value_SmartPlaylistSortBy;
		private int value_SmartPlaylistGroupBy;

		/// <summary>
		/// Instance is the online-mode object created here. Its setter is private, and nothing else
		/// in this class assigns it.
		/// </summary>
		static PlaylistConfig() { PlaylistConfig.Instance = new PlaylistConfig(true); }

		public static PlaylistConfig Instance { get; private set; }

		/// <summary>
		/// Upper-cased section names collected by AddMyKey. The set is empty until
		/// RegisterConfigValues runs, and until then IsKeyMine returns false for every key.
		/// </summary>
		private readonly HashSet<string> mySections = new HashSet<string>();

		public PlaylistConfig(bool onlineMode = false)
		{
			this.config = Config.Instance;
			this.onlineMode = onlineMode;
			if (!onlineMode)
				LoadFromConfig();
		}

		/// <summary>
		/// The defaults registered here are the same values ResetToDefaults assigns: empty strings,
		/// AppendNewRecordings false, AppendToBottom true, SmartPlaylistSortBy 4 and
		/// SmartPlaylistGroupBy 0.
		/// </summary>
		public void RegisterConfigValues()
		{
			Config.Instance.Register(key_RecentPlaylists, "");
			AddMyKey(key_RecentPlaylists);

			Config.Instance.Register(key_CurrentPlaylist, "");
			AddMyKey(key_CurrentPlaylist);

			Config.Instance.Register(key_CurrentPlaylistMp, "");
			AddMyKey(key_CurrentPlaylistMp);

			Config.Instance.Register(key_AppendNewRecordings, false);
			AddMyKey(key_AppendNewRecordings);
		
			Config.Instance.Register(key_AppendToBottom, true);
			AddMyKey(key_AppendToBottom);

			Config.Instance.Register(key_SmartPlaylistSortBy, 4);
			AddMyKey(key_SmartPlaylistSortBy);

			Config.Instance.Register(key_SmartPlaylistGroupBy, 0);
			AddMyKey(key_SmartPlaylistGroupBy);
		}

		#region Properties

		public string RecentPlaylists
		{
			// All seven properties follow this pattern. Online, each read refreshes the field from
			// the store, so changes made elsewhere in Config are seen. Offline, a read returns the
			// loaded or last assigned value.
			get
			{
				if (onlineMode)
					value_RecentPlaylists = config.GetString(key_RecentPlaylists);
				return value_RecentPlaylists;
			}
			// The field is updated in both modes, but only online mode writes through to Config.
			set
			{
				value_RecentPlaylists = value;
				if (onlineMode)
					config.Set(key_RecentPlaylists, value_RecentPlaylists);
			}
		}

		public string CurrentPlaylist
		{
			get
			{
				if (onlineMode)
					value_CurrentPlaylist = config.GetString(key_CurrentPlaylist);
				return value_CurrentPlaylist;
			}
			set
			{
				value_CurrentPlaylist = value;
				if (onlineMode)
					config.Set(key_CurrentPlaylist, value_CurrentPlaylist);
			}
		}
		
		public string CurrentPlaylistMp
		{
			get
			{
				if (onlineMode)
					value_CurrentPlaylistMp = config.GetString(key_CurrentPlaylistMp);
				return value_CurrentPlaylistMp;
			}
			set
			{
				value_CurrentPlaylistMp = value;
				if (onlineMode)
					config.Set(key_CurrentPlaylistMp, value_CurrentPlaylistMp);
			}
		}
		
		public bool AppendNewRecordings
		{
			get
			{
				if (onlineMode)
					value_AppendNewRecordings = config.Is(key_AppendNewRecordings);
				return value_AppendNewRecordings;
			}
			set
			{
				value_AppendNewRecordings = value;
				if (onlineMode)
					config.Set(key_AppendNewRecordings, value_AppendNewRecordings);
			}
		}

		public bool AppendToBottom
		{
			get
			{
				if (onlineMode)
					value_AppendToBottom = config.Is(key_AppendToBottom);
				return value_AppendToBottom;
			}
			set
			{
				value_AppendToBottom = value;
				if (onlineMode)
					config.Set(key_AppendToBottom, value_AppendToBottom);
			}
		}

		public int SmartPlaylistSortBy
		{
			get
			{
				if (onlineMode)
					value_SmartPlaylistSortBy = config.GetInt(key_SmartPlaylistSortBy);
				return value_SmartPlaylistSortBy;
			}
			set
			{
				value_SmartPlaylistSortBy = value;
				if (onlineMode)
					config.Set(key_SmartPlaylistSortBy, value_SmartPlaylistSortBy);
			}
		}

		public int SmartPlaylistGroupBy
		{
			get
			{
				if (onlineMode)
					value_SmartPlaylistGroupBy = config.GetInt(key_SmartPlaylistGroupBy);
				return value_SmartPlaylistGroupBy;
			}
			set
			{
				value_SmartPlaylistGroupBy = value;
				if (onlineMode)
					config.Set(key_SmartPlaylistGroupBy, value_SmartPlaylistGroupBy);
			}
		}
		
		#endregion

		#region Other

		/// <summary>
		/// Called only from the constructor, and only in offline mode.
		/// </summary>
		private void LoadFromConfig()
		{
			value_RecentPlaylists = config.GetString(key_RecentPlaylists);
			value_CurrentPlaylist = config.GetString(key_CurrentPlaylist);
			value_CurrentPlaylistMp = config.GetString(key_CurrentPlaylistMp);
			value_AppendNewRecordings = config.Is(key_AppendNewRecordings);
			value_AppendToBottom = config.Is(key_AppendToBottom);
			value_SmartPlaylistSortBy = config.GetInt(key_SmartPlaylistSortBy);
			value_SmartPlaylistGroupBy = config.GetInt(key_SmartPlaylistGroupBy);
		}

		/// <summary>
		/// Writes all seven fields in either mode. On an online instance, fields that were never
		/// read or set still hold null, false or 0, and those values are written.
		/// </summary>
		public void SaveToConfig()
		{
			config.Set(key_RecentPlaylists, value_RecentPlaylists);
			config.Set(key_CurrentPlaylist, value_CurrentPlaylist);
			config.Set(key_CurrentPlaylistMp, value_CurrentPlaylistMp);
			config.Set(key_AppendNewRecordings, value_AppendNewRecordings);
			config.Set(key_AppendToBottom, value_AppendToBottom);
			config.Set(key_SmartPlaylistSortBy, value_SmartPlaylistSortBy);
			config.Set(key_SmartPlaylistGroupBy, value_SmartPlaylistGroupBy);
		}

		/// <summary>
		/// Goes through the property setters. Online, each default is written to Config at once;
		/// offline, only the fields change until SaveToConfig.
		/// </summary>
		public void ResetToDefaults()
		{
			RecentPlaylists = "";
			CurrentPlaylist = "";
			CurrentPlaylistMp = "";
			AppendNewRecordings = false;
			AppendToBottom = true;
			SmartPlaylistSortBy = 4;
			SmartPlaylistGroupBy = 0;
		}

		/// <summary>
		/// Only the section part returned by SplitKey is kept, and the HashSet collapses repeated
		/// sections. Keys that SplitKey does not split are ignored.
		/// </summary>
		private void AddMyKey(string key)
		{
			string section, realKey;
			if (ConfigChangeEventArgs.SplitKey(key, out section, out realKey))
				mySections.Add(section.ToUpper());
		}

		/// <summary>
		/// A prefix match on upper-cased text: any key that begins with a recorded section counts,
		/// including keys outside the seven declared here. A null or empty key returns false.
		/// </summary>
		public bool IsKeyMine(string key)
		{
			if (string.IsNullOrEmpty(key))
				return false;
			var upperKey = key.ToUpper();
			foreach (var mySection in mySections)
				if (upperKey.StartsWith(mySection))
					return true;
			return false;
		}

		#endregion
	}
}
