// Stand-in for Syncfusion Blazor's SfTextBox and SfNumericTextBox: Bootstrap form-control inputs, value committed on change.
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Inputs
{
    /// <summary>Arguments of SfTextBox.ValueChange.</summary>
    public class ChangedEventArgs
    {
        /// <summary>
        /// Only Value is ever filled here; Syncfusion's ChangedEventArgs also carries the previous
        /// value.
        /// </summary>
        public string Value { get; set; }
    }

    public class SfTextBox : ComponentBase
    {
        [Parameter] public string Value { get; set; }
        [Parameter] public EventCallback<string> ValueChanged { get; set; }
        [Parameter] public Expression<Func<string>> ValueExpression { get; set; }
        [Parameter] public string Placeholder { get; set; }
        [Parameter] public bool Multiline { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public string CssClass { get; set; }
        [Parameter] public EventCallback<ChangedEventArgs> ValueChange { get; set; }
        /// <summary>Other attributes (for example oninput), put on the input element.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> HtmlAttributes { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, Multiline ? "textarea" : "input");
            b.AddMultipleAttributes(1, HtmlAttributes);
            if (!Multiline) b.AddAttribute(2, "type", "text");
            b.AddAttribute(3, "class", StandIn.Css("form-control", CssClass));
            b.AddAttribute(4, "placeholder", Placeholder);
            b.AddAttribute(5, "disabled", !Enabled);
            b.AddAttribute(6, "value", Value);
            b.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
            b.CloseElement();
        }

        async Task OnChange(ChangeEventArgs e)
        {
            Value = e.Value?.ToString();
            await ValueChanged.InvokeAsync(Value);
            await ValueChange.InvokeAsync(new ChangedEventArgs { Value = Value });
        }
    }

    public class SfNumericTextBox<TValue> : ComponentBase
    {
        bool _hasMin;
        int _clamped;   // a new key after clamping, so the browser shows the clamped value instead of the typed one
        [Parameter] public TValue Min { get; set; }
        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }

        public override Task SetParametersAsync(ParameterView parameters)
        {
            _hasMin |= parameters.TryGetValue<TValue>(nameof(Min), out _);
            return base.SetParametersAsync(parameters);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "input");
            b.SetKey(_clamped);
            b.AddAttribute(1, "type", "number");
            b.AddAttribute(2, "class", "form-control");
            if (_hasMin) b.AddAttribute(3, "min", Convert.ToString(Min, CultureInfo.InvariantCulture));
            b.AddAttribute(4, "value", Convert.ToString(Value, CultureInfo.InvariantCulture));
            b.AddAttribute(5, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
            b.CloseElement();
        }

        async Task OnChange(ChangeEventArgs e)
        {
            var raw = StandIn.Convert(e.Value, typeof(TValue));
            if (raw is null && default(TValue) is not null) { StateHasChanged(); return; }   // not a number: keep the old value
            var value = (TValue)raw;
            // Only Min is enforced in this stub, and only when a change arrives. Syncfusion's
            // SfNumericTextBox also takes Max and, in its default strict mode, keeps the value
            // within both bounds.
            if (_hasMin && Comparer<TValue>.Default.Compare(value, Min) < 0) { value = Min; _clamped++; }
            Value = value;
            await ValueChanged.InvokeAsync(value);
        }
    }
}
