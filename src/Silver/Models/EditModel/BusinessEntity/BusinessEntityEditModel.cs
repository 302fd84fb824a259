using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace Silver.Models.EditModel.BusinessEntity
{
    /// <summary>
    /// A business entity joins base entities; the Main one holds the key.
    /// </summary>
    public class BusinessEntityEditModel : BaseEditModel
    {
        private string name;
        private bool isSecured;
        private ObservableCollection<BaseEntity> baseEntity;

        public BusinessEntityEditModel()
        {
            BaseEntity = new ObservableCollection<BaseEntity>();
        }

        public string Name { get => name; set => SetValue(ref name, value); }
        /// <summary>
        /// Only signed-in users with a role may read a secured entity's records.
        /// </summary>
        public bool IsSecured { get => isSecured; set => SetValue(ref isSecured, value); }
        public ObservableCollection<BaseEntity> BaseEntity { get => baseEntity; set => SetObservableCollection(ref baseEntity, value, TrackedItemsChanged); }

        /// <summary>
        /// The base entities named in BaseEntity, set by IEditorService.ReloadEntities.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<BaseEntityEditModel> BaseEntities { get; set; } = new List<BaseEntityEditModel>();

        /// <summary>
        /// The base entity property of that name, from the first base entity that has it.
        /// </summary>
        public Silver.Models.EditModel.Property GetBaseProperty(string propertyName)
        {
            return BaseEntities.SelectMany(x => x.Properties.Property).FirstOrDefault(x => x.BaseEntityPropertyName == propertyName);
        }
    }

    public class BaseEntity : BaseEditModel
    {
        private string name;
        private string behaviour;
        private ObservableCollection<Property> property;

        public BaseEntity()
        {
            Property = new ObservableCollection<Property>();
        }

        public string Name { get => name; set => SetValue(ref name, value); }
        /// <summary>
        /// "Main" for the base entity that holds the key.
        /// </summary>
        public string Behaviour { get => behaviour; set => SetValue(ref behaviour, value); }
        public ObservableCollection<Property> Property { get => property; set => SetObservableCollection(ref property, value, TrackedItemsChanged); }
    }

    public class Property : BaseEditModel
    {
        private string baseEntityPropertyName;
        private int ordinalPosition;

        public string BaseEntityPropertyName { get => baseEntityPropertyName; set => SetValue(ref baseEntityPropertyName, value); }
        public int OrdinalPosition { get => ordinalPosition; set => SetValue(ref ordinalPosition, value); }
        public Label Label { get; set; }
        public Input Input { get; set; }
        public Search Search { get; set; }
        public List List { get; set; }
        public Source Source { get; set; }
        public Domain Domain { get; set; }
    }

    public class Label
    {
        public string LabelText { get; set; }
    }

    public class Input
    {
        public bool ShowOnAddNew { get; set; }
        public bool ShowOnUpdate { get; set; }
        public string ReadOnly { get; set; }
        public bool EditableOnUpdate { get; set; }
    }

    public class Search
    {
        public string SearchField { get; set; }
    }

    public class List
    {
        public string ListColumnField { get; set; }
    }

    /// <summary>
    /// A value the platform fills in, such as $$System:DateTimeNow$$.
    /// </summary>
    public class Source
    {
        public string DynamicIdentifier { get; set; }
        public bool OnAddNew { get; set; }
        public bool OnUpdate { get; set; }
    }

    public class Domain
    {
    }
}
