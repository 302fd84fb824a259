/*
 * Tests the controller's own settings tabs through bUnit against the demo solution held by app.
 * Edits are applied to the cached solution with the Apply button (button.pr-2). The layout's Save
 * then writes xml/Demo.json, which the tests read back and deserialize. The last tests point the
 * first OleDB domain at a database made for this test instance and let Apply create the Orders
 * table or add its new columns. Dispose drops that database afterwards.
 */
using Blazored.Toast;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Silver.Application;
using Silver.Blazor.Editor.Components.General;
using Silver.Blazor.Editor.Components.Layout;
using Silver.Blazor.Editor.Services;
using Silver.Models.EditModel;
using Silver.Services;
using Silver.Services.EditorServices;
using Xunit;

namespace Silver.Blazor.Editor.Tests;

/// <summary>
/// The controller's own settings: Attributes, Silver Business Entity, Extract Basic Controller,
/// and the Apply button with the layout's Save, on a controller and on a base entity.
/// </summary>
public class ControllerSettingsTests : EditorContext
{
    /// <summary>
    /// Connection string without a catalog; ApplyOnOrders appends Initial Catalog for the per-test
    /// database.
    /// </summary>
    private const string Server = "Provider=SQLOLEDB;Data Source=localhost;Integrated Security=SSPI;";
    /// <summary>
    /// A fresh name for each test instance, so tests never find one another's database or tables.
    /// </summary>
    private readonly string database = "Test" + Guid.NewGuid().ToString("N");

    protected override void Dispose(bool disposing)
    {
        // Drops the per-test database when the bUnit context is disposed, before the base class
        // disposes the rest.
        app.Get<IOledbService>().DropDatabase(database, Server);
        base.Dispose(disposing);
    }

    /// <summary>
    /// Presses the layout's Save and reads the written file, as the next start of the program does.
    /// </summary>
    private SilverSolution Save(IRenderedComponent<MainLayout> layout)
    {
        // The warning button in the nav is the layout's Save.
        layout.Find("nav button.btn-warning").Click();
        // After saving, the nav shows no buttons at all; a leftover button would mean something is
        // still unsaved.
        Assert.Empty(layout.FindAll("nav button"));
        // Reads back the file Save wrote, so the assertions check what a restart would load and
        // not only the in-memory cache.
        return JsonConvert.DeserializeObject<SilverSolution>(File.ReadAllText(Path.Combine(app.ApplicationPath, "xml", "Demo.json")));
    }

    [Fact]
    public void Attributes_are_applied_to_the_cache_and_saved()
    {
        var layout = Render<MainLayout>();
        var page = Open("Customers", "Attributes");
        // A function rather than a value, because each render replaces the element and a held
        // reference would go stale.
        var apply = () => page.Find("button.pr-2");
        Assert.True(apply().HasAttribute("disabled"));
        // The third input's placeholder shows the controller name while the field is empty.
        Assert.Equal("Customers", page.FindAll(".tab-content input")[2].GetAttribute("placeholder"));

        // Change commits a value; Input (used next for the icon) only raises the live input event.
        page.Find("input[list]").Change("Shipping");
        var icon = page.Find("input[placeholder='fab fa-accusoft']");
        // The icon preview beside the picker updates on Input alone, before the value is committed
        // by Change.
        icon.Input("fas fa-user");
        Assert.Equal("fas fa-user", page.Find(".icon-picker + div i").ClassName);
        icon.Change("fas fa-user");
        page.Find("textarea").Change("Shop customers");
        // The three edits enable Apply and show the unsaved-changes note under it.
        Assert.False(apply().HasAttribute("disabled"));
        Assert.Contains("UnSaved Changes!", page.Find("button.pr-2 + small").TextContent);

        // Apply changes the note to the applied-in-cache text and raises a toast in the layout;
        // only Save then writes the values to the file.
        apply().Click();
        Assert.Equal("Property Changes applied in Cache!", page.Find("button.pr-2 + small").TextContent);
        Assert.Contains("Property Changes applied!", layout.Find(".blazored-toast-message").TextContent);
        var saved = Save(layout).BusinessControllers.Single(x => x.Name == "Customers");
        Assert.Equal(("Shipping", "fas fa-user", "Shop customers"), (saved.Group, saved.Icon, saved.Description));

        // The router hands the same page the next controller: nothing of it was applied yet.
        page.Render(p => p.Add(x => x.ControllerName, "Orders"));
        Assert.Empty(page.FindAll("button.pr-2 + small"));
    }

