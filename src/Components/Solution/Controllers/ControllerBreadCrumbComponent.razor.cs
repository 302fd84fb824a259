/*
 * Renders a horizontal breadcrumb strip for one controller edit model. It shows four cards
 * separated by chevrons: the base entities, the owning business entity with a security indicator,
 * the business entity list, and a highlighted card for the controller itself with linked-list,
 * sub-controller and preview indicators. BuildRenderTree writes the markup by hand with fixed
 * sequence numbers, and GetLink builds every editor URL from the solution configuration ID and
 * entity names. OnInitialized subscribes to two app-state events that each trigger a re-render,
 * and Dispose removes those handlers again. Nothing renders while SBC is null.
 */
using global::Silver.Blazor.Editor.Components.Solution.BusinessEntityComp;
using global::Silver.Blazor.Editor.Data;
using global::Silver.Models.EditModel;
using global::Silver.Models.EditModel.BusinessEntity;
using global::Silver.Models.EditModel.Controller;
using global::Silver.Services.EditorServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Data.SqlClient;
using Silver.Core;
using Syncfusion.Blazor.Spinner;
using System.Linq.Expressions;

namespace Silver.Blazor.Editor.Components.Solution.Controllers;

/// <summary>
/// Implements IDisposable so the event handlers attached in OnInitialized are detached and appState
/// no longer holds a reference to a discarded component.
/// </summary>
public class ControllerBreadCrumbComponent : SilverSolutionComponentBase, IDisposable
{
    /// <summary>
    /// Separator placed between the cards; it goes through AddMarkupContent, so it is emitted as
    /// raw HTML rather than escaped text.
    /// </summary>
    private const string Chevron = "<div><i class=\"fas fa-chevron-right text-steel\"></i></div>\n\n        ";

    /// <summary>
    /// Shared editor state whose SBCListUpdated and SBCMethodUpdated events make this breadcrumb
    /// re-render.
    /// </summary>
    [Inject]
    private IEditorAppState appState { get; set; }
    [Inject]
    private IBaseEntityEditService baseEES { get; set; }
    [Inject]
    private IBusinessEntityListEditService belService { get; set; }
    [Inject]
    private IBusinessEntityEditService beService { get; set; }
    /// <summary>
    /// Controller being displayed; its SilverBusinessEntity chain supplies the base entities, the
    /// business entity and the list shown in the other cards.
    /// </summary>
    [Parameter]
    public BusinessControllerEditModel SBC { get; set; }

    /// <summary>
    /// Every OpenElement/OpenComponent must be matched by a CloseElement/CloseComponent in the same
    /// nesting order, or the render tree is malformed. Sequence numbers are fixed per call site, so
    /// the loop reuses 15 to 29 for every base entity.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no controller the component renders nothing, though the event subscriptions still
        // cause empty re-renders.
        if (SBC is null)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex w-100 align-items-center p-2");
        builder.AddAttribute(2, "style", "height:110px;");

