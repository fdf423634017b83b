using ManagedInterfaces;
using ManagedInterfaces.EditableItems;
using MediaManager.Model;

namespace MediaManager.ViewModel
{
    /// <summary>
    /// Editable property of a single media file. Every property has a template which defines how to read/write the real property.
    /// When the editable data is in edit mode, edited values are kept in the template until they are saved or discarded.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class MoEditableProperty<T> : BindableObject, IEditableProperty<T>
    {
        private readonly MoEditableData editableData;
        /// <summary>
        /// The template holds the pending edited values keyed by file, so a value stays pending
        /// even if this property object is recreated.
        /// </summary>
        private MoEditableData.PropertyTemplate<T> template;
        // Cached row - will be updated before any GUI binding is triggered
        private T cachedValue;
        private bool isModified;
        /// <summary>
        /// Both caches start dirty so the first read computes from the template.
        /// </summary>
        private bool isDirty = true, isModifiedDirty = true;

        /// <summary>
        /// Construct editable property
        /// </summary>
        /// <param name="editableData"></param>
        /// <param name="template"></param>
        public MoEditableProperty(MoEditableData editableData, MoEditableData.PropertyTemplate<T> template)
        {
            this.editableData = editableData;
            this.template = template;
        }

        /// <summary>
        /// Accessor to the music file item this property is used for (the value depends on this object)
        /// </summary>
        public MoEditableData EditableData { get { return editableData; } }

        public MoEditableData.PropertyTemplate<T> Template { get { return template; } set { template = value; } }

        object IEditableProperty.Value
        {
            get { return Value; }
            // A value of the wrong type, or null, is stored as default(T) instead of throwing.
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
                MediaFile target = editableData.Target;
                // Reading Value here may refresh the cache; an equal value returns early so no
                // change notification is raised.
                if (template.IsReadOnly(target) || Equals(Value, value)) return;
                if (editableData.IsInEditMode)
                    // Change value in edited mode and later use this data
                    template.SetEditedValue(target, value);
                else
                    RealValue = value;
                // Runs in both modes; in direct mode RealValue already notified, so a real change
                // notifies twice.
                OnValueChanged();
            }
        }

        private T ComputeValue()
        {
            MediaFile target = editableData.Target;
            // Outside edit mode, stored edits are ignored and the real value is shown.
            if (editableData.IsInEditMode && template.EditedValues.TryGetValue(target, out T editedValue))
                return editedValue;
            return RealValue;
        }

        private T RealValue
        {
            get
            {
                return template.GetValue(EditableData.Target);
            }
            set
            {
                // SetValue returns false when nothing changed, and then no notifications are sent.
                if (template.SetValue(EditableData.Target, value))
                {
                    EditableData.OnRealValueChanged(template.MoColumn, new MediaFile[] { EditableData.Target });
                    OnValueChanged();
                }
            }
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
                    isModified = template.IsModified(editableData.Target);
                    isModifiedDirty = false;
                }
                return isModified;
            }
        }

        public bool IsReadOnly => template.IsReadOnly(editableData.Target);
        public string DisplayText => string.Format("{0}", Value);

        /// <summary>
        /// Copy edited value to the underlying music data row
        /// </summary>
        public void SaveChanges()
        {
            // The edited entry is not removed here, so IsModified depends on what the template's
            // IsModified reports after the save.
            if (template.EditedValues.TryGetValue(editableData.Target, out T value))
                RealValue = value;
        }

        /// <summary>
        /// Revert edited value to actual value
        /// </summary>
        public void DiscardChanges()
        {
            // Only notifies when an edit actually existed for this file.
            if (template.EditedValues.Remove(editableData.Target)) OnValueChanged();
        }

        public void CopyTo(IEditableProperty target)
        {
            (target as MoEditableProperty<T>).Value = Value;
        }

        private void OnValueChanged()
        {
            Notify();
            EditableData.OnValueChanged(template.MoColumn);
        }

        /// <summary>
        /// Marks the caches dirty before raising the events, so bindings that re-read get fresh
        /// values.
        /// </summary>
        public void Notify()
        {
            isDirty = true;
            isModifiedDirty = true;
            Notify(nameof(Value));
            Notify(nameof(DisplayText));
            Notify(nameof(IsModified));
            EditableData.OnNotifyEditableProperty(template.MoColumn);
        }

        public override string ToString() => string.Format("{0}{1}", Value, IsModified ? " (modified)" : "");
    }
}
