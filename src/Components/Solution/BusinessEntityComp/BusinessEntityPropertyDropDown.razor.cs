using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.ViewModels;
using Syncfusion.Blazor.DropDowns;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp
{
    /// <summary>
    /// A drop-down of the business entity's properties: those of the Main base entity by bare
    /// name, the others as "BaseEntity.Property". It is empty while BusinessEntity is null.
    /// </summary>
    public class BusinessEntityPropertyDropDown : SilverSolutionComponentBase
    {
        [Parameter] public BusinessEntityEditModel BusinessEntity { get; set; }
        [Parameter] public string Value { get; set; }
        [Parameter] public Action<string> ValueChanged { get; set; }
        [Parameter] public Expression<Func<string>> ValueExpression { get; set; }
        [Parameter] public EventCallback<SilverComboBoxModel> ValueHasChanged { get; set; }
        [Parameter] public List<string> ExcludedProperties { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public bool IncludeBeName { get; set; }

        private List<SilverComboBoxModel> source = new List<SilverComboBoxModel>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A disabled fieldset disables the select inside it.
            builder.OpenElement(0, "fieldset");
            builder.AddAttribute(1, "disabled", !Enabled);
            builder.OpenComponent<SfDropDownList<string, SilverComboBoxModel>>(2);
            builder.AddComponentParameter(3, "DataSource", source);
            builder.AddComponentParameter(4, "Value", Value);
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, OnValueChanged));
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(fieldBuilder =>
            {
                fieldBuilder.OpenComponent<DropDownListFieldSettings>(7);
                fieldBuilder.AddComponentParameter(8, "Text", "Text");
                fieldBuilder.AddComponentParameter(9, "Value", "Value");
                fieldBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Items are built as KanbanStatusMultiSelect builds them; an item is left out when its
        /// value is in ExcludedProperties. Example: base entity "OrderExtras" (not Main) and
        /// property "Notes" give value "OrderExtras.Notes", text "Notes" ("OrderExtras: Notes"
        /// with IncludeBeName).
        /// </summary>
        protected override void OnParametersSet()
        {
            source = new List<SilverComboBoxModel>();
            if (BusinessEntity is null)
            {
                return;
            }
            foreach (var be in BusinessEntity.BaseEntity)
            {
                foreach (var prop in be.Property)
                {
                    var value = be.Behaviour == "Main" ? prop.BaseEntityPropertyName : be.Name + "." + prop.BaseEntityPropertyName;
                    if (ExcludedProperties != null && ExcludedProperties.Contains(value))
                    {
                        continue;
                    }
                    var text = IncludeBeName ? be.Name + ": " + prop.BaseEntityPropertyName : prop.BaseEntityPropertyName;
                    source.Add(new SilverComboBoxModel(text, value, be.Name, new Dictionary<string, object> { { "BaseEntityName", be.Name } }));
                }
            }
        }

        private async Task OnValueChanged(string value)
        {
            // ValueChanged is an Action, so the caller does not re-render and pass the new value
            // back; it is kept here so this render shows the pick.
            Value = value;
            ValueChanged?.Invoke(value);
            await ValueHasChanged.InvokeAsync(source.FirstOrDefault(x => x.Value == value));
        }
    }
}
