/*
 * Renders an Add button and a modal Syncfusion dialog for drafting a new role on the business
 * controller passed in as SBC. The button opens the dialog through ShowModal. The dialog's Visible
 * state is two-way bound to IsVisible, so the close icon, an overlay click, Cancel and Add all end
 * with IsVisible false. The dialog body is a RoleEditComponent in new-role mode editing
 * RoleEditModel, and Add hands that model to the parent through OnAdd. OnParametersSet replaces
 * RoleEditModel with a fresh instance on each parameter pass, so every re-render of the parent
 * starts a new draft.
 */
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using Silver.Blazor.Editor.Data;
using Silver.Services.EditorServices;
using Silver.Blazor.ExtendedServices;
using Silver.Models.EditModel;
using Silver.Models.EditModel.Controller;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.RoleComponents
{
    public class AddNewRoleModal : SilverSolutionComponentBase
    {
        [Parameter] public BusinessControllerEditModel SBC { get; set; }

        [Parameter] public List<string> ExcludeControllers { get; set; }

        [Parameter] public EventCallback<string> OnControllerChange { get; set; }

        [Parameter] public EventCallback<RoleEditModel> OnDelete { get; set; }

        [Parameter] public EventCallback<RoleEditModel> OnAdd { get; set; }

        [Parameter] public RoleEditModel RoleEditModel { get; set; }

        [Inject] IBaseEntityEditService baseEES { get; set; }

        /// <summary>
        /// Runs on every parameter pass from the parent. It makes sure SBC.Roles exists before the
        /// dialog content reads it, and it discards any RoleEditModel the parent supplied in favour
        /// of a new one. Because OnAdd makes the parent re-render, the next draft is a different
        /// instance from the role just added.
        /// </summary>
        protected override void OnParametersSet()
        {
            SBC.Roles ??= new RolesEditModel();
            RoleEditModel = new();
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
        {
            // Render-tree sequence numbers are fixed per source position so the diff can match
            // elements between renders; keep them unique and increasing within this method when
            // markup is added or moved.
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", "btn btn-sm btn-primary");
            builder.AddAttribute(3, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ShowModal));
            builder.AddAttribute(4, "style", "height:30px;");
            builder.AddMarkupContent(5, "Add <i class=\"fa fa-plus\"></i>");
            builder.CloseElement();
            builder.AddMarkupContent(6, "\n\n");
            builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(7);
            builder.AddComponentParameter(8, "AllowDragging", false);
            builder.AddComponentParameter(9, "IsModal", true);
            // Escape is disabled, so the dialog closes only through the close icon, an overlay
            // click, Cancel or Add.
            builder.AddComponentParameter(10, "CloseOnEscape", false);
            builder.AddComponentParameter(11, "ShowCloseIcon", true);
            builder.AddComponentParameter(12, "Width", "50%");
            builder.AddComponentParameter(13, "Visible", IsVisible);
            // Writes the dialog's own visibility changes back into IsVisible, so closing from
            // inside the dialog keeps the property in step and the next render does not reopen it.
            builder.AddComponentParameter(14, "VisibleChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => IsVisible = __value, IsVisible)));
            builder.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogEvents>(16);
                // The BeforeCloseEventArgs are ignored; OnModalClose only clears IsVisible.
                __builder2.AddComponentParameter(17, "OnClose", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Popups.BeforeCloseEventArgs>(this, OnModalClose));
                __builder2.AddComponentParameter(18, "OnOverlayModalClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Popups.OverlayModalClickEventArgs>(this, () => IsVisible = false));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(19, "\n    ");
                __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogButtons>(20);
                __builder2.AddAttribute(21, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(22);
                    __builder3.AddComponentParameter(23, "IsPrimary", true);
                    __builder3.AddComponentParameter(24, "Type", Syncfusion.Blazor.Popups.ButtonType.Submit);
                    // Add does not check the draft; whatever the RoleEditComponent has filled in
                    // is passed on as it stands.
                    __builder3.AddComponentParameter(25, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddRole));
                    __builder3.AddAttribute(26, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.AddContent(27, "Add");
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(28, "\n        ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(29);
                    __builder3.AddComponentParameter(30, "Type", Syncfusion.Blazor.Popups.ButtonType.Button);
                    __builder3.AddComponentParameter(31, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => IsVisible = false));
                    __builder3.AddAttribute(32, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.AddContent(33, "Cancel");
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(34, "\n    ");
                __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(35);
                __builder2.AddAttribute(36, "Header", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenElement(37, "div");
                    __builder3.OpenElement(38, "nav");
                    __builder3.AddAttribute(39, "aria-label", "breadcrumb");
                    __builder3.OpenElement(40, "ol");
                    __builder3.AddAttribute(41, "class", "breadcrumb bg-white");
                    __builder3.OpenElement(42, "li");
                    __builder3.AddAttribute(43, "class", "breadcrumb-item");
                    // The breadcrumb shows the controller name followed by a fixed Role item.
                    __builder3.AddContent(44, SBC.Name);
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(45, "\n                        ");
                    __builder3.AddMarkupContent(46, "<li class=\"breadcrumb-item active\" aria-current=\"page\">\n                            Role\n                        </li>");
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }
                ));
                __builder2.AddAttribute(47, "Content", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    if (SBC != null)
                    {
                        __builder3.OpenComponent<Silver.Blazor.Editor.Components.Solution.Controllers.RoleComponents.RoleEditComponent>(48);
                        __builder3.AddComponentParameter(49, "SBC", SBC);
                        __builder3.AddComponentParameter(50, "RoleEditModel", RoleEditModel);
                        // IsNewRole true puts the editor in new-role mode; ExcludeControllers is
                        // passed through unchanged from the parent.
                        __builder3.AddComponentParameter(51, "IsNewRole", true);
                        __builder3.AddComponentParameter(52, "ExcludeControllers", ExcludeControllers);
                        // Controller changes are forwarded to the parent's OnControllerChange; if
                        // the parent set no callback, the invocation does nothing.
                        __builder3.AddComponentParameter(53, "OnControllerChange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, (controller) => OnControllerChange.InvokeAsync(controller)));
                        __builder3.CloseComponent();
                    }
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            builder.CloseComponent();
        }

        #region variables
        [Inject] 
        IEditorAppState appState { get; set; }

        [Inject]
        IBusinessEntityEditService beEs { get; set; }

        [Inject]
        ISilverBusinessEntityEditService silverBeService { get; set; }

        [Inject]
        ISilverJsHandler jsHandler { get; set; }

        /// <summary>
        /// Drives the dialog's Visible parameter; it starts false, so the dialog is hidden until
        /// ShowModal runs.
        /// </summary>
        public bool IsVisible { get; set; } = false;

        #endregion

        private void OnModalClose()
        {
            IsVisible = false;
        }

        /// <summary>
        /// OnAdd is started but not awaited, so the dialog is hidden in the same pass without
        /// waiting for the parent's handler to finish.
        /// </summary>
        private void AddRole()
        {
            OnAdd.InvokeAsync(RoleEditModel);
            OnModalClose();
        }
        /// <summary>
        /// Public so it can be called from outside this component's own event handlers.
        /// StateHasChanged is needed in that case because no event callback triggers the re-render.
        /// </summary>
        public void ShowModal()
        {
            IsVisible = true;
            StateHasChanged();
        }
    }
}
