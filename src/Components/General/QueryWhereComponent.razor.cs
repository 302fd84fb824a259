using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Components.Solution;
using Silver.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.SilverBusinessEntity;
using Silver.Models.ViewModels;
using Syncfusion.Blazor.DropDowns;

namespace Silver.Blazor.Editor.Components.General
{
    /// <summary>
    /// Editor of a linked list's where appends: each compares a property of the cascaded business
    /// entity with a "$$...$$" variable or with a property of the controller's entity, stored as
    /// "BusinessEntityProperty:&lt;name&gt;" like the add dialog stores it. Rows are edited or
    /// removed in place, the last row adds one; every change raises OnChange.
    /// </summary>
    public class QueryWhereComponent : SilverSolutionComponentBase
    {
        [Parameter] public Where Where { get; set; }
        [Parameter] public EventCallback<Where> OnChange { get; set; }
        [Parameter] public bool LinkedListsView { get; set; }
        [CascadingParameter(Name = "BusinessEntity")] public BusinessEntityEditModel BusinessEntity { get; set; }
        [CascadingParameter(Name = "SBE")] public SilverBusinessEntityEditModel SBE { get; set; }

        private const string PropertyPrefix = "BusinessEntityProperty:";
        private static readonly List<string> operators = new() { "EQ", "NE", "GT", "GE", "LT", "LE" };
        private List<SilverComboBoxModel> valueSource;
        private Append editing;
        private Append draft = new() { Operator = "EQ" };

        protected override void OnParametersSet()
        {
            // The add dialog's value choices: the controller entity's properties by bare name.
            valueSource = SBE.BusinessEntity.BaseEntity.SelectMany(b => b.Property.Select(p => new SilverComboBoxModel(b.Name + ": " + p.BaseEntityPropertyName, p.BaseEntityPropertyName, b.Name))).ToList();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card w-100");
            builder.AddMarkupContent(2, "<div class=\"card-header font-weight-bold\">Where</div>");
            builder.OpenElement(3, "table");
            builder.AddAttribute(4, "class", LinkedListsView ? "table table-sm table-valign-center mb-0" : "table table-valign-center mb-0");
            builder.AddAttribute(5, "style", "table-layout:fixed;");
            builder.AddMarkupContent(6, "<thead><tr><th>Property</th><th width=\"15%\">Operator</th><th>Value</th><th width=\"12%\"></th></tr></thead>");
            builder.OpenElement(7, "tbody");
            foreach (var append in Where.Appends)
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
                    builder.AddContent(17, append.PropertyName);
                    builder.CloseElement();
                    builder.OpenElement(18, "td");
                    builder.AddContent(19, append.Operator);
                    builder.CloseElement();
                    builder.OpenElement(20, "td");
                    builder.AddContent(21, WithoutPrefix(append.PropertyValue));
                    builder.CloseElement();
                    builder.OpenElement(22, "td");
                    builder.OpenElement(23, "button");
                    builder.AddAttribute(24, "type", "button");
                    builder.AddAttribute(25, "class", "btn btn-sm");
                    builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => editing = append));
                    builder.AddMarkupContent(27, "<i class=\"fas fa-pen\"></i>");
                    builder.CloseElement();
                    builder.OpenElement(28, "button");
                    builder.AddAttribute(29, "type", "button");
                    builder.AddAttribute(30, "class", "btn btn-sm");
                    builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Remove(append)));
                    builder.AddMarkupContent(32, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            builder.OpenElement(33, "tr");
            builder.OpenRegion(34);
            RenderEditors(builder, draft);
            builder.CloseRegion();
            builder.OpenElement(35, "td");
            builder.OpenElement(36, "button");
            builder.AddAttribute(37, "type", "button");
            builder.AddAttribute(38, "class", "btn btn-sm btn-primary");
            builder.AddAttribute(39, "disabled", string.IsNullOrEmpty(draft.PropertyName));
            builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Add));
            builder.AddMarkupContent(41, "<i class=\"fas fa-plus\"></i>");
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
            builder.AddComponentParameter(4, "Value", append.PropertyName);
            builder.AddComponentParameter(5, "ValueChanged", new Action<string>(value => PropertyChanged(append, value)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(6, "td");
            builder.OpenComponent<SfDropDownList<string, string>>(7);
            builder.AddComponentParameter(8, "DataSource", (IEnumerable<string>)operators);
            builder.AddComponentParameter(9, "Value", append.Operator);
            builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, value =>
            {
                append.Operator = value;
                return Changed(append);
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(11, "td");
            builder.OpenComponent<SfComboBox<string, SilverComboBoxModel>>(12);
            builder.AddComponentParameter(13, "Placeholder", "$$Variable$$ or property");
            builder.AddComponentParameter(14, "DataSource", (IEnumerable<SilverComboBoxModel>)valueSource);
            builder.AddComponentParameter(15, "Value", WithoutPrefix(append.PropertyValue));
            builder.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ValueChanged(append, value)));
            builder.AddComponentParameter(17, "ChildContent", (RenderFragment)(fieldBuilder =>
            {
                fieldBuilder.OpenComponent<ComboBoxFieldSettings>(18);
                fieldBuilder.AddComponentParameter(19, "Text", "Text");
                fieldBuilder.AddComponentParameter(20, "Value", "Value");
                fieldBuilder.AddComponentParameter(21, "GroupBy", "GroupBy");
                fieldBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void PropertyChanged(Append append, string value)
        {
            // Only a real change is stored and raised.
            if (append.PropertyName == value)
                return;
            append.PropertyName = value;
            // The type of the compared column; a value such as "OrderExtras.Priority" is looked
            // up by its property name.
            append.DataType = BusinessEntity.GetBaseProperty(value?.Split('.')[^1])?.DataType;
            // The drop-down reports through a plain Action, which re-renders nothing here.
            StateHasChanged();
            _ = Changed(append);
        }

        private Task ValueChanged(Append append, string value)
        {
            // A variable is stored as typed; anything else names a property of the controller's
            // entity and gets the prefix, e.g. "CustomerId" → "BusinessEntityProperty:CustomerId".
            append.PropertyValue = string.IsNullOrEmpty(value) || value.StartsWith("$$") ? value : PropertyPrefix + value;
            return Changed(append);
        }

        private Task Changed(Append append) => append == draft ? Task.CompletedTask : OnChange.InvokeAsync(Where);

        private Task Add()
        {
            Where.Appends.Add(draft);
            draft = new() { Operator = "EQ" };
            return OnChange.InvokeAsync(Where);
        }

        private Task Remove(Append append)
        {
            Where.Appends.Remove(append);
            return OnChange.InvokeAsync(Where);
        }

        private static string WithoutPrefix(string value) =>
            value is not null && value.StartsWith(PropertyPrefix) ? value[PropertyPrefix.Length..] : value;
    }
}
