/*
 * Edit models for a silver business entity. The entity names its business entity and business
 * entity list, and holds one main list plus optional linked lists. Each list nests Domain, then
 * OleDB, then QueryExtensions, holding the Where and OrderBy conditions. Two properties carry
 * [JsonIgnore] and hold object links that ReloadEntities resolves from the stored names. The JSON
 * therefore keeps only names, and the links are null after deserializing until ReloadEntities
 * runs.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Silver.Models.EditModel.BusinessEnitytList;
using Silver.Models.EditModel.BusinessEntity;

namespace Silver.Models.EditModel.SilverBusinessEntity
{
    /// <summary>
    /// A business entity with the list it is searched through and the lists linked to it.
    /// </summary>
    public class SilverBusinessEntityEditModel : BaseEditModel
    {
        private string name;
        private string displayText;
        private string silverBusinessEntityListName;
        private string businessEntityName;
        /// <summary>
        /// Created eagerly, so MainList.BusinessEntityList exists on a new entity. LinkedLists has
        /// no initializer and starts null.
        /// </summary>
        private MainList mainList = new MainList();
        private LinkedLists linkedLists;

        public string Name { get => name; set => SetValue(ref name, value); }
        public string DisplayText { get => displayText; set => SetValue(ref displayText, value); }
        /// <summary>
        /// Key used by ReloadEntities to find the BusinessEntityListEditModel stored in
        /// BusinessEntityList below.
        /// </summary>
        public string SilverBusinessEntityListName { get => silverBusinessEntityListName; set => SetValue(ref silverBusinessEntityListName, value); }
        public string BusinessEntityName { get => businessEntityName; set => SetValue(ref businessEntityName, value); }
        public MainList MainList { get => mainList; set => SetValue(ref mainList, value); }
        public LinkedLists LinkedLists { get => linkedLists; set => SetValue(ref linkedLists, value); }

        /// <summary>
        /// Resolved by name in IEditorService.ReloadEntities.
        /// </summary>
        [JsonIgnore]
        public BusinessEntityEditModel BusinessEntity { get; set; }
        /// <summary>
        /// Resolved in ReloadEntities by matching SilverBusinessEntityListName. It becomes null
        /// when no list has that name.
        /// </summary>
        [JsonIgnore]
        public BusinessEntityListEditModel BusinessEntityList { get; set; }
    }

    /// <summary>
    /// MainList wraps a single list. LinkedLists wraps a collection of the same BusinessEntityList
    /// type.
    /// </summary>
    public class MainList : BaseEditModel
    {
        private BusinessEntityList businessEntityList = new BusinessEntityList();

        public BusinessEntityList BusinessEntityList { get => businessEntityList; set => SetValue(ref businessEntityList, value); }
    }

    public class LinkedLists : BaseEditModel
    {
        private ObservableCollection<BusinessEntityList> businessEntityList;

        /// <summary>
        /// Null until assigned. Set through SetObservableCollection with TrackedItemsChanged.
        /// </summary>
        public ObservableCollection<BusinessEntityList> BusinessEntityList { get => businessEntityList; set => SetObservableCollection(ref businessEntityList, value, TrackedItemsChanged); }
    }

    /// <summary>
    /// A list of a business entity, based on the business entity list BaseListName.
    /// </summary>
    public class BusinessEntityList : BaseEditModel
    {
        private string name;
        private string uiName;
        private string baseListName;
        /// <summary>
        /// PageSize and MaxPages are plain ints, default to 0, and are not range-checked here.
        /// </summary>
        private int pageSize;
        private bool directSearch;
        private int maxPages;
        private string listViewMode;
        private string gridTemplate;
        private string gridContainerClass;
        /// <summary>
        /// Visible is a string, not a bool, so its value is kept as written.
        /// </summary>
        private string visible;
        /// <summary>
        /// Created eagerly, so Domain.OleDB.QueryExtensions.Where is reachable on a new list.
        /// ExcludeProperties starts null.
        /// </summary>
        private BusinessEntityListDomain domain = new BusinessEntityListDomain();
        private ExcludeProperties excludeProperties;

        public string Name { get => name; set => SetValue(ref name, value); }
        public string UiName { get => uiName; set => SetValue(ref uiName, value); }
        public string BaseListName { get => baseListName; set => SetValue(ref baseListName, value); }
        public int PageSize { get => pageSize; set => SetValue(ref pageSize, value); }
        public bool DirectSearch { get => directSearch; set => SetValue(ref directSearch, value); }
        public int MaxPages { get => maxPages; set => SetValue(ref maxPages, value); }
        public string ListViewMode { get => listViewMode; set => SetValue(ref listViewMode, value); }
        public string GridTemplate { get => gridTemplate; set => SetValue(ref gridTemplate, value); }
        public string GridContainerClass { get => gridContainerClass; set => SetValue(ref gridContainerClass, value); }
        public string Visible { get => visible; set => SetValue(ref visible, value); }
        public BusinessEntityListDomain Domain { get => domain; set => SetValue(ref domain, value); }
        public ExcludeProperties ExcludeProperties { get => excludeProperties; set => SetValue(ref excludeProperties, value); }
    }

    public class BusinessEntityListDomain : BaseEditModel
    {
        private BusinessEntityListOleDB oleDB = new BusinessEntityListOleDB();

        public BusinessEntityListOleDB OleDB { get => oleDB; set => SetValue(ref oleDB, value); }
    }

    public class BusinessEntityListOleDB : BaseEditModel
    {
        private QueryExtensions queryExtensions = new QueryExtensions();

        public QueryExtensions QueryExtensions { get => queryExtensions; set => SetValue(ref queryExtensions, value); }
    }

    public class QueryExtensions : BaseEditModel
    {
        /// <summary>
        /// Where is created eagerly. OrderBy has no initializer and stays null until it is set.
        /// </summary>
        private Where where = new Where();
        private OrderBy orderBy;

        public Where Where { get => where; set => SetValue(ref where, value); }
        public OrderBy OrderBy { get => orderBy; set => SetValue(ref orderBy, value); }
    }

    public class Where : BaseEditModel
    {
        private ObservableCollection<Append> appends;

        /// <summary>
        /// Assigns through the property rather than the field, so the new empty collection goes
        /// through SetObservableCollection like any later one.
        /// </summary>
        public Where()
        {
            Appends = new ObservableCollection<Append>();
        }

        public ObservableCollection<Append> Appends { get => appends; set => SetObservableCollection(ref appends, value, TrackedItemsChanged); }
    }

    public class OrderBy : BaseEditModel
    {
        /// <summary>
        /// Null until assigned, unlike Where.Appends, which the Where constructor fills.
        /// </summary>
        private ObservableCollection<Append> appends;

        public ObservableCollection<Append> Appends { get => appends; set => SetObservableCollection(ref appends, value, TrackedItemsChanged); }
    }

    /// <summary>
    /// Shared by Where and OrderBy. Operator and PropertyValue are free strings that are not
    /// checked here.
    /// </summary>
    public class Append : BaseEditModel
    {
        private string propertyName;
        private string _operator;
        private string propertyValue;
        private string dataType;

        public string PropertyName { get => propertyName; set => SetValue(ref propertyName, value); }
        public string Operator { get => _operator; set => SetValue(ref _operator, value); }
        public string PropertyValue { get => propertyValue; set => SetValue(ref propertyValue, value); }
        public string DataType { get => dataType; set => SetValue(ref dataType, value); }
    }

    public class ExcludeProperties : BaseEditModel
    {
        private List<string> property;

        /// <summary>
        /// A plain List written with SetValue. Only replacing the whole list goes through a setter,
        /// and adding or removing names does not.
        /// </summary>
        public List<string> Property { get => property; set => SetValue(ref property, value); }
    }
}
