/*
 * Keeps thirty media manager user settings, each under its own key in the shared configuration
 * store reached through Config.Instance. Each setting has a key constant, a backing field and a
 * property. RegisterConfigValues registers every key with a default value. LoadFromConfig and
 * SaveToConfig move all values between the fields and the store, and ResetToDefaults assigns the
 * defaults again through the properties. The mode is fixed at construction: online, where every
 * property get re-reads the store and every set writes it at once, or offline, where values are
 * read once on construction and reach the store only through SaveToConfig. Registering keys also
 * collects section prefixes, which IsKeyMine uses to tell whether a given key belongs to these
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Text;

using BelsaTra.BaseServicesNet;

namespace ManagedConfig
{
    /// <summary>
    /// Each setting appears in seven places that must stay in step: the key constant, the backing
    /// field, the Register and AddMyKey pair, the property, the LoadFromConfig line, the
    /// SaveToConfig line and ResetToDefaults. Adding a setting means touching all of them.
    /// </summary>
    public class MediaManagerConfig
    {
        #region Config value keys
        /// <summary>
        /// Keys are the names under which values live in the store. Because these are const
        /// strings, changing one moves the setting to a new key, and a value saved under the old
        /// key is no longer read. Callers compiled against a constant embed its text.
        /// </summary>
        public const String key_ShowGenres = "USER.MediaManager.ShowGenres";
        public const String key_ShowArtists = "USER.MediaManager.ShowArtists";
        public const String key_ShowAlbums = "USER.MediaManager.ShowAlbums";
        public const String key_IsMultipleSelectionEnabled = "USER.MediaManager.IsMultipleSelectionEnabled";
        public const String key_LeftColumnsMode = "USER.MediaManager.LeftColumnsMode";
        public const String key_GenreDisplayMode = "USER.MediaManager.GenreDisplayMode";
        public const String key_ArtistDisplayMode = "USER.MediaManager.ArtistDisplayMode";
        public const String key_AlbumDisplayMode = "USER.MediaManager.AlbumDisplayMode";
        public const String key_ViewDisplayType = "USER.MediaManager.ViewDisplayType";
        public const String key_MaeViewDisplayType = "USER.MediaManager.MaeViewDisplayType";
        public const String key_IsFbDetailsView = "USER.MediaManager.IsFbDetailsView";
        public const String key_WereDeviceColorsReset = "USER.MediaManager.WereDeviceColorsReset";
        public const String key_Devices = "USER.MediaManager.Devices";
        public const String key_PrimaryDevice = "USER.MediaManager.PrimaryDevice";
        public const String key_IsCopyMode = "USER.MediaManager.IsCopyMode";
        public const String key_MusicVisibleColumns = "USER.MediaManager.MusicVisibleColumns";
        public const String key_MusicColumnWidths = "USER.MediaManager.MusicColumnWidths";
        public const String key_MusicOrderedColumns = "USER.MediaManager.MusicOrderedColumns";
        public const String key_MaeVisibleColumns = "USER.MediaManager.MaeVisibleColumns";
        public const String key_MaeColumnWidths = "USER.MediaManager.MaeColumnWidths";
        public const String key_MaeOrderedColumns = "USER.MediaManager.MaeOrderedColumns";
        public const String key_FbVisibleColumns = "USER.MediaManager.FbVisibleColumns";
        public const String key_FbColumnWidths = "USER.MediaManager.FbColumnWidths";
        public const String key_FbOrderedColumns = "USER.MediaManager.FbOrderedColumns";
        public const String key_ShareId = "USER.MediaManager.ShareId";
        public const String key_TopRowHeight = "USER.MediaManager.TopRowHeight";
        public const String key_BottomRowHeight = "USER.MediaManager.BottomRowHeight";
        public const String key_CombineDuplicates = "USER.MediaManager.CombineDuplicates";
        public const String key_DontShowRemovedFilesDialog = "USER.MediaManager.DontShowRemovedFilesDialog";
        public const String key_DontShowRemovedFromPlaylistDialog = "USER.MediaManager.DontShowRemovedFromPlaylistDialog";
        #endregion
        #region Config values
        /// <summary>
        /// Backing fields hold the last value read or set. Offline, they are the only copy until
        /// SaveToConfig runs. Online, each getter overwrites its field from the store before
        /// returning.
        /// </summary>
        private bool value_ShowGenres;
        private bool value_ShowArtists;
        private bool value_ShowAlbums;
        private bool value_IsMultipleSelectionEnabled;
        /// <summary>
        /// Enum-typed settings go to the store as their int value, so the order of members in the
        /// enums at the end of the class decides what a saved number means.
        /// </summary>
        private LeftColumnsModes value_LeftColumnsMode;
        private GenreDisplayModes value_GenreDisplayMode;
        private ArtistDisplayModes value_ArtistDisplayMode;
        private AlbumDisplayModes value_AlbumDisplayMode;
        private ViewDisplayTypes value_ViewDisplayType;
        private MaeViewDisplayTypes value_MaeViewDisplayType;
        private bool value_IsFbDetailsView;
        private bool value_WereDeviceColorsReset;
        /// <summary>
        /// String settings are passed to and from the store as raw text, and their registered
        /// default is the empty string. Nothing in this class parses or checks their contents.
        /// </summary>
        private string value_Devices;
        private string value_PrimaryDevice;
        private bool value_IsCopyMode;
        private string value_MusicVisibleColumns;
        private string value_MusicColumnWidths;
        private string value_MusicOrderedColumns;
        private string value_MaeVisibleColumns;
        private string value_MaeColumnWidths;
        private string value_MaeOrderedColumns;
        private string value_FbVisibleColumns;
        private string value_FbColumnWidths;
        private string value_FbOrderedColumns;
        private string value_ShareId;
        /// <summary>
        /// Row heights are kept as text too, with registered defaults "*" for the top row and "2*"
        /// for the bottom row.
        /// </summary>
        private string value_TopRowHeight;
        private string value_BottomRowHeight;
        private bool value_CombineDuplicates;
        private bool value_DontShowRemovedFilesDialog;
        private bool value_DontShowRemovedFromPlaylistDialog;
        #endregion

        /// <summary>
        /// The shared Instance is built in online mode, so it skips LoadFromConfig and every
        /// property on it reads or writes the store directly. The static constructor runs before
        /// the first use of any static member, and Config.Instance is fetched for it at that point.
        /// </summary>
        static MediaManagerConfig() { Instance = new MediaManagerConfig(true); }
        /// <summary>
        /// Only the static constructor assigns this, so every caller of Instance gets the same
        /// object.
        /// </summary>
        public static MediaManagerConfig Instance { get; private set; }

        /// <summary>
        /// Captured once in the constructor. All property, load and save traffic goes through this
        /// reference, while RegisterConfigValues calls Config.Instance directly.
        /// </summary>
        private IConfig config;
        /// <summary>
        /// Fixed for the life of the instance. True gives read-through and write-through
        /// properties; false gives a cached snapshot.
        /// </summary>
        private bool onlineMode;

        /// <summary>
        /// Upper-cased section names gathered by AddMyKey. The HashSet drops duplicates, so keys
        /// that share a section add one entry. It starts empty, and IsKeyMine returns false for
        /// every key until RegisterConfigValues has run on this same instance.
        /// </summary>
        private HashSet<String> mySections = new HashSet<String>();

        /// <summary>
        /// The default of false gives a snapshot copy: values are loaded at once, and later changes
        /// stay in the fields until SaveToConfig is called.
        /// </summary>
        public MediaManagerConfig(bool onlineMode = false)
        {
            config = Config.Instance;
            this.onlineMode = onlineMode;
            // Only offline instances take a snapshot. An online instance leaves each field at its
            // type default (false, null, or the enum member numbered 0) until that property is
            // read or set.
            if (!onlineMode)
            {
                LoadFromConfig();
            }
        }

        /// <summary>
        /// Registers every key with its default and records its section for IsKeyMine. The defaults
        /// here match the values assigned in ResetToDefaults, so the two lists have to be changed
        /// together.
        /// </summary>
        public void RegisterConfigValues()
        {
            Config.Instance.Register(key_ShowGenres, false);
            AddMyKey(key_ShowGenres);
            Config.Instance.Register(key_ShowArtists, true);
            AddMyKey(key_ShowArtists);
            Config.Instance.Register(key_ShowAlbums, false);
            AddMyKey(key_ShowAlbums);
            Config.Instance.Register(key_IsMultipleSelectionEnabled, false);
            AddMyKey(key_IsMultipleSelectionEnabled);
            // Enum defaults are registered as ints, the same form the setters and SaveToConfig
            // write, so the getters read them back with GetInt. For example,
            // ArtistDisplayModes.Small is registered as 1, since Large is 0.
            Config.Instance.Register(key_LeftColumnsMode, (int)LeftColumnsModes.Left);
            AddMyKey(key_LeftColumnsMode);
            Config.Instance.Register(key_GenreDisplayMode, (int)GenreDisplayModes.Mosaic);
            AddMyKey(key_GenreDisplayMode);
            Config.Instance.Register(key_ArtistDisplayMode, (int)ArtistDisplayModes.Small);
            AddMyKey(key_ArtistDisplayMode);
            Config.Instance.Register(key_AlbumDisplayMode, (int)AlbumDisplayModes.Cover);
            AddMyKey(key_AlbumDisplayMode);
            Config.Instance.Register(key_ViewDisplayType, (int)ViewDisplayTypes.Overview);
            AddMyKey(key_ViewDisplayType);
            Config.Instance.Register(key_MaeViewDisplayType, (int)MaeViewDisplayTypes.RichList);
            AddMyKey(key_MaeViewDisplayType);
            Config.Instance.Register(key_IsFbDetailsView, false);
            AddMyKey(key_IsFbDetailsView);
            Config.Instance.Register(key_WereDeviceColorsReset, false);
            AddMyKey(key_WereDeviceColorsReset);
            Config.Instance.Register(key_Devices, "");
            AddMyKey(key_Devices);
            Config.Instance.Register(key_PrimaryDevice, "");
            AddMyKey(key_PrimaryDevice);
            Config.Instance.Register(key_IsCopyMode, false);
            AddMyKey(key_IsCopyMode);
            Config.Instance.Register(key_MusicVisibleColumns, "");
            AddMyKey(key_MusicVisibleColumns);
            Config.Instance.Register(key_MusicColumnWidths, "");
            AddMyKey(key_MusicColumnWidths);
            Config.Instance.Register(key_MusicOrderedColumns, "");
            AddMyKey(key_MusicOrderedColumns);
            Config.Instance.Register(key_MaeVisibleColumns, "");
            AddMyKey(key_MaeVisibleColumns);
            Config.Instance.Register(key_MaeColumnWidths, "");
            AddMyKey(key_MaeColumnWidths);
            Config.Instance.Register(key_MaeOrderedColumns, "");
            AddMyKey(key_MaeOrderedColumns);
            Config.Instance.Register(key_FbVisibleColumns, "");
            AddMyKey(key_FbVisibleColumns);
            Config.Instance.Register(key_FbColumnWidths, "");
            AddMyKey(key_FbColumnWidths);
            Config.Instance.Register(key_FbOrderedColumns, "");
            AddMyKey(key_FbOrderedColumns);
            Config.Instance.Register(key_ShareId, "");
            AddMyKey(key_ShareId);
            // Row-height defaults are strings, not numbers. TopRowHeight and BottomRowHeight
            // return them unchanged.
            Config.Instance.Register(key_TopRowHeight, "*");
            AddMyKey(key_TopRowHeight);
            Config.Instance.Register(key_BottomRowHeight, "2*");
            AddMyKey(key_BottomRowHeight);
            // CombineDuplicates and ShowArtists are the only boolean settings registered with a
            // default of true.
            Config.Instance.Register(key_CombineDuplicates, true);
            AddMyKey(key_CombineDuplicates);
            Config.Instance.Register(key_DontShowRemovedFilesDialog, false);
            AddMyKey(key_DontShowRemovedFilesDialog);
            Config.Instance.Register(key_DontShowRemovedFromPlaylistDialog, false);
            AddMyKey(key_DontShowRemovedFromPlaylistDialog);
        }

        #region Properties
        /// <summary>
        /// Every property follows this pattern. Online, the getter refreshes the field from the
        /// store on each read, and the setter writes the field and then the store. Offline, both
        /// touch only the field. Bool settings use Is and Set.
        /// </summary>
        public bool ShowGenres { get { if (onlineMode) { value_ShowGenres = config.Is(key_ShowGenres); } return this.value_ShowGenres; } set { this.value_ShowGenres = value; if (onlineMode) { config.Set(key_ShowGenres, this.value_ShowGenres); } } }
        public bool ShowArtists { get { if (onlineMode) { value_ShowArtists = config.Is(key_ShowArtists); } return this.value_ShowArtists; } set { this.value_ShowArtists = value; if (onlineMode) { config.Set(key_ShowArtists, this.value_ShowArtists); } } }
        public bool ShowAlbums { get { if (onlineMode) { value_ShowAlbums = config.Is(key_ShowAlbums); } return this.value_ShowAlbums; } set { this.value_ShowAlbums = value; if (onlineMode) { config.Set(key_ShowAlbums, this.value_ShowAlbums); } } }
        public bool IsMultipleSelectionEnabled { get { if (onlineMode) { value_IsMultipleSelectionEnabled = config.Is(key_IsMultipleSelectionEnabled); } return this.value_IsMultipleSelectionEnabled; } set { this.value_IsMultipleSelectionEnabled = value; if (onlineMode) { config.Set(key_IsMultipleSelectionEnabled, this.value_IsMultipleSelectionEnabled); } } }
        /// <summary>
        /// Enum properties convert to int on write and cast back on read. The cast does not check
        /// range, so a stored number with no matching member comes back as an unnamed enum value
        /// rather than raising an error.
        /// </summary>
        public LeftColumnsModes LeftColumnsMode { get { if (onlineMode) { value_LeftColumnsMode = (LeftColumnsModes)config.GetInt(key_LeftColumnsMode); } return this.value_LeftColumnsMode; } set { this.value_LeftColumnsMode = value; if (onlineMode) { config.Set(key_LeftColumnsMode, (int)this.value_LeftColumnsMode); } } }
        public GenreDisplayModes GenreDisplayMode { get { if (onlineMode) { value_GenreDisplayMode = (GenreDisplayModes)config.GetInt(key_GenreDisplayMode); } return this.value_GenreDisplayMode; } set { this.value_GenreDisplayMode = value; if (onlineMode) { config.Set(key_GenreDisplayMode, (int)this.value_GenreDisplayMode); } } }
        public ArtistDisplayModes ArtistDisplayMode { get { if (onlineMode) { value_ArtistDisplayMode = (ArtistDisplayModes)config.GetInt(key_ArtistDisplayMode); } return this.value_ArtistDisplayMode; } set { this.value_ArtistDisplayMode = value; if (onlineMode) { config.Set(key_ArtistDisplayMode, (int)this.value_ArtistDisplayMode); } } }
        public AlbumDisplayModes AlbumDisplayMode { get { if (onlineMode) { value_AlbumDisplayMode = (AlbumDisplayModes)config.GetInt(key_AlbumDisplayMode); } return this.value_AlbumDisplayMode; } set { this.value_AlbumDisplayMode = value; if (onlineMode) { config.Set(key_AlbumDisplayMode, (int)this.value_AlbumDisplayMode); } } }
        public ViewDisplayTypes ViewDisplayType { get { if (onlineMode) { value_ViewDisplayType = (ViewDisplayTypes)config.GetInt(key_ViewDisplayType); } return this.value_ViewDisplayType; } set { this.value_ViewDisplayType = value; if (onlineMode) { config.Set(key_ViewDisplayType, (int)this.value_ViewDisplayType); } } }
        public MaeViewDisplayTypes MaeViewDisplayType { get { if (onlineMode) { value_MaeViewDisplayType = (MaeViewDisplayTypes)config.GetInt(key_MaeViewDisplayType); } return this.value_MaeViewDisplayType; } set { this.value_MaeViewDisplayType = value; if (onlineMode) { config.Set(key_MaeViewDisplayType, (int)this.value_MaeViewDisplayType); } } }
        public bool IsFbDetailsView { get { if (onlineMode) { value_IsFbDetailsView = config.Is(key_IsFbDetailsView); } return this.value_IsFbDetailsView; } set { this.value_IsFbDetailsView = value; if (onlineMode) { config.Set(key_IsFbDetailsView, this.value_IsFbDetailsView); } } }
        public bool WereDeviceColorsReset { get { if (onlineMode) { value_WereDeviceColorsReset = config.Is(key_WereDeviceColorsReset); } return this.value_WereDeviceColorsReset; } set { this.value_WereDeviceColorsReset = value; if (onlineMode) { config.Set(key_WereDeviceColorsReset, this.value_WereDeviceColorsReset); } } }
        /// <summary>
        /// String properties use GetString. An online read returns whatever text the store holds at
        /// that moment, and a set passes the given string to the store unchanged.
        /// </summary>
        public String Devices { get { if (onlineMode) { value_Devices = config.GetString(key_Devices); } return this.value_Devices; } set { this.value_Devices = value; if (onlineMode) { config.Set(key_Devices, this.value_Devices); } } }
        public String PrimaryDevice { get { if (onlineMode) { value_PrimaryDevice = config.GetString(key_PrimaryDevice); } return this.value_PrimaryDevice; } set { this.value_PrimaryDevice = value; if (onlineMode) { config.Set(key_PrimaryDevice, this.value_PrimaryDevice); } } }
        public bool IsCopyMode { get { if (onlineMode) { value_IsCopyMode = config.Is(key_IsCopyMode); } return this.value_IsCopyMode; } set { this.value_IsCopyMode = value; if (onlineMode) { config.Set(key_IsCopyMode, this.value_IsCopyMode); } } }
        public String MusicVisibleColumns { get { if (onlineMode) { value_MusicVisibleColumns = config.GetString(key_MusicVisibleColumns); } return this.value_MusicVisibleColumns; } set { this.value_MusicVisibleColumns = value; if (onlineMode) { config.Set(key_MusicVisibleColumns, this.value_MusicVisibleColumns); } } }
        public String MusicColumnWidths { get { if (onlineMode) { value_MusicColumnWidths = config.GetString(key_MusicColumnWidths); } return this.value_MusicColumnWidths; } set { this.value_MusicColumnWidths = value; if (onlineMode) { config.Set(key_MusicColumnWidths, this.value_MusicColumnWidths); } } }
        public String MusicOrderedColumns { get { if (onlineMode) { value_MusicOrderedColumns = config.GetString(key_MusicOrderedColumns); } return this.value_MusicOrderedColumns; } set { this.value_MusicOrderedColumns = value; if (onlineMode) { config.Set(key_MusicOrderedColumns, this.value_MusicOrderedColumns); } } }
        public String MaeVisibleColumns { get { if (onlineMode) { value_MaeVisibleColumns = config.GetString(key_MaeVisibleColumns); } return this.value_MaeVisibleColumns; } set { this.value_MaeVisibleColumns = value; if (onlineMode) { config.Set(key_MaeVisibleColumns, this.value_MaeVisibleColumns); } } }
        public String MaeColumnWidths { get { if (onlineMode) { value_MaeColumnWidths = config.GetString(key_MaeColumnWidths); } return this.value_MaeColumnWidths; } set { this.value_MaeColumnWidths = value; if (onlineMode) { config.Set(key_MaeColumnWidths, this.value_MaeColumnWidths); } } }
        public String MaeOrderedColumns { get { if (onlineMode) { value_MaeOrderedColumns = config.GetString(key_MaeOrderedColumns); } return this.value_MaeOrderedColumns; } set { this.value_MaeOrderedColumns = value; if (onlineMode) { config.Set(key_MaeOrderedColumns, this.value_MaeOrderedColumns); } } }
        public String FbVisibleColumns { get { if (onlineMode) { value_FbVisibleColumns = config.GetString(key_FbVisibleColumns); } return this.value_FbVisibleColumns; } set { this.value_FbVisibleColumns = value; if (onlineMode) { config.Set(key_FbVisibleColumns, this.value_FbVisibleColumns); } } }
        public String FbColumnWidths { get { if (onlineMode) { value_FbColumnWidths = config.GetString(key_FbColumnWidths); } return this.value_FbColumnWidths; } set { this.value_FbColumnWidths = value; if (onlineMode) { config.Set(key_FbColumnWidths, this.value_FbColumnWidths); } } }
        public String FbOrderedColumns { get { if (onlineMode) { value_FbOrderedColumns = config.GetString(key_FbOrderedColumns); } return this.value_FbOrderedColumns; } set { this.value_FbOrderedColumns = value; if (onlineMode) { config.Set(key_FbOrderedColumns, this.value_FbOrderedColumns); } } }
        public String ShareId { get { if (onlineMode) { value_ShareId = config.GetString(key_ShareId); } return this.value_ShareId; } set { this.value_ShareId = value; if (onlineMode) { config.Set(key_ShareId, this.value_ShareId); } } }
        public String TopRowHeight { get { if (onlineMode) { value_TopRowHeight = config.GetString(key_TopRowHeight); } return this.value_TopRowHeight; } set { this.value_TopRowHeight = value; if (onlineMode) { config.Set(key_TopRowHeight, this.value_TopRowHeight); } } }
        public String BottomRowHeight { get { if (onlineMode) { value_BottomRowHeight = config.GetString(key_BottomRowHeight); } return this.value_BottomRowHeight; } set { this.value_BottomRowHeight = value; if (onlineMode) { config.Set(key_BottomRowHeight, this.value_BottomRowHeight); } } }
        public bool CombineDuplicates { get { if (onlineMode) { value_CombineDuplicates = config.Is(key_CombineDuplicates); } return this.value_CombineDuplicates; } set { this.value_CombineDuplicates = value; if (onlineMode) { config.Set(key_CombineDuplicates, this.value_CombineDuplicates); } } }
        public bool DontShowRemovedFilesDialog { get { if (onlineMode) { value_DontShowRemovedFilesDialog = config.Is(key_DontShowRemovedFilesDialog); } return this.value_DontShowRemovedFilesDialog; } set { this.value_DontShowRemovedFilesDialog = value; if (onlineMode) { config.Set(key_DontShowRemovedFilesDialog, this.value_DontShowRemovedFilesDialog); } } }
        public bool DontShowRemovedFromPlaylistDialog { get { if (onlineMode) { value_DontShowRemovedFromPlaylistDialog = config.Is(key_DontShowRemovedFromPlaylistDialog); } return this.value_DontShowRemovedFromPlaylistDialog; } set { this.value_DontShowRemovedFromPlaylistDialog = value; if (onlineMode) { config.Set(key_DontShowRemovedFromPlaylistDialog, this.value_DontShowRemovedFromPlaylistDialog); } } }
        #endregion

        /// <summary>
        /// Copies every stored value into its field in one pass; it is called only from the
        /// constructor in offline mode. Bools use Is, enums use GetInt plus a cast, and strings use
        /// GetString, matching the property getters.
        /// </summary>
        private void LoadFromConfig()
        {
            value_ShowGenres = config.Is(key_ShowGenres);
            value_ShowArtists = config.Is(key_ShowArtists);
            value_ShowAlbums = config.Is(key_ShowAlbums);
            value_IsMultipleSelectionEnabled = config.Is(key_IsMultipleSelectionEnabled);
            value_LeftColumnsMode = (LeftColumnsModes)config.GetInt(key_LeftColumnsMode);
            value_GenreDisplayMode = (GenreDisplayModes)config.GetInt(key_GenreDisplayMode);
            value_ArtistDisplayMode = (ArtistDisplayModes)config.GetInt(key_ArtistDisplayMode);
            value_AlbumDisplayMode = (AlbumDisplayModes)config.GetInt(key_AlbumDisplayMode);
            value_ViewDisplayType = (ViewDisplayTypes)config.GetInt(key_ViewDisplayType);
            value_MaeViewDisplayType = (MaeViewDisplayTypes)config.GetInt(key_MaeViewDisplayType);
            value_IsFbDetailsView = config.Is(key_IsFbDetailsView);
            value_WereDeviceColorsReset = config.Is(key_WereDeviceColorsReset);
            value_Devices = config.GetString(key_Devices);
            value_PrimaryDevice = config.GetString(key_PrimaryDevice);
            value_IsCopyMode = config.Is(key_IsCopyMode);
            value_MusicVisibleColumns = config.GetString(key_MusicVisibleColumns);
            value_MusicColumnWidths = config.GetString(key_MusicColumnWidths);
            value_MusicOrderedColumns = config.GetString(key_MusicOrderedColumns);
            value_MaeVisibleColumns = config.GetString(key_MaeVisibleColumns);
            value_MaeColumnWidths = config.GetString(key_MaeColumnWidths);
            value_MaeOrderedColumns = config.GetString(key_MaeOrderedColumns);
            value_FbVisibleColumns = config.GetString(key_FbVisibleColumns);
            value_FbColumnWidths = config.GetString(key_FbColumnWidths);
            value_FbOrderedColumns = config.GetString(key_FbOrderedColumns);
            value_ShareId = config.GetString(key_ShareId);
            value_TopRowHeight = config.GetString(key_TopRowHeight);
            value_BottomRowHeight = config.GetString(key_BottomRowHeight);
            value_CombineDuplicates = config.Is(key_CombineDuplicates);
            value_DontShowRemovedFilesDialog = config.Is(key_DontShowRemovedFilesDialog);
            value_DontShowRemovedFromPlaylistDialog = config.Is(key_DontShowRemovedFromPlaylistDialog);
        }

        /// <summary>
        /// Writes every field to the store, using the same types the setters use: bool, int for
        /// enums, and string. On an offline instance this is the only path by which changes reach
        /// the store. On an online instance, each field holds only the last value read or set
        /// through its property, and that is what gets written.
        /// </summary>
        public void SaveToConfig()
        {
            config.Set(key_ShowGenres, value_ShowGenres);
            config.Set(key_ShowArtists, value_ShowArtists);
            config.Set(key_ShowAlbums, value_ShowAlbums);
            config.Set(key_IsMultipleSelectionEnabled, value_IsMultipleSelectionEnabled);
            config.Set(key_LeftColumnsMode, (int)value_LeftColumnsMode);
            config.Set(key_GenreDisplayMode, (int)value_GenreDisplayMode);
            config.Set(key_ArtistDisplayMode, (int)value_ArtistDisplayMode);
            config.Set(key_AlbumDisplayMode, (int)value_AlbumDisplayMode);
            config.Set(key_ViewDisplayType, (int)value_ViewDisplayType);
            config.Set(key_MaeViewDisplayType, (int)value_MaeViewDisplayType);
            config.Set(key_IsFbDetailsView, value_IsFbDetailsView);
            config.Set(key_WereDeviceColorsReset, value_WereDeviceColorsReset);
            config.Set(key_Devices, value_Devices);
            config.Set(key_PrimaryDevice, value_PrimaryDevice);
            config.Set(key_IsCopyMode, value_IsCopyMode);
            config.Set(key_MusicVisibleColumns, value_MusicVisibleColumns);
            config.Set(key_MusicColumnWidths, value_MusicColumnWidths);
            config.Set(key_MusicOrderedColumns, value_MusicOrderedColumns);
            config.Set(key_MaeVisibleColumns, value_MaeVisibleColumns);
            config.Set(key_MaeColumnWidths, value_MaeColumnWidths);
            config.Set(key_MaeOrderedColumns, value_MaeOrderedColumns);
            config.Set(key_FbVisibleColumns, value_FbVisibleColumns);
            config.Set(key_FbColumnWidths, value_FbColumnWidths);
            config.Set(key_FbOrderedColumns, value_FbOrderedColumns);
            config.Set(key_ShareId, value_ShareId);
            config.Set(key_TopRowHeight, value_TopRowHeight);
            config.Set(key_BottomRowHeight, value_BottomRowHeight);
            config.Set(key_CombineDuplicates, value_CombineDuplicates);
            config.Set(key_DontShowRemovedFilesDialog, value_DontShowRemovedFilesDialog);
            config.Set(key_DontShowRemovedFromPlaylistDialog, value_DontShowRemovedFromPlaylistDialog);
        }

        /// <summary>
        /// Assigns the defaults through the properties rather than the fields. An online instance
        /// therefore writes each one to the store at once, while an offline instance changes only
        /// its fields until SaveToConfig. The values mirror those in RegisterConfigValues.
        /// </summary>
        public void ResetToDefaults()
        {
            ShowGenres = false;
            ShowArtists = true;
            ShowAlbums = false;
            IsMultipleSelectionEnabled = false;
            LeftColumnsMode = LeftColumnsModes.Left;
            GenreDisplayMode = GenreDisplayModes.Mosaic;
            ArtistDisplayMode = ArtistDisplayModes.Small;
            AlbumDisplayMode = AlbumDisplayModes.Cover;
            ViewDisplayType = ViewDisplayTypes.Overview;
            MaeViewDisplayType = MaeViewDisplayTypes.RichList;
            IsFbDetailsView = false;
            WereDeviceColorsReset = false;
            Devices = "";
            PrimaryDevice = "";
            IsCopyMode = false;
            MusicVisibleColumns = "";
            MusicColumnWidths = "";
            MusicOrderedColumns = "";
            MaeVisibleColumns = "";
            MaeColumnWidths = "";
            MaeOrderedColumns = "";
            FbVisibleColumns = "";
            FbColumnWidths = "";
            FbOrderedColumns = "";
            ShareId = "";
            TopRowHeight = "*";
            BottomRowHeight = "2*";
            CombineDuplicates = true;
            DontShowRemovedFilesDialog = false;
            DontShowRemovedFromPlaylistDialog = false;
        }

        /// <summary>
        /// Records the section part of a key so IsKeyMine can match later keys against it. SplitKey
        /// reports whether the key could be split, and a key it rejects adds nothing.
        /// </summary>
        private void AddMyKey(String key)
        {
            String section, entry;
            if (ConfigChangeEventArgs.SplitKey(key, out section, out entry))
            {
                // Stored upper-cased so that IsKeyMine, which upper-cases the incoming key too,
                // compares without regard to case.
                this.mySections.Add(section.ToUpper());
            }
        }
        /// <summary>
        /// Returns true when the upper-case form of the key starts with any section recorded by
        /// AddMyKey on this instance.
        /// </summary>
        public bool IsKeyMine(String key)
        {
            // Null or empty keys never match, and this check also keeps ToUpper from being called
            // on null.
            if (String.IsNullOrEmpty(key)) { return false; }
            String uKey = key.ToUpper();
            // A linear scan over the sections with a prefix test. Because only a prefix is
            // compared, a recorded section S matches any key that begins with S, including one
            // whose own section name merely starts with S. With no sections recorded, the loop
            // does nothing and the result is false.
            foreach (var mySect in this.mySections)
            {
                if (uKey.StartsWith(mySect)) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Enums for the stored display modes. Members have no explicit values, so each is stored
        /// as its position counted from 0, and inserting or reordering members changes what
        /// already-saved numbers mean. LeftColumnsModes.Left, the registered default, is 0.
        /// </summary>
        public enum LeftColumnsModes { Left, Top, Vab }
        public enum GenreDisplayModes { Mosaic, Text }
        public enum ArtistDisplayModes { Large, Small, Text }
        public enum AlbumDisplayModes { Cover, Text }
        public enum ViewDisplayTypes { Overview, RichList, Details, News }
        /// <summary>
        /// ViewDisplayTypes and MaeViewDisplayTypes are separate types whose shared member names
        /// carry different numbers. RichList is 1 in the first and 0 in this one, so stored values
        /// of one cannot be read as the other.
        /// </summary>
        public enum MaeViewDisplayTypes { RichList, SimpleList, Details }
    }
}
