/*
 * Renders a table of constraints bound directly to the objects in Constratins.Constraint. The
 * first column picks a property of SourceBSE. The second picks an operator. The third takes either
 * a free value or a property of TargetBse, chosen by DoubleSideCompare. OnParametersSet keeps one
 * handler subscribed to the cascaded EditContext's validation changes, so each row's messages
 * re-render when the form validates. Dispose removes that handler. Adding and removing rows change
 * the collection directly and raise nothing to the caller.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Components.Solution;
using Silver.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.CopyAction;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;

namespace Silver.Blazor.Editor.Components.General.ParametersAndConditions
{
    /// <summary>
    /// Rows of constraints that must all hold: a property of SourceBSE compared with a value, or
    /// with a property of TargetBse when DoubleSideCompare is set. Inside an EditForm, the form's
    /// messages for each row's PropertyName show beside it.
    /// </summary>
    public class ConstraintsListComponent : SilverSolutionComponentBase, IDisposable
    {
        [Parameter] public string Title { get; set; }
        [Parameter] public bool DoubleSideCompare { get; set; }
        /// <summary>
        /// Spelled this way, and callers must pass it under exactly this name. Its Constraint
        /// collection must not be null, since the render enumerates it without a check.
        /// </summary>
        [Parameter] public ConstraintsEditModel Constratins { get; set; }
        [Parameter] public BusinessEntityEditModel SourceBSE { get; set; }
        [Parameter] public BusinessEntityEditModel TargetBse { get; set; }
        /// <summary>
        /// Unnamed cascading value, so it comes from an enclosing EditForm. When it is null, no
        /// messages are shown.
        /// </summary>
        [CascadingParameter] public EditContext EditContext { get; set; }

        /// <summary>
        /// Operator codes offered in every row. One list instance is shared by all instances of the
        /// component.
        /// </summary>
        private static readonly List<string> operators = new() { "EQ", "NE", "GT", "GE", "LT", "LE" };
        /// <summary>
        /// The context the handler is attached to. It is kept so the handler can be detached from
        /// exactly that object later.
        /// </summary>
        private EditContext subscribedContext;

        protected override void OnParametersSet()
        {
            // The caller builds a new EditContext on each of its parameter updates, so the
            // subscription follows the current one.
            if (EditContext != subscribedContext)
            {
                // The old context is detached before the new one is attached. Otherwise the
                // replaced context would keep calling this component and keep it referenced.
                if (subscribedContext is not null)
                    subscribedContext.OnValidationStateChanged -= ValidationStateChanged;
                subscribedContext = EditContext;
                if (subscribedContext is not null)
                    subscribedContext.OnValidationStateChanged += ValidationStateChanged;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "table");
            builder.AddAttribute(1, "class", "table table-sm table-valign-center mb-1");
            builder.AddAttribute(2, "style", "table-layout:fixed;");
            builder.OpenElement(3, "thead");
            // The title row appears only when Title is set. Its colspan of 4 spans property,
            // operator, value and button columns.
            if (Title is not null)
            {
                builder.OpenElement(4, "tr");
                builder.OpenElement(5, "th");
                builder.AddAttribute(6, "colspan", "4");
                builder.AddContent(7, Title);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.AddMarkupContent(8, "<tr><th>Property</th><th width=\"15%\">Operator</th><th>"
                + (DoubleSideCompare ? "Target property" : "Value") + "</th><th width=\"8%\"></th></tr>");
            builder.CloseElement();
            builder.OpenElement(9, "tbody");
            foreach (var constraint in Constratins.Constraint)
            {
                builder.OpenElement(10, "tr");
                // Keying each row by its constraint object keeps each row's editors with their own
                // constraint. Without it, removing a middle row could shift editor state onto the
                // rows below.
                builder.SetKey(constraint);

                builder.OpenElement(11, "td");
                builder.OpenComponent<BusinessEntityPropertyDropDown>(12);
                builder.AddComponentParameter(13, "BusinessEntity", SourceBSE);
                builder.AddComponentParameter(14, "Value", constraint.PropertyName);
                // A plain Action writes the name straight into the model. Unlike an EventCallback
                // bound to this component, it does not by itself re-render this list.
                builder.AddComponentParameter(15, "ValueChanged", new Action<string>(value => constraint.PropertyName = value));
                builder.CloseComponent();
                // Messages are keyed to the constraint's PropertyName, as the caller adds them.
                foreach (var message in EditContext?.GetValidationMessages(FieldIdentifier.Create(() => constraint.PropertyName)) ?? [])
                {
                    builder.OpenElement(16, "div");
                    builder.AddAttribute(17, "class", "validation-message text-danger small");
                    builder.AddContent(18, message);
                    builder.CloseElement();
                }
                builder.CloseElement();

                builder.OpenElement(19, "td");
                builder.OpenComponent<SfDropDownList<string, string>>(20);
                builder.AddComponentParameter(21, "DataSource", operators);
                builder.AddComponentParameter(22, "Value", constraint.Operator);
                // Created with this component as receiver, so the list re-renders once the
                // operator is stored.
                builder.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<string>(this, value => constraint.Operator = value));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(24, "td");
                // Only one of TargetPropertyName and Value is edited, depending on the mode.
                // Switching modes leaves the other field's old content on the model.
                if (DoubleSideCompare)
                {
                    builder.OpenComponent<BusinessEntityPropertyDropDown>(25);
                    builder.AddComponentParameter(26, "BusinessEntity", TargetBse);
                    builder.AddComponentParameter(27, "Value", constraint.TargetPropertyName);
                    builder.AddComponentParameter(28, "ValueChanged", new Action<string>(value => constraint.TargetPropertyName = value));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<SfTextBox>(29);
                    builder.AddComponentParameter(30, "Value", constraint.Value);
                    builder.AddComponentParameter(31, "ValueChanged", EventCallback.Factory.Create<string>(this, value => constraint.Value = value));
                    builder.CloseComponent();
                }
                builder.CloseElement();

                builder.OpenElement(32, "td");
                builder.OpenElement(33, "button");
                builder.AddAttribute(34, "type", "button");
                builder.AddAttribute(35, "class", "btn btn-sm");
                // Runs when clicked, after rendering is finished, so removing from the collection
                // never happens during the foreach above. The EventCallback then re-renders the
                // list without the row.
                builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Constratins.Constraint.Remove(constraint)));
                builder.AddMarkupContent(37, "<i class=\"fas fa-minus-circle text-danger\"></i>");
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(38, "button");
            builder.AddAttribute(39, "type", "button");
            builder.AddAttribute(40, "class", "btn btn-sm btn-success");
            // Appends a new Constraint whose fields stay unset until the user picks them.
            builder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Constratins.Constraint.Add(new Constraint())));
            builder.AddMarkupContent(42, "<i class=\"fas fa-plus\"></i> Add");
            builder.CloseElement();
        }

        /// <summary>
        /// The event can be raised outside this component's render cycle. InvokeAsync routes the
        /// re-render through the component's dispatcher so the message lines refresh.
        /// </summary>
        private void ValidationStateChanged(object sender, ValidationStateChangedEventArgs args) => InvokeAsync(StateHasChanged);

        /// <summary>
        /// Detaches from the last subscribed context, so a longer-lived EditContext does not keep
        /// calling a removed component.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (subscribedContext is not null)
                subscribedContext.OnValidationStateChanged -= ValidationStateChanged;
        }
    }
}
