/*
 * Edits, in place, the event triggers of the business controller passed as SBC, along with each
 * trigger's condition list. Each time parameters are set, it looks up the business entity that the
 * controller names. The other handlers create missing lists when first needed, add or remove
 * entries, and record each value with a ValueType tag.
 */
using Microsoft.AspNetCore.Components;
using Silver.Blazor.Editor.Components.Actions;
using Silver.Blazor.Editor.Components.General.StateMethodButtons;
using Silver.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Silver.Models.Actions;
using Silver.Models.EditModel;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.Controller;
using Silver.Models.EditModel.CopyAction;
using Syncfusion.Blazor.DropDowns;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.EventTriggerComponents
{
    public partial class EventTriggerComponent : SilverSolutionComponentBase
    {
        Silver.Models.EditModel.BusinessEntity.BusinessEntityEditModel? businessEntityEditModel = null;
        List<string>? propertyDataTypes = null;

        [Parameter]
        public BusinessControllerEditModel? SBC { get; set; }

        [Parameter]
        public string? Uri { get; set; }

        protected override void OnParametersSet()
        {
            // This runs on every parameter update, so the entity follows the current SBC. SBC and
            // its SilverBusinessEntity must be non-null here.
            businessEntityEditModel = beEs.Get(Solution, SBC.SilverBusinessEntity!.BusinessEntity.Name);
        }

        private void AddCondition(Silver.Models.EditModel.EventTrigger trigger)
        {
            trigger.Condition ??= new();
            trigger.Condition.Add(new ConstraintsEditModel());

        }

        private void AddTrigger()
        {
            (SBC.EventTriggers ??= new()).EventTrigger ??= new();
            // The line above creates both the container and its list when absent, so this Add
            // never sees null.
            SBC.EventTriggers.EventTrigger.Add(new());
        }

        private void HandleDelete(Silver.Models.EditModel.EventTrigger trigger, ConstraintsEditModel constraint)
        {
            // Condition must already exist. StateHasChanged re-renders without the removed row.
            trigger.Condition!.Remove(constraint);
            StateHasChanged();
        }

        private void EventTriggerValueChanged(string value, Silver.Models.EditModel.EventTrigger trigger)
        {
            trigger.DynamicValue = value;
            // ValueType marks DynamicValue as the current value. MethodValue is left unchanged.
            trigger.ValueType = "dynamic";
        }

        private void EventTriggerMethodChanged(MethodCallerAction methodCallerAction, Silver.Models.EditModel.EventTrigger trigger)
        {
            trigger.MethodValue = methodCallerAction;
            // ValueType marks MethodValue as the current value. DynamicValue is left unchanged.
            trigger.ValueType = "method";
        }

        private void PropertyHasChanged(string value, Silver.Models.EditModel.EventTrigger eventTrigger)
        {
            eventTrigger.SubscriberName = value;
            StateHasChanged();
        }
    }
}
