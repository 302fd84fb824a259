// Stand-in for Syncfusion Blazor's drop-down field settings, event components, event args and FilterType (shared by the list components).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.DropDowns
{
    /// <summary>
    /// Only Contains is defined here, whereas Syncfusion's FilterType also has StartsWith and
    /// EndsWith.
    /// </summary>
    public enum FilterType { Contains }

    /// <summary>Arguments of DropDownListEvents.ValueChange.</summary>
    public class ChangeEventArgs<TValue, TItem>
    {
        public TValue Value { get; set; }
        public TItem ItemData { get; set; }
    }

    public class DropDownListFieldSettings : ComponentBase
    {
        [CascadingParameter] internal IFieldHost Host { get; set; }
        [Parameter] public string Text { get; set; }
        [Parameter] public string Value { get; set; }
        /// <summary>
        /// GroupBy is always passed as null, so a drop-down list is never grouped by this stub.
        /// Syncfusion's DropDownListFieldSettings also takes a GroupBy field.
        /// </summary>
        protected override void OnParametersSet() => Host?.SetFields(Text, Value, null);
    }

    public class ComboBoxFieldSettings : ComponentBase
    {
        [CascadingParameter] internal IFieldHost Host { get; set; }
        [Parameter] public string Value { get; set; }
        [Parameter] public string Text { get; set; }
        [Parameter] public string GroupBy { get; set; }
        protected override void OnParametersSet() => Host?.SetFields(Text, Value, GroupBy);
    }

    public class MultiSelectFieldSettings : ComponentBase
    {
        [CascadingParameter] internal IFieldHost Host { get; set; }
        [Parameter] public string Text { get; set; }
        [Parameter] public string Value { get; set; }
        [Parameter] public string GroupBy { get; set; }
        protected override void OnParametersSet() => Host?.SetFields(Text, Value, GroupBy);
    }

    public class DropDownListEvents<TValue, TItem> : ComponentBase, IDisposable
    {
        [CascadingParameter] internal SfDropDownList<TValue, TItem> Parent { get; set; }
        [Parameter] public EventCallback<ChangeEventArgs<TValue, TItem>> ValueChange { get; set; }
        protected override void OnInitialized() { if (Parent != null) Parent.Events = this; }
        void IDisposable.Dispose() { if (Parent?.Events == this) Parent.Events = null; }
    }
}

namespace Syncfusion.Blazor.Internal
{
    /// <summary>Option rendering shared by SfDropDownList and SfComboBox.</summary>
    internal static class ListOptions
    {
        /// <summary>Renders option elements (grouped in optgroups when GroupBy is set); value = position in the list, or the text.</summary>
        public static void Render<TItem>(RenderTreeBuilder b, IList<TItem> items, Fields f, Func<TItem, bool> show, int selected, bool valueIsText)
        {
            var shown = items.Select((item, index) => (item, index)).Where(x => show(x.item));
            foreach (var group in shown.GroupBy(x => f.GroupOf(x.item)))
            {
                bool grouped = group.Key != null && !valueIsText;
                if (grouped) { b.OpenElement(0, "optgroup"); b.AddAttribute(1, "label", group.Key); }
                foreach (var (item, index) in group)
                {
                    b.OpenElement(2, "option");
                    b.SetKey(index);
                    if (valueIsText)
                    {
                        b.AddAttribute(3, "value", f.TextOf(item));
                        if (group.Key != null) b.AddAttribute(4, "label", f.TextOf(item) + " (" + group.Key + ")");
                    }
                    else
                    {
                        b.AddAttribute(5, "value", index.ToString());
                        b.AddAttribute(6, "selected", index == selected);
                        b.AddContent(7, f.TextOf(item));
                    }
                    b.CloseElement();
                }
                if (grouped) b.CloseElement();
            }
        }
    }
}
