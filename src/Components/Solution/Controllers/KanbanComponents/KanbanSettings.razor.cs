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
        // A fresh list is made when none is passed, so the Add calls below have a list to write
        // to.
        if (UnSourceAbleProperties == null)
        {
            UnSourceAbleProperties = new List<string>();
        }
        if (BusinessEntity != null)
        {
            // Properties from every base entity are flattened into one list before filtering.
            var allProperties = BusinessEntity.BaseEntities.SelectMany(x => x.Properties.Property.Select(b => b)).ToList();
            foreach (var prop in allProperties)
            {
                // Only lookup-labelled properties may be a column source; unlabelled ones are
                // excluded as well. Each parameter set adds names again, so duplicates can build
                // up in a passed list.
                if (prop.Label == null || prop.Label.ControlType != "LookUpLabel")
                {
                    UnSourceAbleProperties.Add(prop.BaseEntityPropertyName);
                }
            }
        }

    }
}
