// Stand-in for Syncfusion Blazor's SfTab and its parts: Bootstrap nav-tabs, only the selected tab's content rendered.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Navigations;

namespace Syncfusion.Blazor.Navigations
{
    /// <summary>Arguments of TabEvents.Selected.</summary>
    public class SelectEventArgs
    {
        /// <summary>
        /// Only the new index is reported; Syncfusion's SelectEventArgs also carry the previous
        /// index and the selected item.
        /// </summary>
        public int SelectedIndex { get; set; }
    }

    /// <summary>Arguments of TabEvents.Selecting; set Cancel to keep the current tab.</summary>
    public class SelectingEventArgs
    {
        public bool IsSwiped { get; set; }
        public bool Cancel { get; set; }
    }

    public class SfTab : ComponentBase
    {
        readonly List<TabItem> _items = new();
        int _selected;
        int? _lastParam;
        internal TabEvents Events { get; set; }
        internal TabContent Content { get; set; }

        [Parameter] public int SelectedItem { get; set; }
        [Parameter] public EventCallback<int> SelectedItemChanged { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        /// <summary>The rendered item with this ID, or null.</summary>
        public TabItem GetTabItemById(string id) => _items.FirstOrDefault(i => i.ID == id);
        /// <summary>The rendered item at this position, or null.</summary>
        public TabItem GetTabItemByIndex(int index) => index >= 0 && index < _items.Count ? _items[index] : null;

        // A hidden selected tab gives way to the first visible one.
        internal TabItem SelectedTab => GetTabItemByIndex(_selected) is { Visible: true } item ? item : _items.FirstOrDefault(i => i.Visible);
        internal bool IsSelected(TabItem item) => item == SelectedTab;
        internal void Add(TabItem item) => _items.Add(item);
        internal void Remove(TabItem item) => _items.Remove(item);
        internal void RefreshContent() => Content?.Refresh();

        protected override void OnParametersSet()
        {
            if (_lastParam == SelectedItem) return;
            _selected = SelectedItem;
            _lastParam = SelectedItem;
            RefreshContent();
        }

        internal async Task SelectAsync(TabItem item)
        {
            int index = _items.IndexOf(item);
            if (index < 0 || index == _selected) return;
            if (Events != null)
            {
                // These arguments never name the tab being selected, and IsSwiped always stays
                // false. Syncfusion's SelectingEventArgs also report the index being selected and
                // set IsSwiped when a swipe started the change.
                var selecting = new SelectingEventArgs();
                await Events.Selecting.InvokeAsync(selecting);
                if (selecting.Cancel) return;
            }
            _selected = index;
            await SelectedItemChanged.InvokeAsync(index);
            if (Events != null) await Events.Selected.InvokeAsync(new SelectEventArgs { SelectedIndex = index });
            StateHasChanged();
            foreach (var i in _items.ToList()) i.Refresh();
            RefreshContent();
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "sf-tab");
            StandIn.Cascade<SfTab>(b, 2, this, content =>
            {
                content.AddContent(0, ChildContent);
                content.OpenElement(1, "div");
                content.AddAttribute(2, "class", "tab-content pt-2");
                content.OpenComponent<TabContent>(3);
                content.CloseComponent();
                content.CloseElement();
            });
            b.CloseElement();
        }
    }

    public class TabItems : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "ul");
            b.AddAttribute(1, "class", "nav nav-tabs");
            b.AddAttribute(2, "role", "tablist");
            b.AddContent(3, ChildContent);
            b.CloseElement();
        }
    }

    public class TabItem : ComponentBase, IDisposable
    {
        [CascadingParameter] SfTab Tab { get; set; }
        [Parameter] public string ID { get; set; }
        [Parameter] public int TabIndex { get; set; }
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public RenderFragment HeaderTemplate { get; set; }
        [Parameter] public RenderFragment ContentTemplate { get; set; }

        protected override void OnInitialized() => Tab?.Add(this);
        protected override void OnParametersSet() { if (Tab?.IsSelected(this) == true) Tab.RefreshContent(); }
        internal void Refresh() => StateHasChanged();
        void IDisposable.Dispose() => Tab?.Remove(this);

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Visible || Tab is null) return;
            bool active = Tab.IsSelected(this);
            b.OpenElement(0, "li");
            b.AddAttribute(1, "class", "nav-item");
            b.AddAttribute(2, "role", "presentation");
            b.OpenElement(3, "button");
            b.AddAttribute(4, "type", "button");
            b.AddAttribute(5, "class", active ? "nav-link active" : "nav-link");
            b.AddAttribute(6, "role", "tab");
            b.AddAttribute(7, "aria-selected", active ? "true" : "false");
            if (ID != null) b.AddAttribute(8, "id", "tab-" + ID);
            b.AddAttribute(9, "onclick", EventCallback.Factory.Create(this, () => Tab.SelectAsync(this)));
            b.AddContent(10, HeaderTemplate ?? ChildContent);
            b.CloseElement();
            b.CloseElement();
        }
    }

    public class TabHeader : ComponentBase
    {
        [Parameter] public string Text { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, Text);
    }

    public class TabEvents : ComponentBase, IDisposable
    {
        [CascadingParameter] SfTab Tab { get; set; }
        [Parameter] public EventCallback<SelectEventArgs> Selected { get; set; }
        [Parameter] public EventCallback<SelectingEventArgs> Selecting { get; set; }
        protected override void OnInitialized() { if (Tab != null) Tab.Events = this; }
        void IDisposable.Dispose() { if (Tab?.Events == this) Tab.Events = null; }
    }

    public class TabAnimationSettings : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
    }

    /// <summary>Accepted and ignored (no animation).</summary>
    public class TabAnimationPrevious : ComponentBase
    {
        [Parameter] public AnimationEffect Effect { get; set; }
        [Parameter] public int Duration { get; set; }
    }

    /// <summary>Accepted and ignored (no animation).</summary>
    public class TabAnimationNext : ComponentBase
    {
        [Parameter] public AnimationEffect Effect { get; set; }
        [Parameter] public int Duration { get; set; }
    }
}

namespace Syncfusion.Blazor.Internal
{
    /// <summary>Renders the selected item's ContentTemplate; re-rendered by the tab and by the selected item.</summary>
    internal sealed class TabContent : ComponentBase
    {
        [CascadingParameter] SfTab Tab { get; set; }
        protected override void OnInitialized() { if (Tab != null) Tab.Content = this; }
        internal void Refresh() => StateHasChanged();

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var item = Tab?.SelectedTab;
            if (item is null || !item.Visible) return;
            b.OpenElement(0, "div");
            b.SetKey(item);
            b.AddAttribute(1, "class", "tab-pane active");
            b.AddContent(2, item.ContentTemplate);
            b.CloseElement();
        }
    }
}
