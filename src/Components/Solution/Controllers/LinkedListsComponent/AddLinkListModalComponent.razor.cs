/*
 * Renders an Add button and a modal dialog in which the user defines a new linked list and
 * attaches it to the cascaded SBE. OnParametersSet builds the where-value choices from
 * BusinessEntity and starts an empty BusinessEntityList draft, which the dialog's inputs then
 * edit. Picking an entry in the first dropdown fills the draft's names and looks up
 * pairedBusinessEntity, which feeds both property pickers. On Add, AddNewLinkedList rejects
 * duplicate names, types and prefixes the where append, attaches the appends to the draft and adds
 * the draft to SBE. OnModalClose then resets whereAppend, orderByAppend and pairedBusinessEntity.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Components.General;
using Silver.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Silver.Blazor.Editor.Data;
using Silver.Blazor.ExtendedServices;
using Silver.Models.EditModel;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.Controller;
using Silver.Models.EditModel.SilverBusinessEntity;
using Silver.Models.ViewModels;
using Silver.Services.EditorServices;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using System.Linq;
using System.Linq.Expressions;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.LinkedListsComponent
{
    public class AddLinkListModalComponent : SilverSolutionComponentBase
    {
        /// <summary>
        /// Read only for the header breadcrumb and for the null guard in BuildContent.
        /// </summary>
        [Parameter] public BusinessControllerEditModel SBC { get; set; }
        BusinessEntityEditModel BE { get; set; }
        /// <summary>
        /// Cascaded choices for the first dropdown; BuildContent renders no body while this is
        /// null.
        /// </summary>
        [CascadingParameter(Name = "Sbel")] public List<SilverBusinessEntityEditModel> Sbel { get; set; }
        [CascadingParameter(Name = "SBE")] public SilverBusinessEntityEditModel SBE { get; set; }
        /// <summary>
        /// Its BaseEntity collection supplies appendSource and, through the base entity whose
        /// Behaviour is "Main", the data type of the where value.
        /// </summary>
        [Parameter] public BusinessEntityEditModel BusinessEntity { get; set; }
        [Parameter] public EventCallback<BusinessEntityList> OnDelete { get; set; }
        
        List<SilverBusinessEntityEditModel> sbeList;
        
        /// <summary>
        /// Set by SbeSelected and passed to both property pickers, so they have no entity until a
        /// list is chosen; OnModalClose clears it.
        /// </summary>
        BusinessEntityEditModel pairedBusinessEntity;

        /// <summary>
        /// Draft where clause with a fixed EQ operator; the property picker fills PropertyName and
        /// the combo fills PropertyValue, while DataType and the value prefix are added only in
        /// AddNewLinkedList.
        /// </summary>
        Append whereAppend = new ()
        {
            Operator = "EQ"
        };

        /// <summary>
        /// Draft ascending order-by clause; it is attached only if a property name was picked.
        /// </summary>
        Append orderByAppend = new ()
        {
            Operator = "ASC"
        };
        
        /// <summary>
        /// Combo items, one for every property of every base entity of BusinessEntity, rebuilt on
        /// each OnParametersSet.
        /// </summary>
        List<SilverComboBoxModel> appendSource;
        /// <summary>
        /// Drives the dialog's Visible attribute and also decides whether BuildContent emits the
        /// where and order-by rows.
        /// </summary>
        public bool IsVisible { get; set; } = false;

        /// <summary>
        /// Sequence numbers are hard-coded constants, so a new element needs its own unused number;
        /// Blazor's diffing matches render output by these numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", "btn btn-primary");
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowModal));
            builder.AddAttribute(4, "style", "height:30px;");
            builder.AddMarkupContent(5, "Add <i class=\"fa fa-plus\"></i>");
            builder.CloseElement();
            builder.OpenComponent<SfDialog>(7);
            builder.AddAttribute(8, "AllowDragging", false);
            builder.AddAttribute(9, "IsModal", true);
            builder.AddAttribute(10, "CloseOnEscape", false);
            builder.AddAttribute(11, "ShowCloseIcon", true);
            builder.AddAttribute(12, "Width", "50%");
            builder.AddAttribute(13, "Visible", IsVisible);
            // Writes the dialog's own visibility changes back into IsVisible, so the next render
            // passes the dialog its current state.
            builder.AddAttribute(14, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsVisible = value));
            builder.AddAttribute(15, "ChildContent", (RenderFragment)BuildDialogContent);
            builder.CloseComponent();
        }

        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DialogEvents>(16);
            // Closing through the dialog runs the full reset in OnModalClose, while the overlay
            // click below only sets IsVisible to false and leaves the drafts as they are.
            builder.AddAttribute(17, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, OnModalClose));
            builder.AddAttribute(18, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, () => IsVisible = false));
            builder.CloseComponent();
            builder.OpenComponent<DialogTemplates>(20);
            builder.AddAttribute(21, "Header", (RenderFragment)BuildHeader);
            builder.AddAttribute(34, "Content", (RenderFragment)BuildContent);
            builder.CloseComponent();
        }

        private void BuildHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(22, "div");
            builder.OpenElement(23, "nav");
            builder.AddAttribute(24, "aria-label", "breadcrumb");
            builder.OpenElement(25, "ol");
            builder.AddAttribute(26, "class", "breadcrumb bg-white");
            builder.OpenElement(27, "li");
            builder.AddAttribute(28, "class", "breadcrumb-item");
            builder.AddContent(29, "ControllerName: ");
            builder.AddContent(30, SBC.Name);
            builder.CloseElement();
            builder.AddMarkupContent(32, "<li class=\"breadcrumb-item\">Linked Lists</li>");
            builder.AddMarkupContent(33, "<li class=\"breadcrumb-item active\" aria-current=\"page\">New LinkedList</li>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildContent(RenderTreeBuilder builder)
        {
            // Content is emitted only once all four inputs are present, so the header can render
            // while the body is still empty.
            if (SBC == null || SBE == null || BusinessEntity == null || Sbel == null)
            {
                return;
            }

            builder.OpenElement(35, "div");
            builder.OpenElement(36, "table");
            builder.AddAttribute(37, "class", "table table-sm table-valign-center");
            builder.AddAttribute(38, "style", "table-layout:fixed");
            builder.OpenElement(39, "tbody");

            builder.OpenElement(40, "tr");
            builder.AddMarkupContent(41, "<td width=\"20%\">Business Entity List</td>");
            builder.OpenElement(42, "td");
            builder.AddAttribute(43, "width", "30%");
            // Text and value both come from SilverBusinessEntityListName; a selection goes to
            // SbeSelected rather than to a bound value.
            builder.OpenComponent<SfDropDownList<SilverBusinessEntityEditModel, SilverBusinessEntityEditModel>>(44);
            builder.AddAttribute(45, "DataSource", Sbel);
            builder.AddAttribute(46, "ChildContent", (RenderFragment)(fieldBuilder =>
            {
                fieldBuilder.OpenComponent<DropDownListFieldSettings>(47);
                fieldBuilder.AddAttribute(48, "Text", "SilverBusinessEntityListName");
                fieldBuilder.AddAttribute(49, "Value", "SilverBusinessEntityListName");
                fieldBuilder.CloseComponent();
                fieldBuilder.OpenComponent<DropDownListEvents<SilverBusinessEntityEditModel, SilverBusinessEntityEditModel>>(51);
                fieldBuilder.AddAttribute(52, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<SilverBusinessEntityEditModel, SilverBusinessEntityEditModel>>(this, SbeSelected));
                fieldBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(53, "<td width=\"1%\"></td><td width=\"10%\"></td><td width=\"39%\"></td>");
            builder.CloseElement();

            builder.OpenElement(55, "tr");
            builder.AddMarkupContent(56, "<td>List Name</td>");
            builder.OpenElement(57, "td");
            builder.OpenComponent<SfTextBox>(58);
            // SbeSelected pre-fills this name, but the user may overwrite it; the duplicate check
            // in AddNewLinkedList compares against whatever ends up here.
            builder.AddAttribute(59, "Value", BusinessEntityList.Name);
            builder.AddAttribute(60, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BusinessEntityList.Name = value));
            builder.AddAttribute(61, "ValueExpression", (Expression<Func<string>>)(() => BusinessEntityList.Name));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(62, "<td></td>");
            builder.AddMarkupContent(63, "<td>UI Name</td>");
            builder.OpenElement(64, "td");
            builder.OpenComponent<SfTextBox>(65);
            // The placeholder echoes the list name, so an empty UI name shows the list name greyed
            // out.
            builder.AddAttribute(66, "Placeholder", BusinessEntityList.Name);
            builder.AddAttribute(67, "Value", BusinessEntityList.UiName);
            builder.AddAttribute(68, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BusinessEntityList.UiName = value));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Because the fragment is rebuilt on every render, these rows appear only while the
            // dialog is open.
            if (IsVisible)
            {
                builder.OpenElement(69, "tr");
                builder.AddMarkupContent(70, "<td>First QueryExtension Where</td>");
                builder.OpenElement(71, "td");
                builder.OpenComponent<BusinessEntityPropertyDropDown>(72);
                builder.AddAttribute(73, "IncludeBeName", true);
                builder.AddAttribute(74, "BusinessEntity", pairedBusinessEntity);
                builder.AddAttribute(75, "Value", whereAppend.PropertyName);
                // Choosing a property writes straight into the draft append through a plain
                // delegate.
                builder.AddAttribute(76, "ValueChanged", new Action<string>(value => whereAppend.PropertyName = value));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(77, "<td></td>");
                builder.AddMarkupContent(78, "<td>=</td>");
                builder.OpenElement(79, "td");
                builder.OpenComponent<SfComboBox<string, SilverComboBoxModel>>(80);
                // The chosen value is later matched against property names of the Main base
                // entity; when it matches none, its data type is inferred from the text.
                builder.AddAttribute(81, "DataSource", appendSource);
                builder.AddAttribute(82, "Value", whereAppend.PropertyValue);
                builder.AddAttribute(83, "ValueChanged", EventCallback.Factory.Create<string>(this, value => whereAppend.PropertyValue = value));
                builder.AddAttribute(84, "ValueExpression", (Expression<Func<string>>)(() => whereAppend.PropertyValue));
                builder.AddAttribute(85, "ChildContent", (RenderFragment)(fieldBuilder =>
                {
                    fieldBuilder.OpenComponent<ComboBoxFieldSettings>(86);
                    fieldBuilder.AddAttribute(87, "Text", "Text");
                    fieldBuilder.AddAttribute(88, "Value", "Value");
                    fieldBuilder.AddAttribute(89, "GroupBy", "GroupBy");
                    fieldBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(91, "tr");
                builder.AddMarkupContent(92, "<td>OrderBy</td>");
                builder.OpenElement(93, "td");
                builder.OpenComponent<BusinessEntityPropertyDropDown>(94);
                builder.AddAttribute(95, "IncludeBeName", true);
                builder.AddAttribute(96, "BusinessEntity", pairedBusinessEntity);
                builder.AddAttribute(97, "Value", orderByAppend.PropertyName);
                builder.AddAttribute(98, "ValueChanged", new Action<string>(value => orderByAppend.PropertyName = value));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(99, "<td></td><td></td><td></td>");
                builder.CloseElement();
            }

            builder.OpenElement(100, "tr");
            builder.AddMarkupContent(101, "<td>Page Size</td>");
            builder.OpenElement(102, "td");
            builder.OpenComponent<SfDropDownList<int, SilverComboBoxModel>>(103);
            // The dropdown is typed int, so its value comes from each item's IntValue field,
            // giving a page size of 10, 20 or 50.
            builder.AddAttribute(104, "DataSource", pageSizes);
            builder.AddAttribute(105, "Value", BusinessEntityList.PageSize);
            builder.AddAttribute(106, "ValueChanged", EventCallback.Factory.Create<int>(this, value => BusinessEntityList.PageSize = value));
            builder.AddAttribute(107, "ValueExpression", (Expression<Func<int>>)(() => BusinessEntityList.PageSize));
            builder.AddAttribute(108, "ChildContent", (RenderFragment)(fieldBuilder =>
            {
                fieldBuilder.OpenComponent<DropDownListFieldSettings>(109);
                fieldBuilder.AddAttribute(110, "Text", "Text");
                fieldBuilder.AddAttribute(111, "Value", "IntValue");
                fieldBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(112, "<td></td>");
            builder.AddMarkupContent(113, "<td>Visible</td>");
            builder.OpenElement(114, "td");
            builder.OpenComponent<TriStateBooleanButtons>(115);
            builder.AddAttribute(116, "Value", BusinessEntityList.Visible);
            // The tri-state control reports its value as a string, which is stored directly in
            // Visible.
            builder.AddAttribute(117, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BusinessEntityList.Visible = value));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(119, "div");
            builder.AddAttribute(120, "class", "d-flex justify-content-end");
            builder.OpenElement(121, "button");
            builder.AddAttribute(122, "class", "btn btn-primary");
            builder.AddAttribute(123, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewLinkedList));
            builder.AddContent(124, "Add");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Runs on every parameter update, so each run replaces the draft with a new empty
        /// BusinessEntityList and discards entries the user had not yet added.
        /// </summary>
        protected override void OnParametersSet()
        {
            // As in BuildContent, nothing is prepared until the entity and SBE are present.
            if (BusinessEntity == null || SBE == null)
            {
                return;
            }
            // For example, a base entity "Order" with property "Id" adds an item built from
            // "Order: Id", "Id" and "Order".
            appendSource = BusinessEntity.BaseEntity.SelectMany(b => b.Property.Select(p => new SilverComboBoxModel(b.Name + ": " + p.BaseEntityPropertyName, p.BaseEntityPropertyName, b.Name))).ToList();
            BusinessEntityList = new BusinessEntityList();
            // These containers must exist before AddNewLinkedList enumerates BusinessEntityList
            // for the duplicate check.
            SBE.LinkedLists ??= new LinkedLists();
            SBE.LinkedLists.BusinessEntityList ??= new();
        }
        public Silver.Models.EditModel.SilverBusinessEntity.BusinessEntityList BusinessEntityList { get; set; }

        private List<SilverComboBoxModel> pageSizes = new()
        {
            new SilverComboBoxModel("10",10,null),
            new SilverComboBoxModel("20",20,null),
            new SilverComboBoxModel("50",50,null)
        };

        /// <summary>
        /// Restores both appends to their initial operators and clears the paired entity; the
        /// BusinessEntityList draft itself is left in place.
        /// </summary>
        private void OnModalClose()
        {
            IsVisible = false;
            whereAppend = new()
            {
                Operator = "EQ"
            };
            orderByAppend = new()
            {
                Operator = "ASC"
            };
            pairedBusinessEntity = null;
        }

        [Inject] private IBaseEntityEditService baseEES { get; set; }
        [Inject] private IEditorAppState appState { get; set; }
        [Inject] private IBusinessEntityEditService beEs { get; set; }
        /// <summary>
        /// Runs from the dialog's Add button and either reports a name clash or commits the draft
        /// to SBE.LinkedLists.
        /// </summary>
        private void AddNewLinkedList()
        {
            // The comparison is an exact, case-sensitive string equality, so "Orders" and "orders"
            // count as different names.
            if (SBE.LinkedLists.BusinessEntityList.Any(x => x.Name == BusinessEntityList.Name))
            {
                appState.InvokeErrorNotification("Another linked list with this name exists! Please choose another name!");
            }
            else
            {
                //whereAppend
                var mainEntity = BusinessEntity.BaseEntity.FirstOrDefault(b => b.Behaviour == "Main");
                // Only the first base entity with Behaviour "Main" is consulted; without one,
                // DataType keeps its initial value, but the prefix below is still applied.
                if (mainEntity != null)
                {
                    var be = GetBaseEntity(mainEntity.Name);
                    if (be != null)
                    {
                        // The where value is looked up as a property name of the Main base entity;
                        // when it names a property, that property's declared DataType wins.
                        var prop = be.Properties.Property.FirstOrDefault(x => x.BaseEntityPropertyName == whereAppend.PropertyValue);
                        var type = prop?.DataType;
                        if (!string.IsNullOrEmpty(type))
                        {
                            whereAppend.DataType = type;
                        }
                        else
                        {
                            // Otherwise the literal is classified, so "42" gives "int", "3.5"
                            // gives "float" and "abc" gives "string".
                            whereAppend.DataType = GetTypeByInput(whereAppend.PropertyValue);
                        }
                    }
                }
                
                // The prefix is applied whatever the value holds, so "Id" becomes
                // "BusinessEntityProperty:Id", and a null value becomes just
                // "BusinessEntityProperty:".
                whereAppend.PropertyValue = "BusinessEntityProperty:" + whereAppend.PropertyValue;
                //orderByAppend
                if (orderByAppend?.PropertyName?.Length > 0)
                {
                    orderByAppend.PropertyName = "BusinessEntityProperty:" + orderByAppend.PropertyName;
                    // OrderBy and its Appends list are created on demand, so a list without an
                    // order-by does not get an empty one.
                    BusinessEntityList.Domain.OleDB.QueryExtensions.OrderBy ??= new();
                    BusinessEntityList.Domain.OleDB.QueryExtensions.OrderBy.Appends ??= new();
                    BusinessEntityList.Domain.OleDB.QueryExtensions.OrderBy.Appends.Add(orderByAppend);
                }

                // Both levels are initialised even though nothing is added to them here, so later
                // code finds an empty collection.
                BusinessEntityList.ExcludeProperties ??= new();
                BusinessEntityList.ExcludeProperties.Property ??= new();
                
                // The where append is added in every case, even when no property was picked.
                BusinessEntityList.Domain.OleDB.QueryExtensions.Where.Appends.Add(whereAppend);
                SBE.LinkedLists.BusinessEntityList ??= new();
                SBE.LinkedLists.BusinessEntityList.Add(BusinessEntityList);
                // Tells the app state that a list changed, so other views of the controller can
                // refresh.
                appState.InvokeSBCListUpdated();
                // Closes with fresh drafts, so the next list does not share or re-prefix the
                // appends just added.
                OnModalClose();
            }
        }
        
        [Inject] private ISilverBusinessEntityEditService silverBeService { get; set; }
        [Inject] private ISilverJsHandler jsHandler { get; set; }
        /// <summary>
        /// The explicit StateHasChanged also allows callers outside this component's own event
        /// handlers to open the dialog.
        /// </summary>
        public void ShowModal()
        {
            IsVisible = true;
            StateHasChanged();
        }

        /// <summary>
        /// Copies the chosen entry's business entity name into the draft's Name and its list name
        /// into BaseListName, then finds the business entity with that name in the current
        /// Solution.
        /// </summary>
        private void SbeSelected(Syncfusion.Blazor.DropDowns.ChangeEventArgs<SilverBusinessEntityEditModel, SilverBusinessEntityEditModel> args)
        {
            BusinessEntityList.Name = args.ItemData.BusinessEntityName;
            BusinessEntityList.BaseListName = args.ItemData.SilverBusinessEntityListName;
            // The first business entity whose name equals the new list name is used; if none
            // matches, pairedBusinessEntity becomes null and the property pickers get no entity.
            pairedBusinessEntity = beEs.GetList(Solution).FirstOrDefault(x => x.Name == BusinessEntityList.Name);
        }

        /// <summary>
        /// Resolves a base entity by name within the current Solution through the injected service.
        /// </summary>
        private BaseEntityEditModel GetBaseEntity(string beName)
        {
            return baseEES.GetBaseEntity(Solution, beName);
        }

        /// <summary>
        /// Checks run in a fixed order and the first match wins: "true" is "boolean", "1" is "int"
        /// rather than "float", and a string accepted by both DateTime and DateOnly is "datetime".
        /// A null value fails every parse and falls through to "string"; parsing uses the current
        /// culture.
        /// </summary>
        private string GetTypeByInput(string value)
        {
            if (bool.TryParse(value, out _))
            {
                return "boolean";
            }
            if (int.TryParse(value, out _))
            {
                return "int";
            }
            if (double.TryParse(value, out _) || decimal.TryParse(value, out _) || float.TryParse(value, out _))
            {
                return "float";
            }
            if (DateTime.TryParse(value, out _))
            {
                return "datetime";
            }
            if (DateOnly.TryParse(value, out _))
            {
                return "date";
            }
            if (TimeSpan.TryParse(value, out _))
            {
                return "time";
            }
            if (Guid.TryParse(value, out _))
            {
                return "guid";
            }
            return "string";
        }

    }
}
