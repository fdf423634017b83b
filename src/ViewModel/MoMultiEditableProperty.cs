using ManagedInterfaces;
using ManagedInterfaces.EditableItems;
using MediaManager.Model;
using MediaManager.Utils;
using BelsaTra.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MediaManager.ViewModel
{
    /// <summary>
    /// Editable property for multiple media files
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class MoMultiEditableProperty<T> : BindableObject, IMultiEditableProperty<T>
    {
        /// <summary>
        /// Changes apply to every file in Items; read-only files are skipped on set.
        /// </summary>
        private readonly MultiEditableData editableData;
        private readonly MoEditableData.PropertyTemplate<T> template;
        // Cached row - will be updated before any GUI binding is triggered
        private T cachedValue;
        private bool isModified;
        private string multiValueText;
        private bool isDirty = true, isModifiedDirty = true;

        /// <summary>
        /// Construct multi editable property
        /// </summary>
        /// <param name="editableData"></param>
        /// <param name="template"></param>
        public MoMultiEditableProperty(MultiEditableData editableData, MoEditableData.PropertyTemplate<T> template)
        {
            this.editableData = editableData;
            this.template = template;
        }

        /// <summary>
        /// Files to change
        /// </summary>
        public MultiEditableData EditableData => editableData;

        object IEditableProperty.Value
        {
            get { return Value; }
            set { Value = value is T typedValue ? typedValue : default(T); }
        }

        public T Value
        {
            get
            {
                if (isDirty)
                {
                    cachedValue = ComputeValue();
                    isDirty = false;
                }
                return cachedValue;
            }
            set
            {
                // ToList makes the filter run once over Items before anything is written.
                var files = editableData.Items.WhereNot(template.IsReadOnly).ToList();
                if (editableData.IsInEditMode)
                    // Change value in edited mode and later use this data
                    files.ForEach(i => template.SetEditedValue(i, value));
                else
                    SetRealValue(files, value);
                OnValueChanged();
            }
        }

        private T ComputeValue()
        {
            Dictionary<MediaFile, T> editedValues = template.EditedValues;
            // When any edit is pending, unedited files fall back to their real value, so the mixed
            // state is compared correctly.
            List<T> values = (editableData.IsInEditMode && editedValues.Count > 0 
                              ? editableData.Items.Select(i => editedValues.TryGetValue(i, out T value) ? value : template.GetValue(i)).ToList()
                              : editableData.Items.Select(template.GetValue).ToList());
            // All browser files have the same value for this property
            if (values.Distinct().Count() == 1)
            {
                // The comparison uses Distinct with the type's default equality. With an empty
                // Items, Distinct gives zero and the text path below is taken.
                MultiValueText = null; // only needed to set the MultiValueText to null if now only one file remains
                return values[0];
            }
            // The files have different values for this property: we return a default Value and show MultiValueText instead.
            MultiValueText = string.Format(template.MultiValueStringFormat, values.Distinct().Count());
            return default(T);
        }

        private void SetRealValue(List<MediaFile> files, T newValue)
        {
            // Every file that is not read-only is attempted; only those where SetValue reports a
            // change are passed on, and this may be an empty array.
            MediaFile[] changedFiles = files.Where(i => template.SetValue(i, newValue)).ToArray();
            editableData.OnRealValueChanged(template.MoColumn, changedFiles);
        }

        /// <summary>
        /// Determines if the property value was modified (not yet saved and not discarded)
        /// </summary>
        public bool IsModified
        {
            get
            {
                if (isModifiedDirty)
                {
                    isModified = template.IsAnyModified(editableData.Items);
                    isModifiedDirty = false;
                }
                return isModified;
            }
        }
        public bool IsReadOnly => template.AreAllReadonly(editableData.Items);
        /// <summary>
        /// An empty formatted value falls back to the multi-value text, so mixed values show a
        /// count instead of a blank.
        /// </summary>
        public string DisplayText => (string.Format("{0}", Value).ToNullIfEmpty() ?? MultiValueText);
        public string MultiValueText
        {
            get
            {
                // ComputeValue sets multiValueText as a side effect, so it has to run before the
                // field is read.
                if (isDirty)
                {
                    cachedValue = ComputeValue();
                    isDirty = false;
                }
                return multiValueText;
            }
            private set
            {
                SetAndNotify(ref multiValueText, value);
            }
        }

        public void CopyTo(IEditableProperty target)
        {
            // Mixed values are not copied, so a target is never overwritten with default(T).
            if (MultiValueText == null)
                (target as MoMultiEditableProperty<T>).Value = Value;
        }

        /// <summary>
        /// Revert edited value to actual value (only perform if in edit mode)
        /// </summary>
        public void DiscardChanges()
        {
            // IsChanged lets the method skip the loop over all files when the template has no
            // edits.
            if (!template.IsChanged) return;
            bool changed = false;
            foreach (MediaFile item in editableData.Items) if (template.EditedValues.Remove(item)) changed = true;
            if (changed) OnValueChanged();
        }

        /// <summary>
        /// Copy edited values to the underlying music data row (only if in edit mode)
        /// </summary>
        public void SaveChanges()
        {
            if (!template.IsChanged) return;
            List<MediaFile> changedFiles = new List<MediaFile>();
            foreach (MediaFile item in editableData.Items)
            {
                if (template.EditedValues.TryGetValue(item, out T value) && template.SetValue(item, value))
                    changedFiles.Add(item);
            }
            if (changedFiles.Count > 0)
            {
                editableData.OnRealValueChanged(template.MoColumn, changedFiles.ToArray());
                OnValueChanged();
            }
        }

        private void OnValueChanged()
        {
            Notify();
            EditableData.OnValueChanged(template.MoColumn);
        }

        public void Notify()
        {
            isDirty = true;
            isModifiedDirty = true;
            Notify(nameof(Value));
            Notify(nameof(DisplayText));
            Notify(nameof(MultiValueText));
            Notify(nameof(IsModified));
            EditableData.OnNotifyEditableProperty(template.MoColumn);
        }

        public override string ToString() => string.Format("{0}{1}", Value, IsModified ? " (modified)" : "");
    }
}
