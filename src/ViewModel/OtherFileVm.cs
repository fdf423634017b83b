/*
 * View model for a non-media file that adds editable name data, a checked flag, and image or text
 * detection based on the path's extension.
 */
using MediaManager.Model;
using System.IO;


namespace MediaManager.ViewModel
{
    public class OtherFileVm : FileVm
    {
        public OtherFileVm(OtherFile otherFile)
            : base(otherFile)
        {
            // Built from the same entity that is passed to the base constructor.
            this.EditableData = new MoEditableData_OtherFile(otherFile);
        }

        private bool isChecked;

        public new OtherFile Entity => base.Entity as OtherFile;
        public MoEditableData_OtherFile EditableData { get; internal set; }
        public bool IsImage => IsImageExtension(Path.GetExtension(Entity.Path));
        public bool IsText => IsTextExtension(Path.GetExtension(Entity.Path));

        static bool IsTextExtension(string extension)
        {
            // The leading dot is trimmed and case is ignored, so ".Txt" and "txt" both match. A
            // path with no extension gives an empty string, which falls through to false.
            switch (extension.TrimStart('.').ToUpperInvariant())
            {
                case "TXT":
                case "STR":

                    return true;
                default: return false;
            }
        }

        static bool IsImageExtension(string extension)
        {
            switch (extension.TrimStart('.').ToUpperInvariant())
            {
                case "JPG":
                case "JPEG":
                case "PNG":
                case "BMP":
                case "GIF":
                case "PSD":
                case "RAW":

                    return true;
                default: return false;
            }
        }

        public bool IsChecked
        {
            get => isChecked;
            set => SetAndNotify(ref isChecked, value);
        }
    }

}
