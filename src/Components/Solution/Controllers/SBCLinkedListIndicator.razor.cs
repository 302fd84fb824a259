/*
 * Shows a list icon that links to a controller's linked-lists page, beside a panel that names each
 * linked list of the business entity the controller uses. OnParametersSet finds that entity by
 * name in the entity service's list, and rendering draws nothing unless the entity has at least
 * one linked list. Each list name becomes an anchor, or, when Link is false, a clickable div that
 * calls OpenLinkedList to request the navigation through the URI update service. The layout flags
 * only add CSS classes to the icon and the panel.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Data;
using Silver.Models.EditModel.Controller;
using Silver.Models.EditModel.SilverBusinessEntity;
using Silver.Services.EditorServices;

namespace Silver.Blazor.Editor.Components.Solution.Controllers
{

    public class SBCLinkedListIndicator:SilverSolutionComponentBase
    {
        [Parameter] public BusinessControllerEditModel? SBC { get; set; }

        [Parameter] public bool BreadCrumbStyle { get; set; } = false;
        [Parameter] public bool OpenFromRight { get; set; } = false;
        [Parameter] public bool OpenFromSolutionCard { get; set; } = false;
        [Parameter] public bool OpenFromList { get; set; } = false;
        [Parameter] public bool Link { get; set; } = true;

        [Inject] IAppUriUpdate uriUpdate { get; set; }
        [Inject] IEditorAppState appState { get; set; }
        [Inject] ISilverBusinessEntityEditService silverBeService { get; set; }

        private SilverBusinessEntityEditModel? SBE { get; set; }
        private List<SilverBusinessEntityEditModel>? Sbel { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Each check guards the next dereference, so a missing controller, an unmatched
            // entity, no LinkedLists or an empty list renders nothing.
            if (SBC is null || SBE is null || SBE.LinkedLists is null || SBE.LinkedLists.BusinessEntityList is null || SBE.LinkedLists.BusinessEntityList.Count <= 0)
            {
                return;
            }

            // The solution ID is formatted once and used in the icon link and in every list link.
            var solutionId = Solution.Configuration.ID.ToString();

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "content-wrapper");

            builder.OpenElement(2, "a");
            builder.AddAttribute(3, "href", $"/Editor/{solutionId}/BusinessControllers/{SBC.Name}/LinkedLists");
            builder.AddAttribute(4, "class", "text-decoration-none " + (BreadCrumbStyle ? "bread-crumb-style" : ""));
            // Stopping propagation keeps clicks on the icon from reaching click handlers on
            // enclosing elements.
            builder.AddEventStopPropagationAttribute(5, "onclick", true);
            builder.AddMarkupContent(6, "<i class=\"fas fa-th-list\"></i>");
            builder.CloseElement();

            builder.OpenElement(8, "div");
            // With only OpenFromRight set, the class becomes "content-modal open-from-right"
            // followed by blank separators for the unset flags.
            builder.AddAttribute(9, "class", "content-modal " + (OpenFromRight ? "open-from-right" : "open-from-left") + " " + (BreadCrumbStyle ? "bread-crumb-style" : "") + " " + (OpenFromList ? "open-from-list" : "") + " " + (OpenFromSolutionCard ? "open-from-solution-card" : ""));
            foreach (var list in SBE.LinkedLists.BusinessEntityList)
            {
                // Null entries and entries without a name are skipped, because the name is needed
                // for the link text and the route.
                if (list?.Name is null)
                {
                    continue;
                }

                if (!Link)
                {
                    builder.OpenElement(10, "div");
                    builder.AddAttribute(11, "class", "text-primary");
                    // A foreach loop variable is fresh on each pass, so each div's lambda opens
                    // its own list.
                    builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenLinkedList(list.Name)));
                    builder.AddAttribute(13, "title", "Navigate to " + list.Name.ToLower() + " linked list");
                    builder.AddEventStopPropagationAttribute(14, "onclick", true);
                    builder.AddContent(15, list.Name);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(16, "a");
                    // A controller "Orders" with a list "Open" links to
                    // /Editor/{solutionId}/BusinessControllers/Orders/LinkedLists/Open.
                    builder.AddAttribute(17, "href", $"/Editor/{solutionId}/BusinessControllers/{SBC.Name}/LinkedLists/{list.Name}");
                    builder.AddAttribute(18, "class", "text-decoration-none");
                    builder.AddAttribute(19, "title", "Navigate to " + list.Name + " linked list");
                    builder.AddContent(20, list.Name);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            if (SBC is not null)
            {
                // When SBC is null, SBE keeps its earlier value; when no entity name matches,
                // FirstOrDefault leaves SBE null and the render guard shows nothing.
                this.Sbel = this.silverBeService.GetList(Solution);
                this.SBE = this.Sbel.FirstOrDefault(x => x.Name == SBC.SilverBusinessEntities.SilverBusinessEntity.Name);
            }
        }

        public void OpenLinkedList(string listName)
        {
            // SBC is dereferenced unguarded, which is sound here because this is reached only from
            // divs that render after SBC passed the null check.
            var uriInfo = new UriInfo(false, true, UriInfo.UriEntityType.Controller, SBC.Name, new List<string> { "LinkedLists" });
            if (!string.IsNullOrEmpty(listName))
            {
                // With list "Open" the layers become ["LinkedLists", "Open"]. An empty name leaves
                // only the linked-lists page.
                uriInfo.Layers.Add(listName);
            }
            this.uriUpdate.InvokeControllerUriUpdate(uriInfo);
        }
    
    }
}
