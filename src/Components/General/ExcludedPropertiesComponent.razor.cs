/*
 * Keeps a list of excluded property names, editing it in place. Each row shows a name, or a
 * drop-down while that row's index is in editing. A last row holds a draft name that Add appends.
 * Replace, Add and Remove all write to ExcludeProperties.Property, call MarkChanged and then raise
 * OnChange with the same object. Each drop-down offers only the names from Choices that are not
 * yet excluded, plus the row's own current name.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Components.Solution;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.SilverBusinessEntity;
using Syncfusion.Blazor.DropDowns;

namespace Silver.Blazor.Editor.Components.General
{
    /// <summary>
    /// Editor of the properties a linked list leaves out, by bare property name of the cascaded
    /// business entity. Rows are edited or removed in place, the last row adds one; every change
    /// raises OnChange.
    /// </summary>
    public class ExcludedPropertiesComponent : SilverSolutionComponentBase
    {
        [Parameter] public ExcludeProperties ExcludeProperties { get; set; }
        [Parameter] public EventCallback<ExcludeProperties> OnChange { get; set; }
        [CascadingParameter(Name = "BusinessEntity")] public BusinessEntityEditModel BusinessEntity { get; set; }

        /// <summary>
        /// Index of the row shown as a drop-down, or -1 for none. Because it is an index and not a
        /// reference, it has to be reset whenever rows shift.
        /// </summary>
        private int editing = -1;
        /// <summary>
        /// Name picked in the add row. It is null until something is chosen, and cleared again by
        /// Add.
        /// </summary>
        private string draft;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card w-100");
            builder.AddMarkupContent(2, "<div class=\"card-header font-weight-bold\">Excluded Properties</div>");
            builder.OpenElement(3, "table");
            builder.AddAttribute(4, "class", "table table-sm table-valign-center mb-0");
            builder.AddAttribute(5, "style", "table-layout:fixed;");
            builder.OpenElement(6, "tbody");
            // A null Property list renders no rows. The count is read again on each pass, so the
            // loop follows the list as it is at render time.
            for (var i = 0; i < (ExcludeProperties.Property?.Count ?? 0); i++)
            {
                // A for loop shares one variable across all passes, so each row's click and change
                // handlers capture this copy. Capturing i directly would leave every handler
                // seeing the final count.
                var index = i;
                var property = ExcludeProperties.Property[index];
                builder.OpenElement(7, "tr");
                if (index == editing)
                {
                    builder.OpenElement(8, "td");
                    builder.OpenComponent<SfDropDownList<string, string>>(9);
                    // The row's own value is passed as the current name so that it stays in the
                    // list. Otherwise the drop-down could not show the name it already holds.
                    builder.AddComponentParameter(10, "DataSource", Choices(property));
                    builder.AddComponentParameter(11, "Value", property);
                    builder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Replace(index, value)));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.OpenElement(13, "td");
                    builder.AddAttribute(14, "width", "20%");
                    builder.OpenElement(15, "button");
                    builder.AddAttribute(16, "type", "button");
                    builder.AddAttribute(17, "class", "btn btn-sm");
                    // Only leaves edit mode. Each pick in the drop-down has already been stored
                    // and raised by Replace.
                    builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => editing = -1));
                    builder.AddMarkupContent(19, "<i class=\"fas fa-check text-success\"></i>");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(20, "td");
                    builder.AddContent(21, property);
                    builder.CloseElement();
                    builder.OpenElement(22, "td");
                    builder.AddAttribute(23, "width", "20%");
                    builder.OpenElement(24, "button");
                    builder.AddAttribute(25, "type", "button");
                    builder.AddAttribute(26, "class", "btn btn-sm");
                    builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => editing = index));
                    builder.AddMarkupContent(28, "<i class=\"fas fa-pen\"></i>");
                    builder.CloseElement();
                    builder.OpenElement(29, "button");
                    builder.AddAttribute(30, "type", "button");
                    builder.AddAttribute(31, "class", "btn btn-sm");
                    builder.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Remove(index)));
                    builder.AddMarkupContent(33, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            builder.OpenElement(34, "tr");
            builder.OpenElement(35, "td");
            builder.OpenComponent<SfDropDownList<string, string>>(36);
            // With no current name, only names not yet excluded are offered. Example: base
            // entities with properties [Id, Name] and [Id, Code], and [Name] excluded. Flattening
            // gives Id, Name, Id, Code. The filter drops Name, and Distinct leaves [Id, Code].
            // While "Name" is being edited, the same call with current "Name" gives [Id, Name,
            // Code].
            builder.AddComponentParameter(37, "DataSource", Choices(null));
            builder.AddComponentParameter(38, "Value", draft);
            builder.AddComponentParameter(39, "ValueChanged", EventCallback.Factory.Create<string>(this, value => draft = value));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(40, "td");
            builder.OpenElement(41, "button");
            builder.AddAttribute(42, "type", "button");
            builder.AddAttribute(43, "class", "btn btn-sm btn-primary");
            // Blazor leaves out a boolean attribute that is false. The button is disabled until a
            // name is picked, so Add never appends a null or empty draft.
            builder.AddAttribute(44, "disabled", string.IsNullOrEmpty(draft));
            builder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Add));
            builder.AddMarkupContent(46, "<i class=\"fas fa-plus\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The entity's property names not excluded yet, plus the one being edited.
        /// </summary>
        private List<string> Choices(string current) =>
            BusinessEntity.BaseEntity.SelectMany(b => b.Property).Select(p => p.BaseEntityPropertyName)
                .Where(name => name == current || ExcludeProperties.Property?.Contains(name) != true).Distinct().ToList();

        // Property is a plain list, so in-place edits are reported to the change tracker by hand.
        private Task Replace(int index, string value)
        {
            // Writes by index and stays in edit mode, so several picks can be made before the
            // check button is pressed.
            ExcludeProperties.Property[index] = value;
            ExcludeProperties.MarkChanged();
            return OnChange.InvokeAsync(ExcludeProperties);
        }

        private Task Add()
        {
            // The list is created on the first add when the model has none.
            ExcludeProperties.Property ??= new();
            ExcludeProperties.Property.Add(draft);
            ExcludeProperties.MarkChanged();
            // Clearing the draft resets the add row's drop-down and disables the add button again.
            draft = null;
            return OnChange.InvokeAsync(ExcludeProperties);
        }

        private Task Remove(int index)
        {
            // Rows after the removed one move up by one index. Resetting editing keeps a stale
            // index from opening a different row.
            ExcludeProperties.Property.RemoveAt(index);
            ExcludeProperties.MarkChanged();
            editing = -1;
            return OnChange.InvokeAsync(ExcludeProperties);
        }
    }
}
