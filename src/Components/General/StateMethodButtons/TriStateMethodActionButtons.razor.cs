/*
 * Renders a three-button group that reports the clicked state through ValueChanged and, only while
 * Value is "method", a text box whose edits set MethodName on a MethodCallerAction raised through
 * MethodCallerActionChanged. The component keeps no state of its own. The highlighted button and
 * the text box follow the Value and MethodCallerAction the parent passes back, so a parent that
 * ignores the callbacks sees no change.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Components.Solution;
using Silver.Models.Actions;
using Syncfusion.Blazor.Inputs;

namespace Silver.Blazor.Editor.Components.General.StateMethodButtons
{
    /// <summary>
    /// Three toggle buttons True / False / Method for a setting stored as "true", "false" or
    /// "method"; with Method a text box edits the name of the controller method that decides.
    /// </summary>
    public class TriStateMethodActionButtons : SilverSolutionComponentBase
    {
        [Parameter] public string SourceAction { get; set; }
        [Parameter] public string Value { get; set; }
        [Parameter] public EventCallback<string> ValueChanged { get; set; }
        [Parameter] public MethodCallerAction MethodCallerAction { get; set; }
        [Parameter] public EventCallback<MethodCallerAction> MethodCallerActionChanged { get; set; }

        /// <summary>
        /// The array order is the button order. Each Value is the stored string compared against
        /// Value, so any other Value, null included, highlights no button and hides the text box.
        /// </summary>
        private static readonly (string Text, string Value)[] states = { ("True", "true"), ("False", "false"), ("Method", "method") };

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
                // foreach gives every iteration its own state variable, so the Method button
                // raises "method" and not the last item. The parent must store it and pass it back
                // for the highlight to move.
                builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ValueChanged.InvokeAsync(state.Value)));
                builder.AddContent(7, state.Text);
                builder.CloseElement();
            }
            builder.CloseElement();

            if (Value == "method")
            {
                builder.OpenComponent<SfTextBox>(8);
                builder.AddComponentParameter(9, "CssClass", "mt-2");
                builder.AddComponentParameter(10, "Placeholder", "Method name");
                builder.AddComponentParameter(11, "Value", MethodCallerAction?.MethodName);
                builder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, MethodNameChanged));
                builder.CloseComponent();
            }
        }

        private Task MethodNameChanged(string methodName)
        {
            // When MethodCallerAction is passed in, MethodName is set on that same instance before
            // the callback is raised. When it is null, a new action carries only the typed name.
            var action = MethodCallerAction ?? new MethodCallerAction();
            action.MethodName = methodName;
            return MethodCallerActionChanged.InvokeAsync(action);
        }
    }
}
