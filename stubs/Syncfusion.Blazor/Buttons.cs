// Stand-in for Syncfusion Blazor's SfSwitch and SfCheckBox: plain Bootstrap 4 custom-switch and form-check inputs with two-way Checked.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Buttons
{
    /// <summary>Arguments of SfSwitch.ValueChange.</summary>
    public class ChangeEventArgs<T>
    {
        public T Checked { get; set; }
    }

    public class SfSwitch<TChecked> : ComponentBase
    {
        readonly string _id = StandIn.NewId("sf-switch-");
        [Parameter] public TChecked Checked { get; set; }
        [Parameter] public EventCallback<TChecked> CheckedChanged { get; set; }
        [Parameter] public Expression<Func<TChecked>> CheckedExpression { get; set; }
        [Parameter] public EventCallback<ChangeEventArgs<TChecked>> ValueChange { get; set; }
        [Parameter] public string Name { get; set; }
        [Parameter] public string CssClass { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", StandIn.Css("custom-control custom-switch", CssClass));
            b.OpenElement(2, "input");
            b.AddAttribute(3, "class", "custom-control-input");
            b.AddAttribute(4, "type", "checkbox");
            b.AddAttribute(5, "role", "switch");
            b.AddAttribute(6, "id", _id);
            b.AddAttribute(7, "name", Name);
            b.AddAttribute(8, "checked", Checked is true);
            b.AddAttribute(9, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
            b.CloseElement();
            // Bootstrap 4 draws the switch on the label, which toggles the hidden input it is for.
            b.OpenElement(10, "label");
            b.AddAttribute(11, "class", "custom-control-label");
            b.AddAttribute(12, "for", _id);
            b.CloseElement();
            b.CloseElement();
        }

        async Task OnChange(ChangeEventArgs e)
        {
            var value = StandIn.To<TChecked>(StandIn.IsOn(e));
            Checked = value;
            await CheckedChanged.InvokeAsync(value);
            await ValueChange.InvokeAsync(new ChangeEventArgs<TChecked> { Checked = value });
        }
    }

    public class SfCheckBox<TChecked> : ComponentBase
    {
        readonly string _id = StandIn.NewId("sf-check-");
        [Parameter] public string Label { get; set; }
        [Parameter] public TChecked Checked { get; set; }
        /// <summary>
        /// Changes reach the caller only through CheckedChanged. Syncfusion's SfCheckBox also
        /// raises a ValueChange event, which this stub does not have.
        /// </summary>
        [Parameter] public EventCallback<TChecked> CheckedChanged { get; set; }
        [Parameter] public Expression<Func<TChecked>> CheckedExpression { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "form-check");
            b.OpenElement(2, "input");
            b.AddAttribute(3, "class", "form-check-input");
            b.AddAttribute(4, "type", "checkbox");
            b.AddAttribute(5, "id", _id);
            b.AddAttribute(6, "checked", Checked is true);
            b.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
            b.CloseElement();
            b.OpenElement(8, "label");
            b.AddAttribute(9, "class", "form-check-label");
            b.AddAttribute(10, "for", _id);
            b.AddContent(11, Label);
            b.CloseElement();
            b.CloseElement();
        }

        async Task OnChange(ChangeEventArgs e)
        {
            Checked = StandIn.To<TChecked>(StandIn.IsOn(e));
            await CheckedChanged.InvokeAsync(Checked);
        }
    }
}
