/*
 * Hosts the kanban editor for a business controller and picks one of three views: a start button,
 * a notice that no property qualifies, or an accordion with settings and columns. OnParametersSet
 * loads the business entity first. OnParametersSetAsync then reloads status options when a column
 * source is already set; that fetch is asynchronous, and Blazor renders again once it completes.
 * Picking a column source in KanbanSettings routes back through OnPropertySelect, which fetches
 * lookup items and shares them with every KanbanColumnSettings child. Adding and removing columns
 * edits SBC.Kanban.KanbanColumns.Columns directly.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Components.General.IconPicker;
using Silver.Models.EditModel.Controller;
using System.Web;
using Silver.Models.ViewModels;
using Silver.Services;
using Silver.Services.EditorServices;
using Silver.Models.EditModel.BusinessEntity;
using System.Threading.Tasks;
using Syncfusion.Blazor.Navigations;

namespace Silver.Blazor.Editor.Components.Solution.Controllers.KanbanComponents
{
    /// <summary>
    /// Builds its UI only in BuildRenderTree. SBC must be set, because every branch reads it.
    /// </summary>
    public class KanbanEditComponent : SilverSolutionComponentBase
    {
        [Parameter]
        public BusinessControllerEditModel SBC { get; set; }
        /// <summary>
        /// Resolved from SBC's entity name in OnParametersSet, and read by CanStartAKanban and
        /// OnPropertySelect.
        /// </summary>
        private BusinessEntityEditModel BusinessEntity { get; set; }
        /// <summary>
        /// Status options for the chosen column source. Stays null until OnPropertySelect finds the
        /// property, and keeps its previous value when the named property is not found.
        /// </summary>
        private List<SilverComboBoxModel> AvailableStatusItems { get; set; }
        /// <summary>
        /// Names of properties whose control type does not start with "CSS". Only CanStartAKanban
        /// assigns it, so it holds the result from the last render that took the no-kanban branch.
        /// </summary>
        private List<string> UnSourcableProperties { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no kanban yet, the view depends on whether any property can serve as a column
            // source.
            if (SBC.Kanban == null)
            {
                if (CanStartAKanban())
                {
                    builder.OpenElement(0, "div");
                    builder.AddAttribute(1, "class", "w-100 h-100 d-flex justify-content-center align-items-center");
                    builder.OpenElement(2, "div");
                    builder.AddContent(3, "Start a Kanban for ");
                    builder.AddContent(4, SBC.Name);
                    builder.CloseElement();
                    builder.OpenElement(6, "button");
                    // Starting a kanban only creates an empty model. The re-render then takes the
                    // accordion branch, where the Columns item stays hidden until a column source
                    // is set.
                    builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SBC.Kanban = new KanbanModel()));
                    builder.AddAttribute(8, "class", "btn btn-primary");
                    builder.AddContent(9, "Start Kanban");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(10, "div");
                    builder.AddContent(11, "BaseEntity of ");
                    builder.AddContent(12, SBC.Name);
                    builder.AddContent(13, " has no eligable property. use dropdown properties.");
                    builder.CloseElement();
                }
            }
            else
            {
                builder.OpenComponent<SfAccordion>(14);
                builder.AddAttribute(15, "ChildContent", (RenderFragment)(accordionBuilder =>
                {
                    accordionBuilder.OpenComponent<AccordionItems>(16);
                    accordionBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(itemsBuilder =>
                    {
                        itemsBuilder.OpenComponent<AccordionItem>(18);
                        itemsBuilder.AddAttribute(19, "Header", "Kanban Settings");
                        itemsBuilder.AddAttribute(20, "ContentTemplate", (RenderFragment)(settingsBuilder =>
                        {
                            settingsBuilder.OpenComponent<KanbanSettings>(21);
                            settingsBuilder.AddAttribute(22, "SBC", SBC);
                            settingsBuilder.AddAttribute(23, "BusinessEntity", BusinessEntity);
                            settingsBuilder.AddAttribute(24, "UnSourceAbleProperties", UnSourcableProperties);
                            // When a source property is picked, OnPropertySelect reloads
                            // AvailableStatusItems for the column pickers.
                            settingsBuilder.AddAttribute(25, "OnPropertySelect", EventCallback.Factory.Create<string>(this, OnPropertySelect));
                            settingsBuilder.CloseComponent();
                        }));
                        itemsBuilder.CloseComponent();

                        itemsBuilder.OpenComponent<AccordionItem>(27);
                        itemsBuilder.AddAttribute(28, "Header", "Kanban Columns");
                        // Hidden while ColumnsSource is null or empty, because the column pickers
                        // get their status options from that source.
                        itemsBuilder.AddAttribute(29, "Visible", !string.IsNullOrEmpty(SBC.Kanban.ColumnsSource));
                        itemsBuilder.AddAttribute(30, "HeaderTemplate", (RenderFragment)(headerBuilder =>
                        {
                            headerBuilder.AddMarkupContent(31, "<div>Kanban Template</div>");
                        }));
                        itemsBuilder.AddAttribute(32, "ContentTemplate", (RenderFragment)(columnsBuilder =>
                        {
                            columnsBuilder.OpenElement(33, "div");
                            columnsBuilder.AddAttribute(34, "class", "kanban-columns-container");
                            foreach (var kanbanColumn in SBC.Kanban.KanbanColumns.Columns)
                            {
                                columnsBuilder.OpenComponent<KanbanColumnSettings>(35);
                                // Every column receives the same list instance of options.
                                columnsBuilder.AddAttribute(36, "AvailableStatusItems", AvailableStatusItems);
                                columnsBuilder.AddAttribute(37, "Column", kanbanColumn);
                                columnsBuilder.AddAttribute(38, "OnKanbanDelete", EventCallback.Factory.Create<KanbanColumn>(this, column => KanbanRemove(column)));
                                columnsBuilder.CloseComponent();
                            }
                            columnsBuilder.OpenElement(39, "div");
                            columnsBuilder.AddAttribute(40, "class", "new-item-column");
                            columnsBuilder.OpenElement(41, "button");
                            // Appends a column with default values; the re-render adds a settings
                            // panel for it.
                            columnsBuilder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SBC.Kanban.KanbanColumns.Columns.Add(new KanbanColumn())));
                            columnsBuilder.AddAttribute(43, "class", "btn btn-lg");
                            columnsBuilder.AddAttribute(44, "title", "Add new column");
                            columnsBuilder.AddMarkupContent(45, "<i class=\"fas fa-plus fa-lg text-success\"></i>");
                            columnsBuilder.CloseElement();
                            columnsBuilder.CloseElement();
                            columnsBuilder.CloseElement();
                        }));
                        itemsBuilder.CloseComponent();
                    }));
                    accordionBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Runs before OnParametersSetAsync on every parameter set, so BusinessEntity is current
        /// when OnPropertySelect looks up the source property.
        /// </summary>
        protected override void OnParametersSet()
        {
            BusinessEntity = businessEntityES.Get(Solution, SBC.SilverBusinessEntity.BusinessEntityName);
        }
        protected override async Task OnParametersSetAsync()
        {
            // Restores status options for a kanban whose source is already chosen. A null Kanban
            // or ColumnsSource skips this and leaves the options as they were.
            if (SBC.Kanban?.ColumnsSource != null)
            {
                await OnPropertySelect(SBC.Kanban.ColumnsSource);
            }
        }

        private bool CanStartAKanban()
        {
            var properties = BusinessEntity.BaseEntities.SelectMany(x => x.Properties.Property);
            UnSourcableProperties = properties.Where(x => !x.Input.ControlType.StartsWith("CSS")).Select(x => x.BaseEntityPropertyName).ToList();

            // At least one property must have a control type starting with "CSS". For example, 5
            // properties with 4 non-CSS gives 5 > 4, so true; all 5 non-CSS gives 5 > 5, so false.
            if (properties.Count() > UnSourcableProperties.Count) 
                return true;
            else 
                return false;
        }

        /// <summary>
        /// Removes the first matching column from the list. A column not in the list leaves it
        /// unchanged.
        /// </summary>
        private void RemoveColumn(KanbanColumn column)
        {
            SBC.Kanban.KanbanColumns.Columns.Remove(column);
        }

        private async Task OnPropertySelect(string propertyName)
        {
            var property = BusinessEntity.GetBaseProperty(propertyName);
            // When no base property matches the name, the fetch is skipped and
            // AvailableStatusItems keeps its last value.
            if(property != null)
            {
                 // Options come from the lookup named on the property's input.
                 AvailableStatusItems = await controllerService.GetLookupComboBox(Solution, property.Input.LookupName);
            }
        }

        /// <summary>
        /// Target of each column's delete callback. A null column is ignored, but a re-render is
        /// still requested.
        /// </summary>
        private void KanbanRemove(KanbanColumn kanbanColumn)
        {
            if(kanbanColumn != null)
                SBC.Kanban.KanbanColumns.Columns.Remove(kanbanColumn);

            StateHasChanged();
        }

        /// <summary>
        /// Supplied by dependency injection; used to fetch lookup options in OnPropertySelect.
        /// </summary>
        [Inject]
        IControllerService controllerService { get; set; }

        /// <summary>
        /// Supplied by dependency injection; loads the business entity in OnParametersSet.
        /// </summary>
        [Inject]
        IBusinessEntityEditService businessEntityES { get; set; }
    }
}
