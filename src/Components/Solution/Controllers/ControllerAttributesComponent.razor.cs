/*
 * Renders a form for editing a business controller's attributes. It builds the render tree by hand
 * and binds each table cell's input to a property of the SBC edit model. BuildRenderTree lays out
 * the rows. AddTextBox and AddSwitch emit Syncfusion text boxes and switches, each wired with a
 * value, a change callback and an expression, so edits are written straight back to SBC. The Group
 * combo box gets its choices from the injected controller edit service for the current Solution.
 * The icon field keeps a separate preview class string that is refreshed on parameter changes, on
 * typing and on picks from the icon picker.
 */
using Silver.Models.EditModel.Controller;
using Silver.Services.EditorServices;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Linq.Expressions;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Microsoft.Data.SqlClient;
using Silver.Models.ViewModels;
namespace Silver.Blazor.Editor.Components.Solution.Controllers
{
    /// <summary>
    /// Renders nothing until SBC is supplied, because every cell reads from it.
    /// </summary>
    public class ControllerAttributesComponent : SilverSolutionComponentBase
    {
        /// <summary>
        /// CSS class string for the preview icon element. It is kept apart from SBC.Icon so the
        /// preview can follow each oninput keystroke, independent of when ValueChanged writes
        /// SBC.Icon.
        /// </summary>
        private string iconPreviewer;
        [Parameter]public Silver.Models.EditModel.Controller.BusinessControllerEditModel SBC { get; set; }
        /// <summary>
        /// Runs each time the parent passes parameters, resetting the preview to the model's icon.
        /// A null SBC leaves the previous preview unchanged.
        /// </summary>
        protected override void OnParametersSet()
        {
            // An empty or null Icon clears the preview, so another controller's icon does not stay.
            if(SBC!=null)
            {
                iconPreviewer = SBC.Icon;
            }
        }
        [Inject] private ISilverControllerEditService controllerES { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (SBC == null)
            {
                return;
            }

            // Sequence numbers are fixed literals grouped by tens per row (10s, 20s, and so on).
            // Each must be unique within this builder so the diff can match elements between
            // renders. Each row spans 11 columns: label 2 + input 3 + spacer 1 + label 2 + input
            // 3.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container-fluid card");
            builder.OpenElement(2, "table");
            builder.AddAttribute(3, "class", "table table-sm table-valign-center");
            builder.AddAttribute(4, "style", "table-layout:fixed;");
            builder.OpenElement(5, "tbody");

            builder.OpenElement(10, "tr");
            builder.AddMarkupContent(11, "<td colspan=\"2\">Name</td>");
            builder.OpenElement(12, "td");
            builder.AddAttribute(13, "colspan", "3");
            // The helper takes a single sequence number and opens its own region, so its inner
            // numbering starts again at 0 without colliding with the numbers here.
            AddTextBox(builder, 14, SBC.Name, value => SBC.Name = value, () => SBC.Name);
            builder.CloseElement();
            builder.AddMarkupContent(15, "<td colspan=\"1\"></td>");
            builder.AddMarkupContent(16, "<td colspan=\"2\">Create Parameters</td>");
            builder.OpenElement(17, "td");
            builder.AddAttribute(18, "colspan", "3");
            AddTextBox(builder, 19, SBC.CreateParams, value => SBC.CreateParams = value, () => SBC.CreateParams);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(20, "tr");
            builder.AddMarkupContent(21, "<td colspan=\"2\">UI Name</td>");
            builder.OpenElement(22, "td");
            builder.AddAttribute(23, "colspan", "3");
            // The placeholder is the current Name, read at render time. An empty UI Name therefore
            // shows the controller's Name as its hint, and the hint catches up once a Name edit
            // has been committed and the component re-renders.
            AddTextBox(builder, 24, SBC.UiName, value => SBC.UiName = value, () => SBC.UiName, placeholder: SBC.Name);
            builder.CloseElement();
            builder.AddMarkupContent(25, "<td colspan=\"1\"></td>");
            builder.AddMarkupContent(26, "<td colspan=\"2\">Show Save & New</td>");
            builder.OpenElement(27, "td");
            builder.AddAttribute(28, "colspan", "3");
            AddSwitch(builder, 29, SBC.ShowSaveAndNew, value => SBC.ShowSaveAndNew = value, () => SBC.ShowSaveAndNew);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(30, "tr");
            builder.AddMarkupContent(31, "<td colspan=\"2\">Group</td>");
            builder.OpenElement(32, "td");
            builder.AddAttribute(33, "colspan", "3");
            builder.OpenComponent<SfComboBox<string, SilverComboBoxModel>>(34);
            // GetGroups is called on every render of this component, not cached.
            builder.AddAttribute(35, "DataSource", controllerES.GetGroups(Solution));
            builder.AddAttribute(36, "Placeholder", "test this ");
            builder.AddAttribute(37, "Value", SBC.Group);
            builder.AddAttribute(38, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SBC.Group = value));
            builder.AddAttribute(39, "ValueExpression", (Expression<Func<string>>)(() => SBC.Group));
            // Maps the combo items' Value and Text members, so SBC.Group stores the chosen item's
            // Value string while the list shows its Text.
            builder.AddAttribute(40, "ChildContent", (RenderFragment)(child =>
            {
                child.OpenComponent<ComboBoxFieldSettings>(0);
                child.AddAttribute(1, "Value", "Value");
                child.AddAttribute(2, "Text", "Text");
                child.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(41, "<td colspan=\"1\"></td>");
            builder.AddMarkupContent(42, "<td colspan=\"2\">Show Save & Copy</td>");
            builder.OpenElement(43, "td");
            builder.AddAttribute(44, "colspan", "3");
            AddSwitch(builder, 45, SBC.ShowSaveAndCopy, value => SBC.ShowSaveAndCopy = value, () => SBC.ShowSaveAndCopy);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(50, "tr");
            builder.AddMarkupContent(51, "<td colspan=\"2\">Sub Group</td>");
            builder.OpenElement(52, "td");
            builder.AddAttribute(53, "colspan", "3");
            AddTextBox(builder, 54, SBC.SubGroup, value => SBC.SubGroup = value, () => SBC.SubGroup);
            builder.CloseElement();
            builder.AddMarkupContent(55, "<td colspan=\"1\"></td>");
            builder.AddMarkupContent(56, "<td colspan=\"2\">Public</td>");
            builder.OpenElement(57, "td");
            builder.AddAttribute(58, "colspan", "3");
            AddSwitch(builder, 59, SBC.IsPublic, value => SBC.IsPublic = value, () => SBC.IsPublic);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(60, "tr");
            builder.AddMarkupContent(61, "<td colspan=\"2\">Icon</td>");
            builder.OpenElement(62, "td");
            builder.AddAttribute(63, "colspan", "3");
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "d-flex");
            builder.OpenElement(66, "div");
            builder.AddAttribute(67, "class", "d-flex w-75 absolute-text-button-wrapper icon-picker");
            builder.OpenComponent<SfTextBox>(68);
            builder.AddAttribute(69, "Placeholder", "fab fa-accusoft");
            // Touches only the preview, so the icon updates while typing before SBC.Icon is
            // written.
            builder.AddAttribute(70, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, x => iconPreviewer = x.Value.ToString()));
            builder.AddAttribute(71, "Value", SBC.Icon);
            builder.AddAttribute(72, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SBC.Icon = value));
            builder.AddAttribute(73, "ValueExpression", (Expression<Func<string>>)(() => SBC.Icon));
            builder.CloseComponent();
            builder.OpenComponent<Silver.Blazor.Editor.Components.General.IconPicker.IconPicker>(74);
            // A pick from the picker fires no input event, so it sets both the model and the
            // preview at once.
            builder.AddAttribute(75, "IconPicked", EventCallback.Factory.Create<string>(this, value =>
            {
                SBC.Icon = value;
                iconPreviewer = value;
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "class", "align-self-center d-flex justify-content-center w-25 ml-2");
            builder.OpenElement(78, "i");
            // The preview's class is the icon string itself; for example, typing "fab fa-accusoft"
            // renders an i element with those classes.
            builder.AddAttribute(79, "class", iconPreviewer);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // Three empty cells pad the icon row to the same 2/3/1/2/3 column pattern as the other
            // rows.
            builder.AddMarkupContent(80, "<td colspan=\"1\"></td>\n<td colspan=\"2\"></td>\n<td colspan=\"3\"></td>");
            builder.CloseElement();

            builder.OpenElement(90, "tr");
            builder.AddMarkupContent(91, "<td colspan=\"2\">Description</td>");
            builder.OpenElement(92, "td");
            // Nine columns cover everything after the label (3 + 1 + 2 + 3), so the description
            // spans the full row.
            builder.AddAttribute(93, "colspan", "9");
            AddTextBox(builder, 94, SBC.Description, value => SBC.Description = value, () => SBC.Description, multiline: true);
            builder.CloseElement();
            builder.CloseElement();

            // Closes tbody, table and the outer div, in the reverse order they were opened.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void AddTextBox(RenderTreeBuilder builder, int sequence, string value, Action<string> setter, Expression<Func<string>> expression, string placeholder = null, bool multiline = false)
        {
            // The region gives this helper its own sequence space, so the 0–5 numbers below can
            // repeat at every call site. Skipped optional attributes just leave gaps, which the
            // builder allows.
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfTextBox>(0);
            if (placeholder != null)
            {
                builder.AddAttribute(1, "Placeholder", placeholder);
            }
            if (multiline)
            {
                builder.AddAttribute(2, "Multiline", true);
            }
            builder.AddAttribute(3, "Value", value);
            // Writes the edited text back into SBC through the caller's setter. Because the
            // callback targets this component, it re-renders afterwards.
            builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
            // Identifies which model property the field is bound to, as Blazor's form components
            // use for validation.
            builder.AddAttribute(5, "ValueExpression", expression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Same region-based pattern as AddTextBox, for booleans, using the switch's Checked,
        /// CheckedChanged and CheckedExpression parameters.
        /// </summary>
        private void AddSwitch(RenderTreeBuilder builder, int sequence, bool value, Action<bool> setter, Expression<Func<bool>> expression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfSwitch<bool>>(0);
            builder.AddAttribute(1, "Checked", value);
            builder.AddAttribute(2, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setter));
            builder.AddAttribute(3, "CheckedExpression", expression);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
