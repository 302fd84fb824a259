// Stand-in for Syncfusion Blazor's SfSpinner: a Bootstrap spinner-border with its label, shown while Visible.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Spinner
{
    public class SfSpinner : ComponentBase
    {
        [Parameter] public string Label { get; set; }
        [Parameter] public bool Visible { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            // Syncfusion's SfSpinner overlays its parent element. This stub renders inline in the
            // page flow instead.
            if (!Visible) return;
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "d-flex align-items-center gap-2");
            b.AddAttribute(2, "role", "status");
            b.AddMarkupContent(3, "<div class=\"spinner-border spinner-border-sm\"></div>");
            b.OpenElement(4, "span");
            b.AddContent(5, Label);
            b.CloseElement();
            b.CloseElement();
        }
    }
}