    [Fact]
    public void An_edit_in_another_browser_tab_enables_this_tabs_apply()
    {
        // A second circuit: its own renderer on the same cached solution.
        using var otherTab = new BunitContext();
        // Copying every registration of app makes both contexts resolve the same singletons, so
        // the second renderer sees the same cached solution as this one.
        foreach (var service in app.ServiceCollection)
            otherTab.Services.Add(service);
        // The toast service is also registered in the second context.
        otherTab.Services.AddBlazoredToast();
        var controller = app.Get<ISilverControllerEditService>().GetController(app.Solution, "Customers");
        var other = otherTab.Render<ApplyChangeComponent>(p => p.Add(x => x.EditModel, controller).AddCascadingValue(app.Solution));

        // The edit is made in this context's page; the other context's Apply button must become
        // enabled without any action of its own.
        Open("Customers", "Attributes").Find("textarea").Change("Shop customers");

        // WaitForAssertion is needed because the second renderer learns of the change on its own
        // schedule.
        other.WaitForAssertion(() => Assert.False(other.Find("button.pr-2").HasAttribute("disabled")));
    }

    [Fact]
    public void Silver_business_entity_edits_are_applied_with_the_controller()
    {
        var layout = Render<MainLayout>();
        var page = Open("Orders", "SilverBusinessEntity");
        // Finds a settings row by its label cell and returns the next cell, which holds that
        // setting's control.
        var cell = (string label) => page.FindAll(".tab-content td").First(x => x.TextContent == label).NextElementSibling;
        // Main List offers the two lists of Orders, and the second Dashboard option is Order
        // overview.
        Assert.Equal(new[] { "OrdersList", "OpenOrdersList" }, cell("Main List").QuerySelectorAll("option").Select(x => x.TextContent));
        Assert.Equal("Order overview", cell("Dashboard").QuerySelectorAll("option")[1].TextContent);
        Assert.Equal("List", page.Find(".btn-group .active").TextContent);
        // The Card Template row is shown only in grid mode, so it is absent while List is active.
        Assert.DoesNotContain("Card Template", page.Find(".tab-content").TextContent);

        cell("Display Text").QuerySelector("input").Change("$$Local:OrderDate$$ #");
        Assert.False(page.Find("button.pr-2").HasAttribute("disabled"));
        // The second button of the group switches the view to Grid, which makes the Card Template
        // and Grid Class rows appear.
        page.FindAll(".btn-group button")[1].Click();
        Assert.Equal("Grid", page.Find(".btn-group .active").TextContent);
        Assert.Equal(new[] { "", "OrderCard", "OrderSummaryCard" }, cell("Card Template").QuerySelectorAll("option").Select(x => x.TextContent));
        Assert.Equal("grid-default-container", cell("Grid Class").QuerySelector("input").GetAttribute("placeholder"));
        // These are option values, not texts. After saving, value 0 of Card Template is read back
        // as OrderCard, value 6 of Page Size as 150, and value 1 of Behaviour as Extended List
        // Search.
        cell("Card Template").QuerySelector("select").Change("0");
        cell("Page Size").QuerySelector("select").Change("6");
        cell("Behaviour").QuerySelector("select").Change("1");
        // One Apply stores both the controller's entity settings and the Orders entity's list
        // settings.
        page.Find("button.pr-2").Click();

        var saved = Save(layout);
        var list = saved.SilverBusinessEntities.Single(x => x.Name == "Orders");
        var mainList = list.MainList.BusinessEntityList;
        Assert.Equal(("$$Local:OrderDate$$ #", "grid", "OrderCard", 150), (list.DisplayText, mainList.ListViewMode, mainList.GridTemplate, mainList.PageSize));
        Assert.Equal("Extended List Search", saved.BusinessControllers.Single(x => x.Name == "Orders").SilverBusinessEntities.SilverBusinessEntity.Behaviour);
    }

