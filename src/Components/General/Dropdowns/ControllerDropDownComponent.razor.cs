using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Silver.Blazor.Editor.Components.Solution;
using Silver.Services.EditorServices;
using Syncfusion.Blazor.DropDowns;

namespace Silver.Blazor.Editor.Components.General.Dropdowns
{
    /// <summary>
    /// A drop-down of the solution's controller names, less ExcludedControllers.
    /// </summary>
    public class ControllerDropDownComponent : SilverSolutionComponentBase
    {
        [Parameter] public string Value { get; set; }
        [Parameter] public EventCallback<string> ValueChanged { get; set; }
        [Parameter] public EventCallback<string> OnControllerSelect { get; set; }
        [Parameter] public List<string> ExcludedControllers { get; set; }

        [Inject] ISilverControllerEditService controllerES { get; set; }

        private List<string> controllerNames = new List<string>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A string item is its own text and value, so no field settings are needed.
            builder.OpenComponent<SfDropDownList<string, string>>(0);
            builder.AddComponentParameter(1, "DataSource", controllerNames);
            builder.AddComponentParameter(2, "Value", Value);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, OnValueChanged));
            builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            controllerNames = controllerES.GetControllersList(Solution)
                .Select(x => x.Name)
                .Where(x => ExcludedControllers == null || !ExcludedControllers.Contains(x))
                .ToList();
        }

        /// <summary>
        /// The bound value is written before OnControllerSelect, so its handler sees the new name.
        /// </summary>
        private async Task OnValueChanged(string name)
        {
            await ValueChanged.InvokeAsync(name);
            await OnControllerSelect.InvokeAsync(name);
        }
    }
}
