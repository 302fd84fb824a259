using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Components.Solution;
using Silver.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.CopyAction;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;

namespace Silver.Blazor.Editor.Components.Actions
{
    /// <summary>
    /// Card of one alternative of a condition: rows comparing a property of SBE with a value, or
    /// with another property of SBE when DoubleSideCompare is set, all of which must hold.
    /// </summary>
    public class OrConstraintComponent : SilverSolutionComponentBase
    {
        [Parameter] public bool DoubleSideCompare { get; set; }
        [Parameter] public BusinessEntityEditModel SBE { get; set; }
        [Parameter] public ConstraintsEditModel Constraints { get; set; }
        [Parameter] public EventCallback OnConstraintDelete { get; set; }
        [Parameter] public string Title { get; set; }

        private static readonly List<string> operators = new() { "EQ", "NE", "GT", "GE", "LT", "LE" };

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
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnConstraintDelete.InvokeAsync()));
            builder.AddMarkupContent(11, "<i class=\"fas fa-trash text-danger\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "card-body p-2");
            builder.OpenElement(14, "table");
            builder.AddAttribute(15, "class", "table table-sm table-valign-center mb-1");
            builder.AddAttribute(16, "style", "table-layout:fixed;");
            builder.AddMarkupContent(17, "<thead><tr><th>Property</th><th width=\"15%\">Operator</th><th>"
                + (DoubleSideCompare ? "Compared property" : "Value") + "</th><th width=\"8%\"></th></tr></thead>");
            builder.OpenElement(18, "tbody");
            foreach (var constraint in Constraints.Constraint)
            {
                builder.OpenElement(19, "tr");
                builder.SetKey(constraint);

                builder.OpenElement(20, "td");
                builder.OpenComponent<BusinessEntityPropertyDropDown>(21);
                builder.AddComponentParameter(22, "BusinessEntity", SBE);
                builder.AddComponentParameter(23, "Value", constraint.PropertyName);
                builder.AddComponentParameter(24, "ValueChanged", new Action<string>(value => constraint.PropertyName = value));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(25, "td");
                builder.OpenComponent<SfDropDownList<string, string>>(26);
                builder.AddComponentParameter(27, "DataSource", (IEnumerable<string>)operators);
                builder.AddComponentParameter(28, "Value", constraint.Operator);
                builder.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<string>(this, value => constraint.Operator = value));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(30, "td");
                if (DoubleSideCompare)
                {
                    builder.OpenComponent<BusinessEntityPropertyDropDown>(31);
                    builder.AddComponentParameter(32, "BusinessEntity", SBE);
                    builder.AddComponentParameter(33, "Value", constraint.TargetPropertyName);
                    builder.AddComponentParameter(34, "ValueChanged", new Action<string>(value => constraint.TargetPropertyName = value));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<SfTextBox>(35);
                    builder.AddComponentParameter(36, "Value", constraint.Value);
                    builder.AddComponentParameter(37, "ValueChanged", EventCallback.Factory.Create<string>(this, value => constraint.Value = value));
                    builder.CloseComponent();
                }
                builder.CloseElement();

                builder.OpenElement(38, "td");
                builder.OpenElement(39, "button");
                builder.AddAttribute(40, "type", "button");
                builder.AddAttribute(41, "class", "btn btn-sm");
                builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Constraints.Constraint.Remove(constraint)));
                builder.AddMarkupContent(43, "<i class=\"fas fa-minus-circle text-danger\"></i>");
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(44, "button");
            builder.AddAttribute(45, "type", "button");
            builder.AddAttribute(46, "class", "btn btn-sm btn-success");
            builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Constraints.Constraint.Add(new Constraint())));
            builder.AddMarkupContent(48, "<i class=\"fas fa-plus\"></i> Add");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
