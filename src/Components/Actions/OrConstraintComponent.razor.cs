/*
 * Draws one card: a header with the title and a delete button, and a body holding a
 * ConstraintsListComponent for the alternative's rows. The card holds no state of its own.
 * Deleting only raises OnConstraintDelete, and the list component edits the Constraints object in
 * place.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Components.Solution;
using Silver.Blazor.Editor.Components.General.ParametersAndConditions;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.CopyAction;

namespace Silver.Blazor.Editor.Components.Actions
{
    /// <summary>
    /// Card of one alternative of a condition: rows comparing a property of SBE with a value, or
    /// with another property of SBE when DoubleSideCompare is set, all of which must hold.
    /// </summary>
    public class OrConstraintComponent : SilverSolutionComponentBase
    {
        /// <summary>
        /// Passed straight to the list. When set, the list's third column picks a second property
        /// instead of taking a typed value.
        /// </summary>
        [Parameter] public bool DoubleSideCompare { get; set; }
        [Parameter] public BusinessEntityEditModel SBE { get; set; }
        [Parameter] public ConstraintsEditModel Constraints { get; set; }
        [Parameter] public EventCallback OnConstraintDelete { get; set; }
        [Parameter] public string Title { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card mb-2");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header d-flex justify-content-between align-items-center py-1");
            builder.OpenElement(4, "span");
            builder.AddAttribute(5, "class", "font-weight-bold");
            builder.AddContent(6, Title);
            builder.CloseElement();
            builder.OpenElement(7, "button");
            builder.AddAttribute(8, "type", "button");
            builder.AddAttribute(9, "class", "btn btn-sm");
            // The button only raises OnConstraintDelete. Taking this alternative out of its
            // parent's collection is left to whoever handles the callback.
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnConstraintDelete.InvokeAsync()));
            builder.AddMarkupContent(11, "<i class=\"fas fa-trash text-danger\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "card-body p-2");
            // Both sides of a compare are properties of the same entity.
            builder.OpenComponent<ConstraintsListComponent>(14);
            builder.AddComponentParameter(15, "DoubleSideCompare", DoubleSideCompare);
            // The name must match the list's parameter exactly as spelled there. Blazor matches
            // component parameters by name when it sets them, and throws for a name the component
            // does not declare.
            builder.AddComponentParameter(16, "Constratins", Constraints);
            builder.AddComponentParameter(17, "SourceBSE", SBE);
            builder.AddComponentParameter(18, "TargetBse", SBE);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
