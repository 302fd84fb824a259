// Stand-in for Syncfusion Blazor's SfDialogService: ConfirmAsync answered by the user through the SfDialogProvider the layout places once.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Popups
{
    /// <summary>Scoped service (registered by AddSyncfusionBlazor); needs an SfDialogProvider in the rendered layout.</summary>
    public class SfDialogService
    {
        TaskCompletionSource<bool> _pending;
        internal string Message { get; private set; }
        internal bool IsOpen => _pending != null;
        internal event Action Changed;

        /// <summary>Shows the message with OK and Cancel; true when the user clicks OK.</summary>
        public Task<bool> ConfirmAsync(string content)
        {
            // Only the message is taken here. Syncfusion's ConfirmAsync also accepts a title and
            // dialog options, so this confirmation never shows a title.
            if (Changed is null) throw new InvalidOperationException("SfDialogService.ConfirmAsync needs an SfDialogProvider rendered in the layout.");
            _pending?.TrySetResult(false);
            _pending = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Message = content;
            Changed?.Invoke();
            return _pending.Task;
        }

        internal void Answer(bool ok)
        {
            var pending = _pending;
            _pending = null;
            Message = null;
            Changed?.Invoke();
            pending?.TrySetResult(ok);
        }
    }

    /// <summary>Renders the confirmation dialog asked for through SfDialogService; place it once in the layout.</summary>
    public class SfDialogProvider : ComponentBase, IDisposable
    {
        [Inject] SfDialogService Service { get; set; }

        protected override void OnInitialized() => Service.Changed += OnChanged;
        void OnChanged() => _ = InvokeAsync(StateHasChanged);
        void IDisposable.Dispose() => Service.Changed -= OnChanged;

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Service.IsOpen) return;
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "modal d-block sf-confirm");
            b.AddAttribute(2, "tabindex", "-1");
            b.AddAttribute(3, "role", "dialog");
            b.AddAttribute(4, "style", "background-color: rgba(0,0,0,.5);");
            b.OpenElement(5, "div");
            b.AddAttribute(6, "class", "modal-dialog");
            b.OpenElement(7, "div");
            b.AddAttribute(8, "class", "modal-content");
            b.OpenElement(9, "div");
            b.AddAttribute(10, "class", "modal-body");
            b.AddContent(11, Service.Message);
            b.CloseElement();
            b.OpenElement(12, "div");
            b.AddAttribute(13, "class", "modal-footer");
            b.OpenElement(14, "button");
            b.AddAttribute(15, "type", "button");
            b.AddAttribute(16, "class", "btn btn-primary");
            b.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Service.Answer(true)));
            b.AddContent(18, "OK");
            b.CloseElement();
            b.OpenElement(19, "button");
            b.AddAttribute(20, "type", "button");
            b.AddAttribute(21, "class", "btn btn-secondary");
            b.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Service.Answer(false)));
            b.AddContent(23, "Cancel");
            b.CloseElement();
            b.CloseElement();
            b.CloseElement();
            b.CloseElement();
            b.CloseElement();
        }
    }
}
