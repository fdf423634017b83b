/*
 * Lists the kinds of list items and declares the handler signature for events that carry
 * EditableDataEventArgs.
 */
namespace MediaManager.ViewModel
{
    public enum ItemTypes
    {
        AudioMusicFile,
        VideoMusicFile,
        AudioSearchResult,
        VideoSearchResult,
        LongStream
    }

    public delegate void EditableDataEventHandler(object sender, EditableDataEventArgs e);
}
