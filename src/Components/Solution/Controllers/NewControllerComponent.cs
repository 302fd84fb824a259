/*
 * Renders the first steps for starting a new controller from a database table. A combo box offers
 * the OLE DB identifiers the domain service returns for the current solution. After an identifier
 * is chosen, a second combo box lists the table names from that identifier's connection.
 * OnParametersSet reloads the identifiers and preselects the only one when exactly one exists.
 * Both choices are held in public properties through two-way binding.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Newtonsoft.Json;
using Silver.Blazor.Editor.Data;
using Silver.Blazor.Editor.Services;
using Silver.Models.EditModel;
using Silver.Models.EditModel.Controller;
using Syncfusion.Blazor.DropDowns;

namespace Silver.Blazor.Editor.Components.Solution.Controllers
{

    public class NewControllerComponent:SilverSolutionComponentBase
    {
        [Inject] IDomainService domainService { get; set; }

        /// <summary>
        /// Starts empty so the first combo box has a non-null source before OnParametersSet fills
        /// it.
        /// </summary>
        List<OleDBEditModel> Identifiers { get; set; } = new List<OleDBEditModel>();
        /// <summary>
        /// Projects the TABLE_NAME of each schema row read through the selected identifier's
        /// connection string. It dereferences SelectedIdentifier, so it may be read only after an
        /// identifier has been chosen.
        /// </summary>
        List<string> TableNames => domainService.GetOledbDataBaseTableSchema(SelectedIdentifier.ConnectionString).Select(x => x.TABLE_NAME).ToList();
        public OleDBEditModel SelectedIdentifier { get; set; }
        public string SelectedTable { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>\n    Please select a controller name\n</h3>\n");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "form-group");
            builder.AddMarkupContent(3, "<label class=\"form-label\">Select Identifier</label>");
            builder.OpenComponent<SfComboBox<OleDBEditModel, OleDBEditModel>>(4);
            builder.AddAttribute(5, "DataSource", Identifiers);
            builder.AddAttribute(6, "Value", SelectedIdentifier);
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<OleDBEditModel>(this, value => SelectedIdentifier = value));
            builder.AddAttribute(8, "ValueExpression", (Expression<Func<OleDBEditModel>>)(() => SelectedIdentifier));
            // The field settings map both the shown text and the value of each entry to the
            // Identifier member of OleDBEditModel.
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(fieldBuilder =>
            {
                fieldBuilder.OpenComponent<ComboBoxFieldSettings>(10);
                fieldBuilder.AddAttribute(11, "Text", "Identifier");
                fieldBuilder.AddAttribute(12, "Value", "Identifier");
                fieldBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // TableNames reads the chosen identifier's tables on each render of the table picker.
            if (SelectedIdentifier is not null)
            {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "form-group");
                builder.AddMarkupContent(15, "<label>Select Table</label>");
                builder.OpenComponent<SfComboBox<string, string>>(16);
                builder.AddAttribute(17, "DataSource", TableNames);
                builder.AddAttribute(18, "Value", SelectedTable);
                builder.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedTable = value));
                builder.AddAttribute(20, "ValueExpression", (Expression<Func<string>>)(() => SelectedTable));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        protected override void OnParametersSet()
        {
            // The list is fetched again on every parameter update, so it tracks changes to the
            // solution.
            Identifiers = domainService.GetOldbDomainList(Solution);
            // A null list yields null here, which is not 1, so nothing is preselected. With one
            // identifier it is chosen at once, and the table picker appears on the first render.
            // With several, any earlier selection stays.
            if (Identifiers?.Count == 1)
            {
                SelectedIdentifier = Identifiers.First();
            }
        }
    }
}
