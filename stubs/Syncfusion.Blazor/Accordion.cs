// Stand-in for Syncfusion Blazor's SfAccordion and its parts: Bootstrap accordion, items expand/collapse on header click.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Navigations
{
    /// <summary>Arguments of AccordionEvents.Collapsing: the position of the item that collapses.</summary>
    public class CollapseEventArgs
    {
        public int Index { get; set; }
    }

    public class SfAccordion : ComponentBase
    {
        internal readonly List<AccordionItem> Items = new();
        internal AccordionEvents Events { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "accordion");
            StandIn.Cascade(b, 2, this, ChildContent);
            b.CloseElement();
        }
    }

    public class AccordionItems : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
    }

    public class AccordionItem : ComponentBase, IDisposable
    {
        bool _expanded;
        bool? _lastExpanded;
        [CascadingParameter] SfAccordion Accordion { get; set; }
        [Parameter] public bool Expanded { get; set; }
        [Parameter] public string Header { get; set; }
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public RenderFragment HeaderTemplate { get; set; }
        [Parameter] public RenderFragment ContentTemplate { get; set; }

        protected override void OnInitialized() => Accordion?.Items.Add(this);
        void IDisposable.Dispose() => Accordion?.Items.Remove(this);

        protected override void OnParametersSet()
        {
            if (_lastExpanded == Expanded) return;
            _expanded = Expanded;
            _lastExpanded = Expanded;
        }

        async Task Toggle()
        {
            // Collapsing fires before the item closes, but the toggle always follows. Syncfusion's
            // CollapseEventArgs also carries Cancel, which lets a handler stop the collapse; this
            // stub's args carry only Index.
            if (_expanded && Accordion?.Events != null)
                await Accordion.Events.Collapsing.InvokeAsync(new CollapseEventArgs { Index = Accordion.Items.IndexOf(this) });
            _expanded = !_expanded;
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Visible) return;
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "accordion-item");
            b.OpenElement(2, "h2");
            b.AddAttribute(3, "class", "accordion-header");
            b.OpenElement(4, "button");
            b.AddAttribute(5, "type", "button");
            b.AddAttribute(6, "class", _expanded ? "accordion-button" : "accordion-button collapsed");
            b.AddAttribute(7, "aria-expanded", _expanded ? "true" : "false");
            b.AddAttribute(8, "onclick", EventCallback.Factory.Create(this, Toggle));
            if (HeaderTemplate != null) b.AddContent(9, HeaderTemplate); else b.AddContent(10, Header);
            b.CloseElement();
            b.CloseElement();
            if (_expanded)
            {
                b.OpenElement(11, "div");
                b.AddAttribute(12, "class", "accordion-collapse collapse show");
                b.OpenElement(13, "div");
                b.AddAttribute(14, "class", "accordion-body");
                b.AddContent(15, ContentTemplate);
                b.CloseElement();
                b.CloseElement();
            }
            b.CloseElement();
        }
    }

    public class AccordionEvents : ComponentBase, IDisposable
    {
        [CascadingParameter] SfAccordion Accordion { get; set; }
        /// <summary>
        /// Only Collapsing is accepted here. Syncfusion's AccordionEvents also offers Expanding,
        /// Expanded, Collapsed and Clicked.
        /// </summary>
        [Parameter] public EventCallback<CollapseEventArgs> Collapsing { get; set; }
        protected override void OnInitialized() { if (Accordion != null) Accordion.Events = this; }
        void IDisposable.Dispose() { if (Accordion?.Events == this) Accordion.Events = null; }
    }

    public class AccordionAnimationSettings : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
    }

    /// <summary>Accepted and ignored (no animation).</summary>
    public class AccordionAnimationCollapse : ComponentBase
    {
        [Parameter] public int Duration { get; set; }
    }

    /// <summary>Accepted and ignored (no animation).</summary>
    public class AccordionAnimationExpand : ComponentBase
    {
        [Parameter] public int Duration { get; set; }
    }
}
