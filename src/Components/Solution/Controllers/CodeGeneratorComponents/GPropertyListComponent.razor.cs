/*
 * Lists the properties of a model's base entities and ties the selected property to the browser
 * address, where the path segment at index 6, after splitting on '/', holds its name.
 * SelectProperty rewrites that segment and notifies the parent, while OnParametersSetAsync reads
 * it back to restore the selection. SelectedGProperty is the state both share. A switch sets
 * Enable on every property at once.
 */
using Microsoft.AspNetCore.Components;
using Silver.Models.ViewModels;
using System.Threading.Tasks;
using Syncfusion.Blazor.Buttons;
using Silver.Blazor.ExtendedServices;
using Silver.Blazor.Editor.Models;
using System;
using System.Linq;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.CodeGeneratorComponents
{
    public partial class GPropertyListComponent : SilverSolutionComponentBase
    {
        [CascadingParameter(Name = "GController")]
        public GController GController { get; set; }
        [Parameter]
        public GModel GModel { get; set; }
        [Parameter]
        public EventCallback<GProperty> PropertySelected { get; set; }
        [Inject]
        private NavigationManager NavManager { get; set; }
        [Inject]
        private ISilverJsHandler jsHandler { get; set; }
        /// <summary>
        /// Mirrors the enable switch's last checked value; starts on.
        /// </summary>
        private bool switchEnable = true;
        private GProperty SelectedGProperty { get; set; }
        public string FilterText { get; set; } = "";
        private bool navigatedFromLookup = false;
        private string baseUri;

        private async Task SelectProperty(GProperty gProperty)
        {
            BrowserLocation currentUri = await jsHandler.GetLocation();

            var checkUri = currentUri.Pathname.Split("/");
            // More than 6 segments means a property name is already in the path and gets replaced.
            // Example: "/a/b/c/d/e/Old" splits into 7 pieces, keeps "a/b/c/d/e", and yields
            // BaseUri + "a/b/c/d/e/New".
            if(checkUri.Length > 6)
            {
                // Removes segment 6 by its position, so an earlier segment of the same name stays,
                // and every segment equal to segment 0. Segment 0 is the empty string before the
                // leading slash, so empty segments go too.
                checkUri = checkUri.Where((w, i) => i != 6 && w != checkUri[0]).ToArray();
                var uri = NavManager.BaseUri + string.Join("/",checkUri) + "/" + gProperty.Name;
                await jsHandler.UpdateUrl(uri,true);
            }
            else
            {
                // No property segment yet, so the name is appended to the full current address.
                await jsHandler.UpdateUrl(currentUri.Href + "/" + gProperty.Name,true);
            }
            SelectedGProperty = gProperty;
            // The selection is stored before the parent is told, so it stays even if the callback
            // re-renders this component.
            await PropertySelected.InvokeAsync(gProperty);
        }
        protected override async Task OnParametersSetAsync()
        {
            var currentUri = (await jsHandler.GetLocation()).Pathname.Split("/");

            // Only a path with a property segment can change the selection; otherwise the current
            // one stays.
            if (currentUri.Length > 6)
            {
                // Expects GModel and its GBaseEntities to be set; entities without a property list
                // are skipped.
                foreach (var entity in GModel.GBaseEntities.BaseEntities)
                {
                    if (entity.Properties is null)
                        continue;

                    foreach (var property in entity.Properties.Properties)
                    {
                        // Case-insensitive match; if several entities have a property with this
                        // name, a selected one of that name stays, otherwise the first one found.
                        if (property.Name.ToLower() == currentUri[6].ToLower() && SelectedGProperty?.Name != property.Name)
                        {
                            SelectedGProperty = property;
                            await InvokeAsync(StateHasChanged);
                        }
                    }
                }
            }
        }
        private async Task SwitchEnable(ChangeEventArgs<bool> check)
        {
            switchEnable = check.Checked;
            foreach (var entity in GModel.GBaseEntities.BaseEntities)
            {
                if (entity.Properties is null)
                    continue;

                foreach (var property in entity.Properties.Properties)
                {
                    // Entities with a null property list are left unchanged.
                    property.Enable = check.Checked;
                }
            }

            await InvokeAsync(StateHasChanged);
        }
    }
}
