/*
 * Editable data for a non-media file, exposing a single property: the file name without extension.
 * A static template reads the name from the path info. It treats the file as read-only when the
 * device is missing or read-only. Renaming moves the file on disk and then updates its path.
 */
using ManagedInterfaces.EditableItems;
using MediaManager.Model;
using MediaManager.Utils;
using System;
using System.IO;

namespace MediaManager.ViewModel
{
    public class MoEditableData_OtherFile : EditableData<OtherFile>
    {
        public MoEditableData_OtherFile(OtherFile file)
            :base(file)
        {
            FileNameWithoutExtension = NewEditablePropety(fileNameWithoutExtensionTemplate);
        }

        public IEditableProperty<String> FileNameWithoutExtension { get; protected set; }

        private class PropertyTemplate<T> : EditablePropertyTemplate<OtherFile, T>
        {
            public PropertyTemplate(MoColumns moColumn, Func<OtherFile, T> getter, Action<OtherFile, T> setter, Predicate<OtherFile> isReadOnly = null)
                : base(getter, setter, isReadOnly)
            {
                MoColumn = moColumn;
            }
            public MoColumns MoColumn { get; }
        }

        private class StringTemplate : PropertyTemplate<string>
        {
            public StringTemplate(MoColumns moColumn, Func<OtherFile, string> getter, Action<OtherFile, string> setter, Predicate<OtherFile> isReadOnly = null)
                : base(moColumn, getter, setter, isReadOnly)
            {
            }
        }

        private static readonly StringTemplate fileNameWithoutExtensionTemplate =
            new StringTemplate(MoColumns.FileNameWithoutExtension, f => f.PathInfo?.NameWithoutExtension, OnSetFileNameWithoutExtension, f => f.Device?.IsReadOnly ?? true);

        private static void OnSetFileNameWithoutExtension(OtherFile file, string name)
        {
            String oldPath = file.Path;
            // The new name is made valid, keeps the old folder and extension, and is passed
            // through GetFinalPath with the device. Path is updated only after MoveTo returns, so
            // a failed move leaves it unchanged and the error is only logged.
            try
            {
                // Validate
                String newPath = FileUtils.GetFinalPath(file.Device, Path.Combine(Path.GetDirectoryName(oldPath), FileUtils.AssureValidName(name) + Path.GetExtension(oldPath)));
                file.FileInfo.MoveTo(newPath);
                file.Path = newPath;
            }
            catch (Exception e)
            {
                LogHelper.Error("Cannot set name by hand for '" + oldPath + "'", e);
            }
        }
    }
}
