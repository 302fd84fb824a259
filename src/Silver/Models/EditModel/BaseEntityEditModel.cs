using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace Silver.Models.EditModel
{
    /// <summary>
    /// A table of an OLE DB domain and the properties read from its columns.
    /// </summary>
    public class BaseEntityEditModel : BaseEditModel
    {
        private string name;
        private string businessObjectName;
        private Domain domain = new Domain();
        private BaseEntityProperties properties = new BaseEntityProperties();

        public string Name { get => name; set => SetValue(ref name, value); }
        public string BusinessObjectName { get => businessObjectName; set => SetValue(ref businessObjectName, value); }
        public Domain Domain { get => domain; set => SetValue(ref domain, value); }
        public BaseEntityProperties Properties { get => properties; set => SetValue(ref properties, value); }

        /// <summary>
        /// The table's columns as last read from the database.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<DbColumnInfo> DbColumnInfos { get; set; } = new List<DbColumnInfo>();
    }

    public class BaseEntityProperties : BaseEditModel
    {
        private ObservableCollection<Property> property;

        public BaseEntityProperties()
        {
            Property = new ObservableCollection<Property>();
        }

        public ObservableCollection<Property> Property { get => property; set => SetObservableCollection(ref property, value, TrackedItemsChanged); }

        /// <summary>
        /// True while a property has no column in the table yet.
        /// </summary>
        [JsonIgnore]
        public bool HasNewColumn => Property.Any(x => x.DbColumnInfo?.IsNewColumn == true);
    }

    public class Property : BaseEditModel
    {
        private string baseEntityPropertyName;
        private string dataType;
        private bool primaryKey;
        private bool required;
        private bool treatAsBoolean;

        [JsonIgnore]
        public BaseEntityEditModel BaseEntity { get; set; }
        public string BaseEntityPropertyName { get => baseEntityPropertyName; set => SetValue(ref baseEntityPropertyName, value); }
        public string DataType { get => dataType; set => SetValue(ref dataType, value); }
        public bool PrimaryKey { get => primaryKey; set => SetValue(ref primaryKey, value); }
        public bool Required { get => required; set => SetValue(ref required, value); }
        public bool TreatAsBoolean { get => treatAsBoolean; set => SetValue(ref treatAsBoolean, value); }
        public Label Label { get; set; } = new Label();
        public Input Input { get; set; } = new Input();
        public Domain Domain { get; set; } = new Domain();
        public DbColumnInfo DbColumnInfo { get; set; } = new DbColumnInfo();
    }

    public class Label
    {
        public string LabelText { get; set; }
        public string ControlType { get; set; }
    }

    public class Input
    {
        public string ControlType { get; set; } = "";
        public string LookupName { get; set; }
    }

    /// <summary>
    /// Where a base entity, or one of its properties, is kept.
    /// </summary>
    public class Domain
    {
        public OleDB OleDB { get; set; }

        public string GetSourceName() => OleDB?.DataTableName;
    }

    public class OleDB
    {
        /// <summary>
        /// Identifier of the solution's OLE DB domain.
        /// </summary>
        public string OleDBIdentifier { get; set; }
        public string DataTableName { get; set; }
        public string DataColumnName { get; set; }
    }

    /// <summary>
    /// An OLE DB domain of the solution.
    /// </summary>
    public class OleDBEditModel
    {
        public string Identifier { get; set; }
        public string ConnectionString { get; set; }
    }

    /// <summary>
    /// The entities a controller stands on, as a tree.
    /// </summary>
    public class SilverDependencyEditModel
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public bool IsSystemLevel { get; set; }
        public List<SilverDependencyEditModel> Dependencies { get; set; } = new List<SilverDependencyEditModel>();
    }
}
