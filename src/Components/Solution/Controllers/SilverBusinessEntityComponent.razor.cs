/*
 * Renders an editing table for one business entity of a controller and binds each input directly
 * to the model objects passed in through SBC. OnParametersSet fills SilverBe, the candidate main
 * lists and the dashboard layouts from the injected services. BuildRenderTree then reads those
 * fields and writes user changes back through ValueChanged callbacks, so edits land on the shared
 * model objects and not on anything held here. Some inputs bind to
 * SBC.SilverBusinessEntities.SilverBusinessEntity and others to SilverBe, which is
 * SBC.SilverBusinessEntity, so the form writes into two separate model paths. Nothing is saved by
 * this component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Components.General.SilverVariable;
using Silver.Blazor.Editor.Components.Solution.Cards.Utils;
using Silver.Models.Dashboard.Grid;
using Silver.Models.EditModel.SilverBusinessEntity;
using Silver.Models.ViewModels;
using Silver.Services;
using Silver.Services.EditorServices;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;

namespace Silver.Blazor.Editor.Components.Solution.Controllers
{
    /// <summary>
    /// Keeps no edited values of its own; besides the lookup lists built in OnParametersSet, every
    /// value the user changes lives on the SBC model.
    /// </summary>
    public class SilverBusinessEntityComponent : SilverSolutionComponentBase
    {
        /// <summary>
        /// Must be set before the first render, because OnParametersSet and BuildRenderTree both
        /// read through SBC with no null check.
        /// </summary>
        [Parameter]
        public Silver.Models.EditModel.Controller.BusinessControllerEditModel SBC { get; set; }
        /// <summary>
        /// Reassigned from SBC.SilverBusinessEntity on each parameter update; the Name, Display
        /// Text and all main-list inputs read and write through it.
        /// </summary>
        public SilverBusinessEntityEditModel SilverBe { get; set; }
        Silver.Models.EditModel.Controller.SilverBusinessEntity silverBe { get; set; }
        [Inject] private ISolutionService solutionService { get; set; }
        [Inject] private ISilverBusinessEntityEditService silverBeService { get; set; }
        [Inject] private IBusinessEntityListEditService belService { get; set; }
        [Inject] private IBusinessEntityEditService beService { get; set; }
        /// <summary>
        /// Used only as placeholder text in the Grid Class box and never written into the model, so
        /// an empty GridContainerClass stays empty.
        /// </summary>
        string gridClassPlaceHolder = "grid-default-container";
        List<SilverComboBoxModel> pageSizes;
        List<SilverBusinessEntityEditModel> silverBeList;
        List<GridLayoutModel> gridLayoutList;
        /// <summary>
        /// Main lists whose BusinessEntityName matches the edited entity. They are rebuilt in
        /// OnParametersSet and serve as the Main List dropdown source.
        /// </summary>
        public IEnumerable<Silver.Models.EditModel.BusinessEnitytList.BusinessEntityListEditModel> relatedMainList;

        protected override void OnInitialized()
        {
        }

        /// <summary>
        /// Each builder call carries a fixed sequence number that Blazor's diff uses to match nodes
        /// between renders. The numbers must stay tied to their place in the code. Gaps are
        /// harmless, and the conditional rows keep their own numbers so they can appear and vanish
        /// without disturbing the others.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Nothing renders until both entity objects exist. If either is null, the component
            // yields an empty fragment instead of failing on the many property reads below.
            if (SBC.SilverBusinessEntities.SilverBusinessEntity != null && SilverBe != null)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "container-fluid card");
                __builder.OpenElement(2, "table");
                __builder.AddAttribute(3, "class", "table table-sm table-valign-center");
                // A fixed layout keeps column widths independent of cell content. Each row is laid
                // out as 2+3+1+2+3 = 11 column units: a label and input on the left, a one-unit
                // gap, then a label and input on the right.
                __builder.AddAttribute(4, "style", "table-layout:fixed;");
                __builder.OpenElement(5, "tbody");

                // Name / Display Text
                __builder.OpenElement(6, "tr");
                // Label cells never change between renders, so they are emitted as plain markup
                // rather than as elements with attributes.
                __builder.AddMarkupContent(7, "<td colspan=\"2\">Name</td>");
                __builder.OpenElement(8, "td");
                __builder.AddAttribute(9, "colspan", "3");
                __builder.OpenComponent<SfTextBox>(10);
                // Only Enabled and Value are passed and no ValueChanged is wired, so the entity
                // name is shown but cannot be edited here.
                __builder.AddAttribute(11, "Enabled", false);
                __builder.AddAttribute(12, "Value", SilverBe.Name);
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(13, "<td colspan=\"1\"></td>");
                __builder.AddMarkupContent(14, "<td colspan=\"2\">Display Text</td>");
                __builder.OpenElement(15, "td");
                __builder.AddAttribute(16, "colspan", "3");
                // Display Text writes into SilverBe, unlike UI Name on the next row, which writes
                // into SBC.SilverBusinessEntities.SilverBusinessEntity.
                __builder.OpenComponent<SilverDynamicVariableTextbox>(17);
                __builder.AddAttribute(18, "Text", SilverBe.DisplayText);
                __builder.AddAttribute(19, "TextChanged", EventCallback.Factory.Create<string>(this, (string __value) => SilverBe.DisplayText = __value));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();

                // UI Name / Behaviour
                __builder.OpenElement(21, "tr");
                __builder.AddMarkupContent(22, "<td colspan=\"2\">UI Name</td>");
                __builder.OpenElement(23, "td");
                __builder.AddAttribute(24, "colspan", "3");
                __builder.OpenComponent<SfTextBox>(25);
                // The entity name serves as the placeholder, so the box shows that name until a UI
                // name is typed.
                __builder.AddAttribute(26, "Placeholder", SBC.SilverBusinessEntities.SilverBusinessEntity.Name);
                __builder.AddAttribute(27, "Value", SBC.SilverBusinessEntities.SilverBusinessEntity.UiName);
                __builder.AddAttribute(28, "ValueChanged", EventCallback.Factory.Create<string>(this, (string __value) => SBC.SilverBusinessEntities.SilverBusinessEntity.UiName = __value));
                // The expression tells the input which model field it edits, and Blazor form
                // validation uses it to locate messages. The assignment itself happens in
                // ValueChanged.
                __builder.AddAttribute(29, "ValueExpression", (Expression<Func<string>>)(() => SBC.SilverBusinessEntities.SilverBusinessEntity.UiName));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(30, "<td colspan=\"1\"></td>");
                __builder.AddMarkupContent(31, "<td colspan=\"2\">Behaviour</td>");
                __builder.OpenElement(32, "td");
                __builder.AddAttribute(33, "colspan", "3");
                __builder.OpenComponent<SfDropDownList<string, SilverComboBoxModel>>(34);
                // The two choices are rebuilt on every render. Each entry passes the same label
                // twice, and the field settings below map the model's Text and Value properties.
                __builder.AddAttribute(35, "DataSource", new List<SilverComboBoxModel>() { new SilverComboBoxModel("Main", "Main", null, null), new SilverComboBoxModel("Extended List Search", "Extended List Search", null, null), });
                __builder.AddAttribute(36, "Value", SBC.SilverBusinessEntities.SilverBusinessEntity.Behaviour);
                __builder.AddAttribute(37, "ValueChanged", EventCallback.Factory.Create<string>(this, (string __value) => SBC.SilverBusinessEntities.SilverBusinessEntity.Behaviour = __value));
                __builder.AddAttribute(38, "ValueExpression", (Expression<Func<string>>)(() => SBC.SilverBusinessEntities.SilverBusinessEntity.Behaviour));
                __builder.AddAttribute(39, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    // DropDownListFieldSettings inside ChildContent names the model properties
                    // that supply the displayed text and the stored value.
                    childBuilder.OpenComponent<DropDownListFieldSettings>(40);
                    childBuilder.AddAttribute(41, "Text", "Text");
                    childBuilder.AddAttribute(42, "Value", "Value");
                    childBuilder.CloseComponent();
                }));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();

                // Main List / Active
                __builder.OpenElement(44, "tr");
                __builder.AddMarkupContent(45, "<td colspan=\"2\">Main List</td>");
                __builder.OpenElement(46, "td");
                __builder.AddAttribute(47, "colspan", "3");
                __builder.OpenComponent<SfDropDownList<string, Silver.Models.EditModel.BusinessEnitytList.BusinessEntityListEditModel>>(48);
                // If no list matches the entity, this source is empty and there is nothing to
                // pick.
                __builder.AddAttribute(49, "DataSource", relatedMainList);
                // Requires SilverBe.MainList and its BusinessEntityList to be set; the guard at
                // the top checks only the two entity objects.
                __builder.AddAttribute(50, "Value", SilverBe.MainList.BusinessEntityList.BaseListName);
                __builder.AddAttribute(51, "ValueChanged", EventCallback.Factory.Create<string>(this, (string __value) => SilverBe.MainList.BusinessEntityList.BaseListName = __value));
                __builder.AddAttribute(52, "ValueExpression", (Expression<Func<string>>)(() => SilverBe.MainList.BusinessEntityList.BaseListName));
                __builder.AddAttribute(53, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenComponent<DropDownListFieldSettings>(54);
                    // Both text and value come from Name, so picking a list named Orders stores
                    // Orders in BaseListName.
                    childBuilder.AddAttribute(55, "Value", "Name");
                    childBuilder.AddAttribute(56, "Text", "Name");
                    childBuilder.CloseComponent();
                }));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(57, "<td colspan=\"1\"></td>");
                __builder.AddMarkupContent(58, "<td colspan=\"2\">Active</td>");
                __builder.OpenElement(59, "td");
                __builder.AddAttribute(60, "colspan", "3");
                __builder.OpenComponent<SfSwitch<bool>>(61);
                // Active and Use LazyLoad bind to SBC.SilverBusinessEntities.SilverBusinessEntity,
                // while Page Size and Direct Search bind to the main list inside SilverBe.
                __builder.AddAttribute(62, "Checked", SBC.SilverBusinessEntities.SilverBusinessEntity.Active);
                __builder.AddAttribute(63, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool __value) => SBC.SilverBusinessEntities.SilverBusinessEntity.Active = __value));
                __builder.AddAttribute(64, "CheckedExpression", (Expression<Func<bool>>)(() => SBC.SilverBusinessEntities.SilverBusinessEntity.Active));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();

                // Main List: UI Name / Use LazyLoad
                __builder.OpenElement(66, "tr");
                __builder.AddMarkupContent(67, "<td colspan=\"2\">Main List: UI Name</td>");
                __builder.OpenElement(68, "td");
                __builder.AddAttribute(69, "colspan", "3");
                __builder.OpenComponent<SfTextBox>(70);
                // The placeholder follows the selected main list, so choosing another list changes
                // the hint on the next render.
                __builder.AddAttribute(71, "Placeholder", SilverBe.MainList.BusinessEntityList.BaseListName);
                __builder.AddAttribute(72, "Value", SilverBe.MainList.BusinessEntityList.UiName);
                __builder.AddAttribute(73, "ValueChanged", EventCallback.Factory.Create<string>(this, (string __value) => SilverBe.MainList.BusinessEntityList.UiName = __value));
                __builder.AddAttribute(74, "ValueExpression", (Expression<Func<string>>)(() => SilverBe.MainList.BusinessEntityList.UiName));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(75, "<td colspan=\"1\"></td>");
                __builder.AddMarkupContent(76, "<td colspan=\"2\">Use LazyLoad</td>");
                __builder.OpenElement(77, "td");
                __builder.AddAttribute(78, "colspan", "3");
                __builder.OpenComponent<SfSwitch<bool>>(79);
                __builder.AddAttribute(80, "Checked", SBC.SilverBusinessEntities.SilverBusinessEntity.UseLazyLoad);
                __builder.AddAttribute(81, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool __value) => SBC.SilverBusinessEntities.SilverBusinessEntity.UseLazyLoad = __value));
                __builder.AddAttribute(82, "CheckedExpression", (Expression<Func<bool>>)(() => SBC.SilverBusinessEntities.SilverBusinessEntity.UseLazyLoad));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();

                // Page Size / Direct Search
                __builder.OpenElement(84, "tr");
                __builder.AddMarkupContent(85, "<td colspan=\"2\">Page Size</td>");
                __builder.OpenElement(86, "td");
                __builder.AddAttribute(87, "colspan", "3");
                __builder.OpenComponent<SfDropDownList<int, int>>(88);
                // Only these seven sizes are offered. A stored PageSize outside the set, such as
                // 30, is not among the options.
                __builder.AddAttribute(89, "DataSource", new int[] { 5, 10, 15, 20, 25, 50, 150 });
                __builder.AddAttribute(90, "Value", SilverBe.MainList.BusinessEntityList.PageSize);
                __builder.AddAttribute(91, "ValueChanged", EventCallback.Factory.Create<int>(this, (int __value) => SilverBe.MainList.BusinessEntityList.PageSize = __value));
                __builder.AddAttribute(92, "ValueExpression", (Expression<Func<int>>)(() => SilverBe.MainList.BusinessEntityList.PageSize));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(93, "<td colspan=\"1\"></td>");
                __builder.AddMarkupContent(94, "<td colspan=\"2\">Direct Search</td>");
                __builder.OpenElement(95, "td");
                __builder.AddAttribute(96, "colspan", "3");
                __builder.OpenComponent<SfSwitch<bool>>(97);
                // Direct Search is stored on the selected main list's settings, not on the entity
                // itself.
                __builder.AddAttribute(98, "Checked", SilverBe.MainList.BusinessEntityList.DirectSearch);
                __builder.AddAttribute(99, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool __value) => SilverBe.MainList.BusinessEntityList.DirectSearch = __value));
                __builder.AddAttribute(100, "CheckedExpression", (Expression<Func<bool>>)(() => SilverBe.MainList.BusinessEntityList.DirectSearch));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();

                // Maximum Pages / List View Mode
                __builder.OpenElement(102, "tr");
                __builder.AddMarkupContent(103, "<td colspan=\"2\">Maximum Pages</td>");
                __builder.OpenElement(104, "td");
                __builder.AddAttribute(105, "colspan", "3");
                __builder.OpenComponent<SfNumericTextBox<int>>(106);
                // Min 0 keeps the value non-negative in the input. No upper limit is set.
                __builder.AddAttribute(107, "Min", 0);
                __builder.AddAttribute(108, "Value", SilverBe.MainList.BusinessEntityList.MaxPages);
                __builder.AddAttribute(109, "ValueChanged", EventCallback.Factory.Create<int>(this, (int __value) => SilverBe.MainList.BusinessEntityList.MaxPages = __value));
                __builder.AddAttribute(110, "ValueExpression", (Expression<Func<int>>)(() => SilverBe.MainList.BusinessEntityList.MaxPages));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(111, "<td colspan=\"1\"></td>");
                __builder.AddMarkupContent(112, "<td colspan=\"2\">List View Mode</td>");
                __builder.OpenElement(113, "td");
                __builder.AddAttribute(114, "colspan", "3");
                __builder.OpenElement(115, "div");
                __builder.AddAttribute(116, "class", "btn-group p-0 m-0 d-flex py-2");
                __builder.AddAttribute(117, "role", "group");

                // The three buttons act as a radio-style group. Each one appends active to its
                // class only when ListViewMode equals its own string. With mode grid, only the
                // Grid button is highlighted; with a null or unknown mode, none is.
                __builder.OpenElement(118, "button");
                __builder.AddAttribute(119, "class", "btn btn-outline-secondary px-1 py-0 " + (SilverBe.MainList.BusinessEntityList.ListViewMode == "list" ? "active" : ""));
                // The callback is created with this as its receiver, so the click also re-renders
                // this component. That updates the highlight and shows or hides the grid-only rows
                // below.
                __builder.AddAttribute(120, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SilverBe.MainList.BusinessEntityList.ListViewMode = "list"));
                // Suppresses the browser's default click action, so a button inside an enclosing
                // form does not submit that form.
                __builder.AddEventPreventDefaultAttribute(121, "onclick", true);
                __builder.AddContent(122, "List");
                __builder.CloseElement();

                __builder.OpenElement(124, "button");
                __builder.AddAttribute(125, "class", "btn btn-outline-secondary px-1 py-0 " + (SilverBe.MainList.BusinessEntityList.ListViewMode == "grid" ? "active" : ""));
                __builder.AddAttribute(126, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SilverBe.MainList.BusinessEntityList.ListViewMode = "grid"));
                __builder.AddEventPreventDefaultAttribute(127, "onclick", true);
                __builder.AddContent(128, "Grid");
                __builder.CloseElement();

                __builder.OpenElement(130, "button");
                __builder.AddAttribute(131, "class", "btn btn-outline-secondary px-1 py-0 text-nowrap " + (SilverBe.MainList.BusinessEntityList.ListViewMode == "both" ? "active" : ""));
                __builder.AddAttribute(132, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SilverBe.MainList.BusinessEntityList.ListViewMode = "both"));
                __builder.AddEventPreventDefaultAttribute(133, "onclick", true);
                __builder.AddContent(134, "Both");
                __builder.CloseElement();

                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();

                // Dashboard / Card Template
                __builder.OpenElement(136, "tr");
                __builder.AddMarkupContent(137, "<td colspan=\"2\">Dashboard</td>");
                __builder.OpenElement(138, "td");
                __builder.AddAttribute(139, "colspan", "3");
                __builder.OpenComponent<SfDropDownList<string, GridLayoutModel>>(140);
                __builder.AddAttribute(141, "DataSource", gridLayoutList);
                // Stores the layout Id rather than its name, because the field settings below map
                // Value to Id and Text to LayoutName.
                __builder.AddAttribute(142, "Value", SBC.SilverBusinessEntities.SilverBusinessEntity.DetailsPageLayout);
                __builder.AddAttribute(143, "ValueChanged", EventCallback.Factory.Create<string>(this, (string __value) => SBC.SilverBusinessEntities.SilverBusinessEntity.DetailsPageLayout = __value));
                __builder.AddAttribute(144, "ValueExpression", (Expression<Func<string>>)(() => SBC.SilverBusinessEntities.SilverBusinessEntity.DetailsPageLayout));
                __builder.AddAttribute(145, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenComponent<DropDownListFieldSettings>(146);
                    childBuilder.AddAttribute(147, "Text", "LayoutName");
                    childBuilder.AddAttribute(148, "Value", "Id");
                    childBuilder.CloseComponent();
                }));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(149, "<td colspan=\"1\"></td>");
                // Card Template is offered only for grid or both. In list mode the row ends after
                // the spacer cell and its right half stays empty.
                if (SilverBe.MainList.BusinessEntityList.ListViewMode == "grid" || SilverBe.MainList.BusinessEntityList.ListViewMode == "both")
                {
                    __builder.AddMarkupContent(150, "<td colspan=\"2\">Card Template</td>");
                    __builder.OpenElement(151, "td");
                    __builder.AddAttribute(152, "colspan", "3");
                    __builder.OpenComponent<CardDropDownComponent>(153);
                    // The chosen card is written to GridTemplate through ValueChanged. No
                    // ValueExpression is passed, unlike the other bound inputs.
                    __builder.AddAttribute(154, "Required", true);
                    __builder.AddAttribute(155, "BusinessEntityName", SilverBe.Name);
                    __builder.AddAttribute(156, "IsClearVisible", false);
                    __builder.AddAttribute(157, "Value", SilverBe.MainList.BusinessEntityList.GridTemplate);
                    __builder.AddAttribute(158, "ValueChanged", EventCallback.Factory.Create<string>(this, (string __value) => SilverBe.MainList.BusinessEntityList.GridTemplate = __value));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                }
                __builder.CloseElement();

                // Grid Class
                if (SilverBe.MainList.BusinessEntityList.ListViewMode == "grid" || SilverBe.MainList.BusinessEntityList.ListViewMode == "both")
                {
                    // The Grid Class row uses the same condition as Card Template, so both appear
                    // and disappear together when the view mode changes.
                    __builder.OpenElement(159, "tr");
                    // Three empty cells of 2, 3 and 1 units fill the left half, so Grid Class sits
                    // under Card Template in the right-hand pair.
                    __builder.AddMarkupContent(160, "<td colspan=\"2\"></td><td colspan=\"3\"></td><td colspan=\"1\"></td>");
                    __builder.AddMarkupContent(161, "<td colspan=\"2\">Grid Class</td>");
                    __builder.OpenElement(162, "td");
                    __builder.AddAttribute(163, "colspan", "3");
                    __builder.OpenComponent<SfTextBox>(164);
                    __builder.AddAttribute(165, "Placeholder", gridClassPlaceHolder);
                    __builder.AddAttribute(166, "Value", SilverBe.MainList.BusinessEntityList.GridContainerClass);
                    __builder.AddAttribute(167, "ValueChanged", EventCallback.Factory.Create<string>(this, (string __value) => SilverBe.MainList.BusinessEntityList.GridContainerClass = __value));
                    __builder.AddAttribute(168, "ValueExpression", (Expression<Func<string>>)(() => SilverBe.MainList.BusinessEntityList.GridContainerClass));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                    __builder.CloseElement();
                }

                // Closes tbody, table and the outer div, in reverse of the order they were opened.
                // Every Open needs a matching Close or the render tree is invalid.
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }
        /// <summary>
        /// Runs before the render that follows each parameter update, so the lookup lists match the
        /// current SBC and the inherited Solution. Each call queries the services again.
        /// </summary>
        protected override void OnParametersSet()
        {
            // Reassigned every time, so a new SBC replaces the object being edited rather than
            // merging with it.
            SilverBe = SBC.SilverBusinessEntity;
            var belList = belService.GetList(Solution);
            // Filters on the BusinessEntityName of SBC.SilverBusinessEntity. ToList materialises
            // the result once, so rendering does not rerun the query.
            relatedMainList = belList.Where(x => x.BusinessEntityName == SBC.SilverBusinessEntity.BusinessEntityName).ToList();
            gridLayoutList = new List<GridLayoutModel>();
            var solConfig = solutionService.GetSolutionConfigurations(Solution);
            // If the configuration has no layout collection, an empty one is assigned to it, so
            // the Where below yields an empty list instead of throwing.
            solConfig.BusinessEntityGridLayouts ??= new ObservableCollection<GridLayoutModel>();
            // Layouts are matched on SBC.Name, not on the BusinessEntityName used to filter the
            // main lists.
            gridLayoutList = solConfig.BusinessEntityGridLayouts.Where(d => d.BusinessEntity == SBC.Name).ToList();
        }
    }
}
