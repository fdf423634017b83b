/*
 * Event data naming the MoColumns column an editable-data change concerns.
 */
using System;

namespace MediaManager.ViewModel
{
    public class EditableDataEventArgs : EventArgs
    {
        public EditableDataEventArgs(MoColumns moColumn)
        {
            MoColumn = moColumn;
        }

        public MoColumns MoColumn { get; }
    }
}
