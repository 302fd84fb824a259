/*
 * Renders an eye icon that links to the controller's live version at the root path named after it,
 * for example "/Orders" for a controller named Orders. BreadCrumbStyle and CustomAnchorClass only
 * add CSS classes, and nothing renders while SBC is null.
 */
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Silver.Models.EditModel.Controller;

namespace Silver.Blazor.Editor.Components.Solution.Controllers
{

    public class SBCPreviewIndicator:SilverSolutionComponentBase
    {
        [Parameter] public BusinessControllerEditModel? SBC { get; set; }
        [Parameter] public bool BreadCrumbStyle { get; set; } = false;
        [Parameter] public string? CustomAnchorClass { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (SBC is null)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "content-wrapper");
            builder.OpenElement(2, "a");
            builder.AddAttribute(3, "href", "/" + SBC.Name);
            builder.AddAttribute(4, "title", "View " + SBC.Name + " live version ");
            builder.AddAttribute(5, "class", "text-decoration-none " + (BreadCrumbStyle ? "bread-crumb-style" : "") + " " + CustomAnchorClass);
            // Stopping propagation keeps the icon click from also triggering click handlers on
            // enclosing elements.
            builder.AddEventStopPropagationAttribute(6, "onclick", true);
            builder.AddMarkupContent(7, "<i class=\"fas fa-eye\"></i>");
            builder.CloseElement();
            builder.CloseElement();
        }

    }
}
