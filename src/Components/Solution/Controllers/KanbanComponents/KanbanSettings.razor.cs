using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System.Linq;
using Silver.Services.EditorServices;
using Silver.Services;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.Controller;
using Silver.Models.EditModel;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.KanbanComponents;

public partial class KanbanSettings : SilverSolutionComponentBase
{
    [Parameter] public BusinessEntityEditModel BusinessEntity { get; set; }
    [Parameter] public BusinessControllerEditModel SBC { get; set; }
    [Parameter] public List<string> UnSourceAbleProperties { get; set; }
    [Parameter] public EventCallback<string> OnPropertySelect { get; set; }
    [Inject] private IBusinessEntityEditService businessEntityES { get; set; }
    void OnValueChanged(string val)
    {
        // The column source is written to the model before the parent is notified, so a handler
        // reading SBC sees the new value. The returned task is not awaited.
        SBC.Kanban.ColumnsSource = val;
        OnPropertySelect.InvokeAsync(val);
    }
    protected override void OnParametersSet()
    {
        // A copy of the passed list (or a fresh one) takes the names below, so a passed list does
        // not collect them again on each parameter set.
        UnSourceAbleProperties = UnSourceAbleProperties?.ToList() ?? new List<string>();
        if (BusinessEntity != null)
        {
            // Properties from every base entity are flattened into one list before filtering.
            var allProperties = BusinessEntity.BaseEntities.SelectMany(x => x.Properties.Property).ToList();
            foreach (var prop in allProperties)
            {
                // Only lookup-labelled properties may be a column source; unlabelled ones are
                // excluded as well. Named as the drop-down's item values: bare for the Main base
                // entity, else "BaseEntity.Property".
                if (prop.Label == null || prop.Label.ControlType != "LookUpLabel")
                {
                    UnSourceAbleProperties.Add(BusinessEntity.BaseEntity.Any(x => x.Name == prop.BaseEntity.Name && x.Behaviour == "Main") ? prop.BaseEntityPropertyName : prop.BaseEntity.Name + "." + prop.BaseEntityPropertyName);
                }
            }
        }

    }
}
