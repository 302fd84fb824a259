/*
 * Wraps any child content in an inline span. While Show is true, a dark text bubble is added,
 * positioned above the content's centre. Hiding removes the bubble from the markup rather than
 * styling it away.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.Hub.Base
{
    /// <summary>
    /// Wraps ChildContent and, while Show is true, shows a small bubble with Text above it.
    /// </summary>
    public class NotificationTooltipComponent : SilverSolutionComponentBase
    {
        [Parameter] public string Text { get; set; }
        [Parameter] public bool Show { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "span");
            // position-relative makes this span the anchor for the bubble's bottom-100 and
            // start-50 placement, so the bubble sits above whatever ChildContent renders.
            builder.AddAttribute(1, "class", "position-relative d-inline-block");
            builder.AddContent(2, ChildContent);
            if (Show)
            {
                builder.OpenElement(3, "span");
                builder.AddAttribute(4, "class", "position-absolute bottom-100 start-50 translate-middle-x mb-1 px-2 py-1 rounded bg-dark text-white small text-nowrap");
                builder.AddAttribute(5, "role", "status");
                builder.AddContent(6, Text);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }
}
