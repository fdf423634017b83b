/*
 * Wraps a model entity in a bindable view model; the generic subclass exposes the same stored
 * entity with its concrete type by casting the base reference.
 */
using ManagedInterfaces;
using MediaManager.Model;

namespace MediaManager.ViewModel
{
    public class EntityVm : BindableObject
    {
        public EntityVm(EntityBase entity) => Entity = entity;

        public EntityBase Entity { get; }

        /// <summary>
        /// Notify all properties of this VM
        /// </summary>
        internal virtual void NotifyAll()
        {
            base.NotifyAll();
        }
    }

    public class EntityVm<T> : EntityVm where T : EntityBase
    {
        public EntityVm(T entity) : base(entity)
        {
        }

        new public T Entity { get => (T)base.Entity; }
    }
}
