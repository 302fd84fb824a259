/*
 * Renders a dependency and, recursively, all of its Dependencies as nested lists, each level
 * indented inside its parent's list item. Both display flags are handed down unchanged to every
 * child row, so the values given at the root govern the whole tree. Each row keeps its own checked
 * state in a private field.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Silver.Models.EditModel;

namespace Silver.Blazor.Editor.Components.Solution.DependencyComponents
{
    /// <summary>
    /// One entity of a dependency tree with a checkbox, and the entities it stands on below it.
    /// </summary>
    public class DependencyComponentRow : SilverSolutionComponentBase
    {
        [Parameter] public bool DisableSystamLevelSelection { get; set; }
        [Parameter] public bool IsCheckboxDisplayed { get; set; }
        [Parameter] public SilverDependencyEditModel Dependency { get; set; }

        private bool selected;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "ul");
            builder.AddAttribute(1, "class", "list-unstyled ml-3 mb-0");
            builder.OpenElement(2, "li");
            if (IsCheckboxDisplayed)
            {
                builder.OpenElement(3, "input");
                builder.AddAttribute(4, "type", "checkbox");
                builder.AddAttribute(5, "class", "mr-2");
                builder.AddAttribute(6, "checked", selected);
                // A checkbox is locked only when both conditions hold: DisableSystamLevelSelection
                // is true and this dependency is system level.
                builder.AddAttribute(7, "disabled", DisableSystamLevelSelection && Dependency.IsSystemLevel);
                // The checkbox reports a bool in ChangeEventArgs.Value, which becomes this row's
                // state. The child rows are not touched.
                builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => selected = (bool)e.Value));
                builder.CloseElement();
            }
            builder.AddContent(9, Dependency.Name);
            builder.OpenElement(10, "small");
            builder.AddAttribute(11, "class", "text-muted ml-2");
            builder.AddContent(12, Dependency.Type);
            builder.CloseElement();
            // The recursion stops at a dependency whose Dependencies list is empty.
            foreach (var child in Dependency.Dependencies)
            {
                builder.OpenComponent<DependencyComponentRow>(13);
                builder.AddComponentParameter(14, "DisableSystamLevelSelection", DisableSystamLevelSelection);
                builder.AddComponentParameter(15, "IsCheckboxDisplayed", IsCheckboxDisplayed);
                builder.AddComponentParameter(16, "Dependency", child);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
