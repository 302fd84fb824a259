/*
 * Code-behind for a component tied to a business controller that opens views of its
 * sub-controllers. OpenExMethods builds a controller URI from SBC's name with a "SubController"
 * layer. It appends the method name when one is given and passes the URI to the injected
 * IAppUriUpdate service.
 */
using Microsoft.AspNetCore.Components;
using Silver.Blazor.Editor.Data;
using Silver.Models.EditModel.Controller;
using Silver.Services.EditorServices;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.SubControllerComponents
{
    public partial class SBCSubControllerComponent
    {
        [Parameter]
        public BusinessControllerEditModel? SBC { get; set; }

        [Parameter]
        public bool BreadCrumbStyle { get; set; } = false;

        [Parameter]
        public bool OpenFromRight { get; set; } = false;

        [Parameter]
        public bool OpenFromSolutionCard { get; set; } = false;
        [Parameter]
        public bool OpenFromList { get; set; } = false;
        [Parameter]
        public bool Link { get; set; } = true;

        public void OpenExMethods(string methodName)
        {
            // With SBC named Orders and methodName "Save", the layers become SubController then
            // Save, and with an empty or null name they stay as just SubController. SBC must be
            // set here even though the parameter is nullable.
            var uri = new UriInfo( isApp: false, isController: true, uriEntityType: UriInfo.UriEntityType.Controller, className: SBC.Name, new() { "SubController" });

            if (!string.IsNullOrEmpty(methodName))
            {
                uri.Layers.Add(methodName);
            }

            uriUpdate.InvokeControllerUriUpdate(uriInfo: uri);
        }

        [Inject]
        private IAppUriUpdate uriUpdate { get; set; }

        [Inject]
        private IEditorAppState appState { get; set; }

        [Inject]
        private ISilverBusinessEntityEditService silverBeService { get; set; }
    }
}
