/*
 * Shows the cascaded controller's code-generation views in a Syncfusion tab strip with two tabs:
 * Repository, which hosts GenerateRepositoryComponent, and Lookup, which puts GLookupListComponent
 * beside GLookupEditComponent. A lookup picked in the list reaches SelectLookup through the
 * SelectedLookup callback, is stored in GLookup and, after a re-render, is passed to the editor.
 * The component keeps the last controller name across parameter updates; when it changes, the
 * selection is cleared and every lookup of the new controller gets the controller's change
 * tracker. Tab animations are turned off and swipe-driven tab changes are cancelled.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Silver.Blazor.Editor.Models;
using Silver.Models.EditModel;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Navigations;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.CodeGeneratorComponents
{
    public class RepositoryGeneratorComponent : SilverSolutionComponentBase
    {
        /// <summary>
        /// Name of the controller last seen, set in OnInitialized and compared in OnParametersSet
        /// to detect that the cascaded controller changed while this instance stayed alive.
        /// </summary>
        private string controllerName;

        [CascadingParameter(Name = "GController")] public GController GController { get; set; }
        /// <summary>
        /// Not a parameter: holds the lookup picked in the list for the editor, and is null until a
        /// pick and again after a controller change.
        /// </summary>
        public GLookup GLookup { get; set; } 

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfTab>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(tab =>
            {
                tab.OpenComponent<TabAnimationSettings>(2);
                tab.AddAttribute(3, "ChildContent", (RenderFragment)(animation =>
                {
                    animation.OpenComponent<TabAnimationPrevious>(4);
                    // Setting both effects to None makes tabs switch without animation.
                    animation.AddAttribute(5, "Effect", AnimationEffect.None);
                    animation.CloseComponent();
                    animation.OpenComponent<TabAnimationNext>(6);
                    animation.AddAttribute(7, "Effect", AnimationEffect.None);
                    animation.CloseComponent();
                }));
                tab.CloseComponent();

                tab.OpenComponent<TabEvents>(8);
                tab.AddAttribute(9, "Selecting", EventCallback.Factory.Create<SelectingEventArgs>(this, DisableSwiping));
                tab.CloseComponent();

                tab.OpenComponent<TabItems>(10);
                tab.AddAttribute(11, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<TabItem>(12);
                    items.AddAttribute(13, "ChildContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<TabHeader>(14);
                        header.AddAttribute(15, "Text", "Repository");
                        header.CloseComponent();
                    }));
                    items.AddAttribute(16, "ContentTemplate", (RenderFragment)(content =>
                    {
                        content.OpenComponent<GenerateRepositoryComponent>(17);
                        content.CloseComponent();
                    }));
                    items.CloseComponent();

                    items.OpenComponent<TabItem>(18);
                    items.AddAttribute(19, "ChildContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<TabHeader>(20);
                        header.AddAttribute(21, "Text", "Lookup");
                        header.CloseComponent();
                    }));
                    items.AddAttribute(22, "ContentTemplate", (RenderFragment)(content =>
                    {
                        content.OpenElement(23, "div");
                        content.AddAttribute(24, "class", "row container-fluid");
                        content.OpenElement(25, "div");
                        content.AddAttribute(26, "class", "col-3");
                        content.OpenComponent<GLookupListComponent>(27);
                        content.AddAttribute(28, "SelectedLookup", EventCallback.Factory.Create<GLookup>(this, SelectLookup));
                        content.CloseComponent();
                        content.CloseElement();
                        content.OpenElement(29, "div");
                        content.AddAttribute(30, "class", "col-9");
                        content.OpenComponent<GLookupEditComponent>(31);
                        // Read each time the tab content renders, so the editor receives whatever
                        // GLookup holds at that moment.
                        content.AddAttribute(32, "GLookup", GLookup);
                        content.CloseComponent();
                        content.CloseElement();
                        content.CloseElement();
                    }));
                    items.CloseComponent();
                }));
                tab.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            // OnInitialized runs before the first OnParametersSet, so the names match then and the
            // first controller's lookups get no tracker attached here.
            controllerName = GController.ControllerName;
        }
        protected override void OnParametersSet()
        {
            // Changes are detected by name only: going from Orders to Customers clears the
            // selection, while a new controller object with the same name does not.
            if (controllerName != GController.ControllerName)
            {
                GLookup = null;
                controllerName = GController.ControllerName;
                // Repository.Lookups is dereferenced without a null check, so a newly cascaded
                // controller must come with it set.
                foreach (var item in GController.Repository.Lookups.Lookups)
                {
                    // Each lookup of the new controller gets the controller's tracker with false as
                    // the second argument.
                    item.AttachTracker(GController.ChangeTracker,false);
                }
                StateHasChanged();
            }
        }


        private async Task SelectLookup(GLookup gLookup)
        {
            GLookup = gLookup;
            // InvokeAsync schedules the render on the component's dispatcher, after which the
            // Lookup tab hands the new GLookup to the editor.
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Only swipe gestures are cancelled; clicking a header still changes tabs.
        /// </summary>
        public void DisableSwiping(Syncfusion.Blazor.Navigations.SelectingEventArgs args)
        {
            if (args.IsSwiped) 
            { 
                args.Cancel = true; 
            }
        }    
    }
}
