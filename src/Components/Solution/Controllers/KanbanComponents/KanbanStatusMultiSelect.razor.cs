/*
 * Turns the properties of every base entity of the business entity into grouped drop-down items
 * and reports the selected values to the parent. OnParametersSet rebuilds the item list on each
 * parameter set, skipping properties that propertyIsAvailable rejects. The Value setter forwards
 * the new list through ValueChanged, stores it, then sets the CSS class from the cascaded
 * EditContext, adding " e-error" while it holds any validation message.
 */
using Microsoft.AspNetCore.Components;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.ViewModels;
using Silver.Services;
using Syncfusion.Blazor.DropDowns;
using Microsoft.AspNetCore.Components.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.KanbanComponents;

public partial class KanbanStatusMultiSelect : SilverSolutionComponentBase
{
    [Parameter] public EventCallback<List<string>> ValueHasChanged { get; set; }
    SfDropDownList<string, SilverComboBoxModel> comp;
    List<SilverComboBoxModel> source;
    private string cssString;
    [Parameter] public BusinessEntityEditModel BusinessEntity { get; set; }
    [Parameter] public List<string> ExcludedProperties { get; set; }
    [Parameter] public string CssClass { get; set; }
    [Parameter] public bool OnlySearchableFields { get; set; }
    [Inject] IUserService userService { get; set; }
    [Parameter] public bool IncludeBeName { get; set; } = false;

    protected override void OnParametersSet()
    {
        if (BusinessEntity != null)
        {
            // Takes CssClass only while the string is empty; after that, only UpdateUIOnValidation
            // changes it.
            if (string.IsNullOrEmpty(cssString))
            {
                cssString = CssClass;
            }
            source = new List<SilverComboBoxModel>();
            foreach (var be in BusinessEntity.BaseEntity)
            {
                foreach (var prop in be.Property.Where(x => propertyIsAvailable(x)))
                {
                    SilverComboBoxModel silverBox = new SilverComboBoxModel();
                    if (IncludeBeName)
                    {
                        silverBox.Text = be.Name + ": " + prop.BaseEntityPropertyName;
                    }
                    else
                    {
                        silverBox.Text = prop.BaseEntityPropertyName;
                    }
                    // Values follow the same naming as KanbanSettings' excluded names. For
                    // example, "Status" on the Main base entity gives value "Status", while on
                    // base entity "Order" it gives "Order.Status" (text "Order: Status" when
                    // IncludeBeName is set).
                    if (be.Behaviour == "Main")
                    {
                        silverBox.Value = prop.BaseEntityPropertyName;
                    }
                    else
                    {
                        silverBox.Value = be.Name + "." + prop.BaseEntityPropertyName;
                    }
                    silverBox.GroupBy = be.Name;
                    silverBox.AdditionalData = new Dictionary<string, object>();
                    silverBox.AdditionalData.Add("BaseEntityName", be.Name);
                    source.Add(silverBox);
                }
            }
            StateHasChanged();
        }
    }
    private bool propertyIsAvailable(Property property)
    {
        // A null SearchField or the string "false" counts as not searchable. Exclusion compares
        // only the bare property name, so a name listed once hides that property in every base
        // entity.
        if (OnlySearchableFields && (property.Search.SearchField == null || property.Search.SearchField == "false"))
        {
            return false;
        }
        else if (ExcludedProperties != null && ExcludedProperties.Count > 0 && ExcludedProperties.Contains(property.BaseEntityPropertyName))
        {
            return false;
        }
        return true;
    }

    private List<string> value;
    [Parameter]
    public List<string> Value
    {
        get
        {
            return value;
        }
        set
        {
            // Inside the setter, value is the incoming list, not the field. The callback therefore
            // sees the new list before this.value is replaced.
            ValueChanged?.Invoke(value);
            this.value = value;
            UpdateUIOnValidation();
        }
    }
    [Parameter] public Action<List<String>> ValueChanged { get; set; }
    [Parameter] public string Width { get; set; } = "100%";
    [Parameter] public bool Enabled { get; set; } = true;

    private async Task ValueUpdated(ChangeEventArgs<List<string>, SilverComboBoxModel> args)
    {
        // A cleared selection (null) is not passed on to ValueHasChanged.
        if (args.Value != null)
        {
            await ValueHasChanged.InvokeAsync(args.Value);
        }
    }
    [CascadingParameter(Name = "EditContext")]
    public EditContext EditContext { get; set; }

    private void UpdateUIOnValidation()
    {
        // Any message anywhere in the EditContext marks this control as erroneous, not only
        // messages for its own field.
        if (EditContext != null && EditContext.GetValidationMessages().Any())
        {
            this.cssString = CssClass + " e-error";
        }
        else
        {
            this.cssString = CssClass;
        }
    }
}
