namespace MediaManager.ViewModel
{
    /// <summary>
    /// Columns of the media list. The editable ones lie between Start and ReadonlyStart, in the
    /// order MoEditableData links them; each name is also the name of its property there.
    /// </summary>
    public enum MoColumns
    {
        Start,
        MediaType,
        Genre,
        Artist,
        AlbumArtist,
        Album,
        PureTitle,
        TitleSuffix,
        FileNameWithoutExtension,
        TrackNumber,
        Year,
        LyricsOrDescription,
        PrimaryPicture,
        IsReviewed,
        Category,
        Actors,
        Directors,
        Producers,
        Writers,
        ProductionCompany,
        Countries,
        TvNetwork,
        TvSeries,
        SeasonNumber,
        EpisodeNumber,
        Subtitles,
        ReadonlyStart
    }
}
