/*
 * Wraps a text box whose value comes from Text and whose edits go straight to TextChanged. A
 * button beside it lists the cascaded suggestion variables. Picking one closes the list and raises
 * TextChanged with the suggestion's InsertText added to the end. isOpen is the only local state,
 * and the shown text updates only when the parent passes the new Text back.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Components.Solution;
using Silver.Models.Actions;
using Syncfusion.Blazor.Inputs;

namespace Silver.Blazor.Editor.Components.General.SilverVariable
{
    /// <summary>
    /// A text box with a button that lists the cascaded suggestion variables; a click on one
    /// appends its InsertText (e.g. "$$Local:Name$$") to the text.
    /// </summary>
    public class SilverDynamicVariableTextbox : SilverSolutionComponentBase
    {
        [Parameter] public string Text { get; set; }
        [Parameter] public EventCallback<string> TextChanged { get; set; }

        [CascadingParameter(Name = "SuggestionVariables")]
        public List<MonacoSuggestionModel> SuggestionVariables { get; set; }

        /// <summary>
        /// Whether the suggestion list is shown. The button toggles it and Insert clears it.
        /// </summary>
        private bool isOpen;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex position-relative");
            builder.OpenComponent<SfTextBox>(2);
            builder.AddComponentParameter(3, "Value", Text);
            // The parent's callback is handed over as it is, so each edit goes to the parent. This
            // component keeps no copy of the text.
            builder.AddComponentParameter(4, "ValueChanged", TextChanged);
            builder.CloseComponent();
            // A null or empty list hides the button, and with it the suggestion list.
            if (SuggestionVariables?.Count > 0)
            {
                builder.OpenElement(5, "button");
                builder.AddAttribute(6, "type", "button");
                builder.AddAttribute(7, "class", "btn btn-sm btn-outline-secondary ms-1");
                builder.AddAttribute(8, "title", "Insert a variable");
                builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => isOpen = !isOpen));
                builder.AddMarkupContent(10, "<i class=\"fas fa-dollar-sign\"></i>");
                builder.CloseElement();
                if (isOpen)
                {
                    builder.OpenElement(11, "div");
                    builder.AddAttribute(12, "class", "list-group shadow position-absolute end-0");
                    // Placed just below the box, right-aligned, with a capped height and its own
                    // scrollbar when there are many variables.
                    builder.AddAttribute(13, "style", "top:100%;z-index:1050;max-height:16rem;overflow-y:auto;");
                    foreach (var suggestion in SuggestionVariables)
                    {
                        builder.OpenElement(14, "button");
                        builder.AddAttribute(15, "type", "button");
                        builder.AddAttribute(16, "class", "list-group-item list-group-item-action small");
                        builder.AddAttribute(17, "title", suggestion.InsertText);
                        // Each pass has its own suggestion variable, so every item inserts its own
                        // text.
                        builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Insert(suggestion)));
                        builder.AddContent(19, suggestion.Label);
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
        }

        private async Task Insert(MonacoSuggestionModel suggestion)
        {
            isOpen = false;
            // Always appends to the end, not at the cursor. A null Text concatenates as empty:
            // null plus "cd" gives "cd", and "ab" plus "cd" gives "abcd".
            await TextChanged.InvokeAsync(Text + suggestion.InsertText);
        }
    }
}
