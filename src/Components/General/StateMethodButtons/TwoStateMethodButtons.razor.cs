/*
 * Lets the user choose between a plain value and a controller method for one setting, and edit the
 * chosen side in a single text box. The active side comes only from IdentifierType, which this
 * component never changes. The buttons and boxes just raise ValueChanged or
 * MethodCallerActionChanged, so the parent has to switch IdentifierType for the view to follow.
 * Any IdentifierType other than "method", null included, shows the value side.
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
    /// Two toggle buttons Value / Method (active one from IdentifierType, "dynamic" or "method")
    /// over a text box for either the dynamic value or the name of the controller method.
    /// </summary>
    public class TwoStateMethodButtons : SilverSolutionComponentBase
    {
        [Parameter] public string Value { get; set; }
        [Parameter] public EventCallback<string> ValueChanged { get; set; }
        [Parameter] public MethodCallerAction MethodCallerAction { get; set; }
        [Parameter] public EventCallback<MethodCallerAction> MethodCallerActionChanged { get; set; }
        [Parameter] public string SourceAction { get; set; }
        [Parameter] public string PropertyName { get; set; }
        [Parameter] public string IdentifierType { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var isMethod = IdentifierType == "method";

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "btn-group btn-group-sm mb-2");
            builder.AddAttribute(2, "role", "group");
            // A click raises the side's callback with its kept content, so the caller's marker
            // follows the button even when nothing is typed.
            builder.OpenElement(3, "button");
            builder.AddAttribute(4, "type", "button");
            // The two class expressions mirror each other, so exactly one button is filled at a
            // time.
            builder.AddAttribute(5, "class", isMethod ? "btn btn-outline-primary" : "btn btn-primary");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ValueChanged.InvokeAsync(Value)));
            builder.AddContent(7, "Value");
            builder.CloseElement();
            builder.OpenElement(8, "button");
            builder.AddAttribute(9, "type", "button");
            builder.AddAttribute(10, "class", isMethod ? "btn btn-primary" : "btn btn-outline-primary");
            // With no MethodCallerAction yet, a new empty one is raised so the parent always
            // receives a non-null action to store.
            builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MethodCallerActionChanged.InvokeAsync(MethodCallerAction ?? new MethodCallerAction())));
            builder.AddContent(12, "Method");
            builder.CloseElement();
            builder.CloseElement();

            if (isMethod)
            {
                // The two text boxes use different sequence numbers, so the renderer treats them
                // as different components. Switching sides replaces the box instead of reusing the
                // other box's instance.
                builder.OpenComponent<SfTextBox>(13);
                builder.AddComponentParameter(14, "Placeholder", "Method name");
                builder.AddComponentParameter(15, "Value", MethodCallerAction?.MethodName);
                builder.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<string>(this, MethodNameChanged));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<SfTextBox>(17);
                builder.AddComponentParameter(18, "Placeholder", "Value");
                builder.AddComponentParameter(19, "Value", Value);
                // Value edits go straight to ValueChanged and never touch MethodCallerAction, so
                // the method side keeps its content while the user switches back and forth.
                builder.AddComponentParameter(20, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ValueChanged.InvokeAsync(value)));
                builder.CloseComponent();
            }
        }

        private Task MethodNameChanged(string methodName)
        {
            // This is the same update as in the tri-state buttons: an existing action is changed
            // on that instance and raised again, and a null one is replaced by a new action
            // holding only the name.
            var action = MethodCallerAction ?? new MethodCallerAction();
            action.MethodName = methodName;
            return MethodCallerActionChanged.InvokeAsync(action);
        }
    }
}
