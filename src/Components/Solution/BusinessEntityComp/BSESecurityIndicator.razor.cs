/*
 * Renders one link-styled button whose colour, icon and tooltip follow BSE.IsSecured, and flips
 * that flag when clicked. The flag is changed directly on the BusinessEntityEditModel the parent
 * passed, so any other view of the same object sees it at once. Only with DirectApplyChange is the
 * change pushed through the editor service and the app state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Data;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Services.EditorServices;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp
{
    /// <summary>
    /// A lock icon showing whether the business entity is secured; a click toggles it. Nothing
    /// renders while BSE is null.
    /// </summary>
    public class BSESecurityIndicator : SilverSolutionComponentBase
    {
        [Parameter] public BusinessEntityEditModel BSE { get; set; }
        [Parameter] public bool DirectApplyChange { get; set; }

        [Inject] IEditorAppState appState { get; set; }
        [Inject] IEditorService editorService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning before any frame is added leaves the output empty, so no click can reach
            // ToggleSecurity while BSE is null.
            if (BSE is null)
            {
                return;
            }

            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", "btn btn-sm btn-link p-0 " + (BSE.IsSecured ? "text-success" : "text-secondary"));
            builder.AddAttribute(3, "title", BSE.IsSecured
                ? BSE.Name + " is secured: only signed-in users with a role can read it. Click to unsecure."
                : BSE.Name + " is not secured. Click to secure.");
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleSecurity));
            builder.OpenElement(5, "i");
            builder.AddAttribute(6, "class", BSE.IsSecured ? "fas fa-lock" : "fas fa-lock-open");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Without DirectApplyChange the change stays on the model until the editor's Apply.
        /// </summary>
        private void ToggleSecurity()
        {
            BSE.IsSecured = !BSE.IsSecured;
            if (DirectApplyChange)
            {
                // The order matters: the entity is applied to Solution first, then the solution is
                // added to the pending list, and only then is the toast raised with the new state.
                editorService.ApplyChange(Solution, BSE);
                appState.AddPendingSolution(Solution);
                appState.InvokeSuccessNotification(BSE.Name + (BSE.IsSecured ? " is now secured!" : " is no longer secured!"));
            }
        }
    }
}
