using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Reflection;
using Newtonsoft.Json;

namespace Silver.Models.EditModel
{
    /// <summary>
    /// Reports edits made to the models attached to it.
    /// </summary>
    public interface IChangeTracker
    {
        bool HasChanges { get; }
        event Action Changed;
        void MarkChanged();
        /// <summary>
        /// Called once the edits are applied; the tracker is clean again.
        /// </summary>
        void AcceptChanges();
    }

    public class ChangeTracker : IChangeTracker
    {
        public bool HasChanges { get; private set; }
        public event Action Changed;

        public void MarkChanged()
        {
            HasChanges = true;
            Changed?.Invoke();
        }

        public void AcceptChanges()
        {
            HasChanges = false;
            Changed?.Invoke();
        }
    }

    /// <summary>
    /// Base of every edit model. Setters go through SetValue so that an attached tracker learns of
    /// each edit; with no tracker (constructors, JSON loading) nothing is marked.
    /// </summary>
    public abstract class BaseEditModel
    {
        [JsonIgnore]
        public IChangeTracker ChangeTracker { get; private set; }

        protected bool SetValue<T>(ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            // A nested model assigned later joins the tracker of its parent.
            if (value is BaseEditModel model && ChangeTracker != null)
                model.AttachTracker(ChangeTracker, true);
            MarkChanged();
            return true;
        }

        protected void SetObservableCollection<T>(ref ObservableCollection<T> field, ObservableCollection<T> value, NotifyCollectionChangedEventHandler handler)
        {
            if (field != null)
                field.CollectionChanged -= handler;
            field = value;
            if (field != null)
            {
                field.CollectionChanged += handler;
                if (ChangeTracker != null)
                    foreach (var item in field.OfType<BaseEditModel>())
                        item.AttachTracker(ChangeTracker, true);
            }
            MarkChanged();
        }

        /// <summary>
        /// Handler for collections whose items are tracked with their parent.
        /// </summary>
        protected void TrackedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null && ChangeTracker != null)
                foreach (var item in e.NewItems.OfType<BaseEditModel>())
                    item.AttachTracker(ChangeTracker, true);
            MarkChanged();
        }

        public void AttachTracker(IChangeTracker tracker, bool recursive)
        {
            if (recursive && ChangeTracker == tracker)
                return;
            ChangeTracker = tracker;
            if (!recursive)
                return;
            // A resolved reference ([JsonIgnore]) that already has a tracker keeps it; one with none
            // joins (a controller's silver business entity is edited on the controller's tabs).
            foreach (var property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var resolved = property.IsDefined(typeof(JsonIgnoreAttribute));
                if (property.GetIndexParameters().Length > 0 || resolved && !typeof(BaseEditModel).IsAssignableFrom(property.PropertyType))
                    continue;
                var value = property.GetValue(this);
                if (value is BaseEditModel model && (!resolved || model.ChangeTracker == null))
                    model.AttachTracker(tracker, true);
                else if (value is IEnumerable items and not string)
                    foreach (var item in items.OfType<BaseEditModel>())
                        item.AttachTracker(tracker, true);
            }
        }

        public void MarkChanged()
        {
            ChangeTracker?.MarkChanged();
        }
    }
}
