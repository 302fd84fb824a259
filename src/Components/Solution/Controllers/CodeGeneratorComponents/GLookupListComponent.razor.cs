/*
 * Lists the lookups of the cascaded controller's repository in a filterable table, highlights the
 * row the user picked and passes the pick to the parent through the SelectedLookup callback.
 * FilterText is set on every keystroke and on change, and each render refilters with a
 * case-insensitive substring match on the trimmed text. Each row also links to the properties that
 * use the lookup; clicking one sets two app-state flags and rewrites the browser address through
 * the JS handler. Nothing renders when Lookups is null, and a message replaces the table when it
 * holds no items.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.ExtendedServices;
using Silver.Blazor.Editor.Data;
using Silver.Blazor.Editor.Models;
using Syncfusion.Blazor.Inputs;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.CodeGeneratorComponents
{
    public class GLookupListComponent : SilverSolutionComponentBase
    {
        /// <summary>
        /// Must be cascaded by an ancestor under this name; rendering dereferences it without a
        /// null check.
        /// </summary>
        [CascadingParameter(Name = "GController")] public GController GController { get; set; }
        [Parameter] public EventCallback<GLookup> SelectedLookup { get; set; }
        /// <summary>
        /// Starts empty so the first render shows every lookup, since every string contains the
        /// empty string.
        /// </summary>
        public string FilterText { get; set; } = "";
        /// <summary>
        /// Set only by SelectLookup and compared with each row during rendering to decide which row
        /// is highlighted.
        /// </summary>
        private GLookup SelectedGLookup { get; set; }

        [Inject] private Microsoft.AspNetCore.Components.NavigationManager NavManger { get; set; }
        [Inject] private ISilverJsHandler jsHandler { get; set; }
        [Inject] IEditorAppState appState { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (GController.Repository.Lookups == null)
            {
                return;
            }

            if (GController.Repository.Lookups.Lookups.Count() > 0)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "d-flex flex-column mt-2 ");
                builder.OpenComponent<SfTextBox>(2);
                builder.AddAttribute(3, "CssClass", "mb-2");
                builder.AddAttribute(4, "Placeholder", "Filter Lookup");
                builder.AddAttribute(5, "ValueChange", EventCallback.Factory.Create<ChangedEventArgs>(this, x => FilterText = x.Value));
                // Both handlers write FilterText, oninput on each keystroke and ValueChange when
                // the value is committed; each callback re-renders this component, so the list
                // narrows while typing.
                builder.AddAttribute(6, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, x => FilterText = x.Value.ToString()));
                builder.CloseComponent();

                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "lookup-list");
                builder.OpenElement(9, "table");
                builder.AddAttribute(10, "class", "table table-sm");
                builder.OpenElement(11, "tbody");

                // Example: a filter of " Sta " becomes "sta" and keeps Status and OrderState but
                // drops Country.
                var filteredLookups = GController.Repository.Lookups.Lookups
                    .Where(x => x.LookupName.ToLower().Contains(FilterText.Trim().ToLower()))
                    .ToList();
                foreach (var item in filteredLookups)
                {
                    var isSelected = item == SelectedGLookup;
                    builder.OpenElement(12, "tr");
                    builder.AddAttribute(13, "class", "d-flex " + (isSelected ? "bg-primary text-white" : ""));
                    // Stopping propagation keeps the row click from reaching onclick handlers on
                    // enclosing elements.
                    builder.AddEventStopPropagationAttribute(14, "onclick", true);
                    // The foreach variable is a fresh variable per pass, so each row's lambda
                    // selects its own lookup.
                    builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectLookup(item)));
                    builder.OpenElement(16, "td");
                    builder.AddAttribute(17, "width", "100%");
                    builder.OpenElement(18, "div");
                    builder.AddAttribute(19, "class", "d-flex justify-content-between");
                    builder.OpenElement(20, "span");
                    builder.AddContent(21, item.LookupName);
                    builder.CloseElement();
                    builder.OpenElement(22, "ul");
                    builder.AddAttribute(23, "class", "list-unstyled");
                    foreach (var prop in item.LinkedProperties)
                    {
                        builder.OpenElement(24, "li");
                        builder.AddMarkupContent(25, "<small>Used in:</small> ");
                        builder.OpenElement(26, "a");
                        // The link turns white on a selected row so it stays readable on the
                        // blue background.
                        builder.AddAttribute(27, "class", "text-decoration-none " + (isSelected ? "text-white" : "text-primary"));
                        // Without stopping propagation here the link click would bubble to the row
                        // and also select the lookup before navigating.
                        builder.AddEventStopPropagationAttribute(28, "onclick", true);
                        builder.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToLinkedProperty(prop)));
                        builder.AddContent(30, prop);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                // Uses its own sequence number, distinct from the frames of the other branch.
                builder.AddMarkupContent(31, "<div class=\"d-flex flex-column mt-2 \">This controller doesn't have any lookup</div>");
            }
        }

        /// <summary>
        /// The highlight is stored first so the re-render that follows the click shows it; invoking
        /// an unbound SelectedLookup does nothing.
        /// </summary>
        private async Task SelectLookup(GLookup gLookup)
        {
            SelectedGLookup = gLookup;
            await SelectedLookup.InvokeAsync(gLookup);
        }
        /// <summary>
        /// The accordion and property tab are opened in app state before the URL changes so the
        /// target view is ready. The address is built from the controller shown here, as the
        /// current address may already hold a property or name another controller. Example:
        /// solution 7, controller Orders and property Status give
        /// /Editor/7/BusinessControllers/Orders/GenerateCode/Status.
        /// </summary>
        private async Task NavigateToLinkedProperty(string propertyName)
        {
            appState.InvokeGModelAccordionSelected(true);
            appState.InvokeGPropertyTabSelected(true);
            // BaseUri ends with a slash, which is why the path is appended without one; the
            // property name goes in without URL encoding.
            await jsHandler.UpdateUrl($"{NavManger.BaseUri}Editor/{Solution.Configuration.ID}/BusinessControllers/{GController.ControllerName}/GenerateCode/{propertyName}", true);
        }
    }
}
