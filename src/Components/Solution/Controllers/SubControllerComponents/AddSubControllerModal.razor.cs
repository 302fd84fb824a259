/*
 * Code-behind for a dialog that creates a sub-controller for the business controller passed in as
 * SBC. The parent opens it with ShowModal. Each parameter update gives the dialog a blank
 * SubController, and once validation passes, that model goes back to the parent through OnAdd
 * rather than being added here.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Silver.Blazor.Editor.Data;
using Silver.Blazor.ExtendedServices;
using Silver.Models.EditModel.Controller;
using Silver.Services.EditorServices;
using Syncfusion.Blazor.Popups;
using System.Collections.ObjectModel;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.SubControllerComponents
{
    public partial class AddSubControllerModal
    {

        [Parameter]
        public BusinessControllerEditModel SBC { get; set; }

        [Parameter]
        public EventCallback<SubController> OnDelete { get; set; }

        [Parameter]
        public EventCallback<SubController> OnAdd { get; set; }

        [Parameter]
        public SubController SubControlEditModel { get; set; } = new SubController();

        /// <summary>
        /// Runs on every parameter update, so SBC must be non-null here. A missing SubControllers
        /// collection is created, and any SubControlEditModel the parent supplied is replaced with
        /// a new blank instance.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (SBC.SubControllers == null)
            {
                SBC.SubControllers = new ObservableCollection<SubController>();
            }

            SubControlEditModel = new SubController();
        }

        [Inject]
        IBaseEntityEditService baseEES { get; set; }
        [Inject]
        IEditorAppState appState { get; set; }
        [Inject]
        IBusinessEntityEditService beEs { get; set; }
        [Inject]
        ISilverBusinessEntityEditService silverBeService { get; set; }
        [Inject]
        ISilverJsHandler jsHandler { get; set; }

        public bool IsVisible { get; set; } = false;

        private void OnModalClose()
        {
            IsVisible = false;
        }

        private SubControllerEditComponent editor;

        /// <summary>
        /// Raises OnAdd with the current model once the editor's validation passes; otherwise the
        /// editor shows its messages. The dialog stays open until IsVisible is cleared.
        /// </summary>
        private void AddSubController()
        {
            if (editor.Validate())
                OnAdd.InvokeAsync(SubControlEditModel);
        }

        public void ShowModal()
        {
            IsVisible = true;
            // ShowModal is public and can be called from outside the component's own event
            // handlers, where Blazor does not re-render by itself, so this call makes the new
            // IsVisible value show.
            StateHasChanged();
        }
    }
}
