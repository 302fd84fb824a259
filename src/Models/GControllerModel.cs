/*
 * Defines the editable controller, model, base-entity and property descriptions, which serialize
 * with Newtonsoft.Json and derive from BaseEditModel. Scalar properties store through SetValue.
 * The two collection wrappers, GBaseEntities and GProperties, install their collection through
 * SetObservableCollection with a handler. That handler calls AttachTracker on each newly added
 * item, passing this object's ChangeTracker, and then calls MarkChanged. Every Id is excluded from
 * JSON, so each object gets a fresh Guid when created or deserialized.
 */
using Silver.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Silver.Services.EditorServices;
using System.Collections.Specialized;
using Silver.Models.EditModel;

namespace Silver.Blazor.Editor.Models
{
    /// <summary>
    /// Holds a plain List, which raises no change events, so adding or removing controllers here
    /// marks nothing as changed.
    /// </summary>
    public class GControllerList
    {
        public List<GController> GControllers { get; set; } = new List<GController>();
    }
    public class GController : BaseEditModel
    {
        private string solutionName;
        private GRepository repository;
        private GModel model;
        private string controllerName;
        private string  _namespace;

        public string SolutionName { get => solutionName; set => SetValue(ref solutionName, value); }        
        public List<string> Usings { get; set; }
        /// <summary>
        /// Excluded from JSON, so a deserialized controller gets a new Guid from the initializer
        /// rather than the one it had when saved.
        /// </summary>
        [JsonIgnore]
        public Guid Id { get; set; } = Guid.NewGuid();
        public string ControllerName { get => controllerName; set => SetValue(ref controllerName, value); }
        public string Namespace { get => _namespace; set => SetValue(ref _namespace, value); }
        public GRepository Repository { get => repository; set => SetValue(ref repository, value); }
        public GModel Model { get => model; set => SetValue(ref model, value); }
    }
    public class GBaseEntities : BaseEditModel
    {
        /// <summary>
        /// Starts with an instance, but the constructor replaces it through the property setter.
        /// </summary>
        private ObservableCollection<GBaseEntity> baseEntities = new ObservableCollection<GBaseEntity>();
        public GBaseEntities()
        {
            // Assigns through the property so the new collection is passed to
            // SetObservableCollection together with BaseEntities_CollectionChanged; the field
            // initializer alone never makes that call.
            BaseEntities = new ObservableCollection<GBaseEntity>();
        }
        public ObservableCollection<GBaseEntity> BaseEntities { get => baseEntities; set => SetObservableCollection(ref baseEntities, value, BaseEntities_CollectionChanged); }
        private void BaseEntities_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // NewItems is null for Remove and Reset, so only items that arrive by Add or Replace
            // reach AttachTracker.
            if (e.NewItems != null)
            {
                // The cast assumes every added element derives from BaseEditModel, which
                // GBaseEntity does.
                foreach (BaseEditModel item in e.NewItems)
                    item.AttachTracker(base.ChangeTracker, false);
            }
            // Runs for every collection change, removals included, even when no item was attached.
            base.MarkChanged();
        }
    }
    public class GModel : BaseEditModel
    {
        private string className;
        private string controllerName;
        private bool serializable = true;
        private bool includeErrors = true;
        private bool includeDataRowConstuctor = true;
        private GBaseEntities gBaseEntities = new GBaseEntities();        
        public GModel()
        {
            // Id is excluded from JSON, so each deserialized model receives a new Guid here.
            Id = Guid.NewGuid();
            GBaseEntities = new GBaseEntities();
        }
        /// <summary>
        /// Falls back to ControllerName plus "Model" until a class name is set, for example "Order"
        /// gives "OrderModel"; with both null the result is "Model", because concatenating null
        /// yields an empty string.
        /// </summary>
        public string ClassName { get => className ?? ControllerName + "Model"; set => SetValue(ref className, value); }
        [JsonIgnore]        
        public Guid Id { get; set; }
        public bool Serializable { get => serializable; set => SetValue(ref serializable, value); }
        public bool IncludeErrors { get => includeErrors; set => SetValue(ref includeErrors, value); }
        public bool IncludeDataRowConstuctor { get => includeDataRowConstuctor; set => SetValue(ref includeDataRowConstuctor, value); }
        public string ControllerName { get => controllerName; set => SetValue(ref controllerName, value); }
        public GBaseEntities GBaseEntities { get => gBaseEntities; set => SetValue(ref gBaseEntities, value); }
    }
    public class GProperties : BaseEditModel
    {
        private ObservableCollection<GProperty> properties = new ObservableCollection<GProperty>();
        public GProperties()
        {
            // As in GBaseEntities, the setter is used so Properties_CollectionChanged is handed to
            // SetObservableCollection.
            Properties = new ObservableCollection<GProperty>();
        }
        public ObservableCollection<GProperty> Properties { get => properties; set => SetObservableCollection(ref properties, value, Properties_CollectionChanged); }
        private void Properties_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removed items are not detached here, but MarkChanged below still runs for them.
            if (e.NewItems != null)
            {
                foreach (BaseEditModel item in e.NewItems)
                    item.AttachTracker(base.ChangeTracker, false);
            }
            base.MarkChanged();
        }
    }
    public class GBaseEntity : BaseEditModel
    {
        private string name;
        private bool main;
        private GProperties properties = new GProperties();

        /// <summary>
        /// Not serialized, so the Guid differs on every load.
        /// </summary>
        [JsonIgnore]
        public Guid Id { get; set; } = Guid.NewGuid();
        public GBaseEntity()
        {
            // Replaces the initializer's instance through SetValue.
            Properties = new GProperties();
        }

        public string Name { get => name; set => SetValue(ref name, value); }
        public bool Main { get => main; set => SetValue(ref main, value); }
        public GProperties Properties { get => properties; set => SetValue(ref properties, value); }
    }
   
}
