/*
 * Renders the editor for one kanban column by building the Blazor render tree by hand. The editor
 * has a delete button, a title box, icon and group fields, three option checkboxes, and two status
 * multiselects. Every input writes straight into the Column parameter object through its change
 * callback, so edits land on the KanbanColumn instance the parent passed in. Deletion does not
 * happen here: the column is handed back through OnKanbanDelete, and the parent owns the column
 * list. Both status pickers draw their options from AvailableStatusItems, which the parent
 * supplies.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Silver.Blazor.Editor.Components.General.IconPicker;
using Silver.Models.EditModel.Controller;
using Silver.Models.ViewModels;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.KanbanComponents
{
    /// <summary>
    /// The UI comes only from the BuildRenderTree override below. Column must be set before the
    /// first render, because the tree reads Column.Title before any null check.
    /// </summary>
    public class KanbanColumnSettings : SilverSolutionComponentBase
    {
        /// <summary>
        /// The column being edited. Edits change this object in place, so the parent sees them
        /// through its own reference.
        /// </summary>
        [Parameter]
        public KanbanColumn Column { get; set; }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
        }

        /// <summary>
        /// Options for both status multiselects. Each item's StringValue becomes the selected
        /// value, Text becomes the label and GroupBy becomes the group header.
        /// </summary>
        [Parameter]
        public List<SilverComboBoxModel> AvailableStatusItems { get; set; }

        /// <summary>
        /// Raised by the trash button with this component's Column; the parent decides how to
        /// remove it.
        /// </summary>
        [Parameter]
        public EventCallback<KanbanColumn> OnKanbanDelete { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so Blazor's diff can match frames between
            // renders. They must rise in source order within this method, and gaps such as 9 or 19
            // are harmless.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "kanban-column-container");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "kanban-delete");
            builder.OpenElement(4, "button");
            builder.AddAttribute(5, "class", "btn btn-sm ml-auto");
            builder.AddAttribute(6, "title", "Remove column");
            // Creating the callback with this as receiver makes the component re-render after
            // RemoveKanban runs.
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RemoveKanban));
            builder.AddMarkupContent(8, "<i class=\"fas fa-trash text-danger\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "kanban-frame");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "column-header mb-2");
            builder.OpenComponent<SfTextBox>(14);
            builder.AddAttribute(15, "Placeholder", "Column Title");
            builder.AddAttribute(16, "Value", Column.Title);
            // Value, ValueChanged and ValueExpression are the three parameters that @bind-Value
            // would generate. The expression tells the input which field it edits, for validation
            // messages.
            builder.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Column.Title = value));
            builder.AddAttribute(18, "ValueExpression", (Expression<Func<string>>)(() => Column.Title));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "column-settings");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "row");

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "input-group");
            builder.AddMarkupContent(26, "<label>Icon</label>");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "w-100");
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "d-flex absolute-text-button-wrapper icon-picker");
            builder.OpenComponent<SfTextBox>(31);
            builder.AddAttribute(32, "Value", Column.Icon);
            builder.AddAttribute(33, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Column.Icon = value));
            builder.AddAttribute(34, "ValueExpression", (Expression<Func<string>>)(() => Column.Icon));
            builder.CloseComponent();
            builder.OpenComponent<IconPicker>(36);
            // A picked icon overwrites whatever was typed. Because the callback targets this
            // component, the re-render pushes the new value into the icon text box above.
            builder.AddAttribute(37, "IconPicked", EventCallback.Factory.Create<string>(this, value => { Column.Icon = value; }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "input-group");
            builder.AddMarkupContent(41, "<label>Group</label>");
            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "d-flex w-100");
            builder.OpenComponent<SfTextBox>(44);
            builder.AddAttribute(45, "Value", Column.GroupBy);
            builder.AddAttribute(46, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Column.GroupBy = value));
            builder.AddAttribute(47, "ValueExpression", (Expression<Func<string>>)(() => Column.GroupBy));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "d-flex flex-column mb-2");

            builder.OpenElement(51, "div");
            // Each checkbox uses the same Checked/CheckedChanged/CheckedExpression triple as the
            // text boxes, binding one bool flag of the column.
            builder.OpenComponent<SfCheckBox<bool>>(52);
            builder.AddAttribute(53, "Label", "Allow Toggle");
            builder.AddAttribute(54, "Checked", Column.AllowToggle);
            builder.AddAttribute(55, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Column.AllowToggle = value));
            builder.AddAttribute(56, "CheckedExpression", (Expression<Func<bool>>)(() => Column.AllowToggle));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(58, "div");
            builder.OpenComponent<SfCheckBox<bool>>(59);
            builder.AddAttribute(60, "Label", "Allow Add");
            builder.AddAttribute(61, "Checked", Column.AllowAdd);
            builder.AddAttribute(62, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Column.AllowAdd = value));
            builder.AddAttribute(63, "CheckedExpression", (Expression<Func<bool>>)(() => Column.AllowAdd));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(65, "div");
            builder.OpenComponent<SfCheckBox<bool>>(66);
            builder.AddAttribute(67, "Label", "Expanded");
            builder.AddAttribute(68, "Checked", Column.IsExpanded);
            builder.AddAttribute(69, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Column.IsExpanded = value));
            builder.AddAttribute(70, "CheckedExpression", (Expression<Func<bool>>)(() => Column.IsExpanded));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            if (Column != null)
            {
                builder.OpenElement(71, "div");
                builder.AddAttribute(72, "class", "statuses-container mb-2");
                builder.OpenElement(73, "label");
                builder.AddMarkupContent(74, "Status:\n");
                // A null list and the empty list that the multiselect hands back after every item
                // is cleared both show the warning.
                if (Column.SelectedValues == null || Column.SelectedValues.Count == 0)
                {
                    builder.AddMarkupContent(75, "<span class=\"ms-1 text-danger\">* This field is empty</span>");
                }
                builder.CloseElement();
                // Selected values are a List<string> because the field settings below map each
                // option's StringValue as its value, not the whole model.
                builder.OpenComponent<SfMultiSelect<List<string>, SilverComboBoxModel>>(77);
                // A null list simply gives an empty dropdown.
                builder.AddAttribute(78, "DataSource", AvailableStatusItems);
                builder.AddAttribute(79, "Value", Column.SelectedValues);
                builder.AddAttribute(80, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, value => Column.SelectedValues = value));
                builder.AddAttribute(81, "ValueExpression", (Expression<Func<List<string>>>)(() => Column.SelectedValues));
                // Field settings are passed as child content. They name the SilverComboBoxModel
                // properties that supply label, value and grouping.
                builder.AddAttribute(82, "ChildContent", (RenderFragment)(fieldBuilder =>
                {
                    fieldBuilder.OpenComponent<MultiSelectFieldSettings>(83);
                    fieldBuilder.AddAttribute(84, "Text", "Text");
                    fieldBuilder.AddAttribute(85, "Value", "StringValue");
                    fieldBuilder.AddAttribute(86, "GroupBy", "GroupBy");
                    fieldBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(88, "div");
                builder.AddAttribute(89, "class", "transition-container");
                builder.AddMarkupContent(90, "<label>\n                    Can Transition to:\n                </label>");
                // Transitions use the same options and field mapping as the status picker, but an
                // empty transition list shows no warning.
                builder.OpenComponent<SfMultiSelect<List<string>, SilverComboBoxModel>>(91);
                builder.AddAttribute(92, "DataSource", AvailableStatusItems);
                builder.AddAttribute(93, "Value", Column.TransitionValues);
                builder.AddAttribute(94, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, value => Column.TransitionValues = value));
                builder.AddAttribute(95, "ValueExpression", (Expression<Func<List<string>>>)(() => Column.TransitionValues));
                builder.AddAttribute(96, "ChildContent", (RenderFragment)(fieldBuilder =>
                {
                    fieldBuilder.OpenComponent<MultiSelectFieldSettings>(97);
                    fieldBuilder.AddAttribute(98, "Text", "Text");
                    fieldBuilder.AddAttribute(99, "Value", "StringValue");
                    fieldBuilder.AddAttribute(100, "GroupBy", "GroupBy");
                    fieldBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Replaces SelectedValues with a fresh copy of the given items, so the column never shares
        /// the caller's list. A null argument throws at the loop, after the old list has already
        /// been replaced.
        /// </summary>
        private void OnItemSelect(List<string> selectedItems)
        {
            Column.SelectedValues = new List<string>();
            foreach (var item in selectedItems)
            {
                Column.SelectedValues.Add(item);
            }
        }

        /// <summary>
        /// Same copy-into-a-new-list step as OnItemSelect, applied to TransitionValues.
        /// </summary>
        private void OnTransitionsSelect(List<string> transitions)
        {
            Column.TransitionValues = new List<string>();
            foreach (var item in transitions)
            {
                Column.TransitionValues.Add(item);
            }
        }

        /// <summary>
        /// Only forwards the column to the parent. The task from InvokeAsync is not awaited, so
        /// this returns before the parent's handler finishes.
        /// </summary>
        private void RemoveKanban()
        {
            OnKanbanDelete.InvokeAsync(Column);
        }

        /// <summary>
        /// Fills an empty title from the first selected status. For example, Title "" with
        /// SelectedValues ["Open", "Closed"] gives Title "Open". SelectedValues must hold at least
        /// one item here, because First() throws on an empty list.
        /// </summary>
        private void StatusValueChanged()
        {
            if (String.IsNullOrEmpty(Column.Title))
                Column.Title = Column.SelectedValues.First();
        }
    }
}
