/*
 * bUnit tests that drive the editor's pages as a user would: they render a page, click or change
 * elements found by CSS selectors, and then check the markup and the solution models held by app.
 * Open renders the BusinessControllers page for a controller and a tab path. browser is bUnit's
 * JavaScript interop, so updateUrl calls are stubbed with SetupVoid and then read back with
 * VerifyInvoke. Changes made in dialogs are checked on the Users controller, which is re-read from
 * the solution on every access.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Silver.Blazor.Editor.Components.Pages;
using Silver.Blazor.Editor.Data;
using Silver.Models.EditModel;
using Silver.Models.EditModel.Controller;
using Silver.Services.EditorServices;
using Syncfusion.Blazor.Popups;
using Xunit;

namespace Silver.Blazor.Editor.Tests;

/// <summary>
/// The Role, Dashboard and Dependencies tabs, the breadcrumb and the new-controller picker as a user runs them.
/// </summary>
public class RoleDependencyBreadcrumbTests : EditorContext
{
    /// <summary>
    /// This is re-read on every access, so the checks see roles that were added or removed through
    /// the UI.
    /// </summary>
    private BusinessControllerEditModel Users => app.Get<ISilverControllerEditService>().GetController(app.Solution, "Users");

    /// <summary>
    /// Skips the empty-text placeholder option.
    /// </summary>
    private static string[] Options(IElement select) => select.QuerySelectorAll("option").Select(x => x.TextContent).Where(x => x != "").ToArray();

    /// <summary>
    /// Selects by the option's value attribute, since Change sets the select's value rather than
    /// its text.
    /// </summary>
    private static void Choose(IElement select, string text) => select.Change(select.QuerySelectorAll("option").First(x => x.TextContent == text).GetAttribute("value"));

    private IRenderedComponent<BusinessControllers> OpenAddRoleDialog(string controller)
    {
        var page = Open("Users", "Role");
        // The primary button on the Role tab opens the add-role dialog, whose controller picker
        // offers Orders and Users.
        page.Find(".tab-content button.btn-primary").Click();
        Assert.Equal(new[] { "Orders", "Users" }, Options(page.Find(".modal select")));
        Choose(page.Find(".modal select"), controller);
        return page;
    }

    /// <summary>
    /// In the dialog, table 0 holds the mappings and table 1 holds the role properties, as the
    /// saved role shows.
    /// </summary>
    private IElement Table(IRenderedComponent<BusinessControllers> page, int index) => page.FindAll(".modal table")[index];

    [Fact]
    public void Add_appends_the_role_built_in_the_dialog()
    {
        var page = OpenAddRoleDialog("Users");
        Table(page, 0).QuerySelector("button").Click();
        // The first select chooses the property on this controller's side.
        Choose(Table(page, 0).QuerySelectorAll("select")[0], "CustomerId");
        // The same base entity and property exist in the role controller's entity, so "Map to" is filled in.
        Assert.Equal("CustomerId", Table(page, 0).QuerySelectorAll("select")[1].QuerySelector("option[selected]").TextContent);
        Table(page, 1).QuerySelector("button").Click();
        Table(page, 1).QuerySelector("button").Click();
        Choose(Table(page, 1).QuerySelectorAll("select")[0], "Email");
        // The second click added another row. A property chosen in one row is not offered in the
        // other, and the row left empty is not kept in the saved role.
        Assert.DoesNotContain("Email", Options(Table(page, 1).QuerySelectorAll("select")[1]));

        page.Find(".modal-footer .btn-primary").Click();

        Assert.Empty(page.FindAll(".modal"));
        var role = Users.Roles.Roles.Last();
        Assert.Equal("Users", role.ControllerName);
        Assert.Equal(("CustomerId", "CustomerId"), (role.Mappings.Single().ControllerProperty, role.Mappings.Single().SubControllerProperty));
        Assert.Equal(new[] { "Email" }, role.RoleProperties);
        // The role list shows the existing Customers role followed by the new Users role.
        Assert.Equal(new[] { "Customers", "Users" }, page.FindAll(".tab-content tbody td.position-relative").Select(x => x.TextContent));
    }

    [Fact]
    public void Properties_of_a_base_entity_that_is_not_Main_map_and_change_by_their_drop_down_value()
    {
        var users = app.Get<IBusinessEntityEditService>().Get(app.Solution, "Users");
        users.BaseEntity.Add(new Silver.Models.EditModel.BusinessEntity.BaseEntity { Name = "OrderExtras", Behaviour = "Extended" });
        users.BaseEntity.Last().Property.Add(new Silver.Models.EditModel.BusinessEntity.Property { BaseEntityPropertyName = "Notes" });
        // OrderExtras is added to Users as an Extended base entity holding Notes. The editor is
        // then reloaded so the dialog offers it.
        app.Get<IEditorService>().ReloadEntities(app.Solution);
        var page = OpenAddRoleDialog("Orders");

        Table(page, 0).QuerySelector("button").Click();
        Choose(Table(page, 0).QuerySelectorAll("select")[0], "Notes");
        Table(page, 1).QuerySelector("button").Click();
        Choose(Table(page, 1).QuerySelector("select"), "Notes");
        // Choosing again in the same row replaces its property, so only Total is saved.
        Choose(Table(page, 1).QuerySelector("select"), "Total");
        page.Find(".modal-footer .btn-primary").Click();

        var role = Users.Roles.Roles.Last();
        // A property from a base entity other than Main is saved as "BaseEntity.Property".
        Assert.Equal("OrderExtras.Notes", role.Mappings.Single().SubControllerProperty);
        Assert.Equal(new[] { "Total" }, role.RoleProperties);
    }

    [Fact]
    public void Selecting_a_role_shows_its_editor_and_address_and_Delete_removes_it_once_confirmed()
    {
        browser.SetupVoid("updateUrl", _ => true);
        // The dialog provider is rendered so that the delete confirmation can be found and
        // clicked.
        var dialogs = Render<SfDialogProvider>();
        var page = Open("Users", "Role");

        page.Find(".tab-content tbody tr").Click();

        Assert.Contains("Controller Name : Customers", page.Find(".tab-content").TextContent);
        Assert.True(page.Find(".tab-content input[role=switch]").HasAttribute("checked"));
        // Selecting a role puts its id into the address through updateUrl.
        Assert.Equal("/Editor/demo/BusinessControllers/Users/Role/3f1f2b7a-8a41-4d2e-9c1b-5e3f0d9a1c01", browser.VerifyInvoke("updateUrl").Arguments[0]);

        page.Find(".tab-content tbody tr button").Click();
        dialogs.Find(".btn-primary").Click();

        // The removal happens only after the dialog is confirmed, so the test waits for the
        // re-render.
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".tab-content tbody td.position-relative")));
        Assert.Empty(Users.Roles.Roles);
    }

    [Fact]
    public void Role_and_Dashboard_tabs_show_only_on_the_authentication_controller()
    {
        Assert.Empty(Open("Customers", "Attributes").FindAll("#tab-Role, #tab-Dashboard"));
        Assert.Equal(2, Open("Users", "Attributes").FindAll("#tab-Role, #tab-Dashboard").Count);
        // Without a controller the Role tab renders nothing.
        Assert.Empty(Render<Components.Solution.Controllers.RoleComponents.RoleComponent>().Markup);
    }

    [Fact]
    public void Dashboard_tab_selects_the_dashboard_named_in_the_address()
    {
        browser.SetupVoid("updateUrl", _ => true);
        // The dashboard named after "Dashboard/" in the path is the one shown as active.
        var page = Open("Users", "Dashboard/CustomerActivity");
        Assert.Equal("CustomerActivity", page.Find(".tab-content .list-group-item.active strong").TextContent);

        page.FindAll(".tab-content .list-group-item")[0].Click();

        Assert.Equal("SalesOverview", page.Find(".tab-content .list-group-item.active strong").TextContent);
        Assert.Equal("/Editor/demo/BusinessControllers/Users/Dashboard/SalesOverview", browser.VerifyInvoke("updateUrl").Arguments[0]);
    }

    [Fact]
    public void Dependencies_tab_shows_the_tree_with_system_rows_locked_and_the_script_with_line_numbers()
    {
        var page = Open("Customers", "Dependencies");

        // Rows are keyed as "label:kind", with the label taken from the text after each checkbox
        // and the kind from its small tag.
        var rows = page.FindAll(".components li").ToDictionary(x => x.QuerySelector("input").NextSibling.TextContent + ":" + x.QuerySelector("small").TextContent, x => x.QuerySelector("input"), StringComparer.Ordinal);
        Assert.True(rows.ContainsKey("Countries:Lookup") && rows.ContainsKey("OrderExtras:BaseEntity"));
        // Users is the authentication controller: it and what it stands on are system level.
        Assert.True(rows["Users:BusinessController"].HasAttribute("disabled") && rows["Users:BaseEntity"].HasAttribute("disabled"));
        Assert.False(rows["Customers:BusinessController"].HasAttribute("disabled"));
        // Checking the first component fills the script pane.
        page.Find(".components input").Change(true);
        Assert.True(page.Find(".components input").HasAttribute("checked"));
        var script = page.Find(".scripts pre.line-numbers").TextContent;
        // Every script line starts with its number and two spaces, and table names carry the
        // DemoShop catalog.
        Assert.StartsWith("1  CREATE TABLE [DemoShop].[dbo].[Customers] ([CustomerId] UNIQUEIDENTIFIER", script);
        Assert.Contains("7  CREATE TABLE [DemoShop].[dbo].[Users]", script);
    }

    [Fact]
    public void Breadcrumb_shows_what_the_controller_stands_on_and_its_indicators_act()
    {
        var page = Open("Customers", "Attributes");
        var crumbs = page.FindAll(".navigation-breadcrumb");
        // Spaces and line breaks are removed, because the crumb text is split over several lines
        // of markup.
        Assert.Equal("Customers(Customers)", crumbs[0].QuerySelector("li").TextContent.Replace(" ", "").Replace("\n", ""));
        Assert.Equal("/Editor/demo/BusinessEntities/Customers", crumbs[1].QuerySelector("a").GetAttribute("href"));
        Assert.Equal("CustomersList", crumbs[2].QuerySelector("a").TextContent);
        // The first column of the fourth crumb lists the sub-controllers of Customers.
        Assert.Equal(new[] { "CustomerOrders", "CustomerOpenOrders" }, crumbs[3].QuerySelectorAll("td")[0].QuerySelectorAll(".text-primary").Select(x => x.TextContent));
        Assert.Equal("/Customers", crumbs[3].QuerySelector(".fa-eye").ParentElement.GetAttribute("href"));

        // The indicator button secures the business entity, shows a lock and puts the solution on
        // the editor's pending list.
        page.Find(".indicator-table button").Click();

        Assert.NotNull(page.Find(".indicator-table .fa-lock"));
        Assert.True(app.Get<IBusinessEntityEditService>().Get(app.Solution, "Customers").IsSecured);
        Assert.Contains(app.Solution, Services.GetRequiredService<IEditorAppState>().PendingSolutions);

        // The router opens the address the sub-controller indicator navigates to.
        var navigation = Services.GetRequiredService<NavigationManager>();
        // Nothing routes in this test, so on each navigation the page is re-rendered with the part
        // of the address after "/Customers/" as its Path.
        navigation.LocationChanged += (_, e) => page.Render(p => p.Add(x => x.Path, e.Location.Split("/Customers/")[1]));
        page.FindAll(".navigation-breadcrumb")[3].QuerySelectorAll("td")[1].QuerySelector(".text-primary").Click();

        Assert.EndsWith("/Customers/SubController/6d0c1e9e-2b1a-4c55-9a57-0c1a2f6e7b01", navigation.Uri);
        // The address selects the sub-controller, and its row is shown as active.
        Assert.Equal("Orders of the customer", page.Find(".tab-content tbody tr.active td").TextContent);
    }

    [Fact]
    public void New_controller_offers_the_domains_and_the_chosen_ones_tables()
    {
        var tables = new[] { "Countries", "Customers", "OrderExtras", "Orders", "OrderStatuses", "Users" };
        var page = Render<NewController>(p => p.Add(x => x.SolutionId, "demo"));
        // The only domain is preselected.
        Assert.Equal("DemoDb", page.FindAll("input")[0].GetAttribute("value"));
        // The second datalist offers the tables of the preselected domain.
        Assert.Equal(tables, page.FindAll("datalist")[1].QuerySelectorAll("option").Select(x => x.GetAttribute("value")));

        var domains = app.Solution.Configuration.Domains.OleDB;
        domains.Add(new OleDBEditModel { Identifier = "Copy", ConnectionString = domains[0].ConnectionString });
        page = Render<NewController>(p => p.Add(x => x.SolutionId, "demo"));
        // With two domains none is preselected, so only the domain input is rendered.
        Assert.Single(page.FindAll("input"));
        page.Find("input").Change("Copy");
        // Choosing Copy lists its tables. Copy uses the same connection string, so the list
        // matches the first one.
        Assert.Equal(tables, page.FindAll("datalist")[1].QuerySelectorAll("option").Select(x => x.GetAttribute("value")));
    }
}
