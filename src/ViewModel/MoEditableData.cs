/*
 * Builds the editing model for media file metadata and pushes the results back out to the rest of
 * the program. Static PropertyTemplate objects tie each MoColumns value to a getter, a setter, an
 * optional read-only test and a dictionary of pending edits per file. Each instance turns every
 * template into an editable property through NewEditableProperty and records it in allProperties
 * under its column. Change notices travel on a private messenger between editors of the same
 * files. OnRealValueChanged either reports written files at once or queues them per column in the
 * static filesToNotify until NotifyChangesNow flushes them. Templates are shared by every
 * non-clone instance, so their pending edits are shared too; only Clone gives an instance its own
 * copies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using ManagedInterfaces.Controls;
using ManagedInterfaces.EditableItems;

using BelsaTra.Utils;

using MediaManager.Data;
using MediaManager.ItemDisplay;
using MediaManager.Model;
using MediaManager.Utils;

using GalaSoft.MvvmLight.Messaging;

namespace MediaManager.ViewModel
{
    /// <summary>
    /// Edit model around one MediaFile, held as Target by the base class; its properties read and
    /// write that file through the static templates below.
    /// </summary>
    public class MoEditableData : EditableData<MediaFile>
    {
        /// <summary>
        /// Raised once in Initialize for each instance built with a file; the parameterless
        /// constructor used by Null leaves it unchanged, and nothing in this class lowers it.
        /// </summary>
        public static int Count = 0;

        /// <summary>
        /// Message carrying whether edits are to be saved; Entity stays null unless one is passed.
        /// </summary>
        public class FinishEditingMessage : MessageBase
        {
            public FinishEditingMessage(bool saveChanges, EntityBase entity = null)
            {
                SaveChanges = saveChanges;
                Entity = entity;
            }
            public EntityBase Entity { get; }
            public bool SaveChanges { get; }
        }

        /// <summary>
        /// Sent on MessengerTokens.DataUpdate by NotifyChangesNow and OnRealValueChanged whenever
        /// the PrimaryPicture column changed for the listed files.
        /// </summary>
        public class PictureChangedMessage : MessageBase
        {
            public PictureChangedMessage(MediaFile[] mediaFiles)
            {
                MediaFiles = mediaFiles;
            }
            public MediaFile[] MediaFiles { get; }
        }

        /// <summary>
        /// Display formats, each with one {0} placeholder, resolved once when the type initializes;
        /// the second argument is the default handed to the resource lookup.
        /// </summary>
        private static readonly string variousStringFormat = GUIUtils.GetStringResourceWithDefaultValue("MultiSelectionItemDisplayData_Various", "Various ({0})");
        private static readonly string genresStringFormat =  GUIUtils.GetStringResourceWithDefaultValue("MultiSelectionItemDisplayData_Summary_nGenres", "{0} genres");
        private static readonly string artistsStringFormat =  GUIUtils.GetStringResourceWithDefaultValue("MultiSelectionItemDisplayData_Summary_nArtists", "{0} artists");
        private static readonly string albumsStringFormat =   GUIUtils.GetStringResourceWithDefaultValue("MultiSelectionItemDisplayData_Summary_nAlbums", "{0} albums");
        private static readonly string titlesStringFormat =   GUIUtils.GetStringResourceWithDefaultValue("MultiSelectionItemDisplayData_Summary_nTitles", "{0} tracks");
        private static readonly string filenamesStringFormat = GUIUtils.GetStringResourceWithDefaultValue("MultiSelectionItemDisplayData_Summary_nFilenames", "{0} filenames");

        /// <summary>
        /// Describes one editable column: how to read and write it on a MediaFile, and which files
        /// carry an edited value that has not been written yet. The static instances are shared by
        /// every non-clone MoEditableData, so a pending edit for a file is seen by each editor of
        /// that file.
        /// </summary>
        internal class PropertyTemplate<T> : EditablePropertyTemplate<MediaFile, T>
        {
            /// <summary>
            /// Holds an entry for a file only while its edited value differs from the file's
            /// current value, as SetEditedValue maintains it; SetValue drops the entry once the
            /// value is written.
            /// </summary>
            readonly Dictionary<MediaFile, T> editedValues = new Dictionary<MediaFile, T>();

            /// <summary>
            /// Falls back to the generic "Various" format; the genre, artist, album, title and
            /// filename templates replace it with their own count format.
            /// </summary>
            public string MultiValueStringFormat { get; set; } = variousStringFormat;

            public PropertyTemplate(MoColumns moColumn, Func<MediaFile, T> getter, Action<MediaFile, T> setter, Predicate<MediaFile> isReadOnly = null)
                : base(getter, setter, isReadOnly)
            {
                this.MoColumn = moColumn;
            }

            /// <summary>
            /// Copy used by Clone: the entries are copied into a new dictionary, so later edits on
            /// the copy and on the original no longer affect each other, while the MediaFile keys
            /// stay the same objects.
            /// </summary>
            PropertyTemplate(PropertyTemplate<T> other)
                : base(other)
            {
                this.MoColumn = other.MoColumn;
                other.editedValues.ForEach((p) => editedValues[p.Key] = p.Value);
            }

            public Dictionary<MediaFile, T> EditedValues { get { return editedValues; } }

            public MoColumns MoColumn { get; }

            public bool IsChanged
            {
                get
                {
                    return editedValues.Count > 0;
                }
            }

            /// <summary>
            /// Records or drops a pending edit by comparing it with the file's current value,
            /// treating "" as default(T). For strings: current null and edit "" counts as equal, so
            /// the entry is removed; current "Rock" and edit "" differ, so "" itself is stored.
            /// </summary>
            public void SetEditedValue(MediaFile file, T editedValue)
            {
                // Kept because editedValue is normalized below; the dictionary stores the value as
                // the caller passed it, not the normalized one.
                var editedValueToSet = editedValue;
                var value = GetValue(file);

                // T is generic, so the string test and cast go through object.
                if(value is string && (string)(object)value == "")
                {
                    value = default(T);
                }
                
                if (editedValue is string && (string)(object)editedValue == "")
                {
                    editedValue = default(T);
                }

                // Static Equals copes with null on either side and compares boxed value types by
                // value, so two equal ints count as unchanged.
                if (Equals(value, editedValue))
                {
                    editedValues.Remove(file);
                }
                else
                {
                    editedValues[file] = editedValueToSet;
                }
            }

            /// <summary>
            /// Writes through the base setter; the pending edit is dropped only when the base
            /// reports success, otherwise it stays for another attempt.
            /// </summary>
            public override bool SetValue(MediaFile target, T value)
            {
                if(base.SetValue(target, value))
                {
                    editedValues.Remove(target);
                    return true;
                }

                return false;
            }

            public bool IsModified(MediaFile file)
            {
                return editedValues.ContainsKey(file);
            }

            public bool IsAnyModified(IEnumerable<MediaFile> files)
            {
                // Returns false at once when nothing is edited, so the file sequence is not walked
                // at all.
                return editedValues.Count > 0 && files.Any(editedValues.ContainsKey);
            }

            public PropertyTemplate<T> Clone()
            {
                return new PropertyTemplate<T>(this);
            }
        }

        /// <summary>
        /// Non-generic names for the three value types the columns use; they add nothing beyond the
        /// fixed type argument.
        /// </summary>
        internal class StringTemplate : PropertyTemplate<string>
        {
            public StringTemplate(MoColumns moColumn, Func<MediaFile, string> getter, Action<MediaFile, string> setter, Predicate<MediaFile> isReadOnly = null) : base(moColumn, getter, setter, isReadOnly) {}
        }

        internal class IntTemplate : PropertyTemplate<int>
        {
            public IntTemplate(MoColumns moColumn, Func<MediaFile, int> getter, Action<MediaFile, int> setter, Predicate<MediaFile> isReadOnly = null) : base(moColumn, getter, setter, isReadOnly) {}
        }

        internal class BoolTemplate : PropertyTemplate<bool>
        {
            public BoolTemplate(MoColumns moColumn, Func<MediaFile, bool> getter, Action<MediaFile, bool> setter, Predicate<MediaFile> isReadOnly = null) : base(moColumn, getter, setter, isReadOnly) {}
        }

        /// <summary>
        /// Message tokens for the private messenger: OnValueChanged sends with the single-file
        /// token, while each instance built with a file listens on the multi-file token.
        /// </summary>
        protected const string singleFileToken = "single";
        protected const string multiFileToken = "multi";
        /// <summary>
        /// Shared by all instances and separate from Messenger.Default, so these per-property
        /// notices stay among editors.
        /// </summary>
        protected static Messenger messenger = new CustomMessenger("MoEditableData");

        /// <summary>
        /// Placeholder instance: the parameterless constructor skips Initialize, so allProperties
        /// stays empty and the indexer returns null for every column, while the typed properties
        /// hold NullEditableProperty objects.
        /// </summary>
        public static MoEditableData Null { get; } = new MoEditableData
        {
            MediaType = new NullEditableProperty<MediaTypes>(),
            Genre = new NullEditableProperty<string>(),
            Artist = new NullEditableProperty<string>(),
            AlbumArtist = new NullEditableProperty<string>(),
            Album = new NullEditableProperty<string>(),
            PureTitle = new NullEditableProperty<string>(),
            TitleSuffix = new NullEditableProperty<string>(),
            FileNameWithoutExtension = new NullEditableProperty<string>(),
            TrackNumber = new NullEditableProperty<int>(),
            Year = new NullEditableProperty<int>(),
            LyricsOrDescription = new NullEditableProperty<string>(),
            PrimaryPicturePath = new NullEditableProperty<string>(),
            IsReviewed = new NullEditableProperty<bool>(),
            Category = new NullEditableProperty<string>(),
            Actors = new NullEditableProperty<string>(),
            Directors = new NullEditableProperty<string>(),
            Producers = new NullEditableProperty<string>(),
            Writers = new NullEditableProperty<string>(),
            ProductionCompany = new NullEditableProperty<string>(),
            Countries = new NullEditableProperty<string>(),
            TvNetwork = new NullEditableProperty<string>(),
            TvSeries = new NullEditableProperty<string>(),
            SeasonNumber = new NullEditableProperty<int>(),
            EpisodeNumber = new NullEditableProperty<int>(),
            Subtitles = new NullEditableProperty<string>()
        };

        /// <summary>
        /// Reads the value from Target when it is set there, otherwise from the file's own
        /// MediaType, and writes only to Target; PureTitle, TitleSuffix, TrackNumber and Year
        /// follow the same pattern.
        /// </summary>
        static readonly PropertyTemplate<MediaTypes> mediaTypeTemplate = new PropertyTemplate<MediaTypes>(
            MoColumns.MediaType,
            (f) => f.Target.MediaType ?? f.MediaType,
            (f, v) => f.Target.MediaType = v
        );


        /// <summary>
        /// Unlike the Target-backed templates, genre, artist, album artist and album are read and
        /// written directly on the file.
        /// </summary>
        static readonly StringTemplate genreTemplate = new StringTemplate(
            MoColumns.Genre,
            (f) => f.Genre,
            (f, v) => f.Genre = v
        )
        { MultiValueStringFormat = genresStringFormat };

        static readonly StringTemplate artistTemplate = new StringTemplate(
            MoColumns.Artist,
            (f) => f.Artist,
            (f, v) => f.Artist = v
        )
        { MultiValueStringFormat = artistsStringFormat };

        static readonly StringTemplate albumArtistTemplate = new StringTemplate(
            MoColumns.AlbumArtist,
            (f) => f.AlbumArtist,
            (f, v) => f.AlbumArtist = v
        )
        { MultiValueStringFormat = artistsStringFormat };

        static readonly StringTemplate albumTemplate = new StringTemplate(
            MoColumns.Album,
            (f) => f.Album,
            (f, v) => f.Album = v
        )
        { MultiValueStringFormat = albumsStringFormat };

        static readonly StringTemplate pureTitleTemplate = new StringTemplate(
            MoColumns.PureTitle,
            (f) => f.Target.PureTitle ?? f.PureTitle,
            (f, v) => f.Target.PureTitle = v
        )
        { MultiValueStringFormat = titlesStringFormat };

        static readonly StringTemplate titleSuffixTemplate = new StringTemplate(
            MoColumns.TitleSuffix,
            (f) => f.Target.TitleSuffix ?? f.TitleSuffix,
            (f, v) => f.Target.TitleSuffix = v
        );

        /// <summary>
        /// Reads null when the file has no PathInfo; counts as read-only when the file has no
        /// device or its device is read-only. Writing renames the file on disk via
        /// OnSetFileNameWithoutExtension.
        /// </summary>
        static readonly StringTemplate fileNameWithoutExtensionTemplate = new StringTemplate(
            MoColumns.FileNameWithoutExtension,
            (f) => f.PathInfo?.NameWithoutExtension,
            OnSetFileNameWithoutExtension,
            (f) => f.Device?.IsReadOnly ?? true
        )
        { MultiValueStringFormat = filenamesStringFormat };

        static readonly IntTemplate trackNumberTemplate = new IntTemplate(
            MoColumns.TrackNumber,
            (f) => f.Target.TrackNumber ?? f.TrackNumber,
            (f, v) => f.Target.TrackNumber = v
        );

        static readonly IntTemplate yearTemplate = new IntTemplate(
            MoColumns.Year,
            (f) => (f.Target.Year ?? f.Year),
            (f, v) => f.Target.Year = v
        );

        static readonly StringTemplate lyricsOrDescriptionTemplate = new StringTemplate(
            MoColumns.LyricsOrDescription,
            (f) => f.Lyrics,
            (f, v) => f.Lyrics = v
        );

        /// <summary>
        /// Reads the first picture path, or null when there is none; writing replaces the file's
        /// picture names via OnSetPrimaryPicture. No read-only predicate is passed.
        /// </summary>
        static readonly StringTemplate primaryPicturePathTemplate = new StringTemplate(
            MoColumns.PrimaryPicture,
            (f) => f.PicturePaths.FirstOrDefault(),
            OnSetPrimaryPicture,
            null
        );

        static readonly BoolTemplate isReviewedTemplate = new BoolTemplate(
            MoColumns.IsReviewed,
            (f) => f.IsReviewed,
            (f, v) => f.IsReviewed = v
        );

        /// <summary>
        /// Category has no field of its own: it reads Artist and writes the same value to both
        /// Artist and AlbumArtist.
        /// </summary>
        static readonly StringTemplate categoryTemplate = new StringTemplate(
            MoColumns.Category,
            (f) => f.Artist,
            (f, v) => f.Artist = f.AlbumArtist = v
        );

        /// <summary>
        /// The video templates dereference f.Video directly for reading and writing.
        /// </summary>
        static readonly StringTemplate actorsTemplate = new StringTemplate(
            MoColumns.Actors,
            (f) => f.Video.Actors,
            (f, v) => f.Video.Actors = v
        );

        static readonly StringTemplate directorsTemplate = new StringTemplate(
            MoColumns.Directors,
            (f) => f.Video.Directors,
            (f, v) => f.Video.Directors = v
        );

        static readonly StringTemplate producersTemplate = new StringTemplate(
            MoColumns.Producers,
            (f) => f.Video.Producers,
            (f, v) => f.Video.Producers = v
        );

        static readonly StringTemplate writersTemplate = new StringTemplate(
            MoColumns.Writers,
            (f) => f.Video.Writers,
            (f, v) => f.Video.Writers = v
        );

        static readonly StringTemplate productionCompanyTemplate = new StringTemplate(
            MoColumns.ProductionCompany,
            (f) => f.Video.ProductionCompany,
            (f, v) => f.Video.ProductionCompany = v
        );

        static readonly StringTemplate countriesTemplate = new StringTemplate(
            MoColumns.Countries,
            (f) => f.Video.Countries,
            (f, v) => f.Video.Countries = v
        );

        static readonly StringTemplate tvNetworkTemplate = new StringTemplate(
            MoColumns.TvNetwork,
            (f) => f.Video.TvNetworkName,
            (f, v) => f.Video.TvNetworkName = v
        );

        /// <summary>
        /// Reads Artist only for TVSeries files and null for all others; OnSetTvSeries likewise
        /// ignores writes to non-TVSeries files.
        /// </summary>
        static readonly StringTemplate tvSeriesTemplate = new StringTemplate(
            MoColumns.TvSeries,
            (f) => f.MediaType == MediaTypes.TVSeries ? f.Artist : null,
            OnSetTvSeries
        );

        static readonly IntTemplate seasonNumberTemplate = new IntTemplate(
            MoColumns.SeasonNumber,
            (f) => f.Video.TvSeasonNumber,
            (f, v) => f.Video.TvSeasonNumber = v
        );

        static readonly IntTemplate episodeNumberTemplate = new IntTemplate(
            MoColumns.EpisodeNumber,
            (f) => f.Video.TvEpisodeNumber,
            (f, v) => f.Video.TvEpisodeNumber = v
        );

        static readonly StringTemplate subtitlesTemplate = new StringTemplate(
            MoColumns.Subtitles,
            (f) => f.Video.Subtitles,
            (f, v) => f.Video.Subtitles = v
        );

        /// <summary>
        /// Column-to-files queue filled by OnRealValueChanged while an instance has NotifyChanges
        /// off, and emptied by NotifyChangesNow; it is static, so one flush covers the queued
        /// changes of every instance.
        /// </summary>
        static readonly Dictionary<MoColumns, HashSet<MediaFile>> filesToNotify = new Dictionary<MoColumns, HashSet<MediaFile>>();

        /// <summary>
        /// Indexed with (int)moColumn in OnNotifyEditableProperty, which only matches when the
        /// MoColumns values run 0, 1, 2… in declaration order, because GetNames lists names in
        /// value order.
        /// </summary>
        static readonly string[] moColumnNames = Enum.GetNames(typeof(MoColumns));

        /// <summary>
        /// Filled by LinkProperty during Initialize in assignment order; CopyModifiedPropertiesTo
        /// pairs two instances' properties by that order.
        /// </summary>
        protected readonly Dictionary<MoColumns, IEditableProperty> allProperties = new Dictionary<MoColumns, IEditableProperty>();

        public event EditableDataEventHandler ValueChanged;

        /// <summary>
        /// Set while the picture must still be loaded; the getter clears it before starting the
        /// load, so a single load is queued per reset.
        /// </summary>
        bool tryLoadPrimaryPicture = true;
        protected ImageSource primaryPicture;

        /// <summary>
        /// If notifyChanges == false has to be triggered by call of NotifyChangesNow
        /// </summary>
        public bool NotifyChanges { get; set; } = true;

        /// <summary>
        /// Used only to build Null: no properties are created and no messenger registration is
        /// made.
        /// </summary>
        public MoEditableData() : base(null)
        {}

        /// <summary>
        /// Properties are created before registering, because incoming messages are dispatched
        /// through allProperties.
        /// </summary>
        public MoEditableData(MediaFile file, bool isClone = false) : base(file)
        {
            Initialize(isClone);

            messenger.Register<EditablePropertyChangedMessage>(this, multiFileToken, OnEditablePopertyChanged);
        }

        void Initialize(bool isClone)
        {
            Count++;
            // Each call clones the template for clones, creates the property and registers it
            // under its column; the order here defines the order of AllProperties.
            MediaType = NewEditableProperty(mediaTypeTemplate, isClone);
            Genre = NewEditableProperty(genreTemplate, isClone);
            Artist = NewEditableProperty(artistTemplate, isClone);
            AlbumArtist = NewEditableProperty(albumArtistTemplate, isClone);
            Album = NewEditableProperty(albumTemplate, isClone);
            PureTitle = NewEditableProperty(pureTitleTemplate, isClone);
            TitleSuffix = NewEditableProperty(titleSuffixTemplate, isClone);
            FileNameWithoutExtension = NewEditableProperty(fileNameWithoutExtensionTemplate, isClone);
            TrackNumber = NewEditableProperty(trackNumberTemplate, isClone);
            Year = NewEditableProperty(yearTemplate, isClone);
            LyricsOrDescription = NewEditableProperty(lyricsOrDescriptionTemplate, isClone);
            PrimaryPicturePath = NewEditableProperty(primaryPicturePathTemplate, isClone);
            IsReviewed = NewEditableProperty(isReviewedTemplate, isClone);
            Category = NewEditableProperty(categoryTemplate, isClone);
            Actors = NewEditableProperty(actorsTemplate, isClone);
            Directors = NewEditableProperty(directorsTemplate, isClone);
            Producers = NewEditableProperty(producersTemplate, isClone);
            Writers = NewEditableProperty(writersTemplate, isClone);
            ProductionCompany = NewEditableProperty(productionCompanyTemplate, isClone);
            Countries = NewEditableProperty(countriesTemplate, isClone);
            TvNetwork = NewEditableProperty(tvNetworkTemplate, isClone);
            TvSeries = NewEditableProperty(tvSeriesTemplate, isClone);
            SeasonNumber = NewEditableProperty(seasonNumberTemplate, isClone);
            EpisodeNumber = NewEditableProperty(episodeNumberTemplate, isClone);
            Subtitles = NewEditableProperty(subtitlesTemplate, isClone);
        }

        public IEnumerable<IEditableProperty> AllProperties { get { return allProperties.Values; } }

        /// <summary>
        /// Returns null for a column that has no registered property instead of throwing.
        /// </summary>
        public IEditableProperty this[MoColumns moColumn]
        {
            get
            {
                IEditableProperty property;
                if (!allProperties.TryGetValue(moColumn, out property))
                {
                    return null;
                }

                return property;
            }
        }

        public IEditableProperty<MediaTypes> MediaType { get; protected set; }

        public IEditableProperty<string> Genre { get; protected set; }

        public IEditableProperty<string> Artist { get; protected set; }

        public IEditableProperty<string> AlbumArtist { get; protected set; }

        public IEditableProperty<string> Album { get; protected set; }

        public IEditableProperty<string> PureTitle { get; protected set; }

        public IEditableProperty<string> TitleSuffix { get; protected set; }

        /// <summary>
        /// For music, joins PureTitle and TitleSuffix with a space and trims, so "Song" with an
        /// empty suffix gives "Song"; for other media the suffix is ignored. Reads MediaType.Value
        /// first to pick the case.
        /// </summary>
        public string Title
        {
            get
            {
                if (MediaType.Value.IsMusic())
                {
                    return (PureTitle.Value + " " + TitleSuffix.Value).Trim();
                }

                return PureTitle.Value;
            }
            set
            {
                if (MediaType.Value.IsMusic())
                {
                    string pureTitle;
                    // GetSuffix returns the suffix and hands back the rest of the string as
                    // pureTitle; both parts are written as separate property assignments.
                    TitleSuffix.Value = MediaFileUtils.GetSuffix(value, out pureTitle);
                    PureTitle.Value = pureTitle;
                }
                else
                {
                    PureTitle.Value = value;
                }
            }
        }

        public IEditableProperty<string> FileNameWithoutExtension { get; protected set; }

        public IEditableProperty<int> TrackNumber { get; protected set; }

        public IEditableProperty<int> Year { get; protected set; }

        public IEditableProperty<string> LyricsOrDescription { get; protected set; }

        public IEditableProperty<string> PrimaryPicturePath { get; protected set; }

        /// <summary>
        /// Loads lazily: the first read queues an async load on the UI dispatcher and returns the
        /// cached image, null at first; when the load completes the setter stores it and notifies,
        /// so bindings read again. A null path is passed as "".
        /// </summary>
        public ImageSource PrimaryPicture
        {
            get
            {
                if (tryLoadPrimaryPicture)
                {
                    tryLoadPrimaryPicture = false;
                    UIDispatcher.BeginInvoke(async () => { PrimaryPicture = await MediaFileVm.GetImage(PrimaryPicturePath.Value ?? ""); });
                }
                return primaryPicture;
            }
            set
            {
                SetAndNotify(ref primaryPicture, value);
            }
        }

        /// <summary>
        /// Drops the cached image and re-arms the load flag; the notification makes bindings read
        /// the getter again, which starts a fresh load.
        /// </summary>
        void ReloadPrimaryPicture()
        {
            primaryPicture = null;
            tryLoadPrimaryPicture = true;

            Notify("PrimaryPicture");
        }

        public IEditableProperty<bool> IsReviewed { get; protected set; }

        #region Video
        public IEditableProperty<string> Category { get; protected set; }

        public IEditableProperty<string> Actors { get; protected set; }
        public IEditableProperty<string> Directors { get; protected set; }
        public IEditableProperty<string> Producers { get; protected set; }
        public IEditableProperty<string> Writers { get; protected set; }
        public IEditableProperty<string> ProductionCompany { get; protected set; }
        public IEditableProperty<string> Countries { get; protected set; }

        public IEditableProperty<string> TvNetwork { get; protected set; }
        public IEditableProperty<string> TvSeries { get; protected set; }

        public IEditableProperty<int> SeasonNumber { get; protected set; }
        public IEditableProperty<int> EpisodeNumber { get; protected set; }
        public IEditableProperty<string> Subtitles { get; protected set; }
        #endregion

        public bool IsModified
        {
            get
            {
                return AllProperties.Any((p) => p.IsModified);
            }
        }
        internal void NotifyIsModified()
        {
            Notify("IsModified");
        }

        /// <summary>
        /// Also true while MoItemDisplayData is in edit mode; the setter changes only the base
        /// flag, so reading can still give true right after setting false.
        /// </summary>
        public override bool IsInEditMode
        {
            get
            {
                return base.IsInEditMode || MoItemDisplayData.IsInEditMode;
            }
            set
            {
                base.IsInEditMode = value;
            }
        }

        /// <summary>
        /// Flushes the queue built while NotifyChanges was off. Each queued file gets a
        /// DataUpdateMessage; files on writable devices are also marked for syncing unless the
        /// column is IsReviewed, and those on devices that reapply rules and still rule-compliant
        /// are marked for reorganizing. A PictureChangedMessage goes out per queued PrimaryPicture
        /// entry before the final data update.
        /// </summary>
        public static void NotifyChangesNow()
        {
            var fileSet = new HashSet<MediaFile>();
            var fileSetToSync = new HashSet<MediaFile>();
            var fileSetToReorganize = new HashSet<MediaFile>();
            // The queue is copied and cleared before anything is sent, so entries queued while
            // handlers run land in the fresh queue for the next flush.
            var notifyData = filesToNotify.ToList();
            filesToNotify.Clear();

            foreach (var filesToNotifyForProperty in notifyData)
            {
                var moColumn = filesToNotifyForProperty.Key;
                var files = filesToNotifyForProperty.Value;
                fileSet.UnionWith(files);

                foreach (var file in files)
                {
                    // IsReviewed changes are reported but never cause syncing or reorganizing.
                    if (!file.Device.IsReadOnly && moColumn != MoColumns.IsReviewed)
                    {
                        fileSetToSync.Add(file);
                        if(file.Device.ReapplyRulesWhenTagsChanged && file.IsRuleCompliant)
                        {
                            fileSetToReorganize.Add(file);
                        }
                    }
                }

                if (moColumn == MoColumns.PrimaryPicture)
                {
                    Messenger.Default.Send(new PictureChangedMessage(files.ToArray()), MessengerTokens.DataUpdate);
                }
            }

            BackgroundJobsHolder.BackgroundJobs.AddTempState(fileSetToSync, TemporaryStates.ToBeSynchronizedFromDb);
            BackgroundJobsHolder.BackgroundJobs.AddTempState(fileSetToReorganize, TemporaryStates.ToBeReorganized);
            Messenger.Default.Send(new DataUpdateMessage(fileSet.ToArray()), MessengerTokens.DataUpdate);
        }


        /// <summary>
        /// Renames the file on disk. Example: path "C:\m\a.mp3" with name "b" yields "C:\m\b.mp3"
        /// before FileUtils.GetFinalPath adjusts it for the device. Any exception is logged and
        /// swallowed, leaving the caller unaware.
        /// </summary>
        static void OnSetFileNameWithoutExtension(MediaFile file, string name)
        {
            var oldFile = file.Path;
            try
            {
                var newFile = FileUtils.GetFinalPath(file.Device, Path.Combine(Path.GetDirectoryName(oldFile), FileUtils.AssureValidName(name) + Path.GetExtension(oldFile)));
                // Mark file to prevent circular update

                Messenger.Default.Send(new IgnorePathMessage(oldFile, secondsToIgnore: 30));
                // Both the old and the new path are announced before the move, so the ignore
                // window is already active when the file system reports it.
                Messenger.Default.Send(new IgnorePathMessage(newFile, secondsToIgnore: 30));

                // Path and the compliance flag are updated only after the move succeeds; if MoveTo
                // throws they keep their old values.
                file.FileInfo.MoveTo(newFile);
                file.Path = newFile;
                // A hand-set name is marked non-compliant, which keeps the file out of the
                // reorganize set in OnRealValueChanged and NotifyChangesNow.
                file.IsRuleCompliant = false;
            }
            catch (Exception ex)
            {
                LogHelper.Error("Cannot set name by hand for '" + oldFile + "'", ex);
            }
        }

        /// <summary>
        /// Replaces rather than adds: every picture name is cleared first, and when the tag derived
        /// from the path is null or empty the file ends with no picture names.
        /// </summary>
        static void OnSetPrimaryPicture(MediaFile file, string primaryPicturePath)
        {
            file.PictureNames.Clear();
            // delete previews, otherwise AddPictureName wouldn't work

            var pictureName = FileUtils.getPictureNameTag(primaryPicturePath);
            if (!string.IsNullOrEmpty(pictureName))
            {
                file.AddPictureName(pictureName);
            }
        }

        static void OnSetTvSeries(MediaFile file, string value)
        {
            if (file.MediaType == MediaTypes.TVSeries)
            {
                file.Artist = file.AlbumArtist = value;
            }
        }

        /// <summary>
        /// A copy on the same Target whose templates, and so pending edits, are its own; edits made
        /// there reach the shared templates only through CopyModifiedPropertiesTo.
        /// </summary>
        internal virtual MoEditableData Clone()
        {
            return new MoEditableData(Target, true);
        }

        /// <summary>
        /// Pairs properties by position, which holds because both instances registered them in
        /// Initialize's order; only modified ones are copied.
        /// </summary>
        internal virtual void CopyModifiedPropertiesTo(MoEditableData target)
        {
            AllProperties.Zip(target.AllProperties, (l, r) => new { l, r })
                         .Where((a) => a.l.IsModified)
                         .ForEach((a) =>
                         {
                             a.l.CopyTo(a.r);
                         });
        }

        /// <summary>
        /// After the base reload the cached picture is dropped so it is loaded again for the
        /// current path.
        /// </summary>
        public override void Reload()
        {
            base.Reload();

            ReloadPrimaryPicture();
        }

        /// <summary>
        /// Raises change notices for IsModified, for the column's own property name, and the
        /// ValueChanged event; a picture change also resets the cached image, and Title is notified
        /// when any of its three inputs changes.
        /// </summary>
        internal void OnNotifyEditableProperty(MoColumns moColumn)
        {
            Notify("IsModified");
            Notify(moColumnNames[(int)moColumn]);
            ValueChanged?.Invoke(this, new EditableDataEventArgs(moColumn));

            if(moColumn == MoColumns.PrimaryPicture)
            {
                ReloadPrimaryPicture();
            }

            if(moColumn == MoColumns.PureTitle || moColumn == MoColumns.TitleSuffix || moColumn == MoColumns.MediaType)
            {
                Notify("Title");
            }
        }

        /// <summary>
        /// Announces a change of this editor's Target to other editors via the single-file token;
        /// subclasses may override this.
        /// </summary>
        internal virtual void OnValueChanged(MoColumns moColumn)
        {
            messenger.Send(new EditablePropertyChangedMessage(moColumn, Target), singleFileToken);
        }

        /// <summary>
        /// Identifies the changed files either as one file or as a set; Pass decides whether a
        /// receiving editor shares any of them.
        /// </summary>
        protected class EditablePropertyChangedMessage : MessageBase
        {
            readonly MediaFile file;
            readonly HashSet<MediaFile> files;

            public MoColumns MoColumn { get; }

            public EditablePropertyChangedMessage(MoColumns moColumn, MediaFile file)
            {
                MoColumn = moColumn;
                this.file = file;
            }

            public EditablePropertyChangedMessage(MoColumns moColumn, HashSet<MediaFile> files)
            {
                MoColumn = moColumn;
                this.files = files;
            }

            public bool Pass(MoEditableData moEditableData)
            {
                // An editor over several items matches when any of its items matches; any other
                // editor is tested by its Target.
                MultiEditableData mmData = moEditableData as MultiEditableData;
                if (mmData != null)
                {
                    return Pass(mmData.Items);
                }
                else
                {
                    return Pass(moEditableData.Target);
                }
            }

            /// <summary>
            /// Single-file form compares with ==; set form gives false when the set is null.
            /// </summary>
            public bool Pass(MediaFile file)
            {
                if(this.file != null)
                {
                    return this.file == file;
                }
                else
                {
                    return files?.Contains(file) == true;
                }
            }

            /// <summary>
            /// Single-file form checks whether the file is among those given; set form needs at
            /// least one file in both collections.
            /// </summary>
            public bool Pass(IEnumerable<MediaFile> files)
            {
                if (this.file != null)
                {
                    return files.Contains(this.file);
                }
                else
                {
                    return files?.Any(this.files.Contains) == true;
                }
            }
        }

        /// <summary>
        /// Refreshes the matching property only when the message concerns this editor's files; the
        /// column is looked up directly, so it must have been registered in Initialize.
        /// </summary>
        protected void OnEditablePopertyChanged(EditablePropertyChangedMessage message)
        {
            if(message.Pass(this))
            {
                allProperties[message.MoColumn]?.Notify();
            }
        }

        /// <summary>
        /// Handles values already written to files. Only attached files are reported. With
        /// NotifyChanges off they join the static queue for NotifyChangesNow; otherwise sync and
        /// reorganize marks follow the same rules as the flush, and a DataUpdateMessage is sent,
        /// here before any PictureChangedMessage.
        /// </summary>
        internal void OnRealValueChanged(MoColumns moColumn, params MediaFile[] files)
        {
            var attachedFiles = files.Where((f) => f.IsAttached).ToArray();
            if (!NotifyChanges)
            {
                HashSet<MediaFile> set;
                if (!filesToNotify.TryGetValue(moColumn, out set))
                {
                    filesToNotify[moColumn] = set = new HashSet<MediaFile>();
                }
                set.UnionWith(attachedFiles);
            }
            else
            {
                var fileSetToSync = new List<MediaFile>();
                var fileSetToReorganize = new List<MediaFile>();
                foreach (var file in attachedFiles)
                {
                    if (!file.Device.IsReadOnly && moColumn != MoColumns.IsReviewed)
                    {
                        fileSetToSync.Add(file);
                        if (file.Device.ReapplyRulesWhenTagsChanged && file.IsRuleCompliant)
                        {
                            fileSetToReorganize.Add(file);
                        }
                    }
                }

                BackgroundJobsHolder.BackgroundJobs.AddTempState(fileSetToSync, TemporaryStates.ToBeSynchronizedFromDb);
                BackgroundJobsHolder.BackgroundJobs.AddTempState(fileSetToReorganize, TemporaryStates.ToBeReorganized);

                Messenger.Default.Send(new DataUpdateMessage(attachedFiles), MessengerTokens.DataUpdate);
                if (moColumn == MoColumns.PrimaryPicture)
                {
                    Messenger.Default.Send(new PictureChangedMessage(attachedFiles), MessengerTokens.DataUpdate);
                }
            }
        }

        /// <summary>
        /// A later registration for the same column replaces the earlier entry in allProperties.
        /// </summary>
        protected void LinkProperty(MoColumns moColumn, IEditableProperty property)
        {
            LinkProperty(property);
            allProperties[moColumn] = property;
        }

        /// <summary>
        /// Clones the template for a cloned editor so its pending edits stay separate from the
        /// shared static template.
        /// </summary>
        IEditableProperty<T> NewEditableProperty<T>(PropertyTemplate<T> template, bool isClone)
        {
            if (isClone)
            {
                template = template.Clone();
            }
            var prop = CreateNewEditableProperty<T>(template);
            LinkProperty(template.MoColumn, prop);
            return prop;
        }

        /// <summary>
        /// Overridable factory; this class wraps the template in a MoEditableProperty bound to this
        /// instance.
        /// </summary>
        internal virtual IEditableProperty<T> CreateNewEditableProperty<T>(PropertyTemplate<T> template)
        {
            return new MoEditableProperty<T>(this, template);
        }
    }
}
