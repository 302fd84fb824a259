/*
 * Shows a business controller's sub controllers as a clickable list beside an editor for the
 * selected one, and renders nothing while SBC is null. The selection lives in
 * SelectedSubController. OnParametersSet clears it and restores it from the Id after
 * "SubController/" in Uri. A row click sets it and hands a matching UriInfo to uriUpdate, and
 * Delete clears it when the selected entry is removed. Adding goes through AddSubControllerModal,
 * whose OnAdd appends to SBC.SubControllers, while deleting asks for confirmation first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Data;
using Silver.Blazor.ExtendedServices;
using Silver.Models.EditModel.Controller;
using Silver.Services.EditorServices;
using Syncfusion.Blazor.Popups;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.SubControllerComponents
{
    public class SubControllerComponent : SilverSolutionComponentBase
    {
        [Parameter] public BusinessControllerEditModel SBC { get; set; }
        [Parameter] public string Uri { get; set; }
        [Inject] private SfDialogService DialogService { get; set; }
        [Inject] private IAppUriUpdate uriUpdate { get; set; }
        [Inject] private IEditorAppState appState { get; set; }
        [Inject] private IBusinessEntityEditService beEs { get; set; }
        [Inject] private ISilverControllerEditService controllerES { get; set; }
        [Inject] private ISilverBusinessEntityEditService silverBeService { get; set; }
        [Inject] private ISilverJsHandler jsHandler { get; set; }

        /// <summary>
        /// Compared by reference against the list entries, both to mark the active row and in
        /// Delete; while null, the placeholder panel is shown instead of the editor.
        /// </summary>
        public SubController? SelectedSubController { set; get; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (SBC is not null)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "p-2");
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "d-flex p-2");
                builder.OpenComponent<AddSubControllerModal>(4);
                builder.AddComponentParameter(5, "SBC", SBC);
                builder.AddComponentParameter(6, "SubControlEditModel", new SubController());
                // A new, empty SubController is passed on every render, and OnAdd appends whatever
                // the modal hands back to SBC.SubControllers; because the callback is created with
                // this as receiver, this component re-renders after it runs.
                builder.AddComponentParameter(7, "OnAdd", EventCallback.Factory.Create<SubController>(this, (SubController sc) => SBC.SubControllers.Add(sc)));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "row m-0");

                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "col-2 p-0");
                builder.OpenElement(12, "table");
                builder.AddAttribute(13, "class", "table table-sm " + (SBC.SubControllers?.Count == 0 ? "" : "table-hover") + " table-valign-center custom-hoverable-table");
                builder.AddMarkupContent(14, "<thead><tr><th colspan=\"2\">Name</th><th colspan=\"2\">Action</th></tr></thead>");
                builder.OpenElement(15, "tbody");
                // Null and empty lists both fall through to the single placeholder row.
                if (SBC.SubControllers != null && SBC.SubControllers.Count > 0)
                {
                    foreach (var subC in SBC.SubControllers)
                    {
                        builder.OpenElement(16, "tr");
                        builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectSubController(subC)));
                        builder.AddEventStopPropagationAttribute(18, "onclick", true);
                        builder.AddAttribute(19, "class", subC == SelectedSubController ? "active" : "");

                        builder.OpenElement(20, "td");
                        builder.AddAttribute(21, "colspan", "2");
                        builder.AddAttribute(22, "class", "position-relative");
                        builder.AddContent(23, subC.UiName);
                        builder.CloseElement();

                        builder.OpenElement(24, "td");
                        builder.AddAttribute(25, "colspan", "2");
                        builder.OpenElement(26, "button");
                        builder.AddAttribute(27, "class", "btn btn-sm text-danger");
                        builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Delete(subC)));
                        // The button sits inside the row, so without stopping propagation a delete
                        // click would also run the row's onclick and select the entry being
                        // deleted.
                        builder.AddEventStopPropagationAttribute(29, "onclick", true);
                        builder.AddMarkupContent(30, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                        builder.CloseElement();
                        builder.CloseElement();

                        builder.CloseElement();
                    }
                }
                else
                {
                    builder.AddMarkupContent(31, "<tr><td colspan=\"4\">This business entity doesn't have any linked lists.</td></tr>");
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "col");
                if (SelectedSubController is not null)
                {
                    builder.OpenElement(34, "div");
                    builder.AddAttribute(35, "class", "m-0");
                    builder.OpenComponent<SubControllerEditComponent>(36);
                    // This editor rebuilds its EditContext when it gets another SubController.
                    builder.AddComponentParameter(37, "SubController", SelectedSubController);
                    builder.AddComponentParameter(38, "SBC", SBC);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                else
                {
                    builder.AddMarkupContent(39, "<div class=\"jumbotron jumbotron-fluid\"><div class=\"container\"><h1 class=\"display-4\">No linked list!</h1><p class=\"lead\">Please select or add a new linked list.</p></div></div>");
                }
                builder.CloseElement();

                builder.CloseElement();
            }
        }

        /// <summary>
        /// Clears the selection only, without re-rendering; callers decide when to render.
        /// </summary>
        public void DeSelect()
        {
            SelectedSubController = null;
        }

        protected override void OnParametersSet()
        {
            // Each parameter set discards the current selection and rebuilds it from Uri alone.
            DeSelect();
            // For example ".../SubController/abc" splits into two parts whose last is "abc". A Uri
            // ending in "SubController/" leaves an empty last part and no selection. A Uri without
            // that text gives one part, the whole Uri, which is then matched against the Ids.
            string[] subId = Uri.Split("SubController/");
            if (!string.IsNullOrEmpty(subId.Last()))
            {
                // No matching Id leaves the selection null, so the placeholder is shown.
                SelectedSubController = SBC.SubControllers.FirstOrDefault(x => x.Id == subId.Last());
            }
            StateHasChanged();
        }

        private async Task Delete(SubController sc)
        {
            // Nothing changes unless the user confirms.
            var confirmed = await DialogService.ConfirmAsync("This change is irreversible, do you want to continue?");
            if (confirmed)
            {
                
                // The list may have changed while the dialog was open, so removal and deselection
                // only happen if sc is still in it.
                if (SBC.SubControllers.Any(x=> x == sc))
                {
                    SBC.SubControllers.Remove(sc);
                    if (SelectedSubController == sc)
                    {
                        DeSelect();
                    }
                    // Re-renders after the await so the row disappears and, if it was selected,
                    // the editor gives way to the placeholder.
                    await InvokeAsync(StateHasChanged);
                }

            }

        }
        private void SelectSubController(SubController sc)
        {
            SelectedSubController = sc;
            // Builds a controller UriInfo for SBC.Name with the segments "SubController" and the
            // Id, the same shape OnParametersSet parses back out of Uri.
            var uri = new UriInfo(false, false, UriInfo.UriEntityType.Controller, SBC.Name, new() { "SubController",sc.Id.ToString()});
            uriUpdate.InvokeControllerUriUpdate(uri);
        }
    }
}
