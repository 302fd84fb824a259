/*
 * Declares the editable model of a business controller and the settings nested in it: its silver
 * business entity, sub-controllers, event triggers, a kanban board and roles. Every stored
 * property keeps a private backing field and goes through BaseEditModel's SetValue.
 * ObservableCollection properties instead go through SetObservableCollection with
 * TrackedItemsChanged, while plain List<string> values use SetValue like scalars. Newtonsoft's
 * JsonIgnore keeps the resolved entity reference out of the serialized output.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Silver.Models.Actions;
using Silver.Models.EditModel.CopyAction;
using Silver.Models.EditModel.SilverBusinessEntity;

namespace Silver.Models.EditModel.Controller
{
    /// <summary>
    /// A business controller: the UI and list settings of a silver business entity.
    /// </summary>
    public class BusinessControllerEditModel : BaseEditModel
    {
        private string name;
        private string createParams;
        private string uiName;
        private bool showSaveAndNew;
        private string _group;
        private bool showSaveAndCopy;
        private string subGroup;
        private bool isPublic;
        private string icon;
        private string description;
        /// <summary>
        /// The field initializer bypasses SetValue and gives every controller a
        /// SilverBusinessEntities object whose SilverBusinessEntity is still null.
        /// </summary>
        private SilverBusinessEntities silverBusinessEntities = new SilverBusinessEntities();
        private ObservableCollection<SubController> subControllers;
        /// <summary>
        /// eventTriggers, kanban and roles have no initializer and stay null on a new controller
        /// until assigned.
        /// </summary>
        private EventTriggers eventTriggers;
        private KanbanModel kanban;
        private RolesEditModel roles;

        public BusinessControllerEditModel()
        {
            // Assigning through the property rather than the field runs SetObservableCollection
            // with TrackedItemsChanged, even for the initial empty collection.
            SubControllers = new ObservableCollection<SubController>();
        }

        /// <summary>
        /// Each setter passes its backing field by ref to SetValue, so the field is written only
        /// inside that call, on every assignment.
        /// </summary>
        public string Name { get => name; set => SetValue(ref name, value); }
        public string CreateParams { get => createParams; set => SetValue(ref createParams, value); }
        public string UiName { get => uiName; set => SetValue(ref uiName, value); }
        public bool ShowSaveAndNew { get => showSaveAndNew; set => SetValue(ref showSaveAndNew, value); }
        public string Group { get => _group; set => SetValue(ref _group, value); }
        public bool ShowSaveAndCopy { get => showSaveAndCopy; set => SetValue(ref showSaveAndCopy, value); }
        public string SubGroup { get => subGroup; set => SetValue(ref subGroup, value); }
        public bool IsPublic { get => isPublic; set => SetValue(ref isPublic, value); }
        public string Icon { get => icon; set => SetValue(ref icon, value); }
        public string Description { get => description; set => SetValue(ref description, value); }
        public SilverBusinessEntities SilverBusinessEntities { get => silverBusinessEntities; set => SetValue(ref silverBusinessEntities, value); }
        /// <summary>
        /// Replacing SubControllers with a new collection goes through SetObservableCollection with
        /// TrackedItemsChanged. Adding to the current collection uses no setter here.
        /// </summary>
        public ObservableCollection<SubController> SubControllers { get => subControllers; set => SetObservableCollection(ref subControllers, value, TrackedItemsChanged); }
        public EventTriggers EventTriggers { get => eventTriggers; set => SetValue(ref eventTriggers, value); }
        public KanbanModel Kanban { get => kanban; set => SetValue(ref kanban, value); }
        public RolesEditModel Roles { get => roles; set => SetValue(ref roles, value); }

        /// <summary>
        /// The silver business entity named in SilverBusinessEntities, set by IEditorService.ReloadEntities.
        /// </summary>
        [JsonIgnore]
        public SilverBusinessEntityEditModel SilverBusinessEntity { get; set; }
    }

    public class SilverBusinessEntities : BaseEditModel
    {
        private SilverBusinessEntity silverBusinessEntity;

        /// <summary>
        /// Holds a single entity, reached as
        /// controller.SilverBusinessEntities.SilverBusinessEntity.
        /// </summary>
        public SilverBusinessEntity SilverBusinessEntity { get => silverBusinessEntity; set => SetValue(ref silverBusinessEntity, value); }
    }

    /// <summary>
    /// The controller's own settings of its silver business entity.
    /// </summary>
    public class SilverBusinessEntity : BaseEditModel
    {
        private string name;
        private string uiName;
        private string behaviour;
        /// <summary>
        /// Active and UseLazyLoad default to false on a new instance.
        /// </summary>
        private bool active;
        private bool useLazyLoad;
        private string detailsPageLayout;

        public string Name { get => name; set => SetValue(ref name, value); }
        public string UiName { get => uiName; set => SetValue(ref uiName, value); }
        public string Behaviour { get => behaviour; set => SetValue(ref behaviour, value); }
        public bool Active { get => active; set => SetValue(ref active, value); }
        public bool UseLazyLoad { get => useLazyLoad; set => SetValue(ref useLazyLoad, value); }
        public string DetailsPageLayout { get => detailsPageLayout; set => SetValue(ref detailsPageLayout, value); }
    }

    public class EventTriggers : BaseEditModel
    {
        private ObservableCollection<EventTrigger> eventTrigger;

        /// <summary>
        /// EventTrigger is null on a new EventTriggers, because nothing assigns it during
        /// construction.
        /// </summary>
        public ObservableCollection<EventTrigger> EventTrigger { get => eventTrigger; set => SetObservableCollection(ref eventTrigger, value, TrackedItemsChanged); }
    }

    public class RolesEditModel : BaseEditModel
    {
        private ObservableCollection<RoleEditModel> roles;

        public RolesEditModel()
        {
            // Set through the property, so every new RolesEditModel starts with an empty
            // collection that went through SetObservableCollection.
            Roles = new ObservableCollection<RoleEditModel>();
        }

        public ObservableCollection<RoleEditModel> Roles { get => roles; set => SetObservableCollection(ref roles, value, TrackedItemsChanged); }
    }

    /// <summary>
    /// A controller whose records act as a role, with the properties mapped between the two entities.
    /// </summary>
    public class RoleEditModel : BaseEditModel
    {
        private string controllerName;
        private bool isActive;
        /// <summary>
        /// mappings and roleProperties have no initializer, so a new role has neither until
        /// assigned.
        /// </summary>
        private ObservableCollection<SubControllerMapping> mappings;
        private List<string> roleProperties;

        public string ControllerName { get => controllerName; set => SetValue(ref controllerName, value); }
        public bool IsActive { get => isActive; set => SetValue(ref isActive, value); }
        public ObservableCollection<SubControllerMapping> Mappings { get => mappings; set => SetObservableCollection(ref mappings, value, TrackedItemsChanged); }
        /// <summary>
        /// A plain List runs SetValue only when the whole list is replaced. Adding to it goes
        /// through no setter.
        /// </summary>
        public List<string> RoleProperties { get => roleProperties; set => SetValue(ref roleProperties, value); }

        /// <summary>
        /// Each construction gets a fresh Guid, without SetValue. Newtonsoft overwrites it when the
        /// JSON holds an Id; otherwise every load makes a new one.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
    }

    public class SubControllerMapping : BaseEditModel
    {
        private string controllerProperty;
        private string subControllerProperty;

        public string ControllerProperty { get => controllerProperty; set => SetValue(ref controllerProperty, value); }
        public string SubControllerProperty { get => subControllerProperty; set => SetValue(ref subControllerProperty, value); }
    }

    /// <summary>
    /// A controller shown inside its parent, filtered by the where constraints.
    /// </summary>
    public class SubController : BaseEditModel
    {
        private string uiName;
        private string businessController;
        private string visibility;
        private MethodCallerAction visibilityMethodAction;
        private ConstraintsEditModel whereConstraints;

        public string UiName { get => uiName; set => SetValue(ref uiName, value); }
        public string BusinessController { get => businessController; set => SetValue(ref businessController, value); }
        public string Visibility { get => visibility; set => SetValue(ref visibility, value); }
        public MethodCallerAction VisibilityMethodAction { get => visibilityMethodAction; set => SetValue(ref visibilityMethodAction, value); }
        public ConstraintsEditModel WhereConstraints { get => whereConstraints; set => SetValue(ref whereConstraints, value); }

        /// <summary>
        /// This is the string form of a new Guid, made during construction like RoleEditModel.Id
        /// and likewise set outside SetValue.
        /// </summary>
        public string Id { get; set; } = Guid.NewGuid().ToString();
    }

    /// <summary>
    /// A kanban board of the controller's records, one column per group of ColumnsSource values.
    /// </summary>
    public class KanbanModel : BaseEditModel
    {
        private bool enable;
        private string columnsSource;
        /// <summary>
        /// Created with the model, and the KanbanColumns constructor creates its Columns
        /// collection, so KanbanColumns.Columns can take items right away on a new KanbanModel.
        /// </summary>
        private KanbanColumns kanbanColumns = new KanbanColumns();
        private string cardTemplate;
        private bool showHeader;
        private string headerField;
        private string contentField;
        private bool enableTooltip;
        private string swimlane;
        private string sortBy;

        public bool Enable { get => enable; set => SetValue(ref enable, value); }
        public string ColumnsSource { get => columnsSource; set => SetValue(ref columnsSource, value); }
        public KanbanColumns KanbanColumns { get => kanbanColumns; set => SetValue(ref kanbanColumns, value); }
        public string CardTemplate { get => cardTemplate; set => SetValue(ref cardTemplate, value); }
        public bool ShowHeader { get => showHeader; set => SetValue(ref showHeader, value); }
        public string HeaderField { get => headerField; set => SetValue(ref headerField, value); }
        public string ContentField { get => contentField; set => SetValue(ref contentField, value); }
        public bool EnableTooltip { get => enableTooltip; set => SetValue(ref enableTooltip, value); }
        public string Swimlane { get => swimlane; set => SetValue(ref swimlane, value); }
        public string SortBy { get => sortBy; set => SetValue(ref sortBy, value); }
    }

    public class KanbanColumns : BaseEditModel
    {
        private ObservableCollection<KanbanColumn> columns;

        public KanbanColumns()
        {
            // Assigned through the property, so the initial collection also goes through
            // SetObservableCollection.
            Columns = new ObservableCollection<KanbanColumn>();
        }

        public ObservableCollection<KanbanColumn> Columns { get => columns; set => SetObservableCollection(ref columns, value, TrackedItemsChanged); }
    }

    public class KanbanColumn : BaseEditModel
    {
        private string title;
        private string icon;
        private string groupBy;
        private bool allowToggle;
        private bool allowAdd;
        private bool isExpanded;
        /// <summary>
        /// selectedValues starts null while transitionValues starts as an empty list, so only
        /// TransitionValues can take items on a new column without a null check.
        /// </summary>
        private List<string> selectedValues;
        private List<string> transitionValues = new List<string>();

        public string Title { get => title; set => SetValue(ref title, value); }
        public string Icon { get => icon; set => SetValue(ref icon, value); }
        public string GroupBy { get => groupBy; set => SetValue(ref groupBy, value); }
        public bool AllowToggle { get => allowToggle; set => SetValue(ref allowToggle, value); }
        public bool AllowAdd { get => allowAdd; set => SetValue(ref allowAdd, value); }
        public bool IsExpanded { get => isExpanded; set => SetValue(ref isExpanded, value); }
        public List<string> SelectedValues { get => selectedValues; set => SetValue(ref selectedValues, value); }
        /// <summary>
        /// Replacing the list runs SetValue; Add or Remove on it does not.
        /// </summary>
        public List<string> TransitionValues { get => transitionValues; set => SetValue(ref transitionValues, value); }
    }
}
