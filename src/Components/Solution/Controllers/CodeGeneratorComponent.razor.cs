/*
 * Shows the generated code for one business controller. On each parameter change it checks that an
 * entity with the controller's Name exists in both the base-entity and business-entity lists. If
 * so, it takes the matching generated controller from the factory's loaded list, or creates one
 * and adds it. A spinner shows while loading and a notice replaces the generator UI on a mismatch;
 * otherwise copy, open-in-editor and download buttons appear with an accordion whose items get the
 * generated controller as a cascading value. The Model item's expanded state follows an app-state
 * event subscribed in OnInitialized and removed in Dispose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Components.Solution.Controllers.CodeGeneratorComponents;
using Silver.Blazor.Editor.Components.General;
using Silver.Blazor.Editor.Models;
using Silver.Blazor.Editor.Services;
using Silver.Models.EditModel;
using Silver.Models.EditModel.Controller;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Spinner;
using Silver.Blazor.Editor.Data;
using Silver.Blazor.Editor.Components.Solution.Controllers.Hub.Base;
using Silver.Blazor.ExtendedServices;
using Silver.Services.EditorServices;
using Pluralize.NET;
using Silver.Models.EditModel.BusinessEntity;

namespace Silver.Blazor.Editor.Components.Solution.Controllers;

public class CodeGeneratorComponent : SilverSolutionComponentBase, IDisposable
{
    #region Variables
        [Parameter] public BusinessControllerEditModel? Controller { get; set; }

        /// <summary>
        /// Holds the generated controller for the current Controller. It is set only in
        /// OnParametersSetAsync when no mismatch was found, and the copy, download and navigation
        /// handlers all read members of it.
        /// </summary>
        public GController GController { get; set; }
        [Inject] private IBusinessEntityEditService bseService { get; set; }
        [Inject] private IBaseEntityEditService beService { get; set; }
        [Inject] private IEditorAppState appState { get; set; }
        [Inject] private ISilverJsHandler jsHandler { get; set; }
        [Inject] private NavigationManager NavManager { get; set; }
        [Inject] private IGGenerator codeGenerator { get; set; }
        [Inject] private IGeneratorModelFactory gModelGenerator { get; set; }

        /// <summary>
        /// Starts true and is set to false after the first load with a non-null Controller; nothing
        /// sets it back, so later controller changes do not show the spinner again.
        /// </summary>
        bool isLoading = true;
        /// <summary>
        /// True when the controller's Name is missing from either entity list; it chooses the
        /// notice branch in BuildRenderTree.
        /// </summary>
        bool xmlFlaw = false;
        /// <summary>
        /// These two flags drive the "Copied" tooltips; each copy handler raises its flag for about
        /// two seconds.
        /// </summary>
        bool showDialogCopyMessage = false;
        bool showDialogRepoCopyMessage = false;
        /// <summary>
        /// Bound to the Expanded parameter of the first (Model) accordion item and changed only
        /// through the app-state event handler.
        /// </summary>
        bool IsModelAccordionOpen = false;
    #endregion

    #region PageLoad
    /// <summary>
    /// Builds the markup by hand; nothing is rendered while Controller is null. Sequence numbers
    /// continue across the fragment methods below and must stay constant per call site so the diff
    /// can match frames between renders, so any new frame needs a fixed, unused number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Controller != null)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "height-overflow-control-wrapper");
            // The spinner shows until the first parameter load finishes, because
            // OnParametersSetAsync yields before doing its work.
            if (isLoading == true)
            {
                builder.OpenComponent<SfSpinner>(2);
                builder.AddComponentParameter(3, "Label", "Loading generated models");
                builder.AddComponentParameter(4, "Visible", true);
                builder.CloseComponent();
            }
            else
            {
                if (xmlFlaw != true)
                {
                    builder.OpenElement(5, "div");
                    builder.AddAttribute(6, "class", "d-flex justify-content-between align-items-center");
                    builder.OpenComponent<ApplyChangeComponent>(7);
                    // The apply-change component receives the same generated controller instance
                    // that the accordion children see, so changes made there are visible to both.
                    builder.AddComponentParameter(8, "EditModel", GController);
                    builder.CloseComponent();
                    builder.AddMarkupContent(9, "\n");
                    builder.OpenElement(10, "div");
                    builder.AddAttribute(11, "class", "p-2");

                    builder.OpenComponent<NotificationTooltipComponent>(12);
                    builder.AddComponentParameter(13, "Text", "Copied");
                    builder.AddComponentParameter(14, "Show", showDialogCopyMessage);
                    // Each tooltip wraps a button built by its own fragment method; its Show value
                    // comes from the flag that the matching copy handler toggles.
                    builder.AddAttribute(15, "ChildContent", (RenderFragment)RenderCopyModelButton);
                    builder.CloseComponent();
                    builder.AddMarkupContent(22, "\n");

                    builder.OpenComponent<NotificationTooltipComponent>(23);
                    builder.AddComponentParameter(24, "Text", "Copied");
                    builder.AddComponentParameter(25, "Show", showDialogRepoCopyMessage);
                    builder.AddAttribute(26, "ChildContent", (RenderFragment)RenderCopyModelAndRepoButton);
                    builder.CloseComponent();
                    builder.AddMarkupContent(33, "\n");

                    builder.OpenElement(34, "button");
                    builder.AddAttribute(35, "type", "button");
                    builder.AddAttribute(36, "class", "ml-2 btn btn-primary");
                    builder.AddAttribute(37, "title", "Open generated model in code editor");
                    // A callback created with this as the receiver makes the component re-render
                    // after the handler runs; for async handlers that is once when the handler
                    // first yields and again when it completes.
                    builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenInCodeEditor));
                    builder.AddMarkupContent(39, "<i class=\"far fa-edit\"></i>");
                    builder.CloseElement();

                    builder.CloseElement();
                    builder.CloseElement();

                    // Children read the generated controller by the cascading name "GController",
                    // so renaming it here breaks their binding.
                    builder.OpenComponent<CascadingValue<GController>>(40);
                    builder.AddComponentParameter(41, "Name", "GController");
                    builder.AddComponentParameter(42, "Value", GController);
                    builder.AddComponentParameter(43, "ChildContent", (RenderFragment)RenderAccordion);
                    builder.CloseComponent();
                }
                else
                {
                    // Shown when the controller has no matching entity in one of the lists, naming
                    // the controller in the heading.
                    builder.OpenElement(92, "div");
                    builder.AddAttribute(93, "class", "jumbotron jumbotron-fluid");
                    builder.OpenElement(94, "div");
                    builder.AddAttribute(95, "class", "container");
                    builder.OpenElement(96, "h1");
                    builder.AddAttribute(97, "class", "display-4");
                    builder.AddContent(98, Controller.Name);
                    builder.AddContent(99, " missing parameters");
                    builder.CloseElement();
                    builder.AddMarkupContent(100, "\n");
                    builder.AddMarkupContent(101, "<p class=\"lead\">BaseEntity or BusinessEntity model is missing for this controller.!</p>");
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
        }
    }

    private void RenderCopyModelButton(RenderTreeBuilder builder)
    {
        builder.OpenElement(16, "button");
        builder.AddAttribute(17, "type", "button");
        builder.AddAttribute(18, "class", "btn btn-outline-primary");
        builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CopyModelToClipBoard()));
        builder.AddAttribute(20, "title", "Copy generated model to clipboard");
        builder.AddMarkupContent(21, "<i class=\"far fa-copy\"></i>");
        builder.CloseElement();
    }

    private void RenderCopyModelAndRepoButton(RenderTreeBuilder builder)
    {
        builder.OpenElement(27, "button");
        builder.AddAttribute(28, "type", "button");
        builder.AddAttribute(29, "class", "btn btn-primary");
        builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CopyModelAndRepoToClipBoard()));
        builder.AddAttribute(31, "title", "Copy generated model & repository to clipboard");
        builder.AddMarkupContent(32, "<i class=\"fas fa-copy\"></i>");
        builder.CloseElement();
    }

    private void OpenInCodeEditor()
    {
        // Builds the editor route from the solution ID and the generated controller's name.
        // Neither a full reload is forced nor is the history entry replaced.
        NavManager.NavigateTo($"/Editor/{Solution.Configuration.ID}/CodeEditor/{GController.ControllerName}", false, false);
    }

    private void RenderAccordion(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfAccordion>(44);
        builder.AddAttribute(45, "ChildContent", (RenderFragment)RenderAccordionContent);
        builder.CloseComponent();
    }

    private void RenderAccordionContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AccordionAnimationSettings>(46);
        builder.AddAttribute(47, "ChildContent", (RenderFragment)RenderAnimationSettings);
        builder.CloseComponent();
        builder.AddMarkupContent(53, "\n");
        builder.OpenComponent<AccordionEvents>(54);
        // Only collapsing is reported back; expanding is driven by the app-state event instead.
        builder.AddComponentParameter(55, "Collapsing", EventCallback.Factory.Create<CollapseEventArgs>(this, CheckCollaping));
        builder.CloseComponent();
        builder.AddMarkupContent(56, "\n");
        builder.OpenComponent<AccordionItems>(57);
        builder.AddAttribute(58, "ChildContent", (RenderFragment)RenderAccordionItems);
        builder.CloseComponent();
    }

    private static void RenderAnimationSettings(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AccordionAnimationCollapse>(48);
        // Collapse and expand each take 100 ms.
        builder.AddComponentParameter(49, "Duration", 100);
        builder.CloseComponent();
        builder.AddMarkupContent(50, "\n");
        builder.OpenComponent<AccordionAnimationExpand>(51);
        builder.AddComponentParameter(52, "Duration", 100);
        builder.CloseComponent();
    }

    private void RenderAccordionItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AccordionItem>(59);
        // Only the Model item has a bound Expanded value; the Repository item keeps its own state.
        builder.AddComponentParameter(60, "Expanded", IsModelAccordionOpen);
        builder.AddAttribute(61, "HeaderTemplate", (RenderFragment)RenderModelHeader);
        builder.AddAttribute(73, "ContentTemplate", (RenderFragment)RenderModelContent);
        builder.CloseComponent();
        builder.AddMarkupContent(76, "\n");
        builder.OpenComponent<AccordionItem>(77);
        builder.AddAttribute(78, "HeaderTemplate", (RenderFragment)RenderRepositoryHeader);
        builder.AddAttribute(90, "ContentTemplate", (RenderFragment)RenderRepositoryContent);
        builder.CloseComponent();
    }

    private void RenderModelHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "d-flex justify-content-between");
        builder.AddAttribute(64, "style", "width: 120px;");
        builder.AddMarkupContent(65, "\n    Model\n    ");
        builder.OpenElement(66, "button");
        // Stops the click from bubbling to the accordion header, so pressing download does not
        // also toggle the item.
        builder.AddEventStopPropagationAttribute(67, "onclick", true);
        builder.AddAttribute(68, "type", "button");
        builder.AddAttribute(69, "class", "btn btn-sm btn-primary");
        // The tooltip uses the same name format as DownloadModelCsFile, and the null check keeps
        // the header renderable before a generated controller exists.
        builder.AddAttribute(70, "title", GController != null ? $"Download {Solution.Configuration.Name}_{GController.Model.ClassName}.Generated.cs" : "");
        builder.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadModelCsFile));
        builder.AddMarkupContent(72, "<i class=\"fas fa-file-download\"></i>");
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderModelContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModelGeneratorComponent>(74);
        // Lets the model generator ask this component to re-render, for example when its edits
        // affect the buttons or headers here.
        builder.AddComponentParameter(75, "UpdateUi", EventCallback.Factory.Create(this, StateHasChanged));
        builder.CloseComponent();
    }

    private void RenderRepositoryHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(79, "div");
        builder.AddAttribute(80, "class", "d-flex justify-content-between");
        builder.AddAttribute(81, "style", "width: 120px;");
        builder.AddMarkupContent(82, "\n    Repository\n    ");
        builder.OpenElement(83, "button");
        builder.AddEventStopPropagationAttribute(84, "onclick", true);
        builder.AddAttribute(85, "type", "button");
        builder.AddAttribute(86, "class", "btn btn-sm btn-primary");
        // Uses the same name format as DownloadRepositoryCsFile, with a "Repository" suffix after
        // the controller name.
        builder.AddAttribute(87, "title", GController != null ? $"Download {Solution.Configuration.Name}_{GController.Repository.ControllerName}Repository.Generated.cs" : "");
        builder.AddAttribute(88, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadRepositoryCsFile));
        builder.AddMarkupContent(89, "<i class=\"fas fa-file-download\"></i>");
        builder.CloseElement();
        builder.CloseElement();
    }

    private static void RenderRepositoryContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RepositoryGeneratorComponent>(91);
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        // Subscribes once per instance; Dispose removes the same handler.
        appState.GModelAccordionSelected += OnGModelAccordionSelected;
    }

    private void OnGModelAccordionSelected(bool isOpen)
    {
        IsModelAccordionOpen = isOpen;
        // Marshals the re-render onto the renderer's context, since the event can be raised from
        // another component's handler or from outside it.
        InvokeAsync(StateHasChanged);
    }

    protected override async Task OnParametersSetAsync()
    {
        // Yielding first lets the spinner render; the load then runs on the renderer's context,
        // so loads started by quick re-renders run one after another, each with the current
        // Controller, and never create the same controller twice. The render after
        // OnParametersSetAsync completes picks the fields up; nothing here calls StateHasChanged
        // directly.
        await Task.Yield();
        if (Controller != null)
        {

            // A null list from either service skips that check below rather than counting as a
            // mismatch.
            List<BaseEntityEditModel> beModelList = beService.GetBaseEntityList(Solution);
            List<BusinessEntityEditModel> beModelListFull = bseService.GetList(Solution);

            // The controller is only usable when an entity with the same Name exists in both
            // lists. A null list skips its check rather than flagging a flaw. The flag is
            // cleared first, as the same instance shows the next controller.
            xmlFlaw = false;
            if (beModelListFull != null && !beModelListFull.Any(x => x.Name == Controller.Name))
            {
                xmlFlaw = true;
            }
            if (beModelList != null && !beModelList.Any(x => x.Name == Controller.Name))
            {
                xmlFlaw = true;
            }

            if (xmlFlaw != true)
            {
                // Loads the stored generated controllers first, so the lookup below sees them and
                // not only those added in memory.
                gModelGenerator.LoadGControllerJson(Solution);
                // Matches on ControllerName against Controller.Name. For a controller named
                // "Order", an existing "Order" entry is reused; otherwise a new one is created and
                // appended, so the next visit finds it instead of creating another.
                if (!gModelGenerator.GControllerList.GControllers.Any(x => x.ControllerName == Controller.Name))
                {
                    GController = gModelGenerator.Create(Solution, Controller);
                    gModelGenerator.GControllerList.GControllers.Add(GController);
                }
                else
                {
                    GController = gModelGenerator.GControllerList.GControllers.FirstOrDefault(x => x.ControllerName == Controller.Name);
                }

            }
            // Cleared on both outcomes, so a mismatch shows the notice rather than a spinner that
            // never ends.
            isLoading = false;
        }
    }
    #endregion

    #region Actions
    private async Task CopyModelToClipBoard()
    {
        // When the generator returns null or an empty string, nothing is copied and no tooltip
        // appears.
        string? generatedCode = codeGenerator.EncloseModelWithNameSpace(Solution, GController);
        if (!string.IsNullOrEmpty(generatedCode))
        {
            // The flag is set before awaiting, so the render that happens at the first yield
            // already shows "Copied". The render after the handler finishes hides it again.
            showDialogCopyMessage = true;
            await jsHandler.CopyToClipboard(generatedCode);
            // Keeps the tooltip visible for two seconds after the copy call returns.
            await Task.Delay(2000);
            showDialogCopyMessage = false;
        }
    }

    private async Task CopyModelAndRepoToClipBoard()
    {
        // Same flow as CopyModelToClipBoard, but it copies the model and repository together and
        // uses the second tooltip flag.
        string? generatedCode = codeGenerator.EncloseModelAndRepoWithNameSpace(Solution, GController);
        if (!string.IsNullOrEmpty(generatedCode))
        {
            showDialogRepoCopyMessage = true;
            await jsHandler.CopyToClipboard(generatedCode);
            await Task.Delay(2000);
            showDialogRepoCopyMessage = false;
        }
    }

    private async Task DownloadModelCsFile()
    {
        // A null byte array means no file was produced, and the user gets an alert instead of a
        // download.
        byte[]? fileByteArray = codeGenerator.GetModelCsFile(Solution, GController);

        if (fileByteArray != null)
        {
            // For solution name "Shop" and model class "Order", the file is
            // "Shop_Order.Generated.cs", matching the header button's tooltip.
            var fileName = $"{Solution.Configuration.Name}_{GController.Model.ClassName}.Generated.cs";
            await jsHandler.DownloadFileFromByteArray(fileName, fileByteArray);
        }
        else
        {
            await jsHandler.Alert("Generated model has not been delivered correctly, please try again.");
        }
    }


    private async Task DownloadRepositoryCsFile()
    {
        // The null case shows the same alert text as the model download.
        byte[]? fileByteArray = codeGenerator.GetRepositoryCsFile(Solution, GController);

        if (fileByteArray != null)
        {
            // For solution "Shop" and repository controller "Order", the file is
            // "Shop_OrderRepository.Generated.cs".
            var fileName = $"{Solution.Configuration.Name}_{GController.Repository.ControllerName}Repository.Generated.cs";
            await jsHandler.DownloadFileFromByteArray(fileName, fileByteArray);
        }
        else
        {
            await jsHandler.Alert("Generated model has not been delivered correctly, please try again.");
        }
    }

    /// <summary>
    /// Index 0 is the Model item. Only its collapse is sent to the app state as false, so the
    /// shared open state does not stay true after the user closes it; collapsing the Repository
    /// item reports nothing.
    /// </summary>
    private void CheckCollaping(CollapseEventArgs args)
    {
        if (args.Index == 0)
        {
            appState.InvokeGModelAccordionSelected(false);
        }
    }
    #endregion

    #region Dispose
    /// <summary>
    /// Unsubscribing stops the app state from holding this instance and calling its handler after
    /// the component has left the page.
    /// </summary>
    public void Dispose()
    {
        appState.GModelAccordionSelected -= OnGModelAccordionSelected;
    }
    #endregion
}