    [Fact]
    public void Extract_creates_the_clone_and_opens_it()
    {
        var layout = Render<MainLayout>();
        var page = Open("Orders", "ExtractController");
        // The extract tab proposes OrdersCloned for the clone and OrdersClonedSbe for its entity.
        Assert.Equal(new[] { "OrdersCloned", "OrdersClonedSbe" }, page.FindAll(".tab-content input").Select(x => x.GetAttribute("value")));

        page.Find(".tab-content button").Click();

        Assert.Contains("Clone created!", layout.Find(".blazored-toast-message").TextContent);
        // The clone and a base entity of the same name are in the cached solution at once. The
        // base entity has the properties of Orders except OrderId.
        Assert.Equal("OrdersClonedSbe", app.Get<ISilverControllerEditService>().GetController(app.Solution, "OrdersCloned").SilverBusinessEntity.Name);
        Assert.Equal(new[] { "CustomerId", "OrderDate", "StatusId", "Total" }, app.Get<IBaseEntityEditService>().GetBaseEntity(app.Solution, "OrdersCloned").Properties.Property.Select(x => x.BaseEntityPropertyName));
        var address = Services.GetRequiredService<NavigationManager>().Uri;
        // Extracting navigates to the clone's Attributes tab.
        Assert.EndsWith("/Editor/demo/BusinessControllers/OrdersCloned/Attributes", address);
        // bUnit does not route, so the page is re-rendered by hand with the parameters that
        // address would give; the clone then shows as the active list entry.
        page.Render(p => p.Add(x => x.ControllerName, "OrdersCloned").Add(x => x.Path, "Attributes"));
        Assert.Equal("OrdersCloned", page.Find(".list-group a.active").TextContent);
        Assert.Contains("OrdersCloned", Save(layout).BusinessControllers.Select(x => x.Name));
    }

    /// <summary>
    /// The base entity Orders on a database of its own, with the given table, edited in the base
    /// entity editor that hosts the Apply button.
    /// </summary>
    private (IRenderedComponent<ApplyChangeComponent>, BaseEntityEditModel) ApplyOnOrders(string createTable, params string[] newColumns)
    {
        // Creating the database must succeed, or every later step would run against the wrong
        // catalog.
        var oledb = app.Get<IOledbService>();
        Assert.True(oledb.CreateDatabase(database, Server));
        // Points the solution's first OleDB domain at the new database, so the Apply button's
        // table work happens there.
        var connectionString = app.Solution.Configuration.Domains.OleDB[0].ConnectionString = Server + "Initial Catalog=" + database + ";";
        // A null createTable leaves the database without an Orders table.
        if (createTable != null)
            Assert.True(oledb.CreateTableFromQuery(createTable, connectionString));
        var orders = app.Get<IBaseEntityEditService>().GetBaseEntity(app.Solution, "Orders");
        // Each named property is flagged as a new column, which Apply then adds to the existing
        // table.
        foreach (var name in newColumns)
            orders.Properties.Property.Single(x => x.BaseEntityPropertyName == name).DbColumnInfo.IsNewColumn = true;
        var cut = Render<ApplyChangeComponent>(p => p.Add(x => x.EditModel, orders).AddCascadingValue(app.Solution));
        // MarkChanged runs through InvokeAsync so it executes on the renderer's dispatcher and the
        // component re-renders with the change.
        cut.InvokeAsync(orders.MarkChanged);
        // With a base entity model that has changes, the button reads Generate and apply instead
        // of Apply.
        Assert.Equal("Generate and apply", cut.Find("button.pr-2").TextContent);
        return (cut, orders);
    }

