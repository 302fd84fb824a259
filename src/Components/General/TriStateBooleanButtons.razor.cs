using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Components.Solution;

namespace Silver.Blazor.Editor.Components.General
{
    /// <summary>
    /// Three toggle buttons True / False / Unset for a setting stored as "true", "false" or null;
    /// the button matching Value is highlighted and a click raises ValueChanged with its value.
    /// </summary>
    public class TriStateBooleanButtons : SilverSolutionComponentBase
    {
        [Parameter] public string Value { get; set; }
        [Parameter] public EventCallback<string> ValueChanged { get; set; }

        private static readonly (string Text, string Value)[] states = { ("True", "true"), ("False", "false"), ("Unset", null) };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "btn-group btn-group-sm");
            builder.AddAttribute(2, "role", "group");
            foreach (var state in states)
            {
                builder.OpenElement(3, "button");
                builder.AddAttribute(4, "type", "button");
                builder.AddAttribute(5, "class", state.Value == Value ? "btn btn-primary" : "btn btn-outline-primary");
                builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ValueChanged.InvokeAsync(state.Value)));
                builder.AddContent(7, state.Text);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }
}
