// Stand-in for Syncfusion Blazor's SfDropDownList: a Bootstrap form-select over DataSource, two-way Value, optional text filter.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.DropDowns
{
    public class SfDropDownList<TValue, TItem> : ComponentBase, IFieldHost
    {
        readonly Fields _fields = new();
        string _filter;
        [Parameter] public IEnumerable<TItem> DataSource { get; set; }
        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public bool AllowFiltering { get; set; }
        [Parameter] public FilterType FilterType { get; set; }

        internal DropDownListEvents<TValue, TItem> Events { get; set; }
        void IFieldHost.SetFields(string text, string value, string groupBy) { if (_fields.Set(text, value, groupBy)) StateHasChanged(); }

        IList<TItem> Items => DataSource?.ToList() ?? new List<TItem>();

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var items = Items;
            int selected = -1;
            for (int i = 0; i < items.Count && selected < 0; i++)
                if (EqualityComparer<TValue>.Default.Equals(_fields.ValueOf<TValue>(items[i]), Value)) selected = i;

            StandIn.Cascade(b, 0, this, ChildContent);
            b.OpenElement(1, "div");
            b.AddAttribute(2, "class", "sf-dropdownlist");
            if (AllowFiltering)
            {
                b.OpenElement(3, "input");
                b.AddAttribute(4, "type", "search");
                b.AddAttribute(5, "class", "form-control form-control-sm mb-1");
                b.AddAttribute(6, "placeholder", "Filter");
                b.AddAttribute(7, "value", _filter);
                b.AddAttribute(8, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => _filter = e.Value?.ToString()));
                b.CloseElement();
            }
            b.OpenElement(9, "select");
            b.AddAttribute(10, "class", "form-select");
            b.AddAttribute(11, "value", selected < 0 ? "" : selected.ToString());
            b.AddAttribute(12, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
            if (selected < 0) b.AddMarkupContent(13, "<option value=\"\" selected></option>");
            b.OpenRegion(14);
            // The filter always keeps items whose text contains the typed text, ignoring case,
            // whatever FilterType says. Syncfusion's list filters by FilterType, which defaults to
            // StartsWith.
            ListOptions.Render(b, items, _fields, item => string.IsNullOrEmpty(_filter) || _fields.TextOf(item).Contains(_filter, StringComparison.OrdinalIgnoreCase), selected, false);
            b.CloseRegion();
            b.CloseElement();
            b.CloseElement();
        }

        async Task OnChange(ChangeEventArgs e)
        {
            var items = Items;
            bool found = int.TryParse(e.Value?.ToString(), out var i) && i >= 0 && i < items.Count;
            var item = found ? items[i] : default;
            var value = found ? _fields.ValueOf<TValue>(item) : default;
            Value = value;
            await ValueChanged.InvokeAsync(value);
            // Only Value and ItemData are set; Syncfusion's ChangeEventArgs also carries the
            // previously selected item.
            if (Events != null) await Events.ValueChange.InvokeAsync(new ChangeEventArgs<TValue, TItem> { Value = value, ItemData = item });
        }
    }
}
