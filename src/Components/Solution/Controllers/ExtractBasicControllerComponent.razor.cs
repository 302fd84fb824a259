/*
 * Renders a small form for cloning a business controller: a text box for the new controller name,
 * a text box for the new business entity name and a Create button. OnParametersSet seeds both
 * names from the bound controller's name, and two-way binding then keeps the fields in step with
 * the user's edits. Clicking Create asks the controller edit service for a clone built from the
 * current solution, controller and names. The clone is applied to the solution, entities are
 * reloaded, the solution is queued as pending, a success toast is shown and the view navigates to
 * the clone's Attributes page.
 */
using System.Linq.Expressions;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Data;
using Silver.Models.EditModel.Controller;
using Silver.Services.EditorServices;
using Syncfusion.Blazor.Inputs;

namespace Silver.Blazor.Editor.Components.Solution.Controllers
{

    public class ExtractBasicControllerComponent: SilverSolutionComponentBase
    {
        [Parameter] public BusinessControllerEditModel? Controller { get; set; }

        [Inject] IToastService toastService  { get; set; }
        [Inject] IEditorAppState appState { get; set; }
        [Inject] IEditorService editorService { get; set; }
        [Inject] ISilverControllerEditService controllerES { get; set; }
        [Inject] IAppUriUpdate uriUpdate { get; set; }


        private string suggestedSBCName = "";
        private string suggestedSbeName = "";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Without a controller there is nothing to name or clone, so the component renders no
            // markup and the Create button never exists.
            if (Controller is null)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container-fluid card");
            builder.OpenElement(2, "table");
            builder.AddAttribute(3, "class", "table table-sm table-valign-center");
            builder.AddAttribute(4, "style", "table-layout:fixed;");
            builder.OpenElement(5, "tbody");

            builder.OpenElement(6, "tr");
            builder.AddMarkupContent(7, "<td colspan=\"2\">BusinessController Name</td>");
            builder.OpenElement(8, "td");
            builder.AddAttribute(9, "colspan", "3");
            // Value shows the field, ValueChanged writes the user's text back into it, and
            // ValueExpression tells the text box which field it is bound to.
            builder.OpenComponent<SfTextBox>(10);
            builder.AddAttribute(11, "Value", suggestedSBCName);
            builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => suggestedSBCName = value));
            builder.AddAttribute(13, "ValueExpression", (Expression<Func<string>>)(() => suggestedSBCName));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(14, "<td colspan=\"1\"></td>");
            builder.AddMarkupContent(15, "<td colspan=\"2\">Silver Business Entity Name</td>");
            builder.OpenElement(16, "td");
            builder.AddAttribute(17, "colspan", "3");
            builder.OpenComponent<SfTextBox>(18);
            builder.AddAttribute(19, "Value", suggestedSbeName);
            builder.AddAttribute(20, "ValueChanged", EventCallback.Factory.Create<string>(this, value => suggestedSbeName = value));
            builder.AddAttribute(21, "ValueExpression", (Expression<Func<string>>)(() => suggestedSbeName));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(23, "tr");
            // The empty cells fill the same 2, 3 and 1 column spans as the first row's label, text
            // box and spacer, so both rows span 11 columns and the Create button sits directly
            // under the entity name box.
            builder.AddMarkupContent(24, "<td colspan=\"2\"></td><td colspan=\"3\"></td><td colspan=\"1\"></td>");
            builder.AddMarkupContent(25, "<td colspan=\"2\">Create Basic Version</td>");
            builder.OpenElement(26, "td");
            builder.AddAttribute(27, "colspan", "3");
            builder.OpenElement(28, "button");
            builder.AddAttribute(29, "type", "button");
            builder.AddAttribute(30, "class", "btn btn-primary");
            // Wrapping the handler in an EventCallback tied to this component makes Blazor
            // re-render the component after the click.
            builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CreateBasicController));
            builder.AddContent(32, "Create");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            // Any name the user typed is replaced each time parameters are set again while a
            // controller is present.
            if(Controller is not null) 
            {
                // For a controller named "Orders" the suggestions become "OrdersCloned" and
                // "OrdersClonedSbe".
                this.suggestedSBCName = Controller.Name + "Cloned";
                this.suggestedSbeName = Controller.Name + "ClonedSbe";
            }
        }

        private void CreateBasicController()
        {
            // The steps run in order with no error handling, so if cloning throws, nothing is
            // applied, no toast appears and no navigation happens.
            var newController = this.controllerES.CloneController(Solution, Controller, suggestedSBCName, suggestedSbeName);
            this.editorService.ApplyChange(Solution, newController);
            this.editorService.ReloadEntities(Solution);
            this.appState.AddPendingSolution(Solution);
            this.toastService.ShowSuccess("Clone created!");
            // Opening the clone re-renders the page, whose controller list then shows it.
            this.uriUpdate.InvokeControllerUriUpdate(new UriInfo(false, true, UriInfo.UriEntityType.Controller, newController.Name, ["Attributes"]));
        }

    }
}
