using ManagedInterfaces;
using ManagedInterfaces.EditableItems;

namespace MediaManager.ViewModel
{
    /// <summary>
    /// Editable property which only holds a value and is not bound to any underlying data.
    /// </summary>
    /// <typeparam name="T">Property type.</typeparam>
    public class NullEditableProperty<T> : BindableObject, IEditableProperty<T>
    {
        /// <summary>
        /// A standalone editable data so callers that expect one get a non-null object.
        /// </summary>
        public MoEditableData EditableData { get; } = new MoEditableData();
        public T Value { get; set; }
        /// <summary>
        /// The untyped Value is stored separately and is not linked to the typed Value.
        /// </summary>
        object IEditableProperty.Value { get; set; }
        public bool IsInEditMode { get; set; }
        public bool IsModified { get; }
        public bool IsReadOnly { get; }
        public string DisplayText { get; }

        public void CopyTo(IEditableProperty target)
        {
            // Copies only when the target has the same T; otherwise nothing happens.
            IEditableProperty<T> targetT = target as IEditableProperty<T>;
            if (targetT != null) targetT.Value = Value;
        }

        public void DiscardChanges() { }
        public void SaveChanges() { }
        public void Notify() { }
    }
}
