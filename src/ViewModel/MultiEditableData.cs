/*
 * Editable data shared by several media files. It passes a null single target to the base, creates
 * multi-file properties, and listens on the single-file token for property change messages. Value
 * changes are broadcast on the multi-file token together with a set of all items.
 */
using System.Collections.Generic;
using BelsaTra.Utils;
using System.Linq;
using MediaManager.Model;
using ManagedInterfaces.EditableItems;

namespace MediaManager.ViewModel
{
    /// <summary>
    /// Editable data for multiple music files
    /// </summary>
    public class MultiEditableData : MoEditableData
    {
        /// <summary>
        /// Construct new MultiEditableData
        /// </summary>
        /// <param name="items"></param>
        public MultiEditableData(IEnumerable<MediaFile> items, bool isClone = false)
            : base(null, isClone)
        {
            Items = items;
            messenger.Register<EditablePropertyChangedMessage>(this, singleFileToken, OnEditablePopertyChanged);
        }

        /// <summary>
        /// Music files to edit
        /// </summary>
        public IEnumerable<MediaFile> Items { get; }

        internal override MoEditableData Clone()
        {
            // A clone reuses the same item sequence and is flagged as a clone.
            return new MultiEditableData(Items, true);
        }

        internal override void OnValueChanged(MoColumns moColumn)
        {
            messenger.Send(new EditablePropertyChangedMessage(moColumn, Items.ToHashSet()), multiFileToken);
        }

        internal override IEditableProperty<T> CreateNewEditableProperty<T>(PropertyTemplate<T> template)
        {
            return new MoMultiEditableProperty<T>(this, template);
        }

    }
}
