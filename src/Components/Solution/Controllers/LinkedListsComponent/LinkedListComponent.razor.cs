/*
 * Edits the linked lists of the business entity attached to a controller, with markup built by
 * hand in BuildRenderTree. OnParametersSet loads and caches the solution's entity lists.
 * LoadRelatedData then resolves the controller's entity (SBE), its business entity, and a
 * preselected linked list named by the last segment of Uri. Clicking a row runs BeListSelected,
 * which stores the selection, finds the paired entity through BaseListName and reports a new URI.
 * Delete removes a list after a JavaScript confirmation and raises the shared SBCListUpdated
 * event, which each subscribed instance answers by re-rendering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Data;
using Silver.Blazor.Editor.Components.General;
using Silver.Models.EditModel;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.Controller;
using Silver.Models.EditModel.SilverBusinessEntity;
using Silver.Models.ViewModels;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Spinner;
using Silver.Blazor.ExtendedServices;
using Silver.Services.EditorServices;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.LinkedListsComponent
{
    /// <summary>
    /// Subscribes to appState in OnInitialized and removes that subscription in Dispose, which is
    /// why it implements IDisposable.
    /// </summary>
    public class LinkedListComponent : SilverSolutionComponentBase, IDisposable
    {
        /// <summary>
        /// The linked list currently selected in the left table. Null means nothing is selected:
        /// the right pane shows "No linked list!", and OnParametersSet clears the other selection
        /// fields through DeSelect.
        /// </summary>
        private BusinessEntityList businessEntityList;
        
       /// <summary>
       /// The controller being edited. LoadRelatedData matches its
       /// SilverBusinessEntities.SilverBusinessEntity.Name against Sbel to find SBE.
       /// </summary>
       [Parameter]
        public BusinessControllerEditModel SBC { get; set; }
        /// <summary>
        /// When this contains "LinkedLists", its last "/" segment names the list to preselect.
        /// </summary>
        [Parameter] public string Uri { get; set; }
        [Inject] private IAppUriUpdate uriUpdate { get; set; }

        [Inject]
        private IEditorAppState appState { get; set; }

        /// <summary>
        /// For viewing Query Extensions
        /// </summary>
        private BusinessEntityEditModel PairedBusinessEntity { get; set; }

        /// <summary>
        /// The business entity whose Name equals SBE.Name. It is passed to the add modal, and while
        /// it is null the whole cascading block in BuildRenderTree is skipped.
        /// </summary>
        private BusinessEntityEditModel BusinessEntity { get; set; }

        [Inject] private IBusinessEntityEditService beEs { get; set; }

        /// <summary>
        /// Loaded once in OnParametersSet and used to resolve PairedBusinessEntity by name.
        /// </summary>
        private List<BusinessEntityEditModel> beEMList;

        private BusinessEntityList BeList { get; set; }

        [Inject] private ISilverBusinessEntityEditService silverBeService { get; set; }

        [Inject] private ISilverJsHandler jsHandler { get; set; }

        /// <summary>
        /// The controller's entity, looked up by name in Sbel. Its LinkedLists.BusinessEntityList
        /// is the collection the table lists and Delete edits.
        /// </summary>
        private SilverBusinessEntityEditModel SBE { get; set; }

        /// <summary>
        /// All entities of the solution, loaded once. While it is null the spinner shows; it is
        /// also the data source of the Business Entity List drop-down.
        /// </summary>
        private List<SilverBusinessEntityEditModel> Sbel { get; set; }

        [Inject] private ISilverControllerEditService controllerES { get; set; }

        /// <summary>
        /// Choices for the Page Size drop-down. Each item's Text is shown and its IntValue is
        /// written to PageSize, per the field settings in RenderLinkedLists.
        /// </summary>
        private List<SilverComboBoxModel> pageSizes = new()
        {
            new SilverComboBoxModel("10", 10),
            new SilverComboBoxModel("20", 20),
            new SilverComboBoxModel("50", 50),
        };
        /// <summary>
        /// The handler added here is removed in IDisposable.Dispose.
        /// </summary>
        protected override void OnInitialized()
        {
            appState.SBCListUpdated += this.OnSBCListUpdated;
        }

        /// <summary>
        /// Three independent checks pick what renders. A spinner shows while Sbel is null. The
        /// editor shows when SBC, SBE, Sbel and BusinessEntity are all set. A message shows when
        /// SBC has no matching entity. If SBE is found but BusinessEntity is not, nothing renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Sbel == null)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "position-relative");
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "position-absolute");
                builder.AddAttribute(4, "style", "left: 50%;top: 15rem;");
                builder.OpenComponent<SfSpinner>(5);
                builder.AddComponentParameter(6, "Label", "loading");
                builder.AddComponentParameter(7, "Visible", true);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            if (SBC != null && SBE != null && Sbel != null && BusinessEntity != null)
            {
                // SBE and Sbel are cascaded under the names SBE and Sbel, so descendant components
                // can receive them as named cascading parameters.
                builder.OpenComponent<CascadingValue<SilverBusinessEntityEditModel>>(8);
                builder.AddComponentParameter(9, "Name", "SBE");
                builder.AddComponentParameter(10, "Value", SBE);
                // Each nested fragment restarts its sequence numbers at 0. Blazor only needs a
                // number to stay fixed per source position within one builder, which is also why
                // every loop row reuses 15 to 33.
                builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(sbeContent =>
                {
                    sbeContent.OpenComponent<CascadingValue<List<SilverBusinessEntityEditModel>>>(0);
                    sbeContent.AddComponentParameter(1, "Name", "Sbel");
                    sbeContent.AddComponentParameter(2, "Value", Sbel);
                    sbeContent.AddComponentParameter(3, "ChildContent", (RenderFragment)RenderLinkedLists);
                    sbeContent.CloseComponent();
                }));
                builder.CloseComponent();
            }

            if (SBE == null && SBC != null)
            {
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "jumbotron jumbotron-fluid");
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "container");
                builder.OpenElement(16, "h1");
                builder.AddAttribute(17, "class", "display-4");
                builder.AddContent(18, SBC.Name);
                builder.AddContent(19, " doesn't have SilverBusinessEntity");
                builder.CloseElement();
                builder.AddMarkupContent(20, "<p class=\"lead\">SilverBusinessEntity not provided!</p>");
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Lays out three areas: a header with the add-list modal, a left column listing SBE's
        /// linked lists, and a right column that edits the selected list. It reads SBE directly,
        /// and it is only reached through the branch of BuildRenderTree where SBE is non-null.
        /// </summary>
        private void RenderLinkedLists(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-2");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex p-2");
            builder.OpenComponent<AddLinkListModalComponent>(4);
            builder.AddComponentParameter(5, "SBC", SBC);
            builder.AddComponentParameter(6, "BusinessEntity", BusinessEntity);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "row m-0");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "col-2 p-0");
            builder.OpenElement(11, "table");
            // With LinkedLists or its list null the comparison is null != 0, which is true, so
            // hover stays on even though the table shows the empty message.
            var hoverClass = SBE.LinkedLists?.BusinessEntityList?.Count != 0 ? "table-hover" : "";
            builder.AddAttribute(12, "class", $"table table-sm {hoverClass} table-valign-center custom-hoverable-table");
            builder.AddMarkupContent(13, "<thead><tr><th colspan=\"2\">Name</th><th colspan=\"2\">Action</th></tr></thead>");
            builder.OpenElement(14, "tbody");
            if (SBE.LinkedLists?.BusinessEntityList != null)
            {
                foreach (var beList in SBE.LinkedLists.BusinessEntityList)
                {
                    builder.OpenElement(15, "tr");
                    // The lambda captures the foreach variable, which is a fresh variable on each
                    // iteration, so each row selects its own list.
                    builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => BeListSelected(beList)));
                    builder.AddEventStopPropagationAttribute(17, "onclick", true);
                    // Compares each row's list to the current selection with ==, so the active
                    // class follows whatever businessEntityList refers to.
                    var activeClass = businessEntityList == beList ? "active" : "";
                    // A row gets hover-linkedlist when UiName differs from Name, including a null
                    // UiName beside a non-null Name. The uiname-div below is rendered on every row
                    // regardless.
                    var uiNameClass = beList.UiName != beList.Name ? "hover-linkedlist" : "";
                    builder.AddAttribute(18, "class", $"{activeClass} {uiNameClass}");

                    builder.OpenElement(19, "td");
                    builder.AddAttribute(20, "colspan", "2");
                    builder.AddAttribute(21, "class", "position-relative");
                    builder.AddContent(22, beList.Name);
                    builder.OpenElement(23, "div");
                    builder.AddAttribute(24, "class", "uiname-div position-absolute bg-gray-light px-2 rounded-lg");
                    builder.AddContent(25, beList.BaseListName);
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(26, "td");
                    builder.AddAttribute(27, "colspan", "2");
                    builder.OpenElement(28, "button");
                    builder.AddAttribute(29, "class", "btn btn-sm text-danger");
                    builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Delete(beList)));
                    // Stops the click from bubbling to the row, so deleting a list doesn't also
                    // select it and push its URI.
                    builder.AddEventStopPropagationAttribute(31, "onclick", true);
                    builder.AddMarkupContent(32, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.CloseElement();
                }
            }
            // The empty-state row appears both when the collection is missing and when it has zero
            // items.
            if (SBE.LinkedLists?.BusinessEntityList == null || SBE.LinkedLists.BusinessEntityList.Count == 0)
            {
                builder.AddMarkupContent(33, "<tr><td colspan=\"4\">This business entity doesn't have any linked lists.</td></tr>");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "col");
            // Editing needs both a selected list and BusinessEntity; if either is missing, the "No
            // linked list!" message shows instead.
            if (businessEntityList != null && BusinessEntity != null)
            {
                builder.OpenElement(36, "div");
                builder.AddAttribute(37, "class", "m-0");
                builder.OpenElement(38, "div");
                builder.AddAttribute(39, "class", "card w-100");
                builder.AddMarkupContent(40, "<div class=\"card-header font-weight-bold\">Attributes</div>");
                builder.OpenElement(41, "div");
                builder.AddAttribute(42, "class", "card-body");
                builder.OpenElement(43, "table");
                builder.AddAttribute(44, "class", "table table-sm table-valign-center");
                builder.AddAttribute(45, "style", "table-layout:fixed;");
                builder.OpenElement(46, "tbody");

                builder.OpenElement(47, "tr");
                builder.AddMarkupContent(48, "<td width=\"15%\">List Name</td>");
                builder.OpenElement(49, "td");
                builder.AddAttribute(50, "width", "30%");
                builder.OpenComponent<SfTextBox>(51);
                // Value, ValueChanged and ValueExpression together give the text box two-way
                // binding. Each edit writes straight into the selected list's Name, so the change
                // lands in the shared SBE model with no save step here.
                builder.AddComponentParameter(52, "Value", businessEntityList.Name);
                builder.AddComponentParameter(53, "ValueChanged", EventCallback.Factory.Create<string>(this, value => businessEntityList.Name = value));
                builder.AddComponentParameter(54, "ValueExpression", (Expression<Func<string>>)(() => businessEntityList.Name));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(55, "<td width=\"1%\"></td>");
                builder.AddMarkupContent(56, "<td width=\"14%\">UI Name</td>");
                builder.OpenElement(57, "td");
                builder.AddAttribute(58, "width", "35%");
                builder.OpenComponent<SfTextBox>(59);
                // With no UiName entered, the box shows the list's Name as its placeholder.
                builder.AddComponentParameter(60, "Placeholder", businessEntityList.Name);
                builder.AddComponentParameter(61, "Value", businessEntityList.UiName);
                builder.AddComponentParameter(62, "ValueChanged", EventCallback.Factory.Create<string>(this, value => businessEntityList.UiName = value));
                builder.AddComponentParameter(63, "ValueExpression", (Expression<Func<string>>)(() => businessEntityList.UiName));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(64, "tr");
                builder.AddMarkupContent(65, "<td>Business Entity List</td>");
                builder.OpenElement(66, "td");
                // Text and Value both map to SilverBusinessEntityListName, so BaseListName stores
                // that name. It is the same key BeListSelected and LoadRelatedData use to find the
                // paired entity in Sbel.
                builder.OpenComponent<SfDropDownList<string, SilverBusinessEntityEditModel>>(67);
                builder.AddComponentParameter(68, "DataSource", Sbel);
                builder.AddComponentParameter(69, "Value", businessEntityList.BaseListName);
                builder.AddComponentParameter(70, "ValueChanged", EventCallback.Factory.Create<string>(this, value => businessEntityList.BaseListName = value));
                builder.AddComponentParameter(71, "ValueExpression", (Expression<Func<string>>)(() => businessEntityList.BaseListName));
                builder.AddComponentParameter(72, "ChildContent", (RenderFragment)(dropDown =>
                {
                    dropDown.OpenComponent<DropDownListFieldSettings>(0);
                    dropDown.AddComponentParameter(1, "Text", "SilverBusinessEntityListName");
                    dropDown.AddComponentParameter(2, "Value", "SilverBusinessEntityListName");
                    dropDown.CloseComponent();
                    dropDown.OpenComponent<DropDownListEvents<string, SilverBusinessEntityEditModel>>(3);
                    // Picking an item also runs SbeSelected, which renames the list and recomputes
                    // PairedBusinessEntity.
                    dropDown.AddComponentParameter(4, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<string, SilverBusinessEntityEditModel>>(this, SbeSelected));
                    dropDown.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(73, "<td></td><td></td><td></td>");
                builder.CloseElement();

                builder.OpenElement(74, "tr");
                builder.AddMarkupContent(75, "<td>Page Size</td>");
                builder.OpenElement(76, "td");
                builder.OpenComponent<SfDropDownList<int, SilverComboBoxModel>>(77);
                builder.AddComponentParameter(78, "DataSource", pageSizes);
                // PageSize is bound as an int, and only 10, 20 and 50 exist as items. A stored
                // value outside these has no matching item to display.
                builder.AddComponentParameter(79, "Value", businessEntityList.PageSize);
                builder.AddComponentParameter(80, "ValueChanged", EventCallback.Factory.Create<int>(this, value => businessEntityList.PageSize = value));
                builder.AddComponentParameter(81, "ValueExpression", (Expression<Func<int>>)(() => businessEntityList.PageSize));
                builder.AddComponentParameter(82, "ChildContent", (RenderFragment)(dropDown =>
                {
                    dropDown.OpenComponent<DropDownListFieldSettings>(0);
                    dropDown.AddComponentParameter(1, "Text", "Text");
                    dropDown.AddComponentParameter(2, "Value", "IntValue");
                    dropDown.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(83, "<td></td>");
                builder.AddMarkupContent(84, "<td>Visible</td>");
                builder.OpenElement(85, "td");
                // Visible is a string here and is set through TriStateBooleanButtons.
                builder.OpenComponent<TriStateBooleanButtons>(86);
                builder.AddComponentParameter(87, "Value", businessEntityList.Visible);
                builder.AddComponentParameter(88, "ValueChanged", EventCallback.Factory.Create<string>(this, value => businessEntityList.Visible = value));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                // The paired entity is cascaded under the name "BusinessEntity" to the query
                // extension editors. Without a pair, only a hint to choose a list shows.
                if (PairedBusinessEntity != null)
                {
                    builder.OpenComponent<CascadingValue<BusinessEntityEditModel>>(89);
                    builder.AddComponentParameter(90, "Name", "BusinessEntity");
                    builder.AddComponentParameter(91, "Value", PairedBusinessEntity);
                    builder.AddComponentParameter(92, "ChildContent", (RenderFragment)RenderQueryExtensions);
                    builder.CloseComponent();
                }
                else
                {
                    builder.AddMarkupContent(93, "<div class=\"m-0 mt-2\"><div class=\"jumbotron jumbotron-fluid\"><div class=\"container\"><h1 class=\"display-4\">No paired Business Entity!</h1>"
                        + "<p class=\"lead\">Please select a Business Entity list to enable query extensions</p></div></div></div>");
                }
            }
            else
            {
                builder.AddMarkupContent(94, "<div class=\"jumbotron jumbotron-fluid\"><div class=\"container\"><h1 class=\"display-4\">No linked list!</h1>"
                    + "<p class=\"lead\">Please select or add a new linked list.</p></div></div>");
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        private void RenderQueryExtensions(RenderTreeBuilder builder)
        {
            // Expects Domain.OleDB.QueryExtensions to exist on the selected list. BeListSelected
            // and LoadRelatedData fill in Where, OrderBy and ExcludeProperties beforehand, so the
            // child editors receive instances rather than null.
            var queryExtensions = businessEntityList.Domain.OleDB.QueryExtensions;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "m-0 mt-2");
            builder.OpenComponent<QueryWhereComponent>(2);
            builder.AddComponentParameter(3, "Where", queryExtensions.Where);
            builder.AddComponentParameter(4, "OnChange", EventCallback.Factory.Create<Where>(this, WhereChanged));
            builder.AddComponentParameter(5, "LinkedListsView", true);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row m-0 mt-2");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "col-6 m-0 pr-2 p-0");
            builder.OpenComponent<QueryOrderByComponent>(10);
            builder.AddComponentParameter(11, "OrderBy", queryExtensions.OrderBy);
            builder.AddComponentParameter(12, "OnChange", EventCallback.Factory.Create<OrderBy>(this, OrderByChanged));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "col-6 m-0 p-0");
            builder.OpenComponent<ExcludedPropertiesComponent>(15);
            builder.AddComponentParameter(16, "ExcludeProperties", businessEntityList.ExcludeProperties);
            builder.AddComponentParameter(17, "OnChange", EventCallback.Factory.Create<ExcludeProperties>(this, ExcludedPropertyChanged));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Clears the selection and SBE but keeps the cached Sbel and beEMList. SBE and
        /// BusinessEntity are restored by the next LoadRelatedData.
        /// </summary>
        public void DeSelect()
        {
            PairedBusinessEntity = null;
            BusinessEntity = null;
            businessEntityList = null;
            SBE = null;
        }

        /// <summary>
        /// Runs on every parameter change, but both lists are fetched only while null, so once per
        /// component instance. With no list selected, DeSelect clears old state so LoadRelatedData
        /// starts from SBC and Uri alone. With a selection, that state is kept unless Uri names
        /// another list.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (beEMList == null)
            {
                beEMList = beEs.GetList(this.Solution);
            }
            if (Sbel == null)
            {
                Sbel = silverBeService.GetList(this.Solution);
            }

            if (businessEntityList == null)
                DeSelect();
            StateHasChanged();
            LoadRelatedData();
            StateHasChanged();
        }

        /// <summary>
        /// Each lookup depends on the one before. SBC's entity name finds SBE in Sbel, SBE.Name
        /// finds BusinessEntity, the last Uri segment finds the linked list in SBE, and that list's
        /// BaseListName finds the pair. A miss stops the chain and leaves later fields as they
        /// were.
        /// </summary>
        private void LoadRelatedData()
        {
            if (SBC != null && SBC.SilverBusinessEntities != null && SBC.SilverBusinessEntities.SilverBusinessEntity != null && Sbel != null)
            {
                SBE = Sbel.FirstOrDefault(x => x.Name == SBC.SilverBusinessEntities.SilverBusinessEntity.Name);
                if (SBE != null)
                {
                    BusinessEntity = beEs.GetList(this.Solution).FirstOrDefault(x => x.Name == SBE.Name);
                    if (!string.IsNullOrEmpty(Uri) && Uri.Contains("LinkedLists") && SBE != null)
                    {
                        // Splitting a non-empty string yields at least one piece, so this count is
                        // positive whenever Uri is set.
                        var numberOfTokenSplit = !string.IsNullOrEmpty(Uri) ? Uri.Split("/").Count() : 0;

                        if (numberOfTokenSplit > 0 && SBE.LinkedLists != null && SBE.LinkedLists.BusinessEntityList?.Count() > 0)
                        {
                            var name = Uri.Split("/");
                            // Example: Uri "Orders/LinkedLists/Customers" splits into three
                            // pieces, and "Customers" is compared with each list's Name. If no
                            // list has that name, businessEntityList becomes null.
                            string linkedListName = name[name.Length - 1];
                            businessEntityList = SBE.LinkedLists.BusinessEntityList.FirstOrDefault(x => x.Name == linkedListName);

                            if (businessEntityList != null)
                            {
                                SilverBusinessEntityEditModel relatedBeName = Sbel.FirstOrDefault(x => x.SilverBusinessEntityListName == businessEntityList.BaseListName);
                                if (relatedBeName != null)
                                {
                                    PairedBusinessEntity = beEMList.FirstOrDefault(x => x.Name == relatedBeName.Name);
                                    // Defaults the nested objects so RenderQueryExtensions and its
                                    // child editors get instances; values already present are
                                    // kept.
                                    businessEntityList.ExcludeProperties = businessEntityList.ExcludeProperties ?? new ExcludeProperties();
                                    businessEntityList.Domain.OleDB.QueryExtensions.OrderBy = businessEntityList.Domain.OleDB.QueryExtensions.OrderBy ?? new OrderBy();
                                    businessEntityList.Domain.OleDB.QueryExtensions.Where = businessEntityList.Domain.OleDB.QueryExtensions.Where ?? new Where();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks for confirmation through the JS handler first; declining leaves the list untouched.
        /// </summary>
        private async Task Delete(BusinessEntityList beList)
        {
            bool confirmed = await jsHandler.Confirm("This change is irreversible, do you want to continue?");
            if (confirmed)
            {
                // The Contains check makes a second delete of a list that is already gone do
                // nothing.
                if (SBE.LinkedLists.BusinessEntityList.Contains(beList))
                {
                    SBE.LinkedLists.BusinessEntityList.Remove(beList);
                    // Raising SBCListUpdated re-renders every subscribed component, this one
                    // included through OnSBCListUpdated.
                    appState.InvokeSBCListUpdated();
                    // The selection is matched by Name here rather than by reference, so deleting
                    // any list with the selected list's name also clears the editor.
                    if (businessEntityList != null && businessEntityList.Name == beList.Name)
                    {
                        businessEntityList = null;
                    }
                    // Goes through InvokeAsync so the render request runs on the renderer's
                    // context after the awaited JS call.
                    await InvokeAsync(StateHasChanged);
                }
            }
        }

        /// <summary>
        /// Sets beList as the selection, resolves its pair, ensures the query extension objects
        /// exist, and then reports the new location to uriUpdate. Table rows only pass lists taken
        /// from the collection.
        /// </summary>
        private void BeListSelected(BusinessEntityList beList)
        {

            businessEntityList = beList;
            if (businessEntityList != null)
            {
                var relatedBeName = Sbel.FirstOrDefault(x => x.SilverBusinessEntityListName == businessEntityList.BaseListName);
                // When no pair is found, the previous list's pairing is cleared, so "No paired
                // Business Entity!" shows.
                PairedBusinessEntity = null;
                if (relatedBeName != null && beEMList != null)
                {
                    PairedBusinessEntity = beEMList.FirstOrDefault(x => x.Name == relatedBeName.Name);
                }
            }

            // Filled in here so RenderQueryExtensions always has Where, OrderBy and
            // ExcludeProperties to pass down.
            businessEntityList.ExcludeProperties = businessEntityList.ExcludeProperties ?? new ExcludeProperties();
            businessEntityList.Domain.OleDB.QueryExtensions.OrderBy = businessEntityList.Domain.OleDB.QueryExtensions.OrderBy ?? new OrderBy();
            businessEntityList.Domain.OleDB.QueryExtensions.Where = businessEntityList.Domain.OleDB.QueryExtensions.Where ?? new Where();

            // The path segments are "LinkedLists" followed by the list name, the same shape
            // LoadRelatedData parses from Uri to find a list.
            UriInfo startInfo = new UriInfo(false, false, UriInfo.UriEntityType.ControllerMenu, SBC.Name, new List<string>() { "LinkedLists", beList.Name });
            uriUpdate.InvokeControllerUriUpdate(startInfo);
        }

        /// <summary>
        /// Detaches the handler so appState stops calling into this instance once it is disposed.
        /// </summary>
        void IDisposable.Dispose()
        {
            appState.SBCListUpdated -= this.OnSBCListUpdated;
        }

        private void OnSBCListUpdated()
        {
            // The event can be raised from outside this component's render context, so the render
            // request goes through InvokeAsync.
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// ItemData is the picked entity. The list's Name is overwritten with its
        /// BusinessEntityName, and the pair is then looked up by that name in a fresh GetList
        /// result rather than through Sbel. When ItemData is null, nothing changes.
        /// </summary>
        private void SbeSelected(ChangeEventArgs<string, SilverBusinessEntityEditModel> args)
        {
            if (args.ItemData != null)
            {
                businessEntityList.Name = args.ItemData.BusinessEntityName;

                PairedBusinessEntity = beEs.GetList(this.Solution).FirstOrDefault(x => x.Name == businessEntityList.Name);
            }
        }

        private void WhereChanged(Where where)
        {
        }

        private void OrderByChanged(OrderBy orderby)
        {
        }

        private void ExcludedPropertyChanged(ExcludeProperties prop)
        {
        }
    }
}
