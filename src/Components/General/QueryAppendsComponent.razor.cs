/*
 * Base card for editing a collection of Append objects. Derived editors supply the title, header
 * markup, default operator, storage, change raising and the cells for one row. Rows are keyed by
 * object, and editing holds the reference of the row shown with editors. A separate draft Append
 * feeds the last row and is moved into Appends by Add, then replaced. Changed, Add and Remove
 * decide when RaiseChange runs, and edits to the draft never raise it.
 */
using System.Collections.ObjectModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Components.Solution;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.SilverBusinessEntity;

namespace Silver.Blazor.Editor.Components.General
{
    /// <summary>
    /// Base of the editors of a linked list's query appends: a card whose rows are edited or
    /// removed in place and whose last row adds one; every change raises the editor's OnChange.
    /// </summary>
    public abstract class QueryAppendsComponent : SilverSolutionComponentBase
    {
        [CascadingParameter(Name = "BusinessEntity")] public BusinessEntityEditModel BusinessEntity { get; set; }

        /// <summary>
        /// Prefix that stored property names carry. WithoutPrefix strips it for display and for
        /// drop-down values.
        /// </summary>
        protected const string PropertyPrefix = "BusinessEntityProperty:";
        /// <summary>
        /// The append shown with editors, compared by reference. Null means no row is being edited.
        /// </summary>
        private Append editing;
        /// <summary>
        /// The add row's append. It is not in Appends until Add, so edits to it stay local.
        /// </summary>
        protected Append draft;

        protected QueryAppendsComponent()
        {
            // The draft starts with the derived editor's default operator, for example "ASC" for
            // the order-by editor.
            draft = new() { Operator = DefaultOperator };
        }

        protected abstract string Title { get; }
        protected abstract string TableHead { get; }
        protected virtual string TableClass => "table table-sm table-valign-center mb-0";
        protected abstract string DefaultOperator { get; }
        /// <summary>
        /// Maps to the derived editor's model. It may be null until the first Add creates it.
        /// </summary>
        protected abstract ObservableCollection<Append> Appends { get; set; }
        protected abstract Task RaiseChange();
        /// <summary>
        /// Cells showing one append.
        /// </summary>
        protected abstract void RenderCells(RenderTreeBuilder builder, Append append);
        /// <summary>
        /// Cells editing one append; changes to the draft row are kept until Add.
        /// </summary>
        protected abstract void RenderEditors(RenderTreeBuilder builder, Append append);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card w-100");
            builder.AddMarkupContent(2, $"<div class=\"card-header font-weight-bold\">{Title}</div>");
            builder.OpenElement(3, "table");
            builder.AddAttribute(4, "class", TableClass);
            builder.AddAttribute(5, "style", "table-layout:fixed;");
            builder.AddMarkupContent(6, TableHead);
            builder.OpenElement(7, "tbody");
            // A null collection renders no rows, just the add row.
            foreach (var append in Appends ?? [])
            {
                builder.OpenElement(8, "tr");
                // Keying by the append object keeps each editing row's editors with their own
                // append when an earlier row is removed.
                builder.SetKey(append);
                // The region gives the derived cells their own sequence numbering. RenderCells and
                // RenderEditors can then use numbers from 0 without clashing with this method's.
                builder.OpenRegion(9);
                if (append == editing)
                    RenderEditors(builder, append);
                else
                    RenderCells(builder, append);
                builder.CloseRegion();
                builder.OpenElement(10, "td");
                if (append == editing)
                {
                    builder.OpenElement(11, "button");
                    builder.AddAttribute(12, "type", "button");
                    builder.AddAttribute(13, "class", "btn btn-sm");
                    // Only leaves edit mode. Edits to an existing append were already raised
                    // through Changed as they happened.
                    builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => editing = null));
                    builder.AddMarkupContent(15, "<i class=\"fas fa-check text-success\"></i>");
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(16, "button");
                    builder.AddAttribute(17, "type", "button");
                    builder.AddAttribute(18, "class", "btn btn-sm");
                    builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => editing = append));
                    builder.AddMarkupContent(20, "<i class=\"fas fa-pen\"></i>");
                    builder.CloseElement();
                    builder.OpenElement(21, "button");
                    builder.AddAttribute(22, "type", "button");
                    builder.AddAttribute(23, "class", "btn btn-sm");
                    builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Remove(append)));
                    builder.AddMarkupContent(25, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(26, "tr");
            builder.OpenRegion(27);
            // The draft uses the same editors as a row being edited. Changed recognises it by
            // reference and raises nothing.
            RenderEditors(builder, draft);
            builder.CloseRegion();
            builder.OpenElement(28, "td");
            builder.OpenElement(29, "button");
            builder.AddAttribute(30, "type", "button");
            builder.AddAttribute(31, "class", "btn btn-sm btn-primary");
            // Add stays disabled until the draft has a property name.
            builder.AddAttribute(32, "disabled", string.IsNullOrEmpty(draft.PropertyName));
            builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Add));
            builder.AddMarkupContent(34, "<i class=\"fas fa-plus\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Raises only for appends already in the collection. Example: changing the draft's
        /// direction returns a completed task, while the same change on a listed row calls
        /// RaiseChange.
        /// </summary>
        protected Task Changed(Append append) => append == draft ? Task.CompletedTask : RaiseChange();

        private Task Add()
        {
            (Appends ??= new()).Add(draft);
            draft = new() { Operator = DefaultOperator };
            return RaiseChange();
        }

        private Task Remove(Append append)
        {
            // Removes by reference. The remove button appears only on rows not being edited, so
            // editing never points at a removed append.
            Appends.Remove(append);
            return RaiseChange();
        }

        /// <summary>
        /// Examples: "BusinessEntityProperty:Name" gives "Name". "Name" comes back unchanged, and
        /// null stays null.
        /// </summary>
        protected static string WithoutPrefix(string value) =>
            value is not null && value.StartsWith(PropertyPrefix) ? value[PropertyPrefix.Length..] : value;
    }
}
