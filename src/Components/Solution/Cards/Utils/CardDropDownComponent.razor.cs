/*
 * Wraps a Syncfusion drop-down list over the card templates whose BusinessEntity equals
 * BusinessEntityName, with an optional clear button beside it and a Required hint below.
 * OnParametersSet rebuilds the list from Solution.Configuration.CardTemplates, so a new
 * BusinessEntityName refilters it before BuildRenderTree runs. The selected name is never stored
 * here; it passes straight through Value and ValueChanged.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Models.Dashboard.Grid;
using Syncfusion.Blazor.DropDowns;

namespace Silver.Blazor.Editor.Components.Solution.Cards.Utils
{
    /// <summary>
    /// A drop-down of the solution's card templates of one business entity; the value is the
    /// template's name.
    /// </summary>
    public class CardDropDownComponent : SilverSolutionComponentBase
    {
        [Parameter] public string BusinessEntityName { get; set; }
        [Parameter] public string Value { get; set; }
        [Parameter] public EventCallback<string> ValueChanged { get; set; }
        [Parameter] public Expression<Func<string>> ValueExpression { get; set; }
        [Parameter] public bool Required { get; set; }
        [Parameter] public bool IsClearVisible { get; set; } = true;

        private List<CardTemplateModel> templates = new List<CardTemplateModel>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex align-items-center");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "flex-grow-1");
            builder.OpenComponent<SfDropDownList<string, CardTemplateModel>>(4);
            builder.AddComponentParameter(5, "DataSource", templates);
            builder.AddComponentParameter(6, "Value", Value);
            builder.AddComponentParameter(7, "ValueChanged", ValueChanged);
            // The field settings map both the shown text and the bound value to each template's
            // Name, which is why Value holds a template name.
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(fieldBuilder =>
            {
                fieldBuilder.OpenComponent<DropDownListFieldSettings>(9);
                fieldBuilder.AddComponentParameter(10, "Text", "Name");
                fieldBuilder.AddComponentParameter(11, "Value", "Name");
                fieldBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            // The clear button raises ValueChanged with null. Once the parent stores that, the
            // Required hint also appears if Required is set.
            if (IsClearVisible && !string.IsNullOrEmpty(Value))
            {
                builder.OpenElement(12, "button");
                builder.AddAttribute(13, "type", "button");
                builder.AddAttribute(14, "class", "btn btn-sm btn-link text-secondary");
                builder.AddAttribute(15, "title", "Clear");
                builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ValueChanged.InvokeAsync(null)));
                builder.AddMarkupContent(17, "<i class=\"fas fa-times\"></i>");
                builder.CloseElement();
            }
            builder.CloseElement();
            if (Required && string.IsNullOrEmpty(Value))
            {
                builder.AddMarkupContent(18, "<div class=\"small text-danger\">Required</div>");
            }
        }

        protected override void OnParametersSet()
        {
            // This is an exact, case-sensitive match. With BusinessEntityName "Order", templates
            // of "order" are left out, and a null name keeps only templates whose BusinessEntity
            // is null.
            templates = Solution.Configuration.CardTemplates.Where(x => x.BusinessEntity == BusinessEntityName).ToList();
        }
    }
}
