/*
 * Edits one generated property's lookup setting: at initialization it loads the solution's lookups
 * once, and its handlers write a chosen lookup name into the property, have the generator model
 * factory apply it against the cascaded controller, then raise UpdateState so the parent
 * refreshes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Models;
using Silver.Blazor.Editor.Services;
using Silver.Models.EditModel.Lookup;
using Silver.Services.EditorServices;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.CodeGeneratorComponents
{
    public partial class GPropertyEditComponent : SilverSolutionComponentBase
    {
        [CascadingParameter(Name = "GController")] public GController? GController { get; set; }
        [Parameter] public GProperty? GProperty { get; set; }
        [Parameter] public EventCallback UpdateState { get; set; }
        [Inject] private IGeneratorModelFactory gModelFactory { get; set; } = null!;
        [Inject] private ILookupEditService lookupES { get; set; } = null!;
        List<LookUpEditModel>? lookupList;

        protected override void OnInitialized()
        {
            // Materialized once at initialization, so lookups added later are not shown until the
            // component is recreated.
            lookupList = lookupES.GetLookups(Solution!).ToList();
        }

        /// <summary>
        /// The checkbox value is ignored; only the parent is notified.
        /// </summary>
        async Task GPropertyChanged(ChangeEventArgs<bool> args)
        {
            await UpdateState.InvokeAsync();
        }

        /// <summary>
        /// Runs on every change of the combo box: a picked, cleared (empty) or typed name.
        /// </summary>
        async Task LookupSelected(string? lookupName)
        {
            // Null from a cleared box is stored as an empty string, so the factory never receives
            // null.
            GProperty!.LookupName = lookupName ?? "";
            gModelFactory.UpdateLookup(Solution!, GController!, GProperty, GProperty.LookupName);
            await UpdateState.InvokeAsync();
        }
    }
}
