/*
 * Shows the roles of one business controller (SBC) as a clickable list beside an editor for the
 * selected role, with an add dialog above the list. Clicking a row selects that role and reports
 * its location through IAppUriUpdate; the trash button deletes a role after a confirmation dialog.
 * The component keeps excludeControllers, the ControllerName of every current role. It rebuilds
 * that list after each parameter pass, add, delete and editor controller change, so the add dialog
 * and the editor receive the current list on the next render. SelectedRole is cleared on every
 * parameter pass and on every confirmed delete where the role is found.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Popups;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Silver.Models.EditModel.Controller;
using Silver.Blazor.Editor.Data;
using Silver.Blazor.Editor.Components.Solution;
using Silver.Services.EditorServices;
using Silver.Blazor.ExtendedServices;
using System.Collections.ObjectModel;
using Silver.Models.EditModel;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.RoleComponents
{
    public class RoleComponent : SilverSolutionComponentBase
    {
        #region Parameters

        [Parameter] public BusinessControllerEditModel SBC { get; set; }

        [Parameter] public string Uri { get; set; }
        #endregion
        [Inject]
        SfDialogService DialogService { get; set; }

        [Inject]
        IAppUriUpdate uriUpdate { get; set; }

        [Inject] 
        IEditorAppState appState { get; set; }

        [Inject] 
        IBusinessEntityEditService beEs { get; set; }

        [Inject]
        ISilverControllerEditService controllerES { get; set; }

        [Inject]
        ISilverBusinessEntityEditService silverBeService { get; set; }

        [Inject]
        ISilverJsHandler jsHandler { get; set; }

        /// <summary>
        /// UpdateExcludeController replaces this with a new list object instead of editing it in
        /// place, so children keep the old contents until the next render hands them the new list.
        /// </summary>
        private List<string> excludeControllers = new List<string>();

        /// <summary>
        /// Holds a reference to an item of SBC.Roles.Roles. The row holding this same reference
        /// gets the active class, and the editor panel shows this role.
        /// </summary>
        public RoleEditModel SelectedRole { get; set; }
        
        public void DeSelect() 
        {
            SelectedRole = null;
        }

        /// <summary>
        /// Ensures both collection levels exist before rendering, then clears the selection,
        /// because a new SBC may not contain the old selection. With no SBC nothing renders, so
        /// nothing is prepared.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (SBC is null)
            {
                return;
            }
            SBC.Roles ??= new RolesEditModel();
            SBC.Roles.Roles ??= new ObservableCollection<RoleEditModel>();
            DeSelect();
            StateHasChanged();
            UpdateExcludeController();
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
        {
            if (SBC != null)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "p-2");
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "d-flex p-2");
                builder.OpenComponent<Silver.Blazor.Editor.Components.Solution.Controllers.RoleComponents.AddNewRoleModal>(4);
                builder.AddComponentParameter(5, "SBC", SBC);
                // A new model is passed on each render, and AddNewRoleModal replaces it again in
                // its own OnParametersSet. After OnAddRole re-renders this component, the dialog
                // therefore starts from a fresh instance rather than the role just added.
                builder.AddComponentParameter(6, "RoleEditModel", new Silver.Models.EditModel.Controller.RoleEditModel());
                builder.AddComponentParameter(7, "OnAdd", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Silver.Models.EditModel.Controller.RoleEditModel>(this, OnAddRole));
                // No OnControllerChange is passed to the add dialog, so controller changes made
                // there leave excludeControllers unchanged until OnAddRole runs.
                builder.AddComponentParameter(8, "ExcludeControllers", excludeControllers);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(9, "\n    ");
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "row m-0");
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "col-2 p-0");
                builder.OpenElement(14, "table");
                // Hover styling depends on SubControllers, not on the roles. If SubControllers is
                // null, null != 0 is true and table-hover is added; if it is an empty list, the
                // class is left out.
                builder.AddAttribute(15, "class", "table table-sm " + (SBC.SubControllers?.Count != 0 ? "table-hover" : "") + " table-valign-center custom-hoverable-table");
                builder.AddMarkupContent(16, "<thead><tr><th colspan=\"2\">Name</th>\n                        <th colspan=\"2\">Action</th></tr></thead>\n                ");
                builder.OpenElement(17, "tbody");
                if (SBC.Roles.Roles != null && SBC.Roles.Roles.Count > 0)
                {
                    foreach (var role in SBC.Roles.Roles)
                    {
                        // Sequence numbers 18 to 33 repeat for each row; with no key set, rows are
                        // matched between renders by their position.
                        builder.OpenElement(18, "tr");
                        // The lambda captures this iteration's role, so each row selects its own
                        // item.
                        builder.AddAttribute(19, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => SelectRole(role)));
                        builder.AddEventStopPropagationAttribute(20, "onclick", true);
                        builder.AddAttribute(21, "class", role == SelectedRole ? "active" : "");
                        builder.OpenElement(22, "td");
                        builder.AddAttribute(23, "colspan", "2");
                        builder.AddAttribute(24, "class", "position-relative");
                        builder.AddContent(25, role.ControllerName);
                        builder.CloseElement();
                        builder.AddMarkupContent(26, "\n                                ");
                        builder.OpenElement(27, "td");
                        builder.AddAttribute(28, "colspan", "2");
                        builder.OpenElement(29, "button");
                        builder.AddAttribute(30, "class", "btn btn-sm text-danger");
                        builder.AddAttribute(31, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => Delete(role)));
                        // Stopping propagation keeps the trash click from reaching the row's
                        // onclick, so deleting a role does not also select it.
                        builder.AddEventStopPropagationAttribute(32, "onclick", true);
                        builder.AddMarkupContent(33, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                else
                {
                    builder.AddMarkupContent(34, "<tr><td colspan=\"4\">This business entity doesn\'t have any linked lists.</td></tr>");
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(35, "\n\n        ");
                builder.OpenElement(36, "div");
                builder.AddAttribute(37, "class", "col");
                if (SelectedRole != null)
                {
                    builder.OpenElement(38, "div");
                    builder.AddAttribute(39, "class", "m-0");
                    builder.OpenComponent<Silver.Blazor.Editor.Components.Solution.Controllers.RoleComponents.RoleEditComponent>(40);
                    builder.AddComponentParameter(41, "RoleEditModel", SelectedRole);
                    builder.AddComponentParameter(42, "SBC", SBC);
                    builder.AddComponentParameter(43, "ExcludeControllers", excludeControllers);
                    // The editor's string argument is ignored; the whole list is rebuilt from all
                    // roles instead, so a changed ControllerName replaces the old one.
                    builder.AddComponentParameter(44, "OnControllerChange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, () => UpdateExcludeController()));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                else
                {
                    builder.AddMarkupContent(45, "<div class=\"jumbotron jumbotron-fluid\"><div class=\"container\"><h1 class=\"display-4\">No linked list!</h1>\n                        <p class=\"lead\">Please select or add a new linked list.</p></div></div>");
                }
                builder.CloseElement();
                builder.CloseElement();
            }
        }
        /// <summary>
        /// Nothing changes unless the user confirms. The role is looked up with == and removed if
        /// found, and the selection is then cleared even when a different role was selected.
        /// excludeControllers is rebuilt after any confirmation, whether or not the role was found.
        /// </summary>
        private async Task Delete(RoleEditModel role)
        {
            if (await DialogService.ConfirmAsync("This change is irreversible, do you want to continue?")) 
            {
                if (SBC.Roles.Roles.Any(x => x == role))
                {
                    SBC.Roles.Roles.Remove(role);
                    DeSelect();
                    await InvokeAsync(StateHasChanged);
                }
                UpdateExcludeController();
                
            }
                
        }

        private void SelectRole(Silver.Models.EditModel.Controller.RoleEditModel role)
        {
            SelectedRole = role;
            // The path segments are Role followed by the role's Id, under the controller name
            // SBC.Name.
            var uriInfo = new UriInfo(false, false, UriInfo.UriEntityType.Role, SBC.Name, new List<string> { "Role", role.Id.ToString() });
            uriUpdate.InvokeControllerUriUpdate(uriInfo);
        }

        /// <summary>
        /// Called through OnAdd from the dialog. The role is appended even if another role already
        /// has the same ControllerName, and this component re-renders afterwards because the
        /// callback targets it.
        /// </summary>
        private void OnAddRole(RoleEditModel roleEditModel) 
        {
            SBC.Roles.Roles.Add(roleEditModel);
            UpdateExcludeController();
        }

        /// <summary>
        /// Example: roles with ControllerName A, B and A give the list A, B, A. Duplicates and null
        /// names are kept, and an empty role list gives an empty list.
        /// </summary>
        private void UpdateExcludeController() 
        {
            excludeControllers = new List<string>();
            excludeControllers.AddRange(SBC.Roles.Roles.Select(x => x.ControllerName).ToList());
        }
    }
}
