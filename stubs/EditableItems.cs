// Small working replacement for the vendor library ManagedInterfaces.EditableItems,
// written from its callers, with only the members the product calls.

using System;
using System.Collections.Generic;
using System.Linq;

namespace ManagedInterfaces.EditableItems
{
	/// <summary>A property that can be edited and saved or discarded.</summary>
	public interface IEditableProperty
	{
		object Value { get; set; }
		bool IsModified { get; }
		bool IsReadOnly { get; }
		string DisplayText { get; }
		void CopyTo(IEditableProperty target);
		void SaveChanges();
		void DiscardChanges();
		void Notify();
	}

	/// <summary>An editable property with a typed value.</summary>
	public interface IEditableProperty<T> : IEditableProperty
	{
		new T Value { get; set; }
	}

	/// <summary>An editable property over several items.</summary>
	public interface IMultiEditableProperty<T> : IEditableProperty<T>
	{
		string MultiValueText { get; }
	}

	/// <summary>How to read, write and check a value on a target.</summary>
	public class EditablePropertyTemplate<TTarget, TValue>
	{
		private readonly Func<TTarget, TValue> getter;
		private readonly Action<TTarget, TValue> setter;
		private readonly Predicate<TTarget> isReadOnly;

		public EditablePropertyTemplate(Func<TTarget, TValue> getter, Action<TTarget, TValue> setter, Predicate<TTarget> isReadOnly)
		{
			this.getter = getter;
			this.setter = setter;
			this.isReadOnly = isReadOnly;
		}

		protected EditablePropertyTemplate(EditablePropertyTemplate<TTarget, TValue> other)
		{
			getter = other.getter;
			setter = other.setter;
			isReadOnly = other.isReadOnly;
		}

		/// <summary>Reads the value from the target.</summary>
		public TValue GetValue(TTarget target)
		{
			return getter(target);
		}

		/// <summary>Whether the target is read-only (false without a predicate).</summary>
		public bool IsReadOnly(TTarget target)
		{
			return isReadOnly != null && isReadOnly(target);
		}

		/// <summary>Whether all targets are read-only.</summary>
		public bool AreAllReadonly(IEnumerable<TTarget> targets)
		{
			return targets.All(IsReadOnly);
		}

		/// <summary>Writes a changed value to a writable target; true when written.</summary>
		public virtual bool SetValue(TTarget target, TValue value)
		{
			if (IsReadOnly(target) || EqualityComparer<TValue>.Default.Equals(GetValue(target), value))
			{
				return false;
			}
			setter(target, value);
			return true;
		}
	}

	/// <summary>Editable wrapper around one target with linked properties.</summary>
	public class EditableData<T> : BindableObject
	{
		private readonly List<IEditableProperty> linkedProperties = new List<IEditableProperty>();
		private bool isInEditMode;

		public EditableData(T target)
		{
			Target = target;
		}

		/// <summary>The edited item.</summary>
		public T Target { get; }

		/// <summary>While true, property changes are held as pending.</summary>
		public virtual bool IsInEditMode
		{
			get { return isInEditMode; }
			set { SetAndNotify(ref isInEditMode, value); }
		}

		/// <summary>Adds a property to the linked list.</summary>
		public void LinkProperty(IEditableProperty property)
		{
			linkedProperties.Add(property);
		}

		/// <summary>Notifies every linked property.</summary>
		public virtual void Reload()
		{
			foreach (IEditableProperty property in linkedProperties)
			{
				property.Notify();
			}
		}

		/// <summary>Creates, links and returns a property of Target.</summary>
		public IEditableProperty<TValue> NewEditablePropety<TValue>(EditablePropertyTemplate<T, TValue> template)
		{
			EditableProperty<T, TValue> property = new EditableProperty<T, TValue>(this, template);
			LinkProperty(property);
			return property;
		}
	}

	/// <summary>Editable property of one target, holding a pending value in edit mode.</summary>
	internal class EditableProperty<TTarget, TValue> : BindableObject, IEditableProperty<TValue>
	{
		private readonly EditableData<TTarget> owner;
		private readonly EditablePropertyTemplate<TTarget, TValue> template;
		private bool hasPending;
		private TValue pending;

		public EditableProperty(EditableData<TTarget> owner, EditablePropertyTemplate<TTarget, TValue> template)
		{
			this.owner = owner;
			this.template = template;
		}

		private TTarget Target
		{
			get { return owner.Target; }
		}

		public TValue Value
		{
			get { return hasPending ? pending : template.GetValue(Target); }
			set
			{
				if (template.IsReadOnly(Target))
				{
					return;
				}
				TValue oldValue = Value;
				bool oldModified = hasPending;
				if (owner.IsInEditMode)
				{
					if (EqualityComparer<TValue>.Default.Equals(template.GetValue(Target), value))
					{
						hasPending = false;
						pending = default(TValue);
					}
					else
					{
						hasPending = true;
						pending = value;
					}
				}
				else
				{
					template.SetValue(Target, value);
				}
				if (oldModified != hasPending || !EqualityComparer<TValue>.Default.Equals(oldValue, Value))
				{
					Notify();
				}
			}
		}

		object IEditableProperty.Value
		{
			get { return Value; }
			set { Value = (TValue)value; }
		}

		public bool IsModified
		{
			get { return hasPending; }
		}

		public bool IsReadOnly
		{
			get { return template.IsReadOnly(Target); }
		}

		public string DisplayText
		{
			get { return string.Format("{0}", Value); }
		}

		public void CopyTo(IEditableProperty target)
		{
			IEditableProperty<TValue> typed = target as IEditableProperty<TValue>;
			if (typed != null)
			{
				typed.Value = Value;
			}
			else
			{
				target.Value = Value;
			}
		}

		public void SaveChanges()
		{
			if (!hasPending)
			{
				return;
			}
			TValue value = pending;
			hasPending = false;
			pending = default(TValue);
			template.SetValue(Target, value);
			Notify();
		}

		public void DiscardChanges()
		{
			if (!hasPending)
			{
				return;
			}
			hasPending = false;
			pending = default(TValue);
			Notify();
		}

		public void Notify()
		{
			Notify(nameof(Value));
			Notify(nameof(DisplayText));
			Notify(nameof(IsModified));
		}
	}
}
