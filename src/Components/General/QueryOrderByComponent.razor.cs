using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Components.Solution;
using Silver.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.SilverBusinessEntity;
using Syncfusion.Blazor.DropDowns;

namespace Silver.Blazor.Editor.Components.General
{
    /// <summary>
    /// Editor of a linked list's sort order: properties of the cascaded business entity, stored as
    /// "BusinessEntityProperty:&lt;name&gt;" like the add dialog stores them, each ASC or DESC.
    /// Rows are edited or removed in place, the last row adds one; every change raises OnChange.
    /// </summary>
    public class QueryOrderByComponent : SilverSolutionComponentBase
    {
        [Parameter] public OrderBy OrderBy { get; set; }
        [Parameter] public EventCallback<OrderBy> OnChange { get; set; }
        [CascadingParameter(Name = "BusinessEntity")] public BusinessEntityEditModel BusinessEntity { get; set; }

        private const string PropertyPrefix = "BusinessEntityProperty:";
        private static readonly List<string> directions = new() { "ASC", "DESC" };
        private Append editing;
        private Append draft = new() { Operator = "ASC" };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card w-100");
            builder.AddMarkupContent(2, "<div class=\"card-header font-weight-bold\">Order By</div>");
            builder.OpenElement(3, "table");
            builder.AddAttribute(4, "class", "table table-sm table-valign-center mb-0");
            builder.AddAttribute(5, "style", "table-layout:fixed;");
            builder.AddMarkupContent(6, "<thead><tr><th>Property</th><th width=\"25%\">Direction</th><th width=\"20%\"></th></tr></thead>");
            builder.OpenElement(7, "tbody");
            if (OrderBy.Appends is not null)
            {
                foreach (var append in OrderBy.Appends)
                {
                    builder.OpenElement(8, "tr");
                    builder.SetKey(append);
                    if (append == editing)
                    {
                        builder.OpenRegion(9);
                        RenderEditors(builder, append);
                        builder.CloseRegion();
                        builder.OpenElement(10, "td");
                        builder.OpenElement(11, "button");
                        builder.AddAttribute(12, "type", "button");
                        builder.AddAttribute(13, "class", "btn btn-sm");
                        builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => editing = null));
                        builder.AddMarkupContent(15, "<i class=\"fas fa-check text-success\"></i>");
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(16, "td");
                        builder.AddContent(17, WithoutPrefix(append.PropertyName));
                        builder.CloseElement();
                        builder.OpenElement(18, "td");
                        builder.AddContent(19, append.Operator);
                        builder.CloseElement();
                        builder.OpenElement(20, "td");
                        builder.OpenElement(21, "button");
                        builder.AddAttribute(22, "type", "button");
                        builder.AddAttribute(23, "class", "btn btn-sm");
                        builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => editing = append));
                        builder.AddMarkupContent(25, "<i class=\"fas fa-pen\"></i>");
                        builder.CloseElement();
                        builder.OpenElement(26, "button");
                        builder.AddAttribute(27, "type", "button");
                        builder.AddAttribute(28, "class", "btn btn-sm");
                        builder.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Remove(append)));
                        builder.AddMarkupContent(30, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
            }

            builder.OpenElement(31, "tr");
            builder.OpenRegion(32);
            RenderEditors(builder, draft);
            builder.CloseRegion();
            builder.OpenElement(33, "td");
            builder.OpenElement(34, "button");
            builder.AddAttribute(35, "type", "button");
            builder.AddAttribute(36, "class", "btn btn-sm btn-primary");
            builder.AddAttribute(37, "disabled", string.IsNullOrEmpty(draft.PropertyName));
            builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Add));
            builder.AddMarkupContent(39, "<i class=\"fas fa-plus\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Cells editing one append; changes to the draft row are kept until Add.
        /// </summary>
        private void RenderEditors(RenderTreeBuilder builder, Append append)
        {
            builder.OpenElement(0, "td");
            builder.OpenComponent<BusinessEntityPropertyDropDown>(1);
            builder.AddComponentParameter(2, "IncludeBeName", true);
            builder.AddComponentParameter(3, "BusinessEntity", BusinessEntity);
            builder.AddComponentParameter(4, "Value", WithoutPrefix(append.PropertyName));
            builder.AddComponentParameter(5, "ValueChanged", new Action<string>(value => PropertyChanged(append, value)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(6, "td");
            builder.OpenComponent<SfDropDownList<string, string>>(7);
            builder.AddComponentParameter(8, "DataSource", (IEnumerable<string>)directions);
            builder.AddComponentParameter(9, "Value", append.Operator);
            builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, value =>
            {
                append.Operator = value;
                return Changed(append);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void PropertyChanged(Append append, string value)
        {
            // Only a real change is stored and raised; a name saved without the prefix keeps it.
            if (WithoutPrefix(append.PropertyName) == value)
                return;
            append.PropertyName = string.IsNullOrEmpty(value) ? value : PropertyPrefix + value;
            // The drop-down reports through a plain Action, which re-renders nothing here.
            StateHasChanged();
            _ = Changed(append);
        }

        private Task Changed(Append append) => append == draft ? Task.CompletedTask : OnChange.InvokeAsync(OrderBy);

        private Task Add()
        {
            OrderBy.Appends ??= new();
            OrderBy.Appends.Add(draft);
            draft = new() { Operator = "ASC" };
            return OnChange.InvokeAsync(OrderBy);
        }

        private Task Remove(Append append)
        {
            OrderBy.Appends.Remove(append);
            return OnChange.InvokeAsync(OrderBy);
        }

        private static string WithoutPrefix(string value) =>
            value is not null && value.StartsWith(PropertyPrefix) ? value[PropertyPrefix.Length..] : value;
    }
}