        // Base entities
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "h-100 p-0 mx-2 navigation-breadcrumb");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "border rounded mx-2 h-100 p-2 d-flex bse-breadcrumb");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "col-12 m-0 p-0");
        builder.AddMarkupContent(9, "<span>Used in <strong>BaseEntities</strong></span>\n                    ");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "overflow-auto d-flex flex-column");
        builder.AddAttribute(12, "style", "height: 40px;");
        builder.OpenElement(13, "ul");
        builder.AddAttribute(14, "class", "list-unstyled m-0");
        // Each link in the chain may be null; a null or empty collection leaves the list empty
        // while the card and its heading still render.
        var baseEntities = SBC?.SilverBusinessEntity?.BusinessEntity?.BaseEntities;
        if (baseEntities != null && baseEntities.Any())
        {
            foreach (BaseEntityEditModel baseEntity in baseEntities)
            {
                builder.OpenElement(15, "li");
                builder.AddAttribute(16, "class", "font-weight-bold d-flex justify-content-between bread-crumb-ellipsis-li");
                builder.OpenElement(17, "a");
                builder.AddAttribute(18, "class", "be-ellipsis");
                builder.AddAttribute(19, "style", "text-decoration:none;");
                builder.AddAttribute(20, "href", GetLink("base", baseEntity.Name));
                // Stops the click from bubbling to ancestor handlers while the anchor still
                // follows its href.
                builder.AddEventStopPropagationAttribute(21, "onclick", true);
                builder.AddAttribute(22, "title", $"Navigate to {baseEntity.Name} base entity");
                builder.AddAttribute(23, "target", "_self");
                builder.AddContent(24, baseEntity.Name);
                builder.CloseElement();
                builder.AddMarkupContent(25, "\n                                        ");
                builder.OpenElement(26, "small");
                builder.AddAttribute(27, "class", "align-self-center font-italic be-small-ellipsis");
                builder.AddAttribute(28, "title", $"{baseEntity.Name} table name");
                // The bracketed source name is shown next to each base entity; the title describes
                // it as the table name.
                builder.AddContent(29, $"({baseEntity.Domain.GetSourceName()})");
                builder.CloseElement();
                builder.CloseElement();
            }
        }
        // Closes, in order, the ul, the scrolling div, the col-12 div, the bordered card and the
        // card wrapper opened at sequence 3; the outer flex div stays open.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(30, "\n\n        ");
        builder.AddMarkupContent(31, Chevron);

        // Business entity
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "h-100 p-0 mx-2 navigation-breadcrumb");
        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "h-100 border rounded mx-2 p-2 d-flex bse-breadcrumb");
        builder.OpenElement(36, "div");
        builder.AddAttribute(37, "class", "col-8 m-0 p-0");
        builder.AddMarkupContent(38, "<span>Used in <strong>BusinessEntities</strong></span>\n                    ");
        builder.OpenElement(39, "ul");
        builder.AddAttribute(40, "class", "list-unstyled m-0");
        // The link appears only when a business entity exists, but the security indicator below is
        // rendered in either case and then receives null as BSE.
        if (SBC?.SilverBusinessEntity?.BusinessEntity is not null)
        {
            builder.OpenElement(41, "li");
            builder.AddAttribute(42, "class", "font-weight-bold");
            builder.OpenElement(43, "a");
            builder.AddAttribute(44, "style", "text-decoration:none;");
            builder.AddAttribute(45, "href", GetLink("business", SBC?.SilverBusinessEntity?.BusinessEntity.Name));
            builder.AddContent(46, SBC?.SilverBusinessEntity?.BusinessEntity.Name);
            builder.CloseElement();
            builder.CloseElement();
        }
        // Closes the ul and the col-8 column so the indicator column can sit beside them inside
        // the same card.
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(47, "\n\n                ");
        builder.OpenElement(48, "div");
        builder.AddAttribute(49, "class", "col-4 m-0 p-0 ");
        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "style", "margin-top: 20px !important");
        builder.OpenElement(52, "table");
        builder.AddAttribute(53, "class", "table table-sm table-valign-center table-borderless indicator-table");
        builder.OpenElement(54, "tbody");
        builder.OpenElement(55, "tr");
        builder.AddMarkupContent(56, "<td></td>\n\n                                    ");
        builder.OpenElement(57, "td");
        builder.OpenComponent<BSESecurityIndicator>(58);
        builder.AddComponentParameter(59, "BSE", SBC?.SilverBusinessEntity?.BusinessEntity);
        builder.AddComponentParameter(60, "DirectApplyChange", true);
        builder.CloseComponent();
        // Eight closes unwind td, tr, tbody, table, the margin div, the col-4 column, the bordered
        // card and the wrapper opened at sequence 32.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(61, "\n\n        ");
        builder.AddMarkupContent(62, Chevron);

        // Business entity list
        builder.OpenElement(63, "div");
        builder.AddAttribute(64, "class", "h-100 p-0 mx-2 navigation-breadcrumb");
        builder.OpenElement(65, "div");
        builder.AddAttribute(66, "class", "h-100 border rounded mx-2 p-2 bse-breadcrumb");
        builder.AddMarkupContent(67, "<span>Used in <strong>BusinessEntityLists</strong></span>\n                    ");
        builder.OpenElement(68, "div");
        builder.AddAttribute(69, "class", "overflow-auto");
        builder.AddAttribute(70, "style", "height: 40px;");
        builder.OpenElement(71, "ul");
        builder.AddAttribute(72, "class", "list-unstyled m-0");
        if (SBC?.SilverBusinessEntity?.BusinessEntityList is not null)
        {
            builder.OpenElement(73, "li");
            builder.AddAttribute(74, "class", "font-weight-bold");
            builder.OpenElement(75, "a");
            builder.AddAttribute(76, "style", "text-decoration:none;");
            // A "bel" link is nested under the business entity's name, so GetLink also reads
            // SBC.SilverBusinessEntity.BusinessEntity, not just the list name passed in.
            builder.AddAttribute(77, "href", GetLink("bel", SBC.SilverBusinessEntity.BusinessEntityList.Name));
            builder.AddContent(78, SBC?.SilverBusinessEntity?.BusinessEntityList?.Name);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(79, "\n\n        ");
        builder.AddMarkupContent(80, Chevron);

        // Current controller
        builder.OpenElement(81, "div");
        builder.AddAttribute(82, "class", "h-100 p-0 mx-2 navigation-breadcrumb");
        builder.OpenElement(83, "div");
        builder.AddAttribute(84, "class", "h-100 border rounded mx-2 p-2 border-steel breadcrumbs-card active d-flex");
        builder.OpenElement(85, "div");
        builder.AddAttribute(86, "class", "col-8 m-0 p-0");
        builder.AddMarkupContent(87, "<h5 class=\"m-0\">Current Controller</h5>\n                    ");
        builder.OpenElement(88, "h3");
        builder.AddAttribute(89, "class", "text-dark font-weight-bold bread-crumb-ellipsis bse-ellipsis m-0");
        builder.AddContent(90, SBC.Name);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(91, "\n                ");
        builder.OpenElement(92, "div");
        builder.AddAttribute(93, "class", "col-4 m-0 p-0 ");
        builder.OpenElement(94, "div");
        builder.AddAttribute(95, "style", "margin-top: 25px !important");
        builder.OpenElement(96, "table");
        builder.AddAttribute(97, "class", "table table-sm table-valign-center table-borderless indicator-table bread-crumb-style");
        builder.OpenElement(98, "tbody");
        builder.OpenElement(99, "tr");
        builder.OpenElement(100, "td");
        // Link is false for these indicators, and both set BreadCrumbStyle and OpenFromRight so
        // they fit the compact card.
        builder.OpenComponent<SBCLinkedListIndicator>(101);
        builder.AddComponentParameter(102, "SBC", SBC);
        builder.AddComponentParameter(103, "BreadCrumbStyle", true);
        builder.AddComponentParameter(104, "OpenFromRight", true);
        builder.AddComponentParameter(105, "Link", false);
        builder.CloseComponent();
        builder.CloseElement();
        // The sub-controller cell sits between the linked-list cell and the preview cell; its
        // sequence numbers 111 to 116 come after those of the preview cell that follows.
        builder.OpenElement(111, "td");
        builder.OpenComponent<SubControllerComponents.SBCSubControllerComponent>(112);
        builder.AddComponentParameter(113, "SBC", SBC);
        builder.AddComponentParameter(114, "BreadCrumbStyle", true);
        builder.AddComponentParameter(115, "OpenFromRight", true);
        builder.AddComponentParameter(116, "Link", false);
        builder.CloseComponent();
        builder.CloseElement();
        // Adds an empty spacer cell before the preview indicator's cell.
        builder.AddMarkupContent(106, "\n                               <td></td>\n                                ");
        builder.OpenElement(107, "td");
        builder.OpenComponent<SBCPreviewIndicator>(108);
        builder.AddComponentParameter(109, "SBC", SBC);
        builder.AddComponentParameter(110, "BreadCrumbStyle", true);
        builder.CloseComponent();
        builder.CloseElement();
        // Closes tr, tbody, table, the margin div, the col-4 column, the active card, its wrapper,
        // and finally the outer flex div opened at sequence 0.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The handlers are instance methods, so Dispose can remove the same delegates with -=.
    /// </summary>
    protected override void OnInitialized()
    {
        // Subscribe to both events
        appState.SBCListUpdated += OnSbcListUpdated;
        appState.SBCMethodUpdated += OnSbcMethodUpdated;
    }
    private void OnSbcListUpdated()
    {
        // Events may be raised outside the renderer's synchronization context; InvokeAsync
        // marshals StateHasChanged onto it. The returned task is not awaited.
        InvokeAsync(StateHasChanged);
    }
    private void OnSbcMethodUpdated()
    {
        InvokeAsync(StateHasChanged);
    }
    /// <summary>
    /// Removes both subscriptions; without this the app state would keep calling into a component
    /// that is no longer rendered.
    /// </summary>
    public void Dispose()
    {
        appState.SBCListUpdated -= OnSbcListUpdated;
        appState.SBCMethodUpdated -= OnSbcMethodUpdated;
    }

    /// <summary>
    /// Maps a short target type to an editor route under the current solution. Example: with
    /// configuration ID 5, ("base", "Customer") gives "/Editor/5/BaseEntities/Customer" and
    /// ("business", "Order") gives "/Editor/5/BusinessEntities/Order". Any other type string
    /// returns "", which becomes an empty href.
    /// </summary>
    private string GetLink(string targetType,string value)
    {
        if(targetType == "base")
        {
            return "/Editor/" + Solution.Configuration.ID.ToString() + "/BaseEntities/" + value;
        } else if (targetType == "business")
        {
            return "/Editor/" + Solution.Configuration.ID.ToString() + "/BusinessEntities/" + value ;
        } else if (targetType == "bel")
        {
            // With business entity "Order", ("bel", "OrderList") gives
            // "/Editor/5/BusinessEntities/Order/List/OrderList".
            return $"/Editor/{Solution.Configuration.ID.ToString()}/BusinessEntities/{SBC.SilverBusinessEntity.BusinessEntity.Name}/List/{value}";
        }
        else
        {
            return "";
        }
    }
    /// <summary>
    /// Lets a caller holding a reference to this component request a re-render; the await completes
    /// once StateHasChanged has run on the renderer's context.
    /// </summary>
    public async Task ChangeState()
    {
       await InvokeAsync(StateHasChanged); 
    }
}
