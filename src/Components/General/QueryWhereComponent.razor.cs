using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections.ObjectModel;
using Silver.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Silver.Models.EditModel.SilverBusinessEntity;
using Silver.Models.ViewModels;
using Syncfusion.Blazor.DropDowns;

namespace Silver.Blazor.Editor.Components.General
{
    /// <summary>
    /// Editor of a linked list's where appends: each compares a property of the cascaded business
    /// entity with a "$$...$$" variable or with a property of the controller's entity, stored as
    /// "BusinessEntityProperty:&lt;name&gt;" like the add dialog stores it.
    /// </summary>
    public class QueryWhereComponent : QueryAppendsComponent
    {
        [Parameter] public Where Where { get; set; }
        [Parameter] public EventCallback<Where> OnChange { get; set; }
        [Parameter] public bool LinkedListsView { get; set; }
        [CascadingParameter(Name = "SBE")] public SilverBusinessEntityEditModel SBE { get; set; }

        private static readonly List<string> operators = new() { "EQ", "NE", "GT", "GE", "LT", "LE" };
        private List<SilverComboBoxModel> valueSource;

        protected override string Title => "Where";
        protected override string TableHead => "<thead><tr><th>Property</th><th width=\"15%\">Operator</th><th>Value</th><th width=\"12%\"></th></tr></thead>";
        protected override string TableClass => LinkedListsView ? base.TableClass : "table table-valign-center mb-0";
        protected override string DefaultOperator => "EQ";
        protected override ObservableCollection<Append> Appends { get => Where.Appends; set => Where.Appends = value; }
        protected override Task RaiseChange() => OnChange.InvokeAsync(Where);

        protected override void OnParametersSet()
        {
            // The add dialog's value choices: the controller entity's properties by bare name.
            valueSource = SBE.BusinessEntity.BaseEntity.SelectMany(b => b.Property.Select(p => new SilverComboBoxModel(b.Name + ": " + p.BaseEntityPropertyName, p.BaseEntityPropertyName, b.Name))).ToList();
        }

        protected override void RenderCells(RenderTreeBuilder builder, Append append)
        {
            builder.OpenElement(0, "td");
            builder.AddContent(1, append.PropertyName);
            builder.CloseElement();
            builder.OpenElement(2, "td");
            builder.AddContent(3, append.Operator);
            builder.CloseElement();
            builder.OpenElement(4, "td");
            builder.AddContent(5, WithoutPrefix(append.PropertyValue));
            builder.CloseElement();
        }

        protected override void RenderEditors(RenderTreeBuilder builder, Append append)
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
            builder.AddComponentParameter(8, "DataSource", operators);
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
            builder.AddComponentParameter(14, "DataSource", valueSource);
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
    }
}
