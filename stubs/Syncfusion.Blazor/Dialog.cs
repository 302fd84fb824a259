// Stand-in for Syncfusion Blazor's SfDialog and its parts: a Bootstrap modal shown only while Visible.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Popups
{
    public enum ButtonType { Button, Submit }

    /// <summary>Arguments of DialogEvents.OnClose.</summary>
    public class BeforeCloseEventArgs { }

    /// <summary>Arguments of DialogEvents.OnOverlayModalClick.</summary>
    public class OverlayModalClickEventArgs { }

    public class SfDialog : ComponentBase
    {
        bool _shown;
        bool? _lastVisible;
        internal DialogEvents Events { get; set; }

        [Parameter] public string Header { get; set; }
        [Parameter] public bool IsModal { get; set; }
        [Parameter] public bool ShowCloseIcon { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public EventCallback<bool> VisibleChanged { get; set; }
        /// <summary>
        /// Accepted and ignored here, so the dialog never moves. Syncfusion's dialog lets the user
        /// drag it by its header when this is true.
        /// </summary>
        [Parameter] public bool AllowDragging { get; set; }
        [Parameter] public bool CloseOnEscape { get; set; } = true;
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void OnParametersSet()
        {
            if (_lastVisible == Visible) return;
            _shown = Visible;
            _lastVisible = Visible;
        }

        /// <summary>Closing by the user (close icon, Escape): raises OnClose, hides, and reports Visible false.</summary>
        async Task CloseAsync()
        {
            // BeforeCloseEventArgs has no Cancel in this stub, so an OnClose handler cannot keep
            // the dialog open as it can with Syncfusion's dialog. The dialog is always hidden
            // afterwards.
            if (Events != null) await Events.OnClose.InvokeAsync(new BeforeCloseEventArgs());
            _shown = false;
            await VisibleChanged.InvokeAsync(false);
        }

        async Task OverlayClick()
        {
            if (Events != null) await Events.OnOverlayModalClick.InvokeAsync(new OverlayModalClickEventArgs());
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!_shown) return;
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "modal d-block");
            b.AddAttribute(2, "tabindex", "-1");
            b.AddAttribute(3, "role", "dialog");
            b.AddAttribute(4, "style", IsModal ? "background-color: rgba(0,0,0,.5);" : "pointer-events: none;");
            if (IsModal) b.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OverlayClick));
            if (CloseOnEscape) b.AddAttribute(6, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, e => e.Key == "Escape" ? CloseAsync() : Task.CompletedTask));
            b.OpenElement(7, "div");
            b.AddAttribute(8, "class", "modal-dialog modal-dialog-scrollable");
            if (!string.IsNullOrEmpty(Width)) b.AddAttribute(9, "style", $"max-width: {Width};");
            b.AddEventStopPropagationAttribute(10, "onclick", true);
            b.OpenElement(11, "div");
            b.AddAttribute(12, "class", "modal-content");
            if (Header != null)
            {
                b.OpenElement(13, "div");
                b.AddAttribute(14, "class", "modal-header order-first");
                b.OpenElement(15, "h5");
                b.AddAttribute(16, "class", "modal-title");
                b.AddContent(17, Header);
                b.CloseElement();
                b.CloseElement();
            }
            StandIn.Cascade(b, 18, this, ChildContent);
            if (ShowCloseIcon)
            {
                b.OpenElement(19, "button");
                b.AddAttribute(20, "type", "button");
                b.AddAttribute(21, "class", "btn-close position-absolute top-0 end-0 m-3");
                b.AddAttribute(22, "aria-label", "Close");
                b.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync));
                b.CloseElement();
            }
            b.CloseElement();
            b.CloseElement();
            b.CloseElement();
        }
    }

    public class DialogEvents : ComponentBase, IDisposable
    {
        [CascadingParameter] SfDialog Dialog { get; set; }
        [Parameter] public EventCallback<BeforeCloseEventArgs> OnClose { get; set; }
        [Parameter] public EventCallback<OverlayModalClickEventArgs> OnOverlayModalClick { get; set; }
        protected override void OnInitialized() { if (Dialog != null) Dialog.Events = this; }
        void IDisposable.Dispose() { if (Dialog?.Events == this) Dialog.Events = null; }
    }

    /// <summary>Header and body of the dialog (flex order keeps the header first whatever the markup order).</summary>
    public class DialogTemplates : ComponentBase
    {
        [Parameter] public RenderFragment Header { get; set; }
        [Parameter] public RenderFragment Content { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (Header != null)
            {
                b.OpenElement(0, "div");
                b.AddAttribute(1, "class", "modal-header order-first");
                b.AddContent(2, Header);
                b.CloseElement();
            }
            if (Content != null)
            {
                b.OpenElement(3, "div");
                b.AddAttribute(4, "class", "modal-body");
                b.AddContent(5, Content);
                b.CloseElement();
            }
        }
    }

    /// <summary>The dialog's footer (flex order keeps it last).</summary>
    public class DialogButtons : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "modal-footer order-last");
            b.AddContent(2, ChildContent);
            b.CloseElement();
        }
    }

    public class DialogButton : ComponentBase
    {
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        [Parameter] public bool IsPrimary { get; set; }
        [Parameter] public string Content { get; set; }
        [Parameter] public ButtonType Type { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", Type == ButtonType.Submit ? "submit" : "button");
            b.AddAttribute(2, "class", IsPrimary ? "btn btn-primary" : "btn btn-secondary");
            b.AddAttribute(3, "onclick", OnClick);
            if (ChildContent != null) b.AddContent(4, ChildContent); else b.AddContent(5, Content);
            b.CloseElement();
        }
    }
}