    /// <summary>
    /// Reads the Orders columns from the database behind the first OleDB domain; the list is empty
    /// while the table does not exist.
    /// </summary>
    private List<string> Columns() => SqlBuilder.GetOledbDatabaseTableColumns("Orders", app.Solution.Configuration.Domains.OleDB[0].ConnectionString).Select(x => x.COLUMN_NAME).ToList();

    [Fact]
    public void Generate_and_apply_creates_the_missing_table()
    {
        var layout = Render<MainLayout>();
        var (cut, orders) = ApplyOnOrders(null);

        // The first click opens a confirmation listing the entity as a new base entity; Cancel
        // closes it without creating the table and keeps the changes unsaved.
        cut.Find("button.pr-2").Click();
        Assert.Equal("New BaseEntity", cut.Find(".modal-body h4").TextContent);
        Assert.Equal("Orders", cut.Find(".modal-body td").TextContent);
        cut.Find(".modal-footer .btn-secondary").Click();
        Assert.Empty(cut.FindAll(".modal"));
        Assert.Empty(Columns());
        Assert.Contains("UnSaved Changes!", cut.Markup);
        // Another kind of model creates no table, and with no model the button is disabled.
        cut.Render(p => p.Add(x => x.EditModel, app.Get<ISilverControllerEditService>().GetController(app.Solution, "Customers")));
        Assert.Equal("Apply", cut.Find("button.pr-2").TextContent);
        cut.Render(p => p.Add(x => x.EditModel, (BaseEditModel)null));
        Assert.True(cut.Find("button.pr-2").HasAttribute("disabled"));
        cut.Render(p => p.Add(x => x.EditModel, orders));

        // Confirming creates Orders with all five properties as columns and then applies to the
        // cache as a plain Apply would, so the button text returns to Apply.
        cut.Find("button.pr-2").Click();
        cut.Find(".modal-footer .btn-primary").Click();

        Assert.Equal(new[] { "OrderId", "CustomerId", "OrderDate", "StatusId", "Total" }, Columns());
        Assert.Empty(cut.FindAll(".modal"));
        Assert.Equal("Apply", cut.Find("button.pr-2").TextContent);
        Assert.Contains("Property Changes applied in Cache!", cut.Markup);
        Assert.Contains("Property Changes applied!", layout.Find(".blazored-toast-message").TextContent);
    }

    [Theory]
    [InlineData("CustomerId", "blazored-toast-success", "New Column CustomerId added to", "New Column OrderDate added to")]
    // Total is in the table already: OrderDate is added, then Total fails.
    [InlineData("Total", "blazored-toast-error", "column Total could not be added to")]
    public void Generate_and_apply_adds_the_new_columns(string newColumn, string toastClass, params string[] toasts)
    {
        var toastHost = Render<BlazoredToasts>();
        // The table holds OrderId and Total, so in the Total case one of the two columns marked
        // new is already present.
        var (cut, _) = ApplyOnOrders("CREATE TABLE Orders (OrderId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, Total DECIMAL(18,2) NULL)", newColumn, "OrderDate");

        cut.Find("button.pr-2").Click();
        // The dialog lists exactly the two columns marked new; sorting both sides ignores their
        // order.
        Assert.Equal(new[] { newColumn, "OrderDate" }.Order(), cut.FindAll(".modal-body li").Select(x => x.TextContent).Order());
        // A click on the modal itself closes it, like Cancel, and the next click on the button
        // opens it again.
        cut.Find(".modal").Click();
        Assert.Empty(cut.FindAll(".modal"));
        cut.Find("button.pr-2").Click();
        // OrderDate is added in both cases. The toasts of the expected kind must match the
        // expected texts in number and in order, each one starting with its text.
        cut.Find(".modal-footer .btn-primary").Click();

        Assert.Contains("OrderDate", Columns());
        var shown = toastHost.FindAll($".{toastClass} .blazored-toast-message").Select(x => x.TextContent).ToList();
        Assert.Equal(toasts.Length, shown.Count);
        Assert.All(toasts.Zip(shown), x => Assert.StartsWith(x.First, x.Second));
        // Even when a column fails, the changes are still applied to the cache.
        Assert.Contains("Property Changes applied in Cache!", cut.Markup);
    }
}
