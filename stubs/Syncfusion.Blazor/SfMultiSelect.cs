// Stand-in for Syncfusion Blazor's SfMultiSelect: a bordered list of Bootstrap checkboxes (grouped by GroupBy), two-way collection Value.
using System.Collections;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.DropDowns
{
    public class SfMultiSelect<TValue, TItem> : ComponentBase, IFieldHost
    {
        readonly Fields _fields = new();
        readonly string _id = StandIn.NewId("sf-multi-");
        [Parameter] public IEnumerable<TItem> DataSource { get; set; }
        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public string CssClass { get; set; }

        void IFieldHost.SetFields(string text, string value, string groupBy) { if (_fields.Set(text, value, groupBy)) StateHasChanged(); }

        object ItemValue(TItem item) => StandIn.Convert(_fields.RawValueOf(item), StandIn.ElementType(typeof(TValue)));
        List<object> Selected => (Value as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var items = DataSource?.ToList() ?? new List<TItem>();
            var selected = Selected;
            StandIn.Cascade(b, 0, this, ChildContent);
            b.OpenElement(1, "div");
            b.AddAttribute(2, "class", StandIn.Css("sf-multiselect border rounded p-2", CssClass));
            // Syncfusion's SfMultiSelect shows its options in a popup list that opens on demand,
            // with the chosen values as chips in the input. This stub instead renders every option
            // at all times, each as a checkbox under its group heading.
            foreach (var group in items.Select((item, index) => (item, index)).GroupBy(x => _fields.GroupOf(x.item)))
            {
                if (group.Key != null)
                {
                    b.OpenElement(3, "div");
                    b.AddAttribute(4, "class", "small fw-semibold text-muted");
                    b.AddContent(5, group.Key);
                    b.CloseElement();
                }
                foreach (var (item, index) in group)
                {
                    var id = _id + "-" + index;
                    b.OpenElement(6, "div");
                    b.SetKey(index);
                    b.AddAttribute(7, "class", "form-check");
                    b.OpenElement(8, "input");
                    b.AddAttribute(9, "class", "form-check-input");
                    b.AddAttribute(10, "type", "checkbox");
                    b.AddAttribute(11, "id", id);
                    b.AddAttribute(12, "checked", selected.Contains(ItemValue(item)));
                    b.AddAttribute(13, "disabled", !Enabled);
                    b.AddAttribute(14, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => Toggle(item, StandIn.IsOn(e))));
                    b.CloseElement();
                    b.OpenElement(15, "label");
                    b.AddAttribute(16, "class", "form-check-label");
                    b.AddAttribute(17, "for", id);
                    b.AddContent(18, _fields.TextOf(item));
                    b.CloseElement();
                    b.CloseElement();
                }
            }
            b.CloseElement();
        }

        async Task Toggle(TItem item, bool on)
        {
            var v = ItemValue(item);
            var selected = Selected;
            selected.RemoveAll(x => Equals(x, v));
            if (on) selected.Add(v);
            Value = StandIn.MakeCollection<TValue>(selected);
            await ValueChanged.InvokeAsync(Value);
        }
    }
}
