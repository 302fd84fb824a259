// Stand-in for Syncfusion Blazor's SfComboBox: a Bootstrap text input with a datalist of the DataSource texts, two-way Value.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.DropDowns
{
    public class SfComboBox<TValue, TItem> : ComponentBase, IFieldHost
    {
        readonly Fields _fields = new();
        readonly string _listId = StandIn.NewId("sf-combo-");
        [Parameter] public IEnumerable<TItem> DataSource { get; set; }
        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
        [Parameter] public string Placeholder { get; set; }
        /// <summary>
        /// AllowFiltering and FilterType are accepted but never read. The browser's datalist
        /// decides which entries to offer, while Syncfusion's SfComboBox filters its popup list by
        /// FilterType when AllowFiltering is set.
        /// </summary>
        [Parameter] public bool AllowFiltering { get; set; }
        [Parameter] public FilterType FilterType { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        void IFieldHost.SetFields(string text, string value, string groupBy) { if (_fields.Set(text, value, groupBy)) StateHasChanged(); }

        IList<TItem> Items => DataSource?.ToList() ?? new List<TItem>();

        /// <summary>Text of the item holding Value; a string Value not in the list shows as typed.</summary>
        string CurrentText(IList<TItem> items)
        {
            if (Value is null) return "";
            foreach (var item in items)
                if (EqualityComparer<TValue>.Default.Equals(_fields.ValueOf<TValue>(item), Value)) return _fields.TextOf(item);
            return Value as string ?? "";
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var items = Items;
            StandIn.Cascade(b, 0, this, ChildContent);
            b.OpenElement(1, "input");
            b.AddAttribute(2, "type", "text");
            b.AddAttribute(3, "class", "form-control");
            b.AddAttribute(4, "list", _listId);
            b.AddAttribute(5, "placeholder", Placeholder);
            b.AddAttribute(6, "value", CurrentText(items));
            b.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
            b.CloseElement();
            b.OpenElement(8, "datalist");
            b.AddAttribute(9, "id", _listId);
            b.OpenRegion(10);
            ListOptions.Render(b, items, _fields, _ => true, -1, true);
            b.CloseRegion();
            b.CloseElement();
        }

        async Task OnChange(ChangeEventArgs e)
        {
            var text = e.Value?.ToString() ?? "";
            var items = Items;
            var match = items.Select((item, i) => (item, i)).Where(x => _fields.TextOf(x.item) == text)
                .Concat(items.Select((item, i) => (item, i)).Where(x => string.Equals(_fields.TextOf(x.item), text, StringComparison.OrdinalIgnoreCase)))
                .Select(x => x.i).DefaultIfEmpty(-1).First();
            TValue value;
            if (match >= 0)
            {
                value = _fields.ValueOf<TValue>(items[match]);
            }
            else if (text.Length == 0) value = default;
            else if (typeof(TValue) == typeof(string)) value = (TValue)(object)text;   // custom value
            else { StateHasChanged(); return; }                                       // unknown text: keep the old value
            Value = value;
            StateHasChanged();   // render the typed value first, so a value the parent then replaces reaches the box
            await ValueChanged.InvokeAsync(value);
        }
    }
}
