/*
 * Drives the controller page's Sub Controller and Linked Lists tabs through rendered markup with
 * bUnit, clicking and changing inputs the way a user would. It then checks both the rendered rows
 * and the entities saved in the demo solution. Rows reads what the active tab's table shows, and
 * LinkedLists reads what the edit service stored for one entity. Sub controller deletes are
 * confirmed in a Syncfusion dialog provider rendered beside the page, while linked list deletes go
 * through a confirmMessage JS call that is set up to answer true. Each test opens its page by
 * entity and tab path, so the address decides what starts selected.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Silver.Blazor.Editor.Components.Layout;
using Silver.Blazor.Editor.Components.Solution.Controllers.SubControllerComponents;
using Silver.Models.EditModel.SilverBusinessEntity;
using Silver.Services;
using Silver.Services.EditorServices;
using Syncfusion.Blazor.Popups;
using Xunit;

namespace Silver.Blazor.Editor.Tests;

/// <summary>
/// The Sub Controller and Linked Lists tabs of the controller page, as a user runs them.
/// </summary>
public class SubControllerLinkedListTests : EditorContext
{
    /// <summary>
    /// The id of the sub controller the first test opens from the address; the page shows it as
    /// "Users of the customer".
    /// </summary>
    private const string UsersOfTheCustomer = "6d0c1e9e-2b1a-4c55-9a57-0c1a2f6e7b02";

    /// <summary>
    /// Takes the trimmed text of the first node in each row's first cell of the active tab's table;
    /// a cell with no child node gives null.
    /// </summary>
    private IReadOnlyList<string> Rows(IRenderedComponent<Components.Pages.BusinessControllers> page) =>
        page.FindAll(".tab-content .custom-hoverable-table tbody tr td:first-child").Select(x => x.FirstChild?.TextContent.Trim()).ToList();

    /// <summary>
    /// Reads the stored linked lists of one entity from the demo solution instead of the page, so
    /// tests can check what an action saved; Single throws if the entity name is missing or
    /// repeated.
    /// </summary>
    private IEnumerable<BusinessEntityList> LinkedLists(string entity) =>
        Services.GetRequiredService<ISilverBusinessEntityEditService>().GetList(Services.GetRequiredService<ISolutionService>().GetSolution("demo"))
            .Single(x => x.Name == entity).LinkedLists.BusinessEntityList;

    [Fact]
    public void Sub_controllers_are_added_selected_from_the_address_and_deleted_after_confirming()
    {
        // The provider is rendered on its own so the delete confirmations appear in its markup,
        // which is where the later confirm clicks look for them.
        var dialogs = Render<SfDialogProvider>();
        var page = Open("Customers", "SubController/" + UsersOfTheCustomer);
        Assert.Equal("Users of the customer", page.Find(".tab-content .col input.form-control").GetAttribute("value"));

        // Opens the Add dialog; after saving, the new sub controller is appended last and the
        // dialog stays open until it is closed.
        page.Find(".tab-content .d-flex.p-2 button").Click();
        page.Find(".modal .modal-body input.form-control").Change("Payments");
        page.Find(".modal .modal-body select").Change("1");
        page.Find(".modal .modal-footer .btn-primary").Click();
        Assert.Equal(new[] { "Orders of the customer", "Users of the customer", "Payments" }, Rows(page));
        page.Find(".modal .modal-footer .btn-secondary").Click();
        Assert.Empty(page.FindAll(".modal"));

        // Clicking a row selects it and writes its id into the address through the updateUrl call,
        // without navigating.
        page.FindAll(".tab-content .custom-hoverable-table tbody tr")[0].Click();
        Assert.EndsWith("/BusinessControllers/Customers/SubController/6d0c1e9e-2b1a-4c55-9a57-0c1a2f6e7b01", browser.VerifyInvoke("updateUrl").Arguments[0]?.ToString());
        // The breadcrumb link navigates for real, so the NavigationManager Uri changes, unlike
        // after a row click.
        page.Find(".breadcrumbs-card.active .content-modal .text-primary[title='Open users of the customer subcontroller']").Click();
        Assert.EndsWith("/BusinessControllers/Customers/SubController/" + UsersOfTheCustomer, Services.GetRequiredService<NavigationManager>().Uri);

        var tab = page.FindComponent<SubControllerComponent>();
        // The render count is kept so the cancel case can wait for the re-render before counting
        // rows; a cancelled confirm leaves all three rows.
        var renders = tab.RenderCount;
        page.FindAll(".tab-content tbody button.text-danger")[2].Click();
        dialogs.Find(".sf-confirm .btn-secondary").Click();
        tab.WaitForState(() => tab.RenderCount > renders);
        Assert.Equal(3, Rows(page).Count);
        page.FindAll(".tab-content tbody button.text-danger")[2].Click();
        dialogs.Find(".sf-confirm .btn-primary").Click();
        // The third row, Payments, goes after the primary button; the check waits because the
        // delete completes after Click returns.
        page.WaitForAssertion(() => Assert.Equal(new[] { "Orders of the customer", "Users of the customer" }, Rows(page)));

        page.FindAll(".tab-content .custom-hoverable-table tbody tr")[0].Click();
        Assert.Equal("Orders of the customer", page.Find(".tab-content .col input.form-control").GetAttribute("value"));
        // Deleting the selected sub controller also empties the editor, so no name input is left.
        page.FindAll(".tab-content tbody button.text-danger")[0].Click();
        dialogs.Find(".sf-confirm .btn-primary").Click();
        page.WaitForAssertion(() => Assert.Equal(new[] { "Users of the customer" }, Rows(page)));
        Assert.Empty(page.FindAll(".tab-content .col input.form-control"));

        // A sub controller naming a controller that is gone still opens in the editor.
        tab.Instance.SBC.SubControllers.Single().BusinessController = "Gone";
        page.FindAll(".tab-content .custom-hoverable-table tbody tr")[0].Click();
        Assert.Equal("Users of the customer", page.Find(".tab-content .col input.form-control").GetAttribute("value"));
    }

    [Fact]
    public void Adding_a_sub_controller_with_an_empty_constraint_property_shows_the_message_and_adds_nothing()
    {
        // Orders starts with no sub controllers, so the table shows its empty message.
        var page = Open("Orders", "SubController");
        Assert.Contains("doesn't have any", page.Find(".tab-content .custom-hoverable-table tbody").TextContent);

        page.Find(".tab-content .d-flex.p-2 button").Click();
        page.Find(".modal .modal-body select").Change("0");
        // Adds a constraint row whose property select is left unset, which makes the save fail
        // validation and leaves the table empty.
        page.Find(".modal .btn-success").Click();
        page.Find(".modal .modal-footer .btn-primary").Click();
        Assert.Equal("Field cannot be empty!", page.Find(".modal .validation-message").TextContent);
        Assert.Contains("doesn't have any", page.Find(".tab-content .custom-hoverable-table tbody").TextContent);

        // Choosing a property in the constraint table lets the same save succeed and add the only
        // row.
        page.Find(".modal .modal-body table select").Change("0");
        page.Find(".modal .modal-footer .btn-primary").Click();
        Assert.Single(Rows(page));
    }

    [Fact]
    public void Linked_lists_are_added_selected_from_the_address_and_deleted_after_confirming()
    {
        // Answers every confirmMessage call with true, so each linked list delete proceeds.
        browser.Setup<bool>("confirmMessage", _ => true).SetResult(true);
        // Before its entity and lists arrive, the Add dialog opens with an empty body.
        var alone = Render<Components.Solution.Controllers.LinkedListsComponent.AddLinkListModalComponent>(p => p.Add(x => x.SBC, new() { Name = "Customers" }));
        // The dialog's only button opens it, with the title but no table.
        alone.Find("button").Click();
        Assert.Contains("New LinkedList", alone.Find(".modal").TextContent);
        Assert.Empty(alone.FindAll(".modal table"));
        var page = Open("Customers", "LinkedLists/CustomerOrders");
        Assert.Equal("CustomerOrders", page.Find(".tab-content .card-body input.form-control").GetAttribute("value"));
        Assert.Contains("$$Local:CustomerId$$", page.Find(".tab-content").TextContent);
        // A list without a paired entity drops the pairing of the list selected before it.
        page.FindAll(".tab-content .custom-hoverable-table tbody tr")[1].Click();
        Assert.Contains("No paired Business Entity!", page.Find(".tab-content").TextContent);
        Assert.EndsWith("/BusinessControllers/Customers/LinkedLists/CustomerOpenOrders", browser.VerifyInvoke("updateUrl").Arguments[0]?.ToString());

        page.Find(".tab-content .d-flex.p-2 button").Click();
        var selects = page.FindAll(".modal select");
        // Picking the entity at value 1 fills the list name with that entity's name, Orders.
        selects[0].Change("1");
        Assert.Equal("Orders", page.Find(".modal input.form-control").GetAttribute("value"));
        // Options are chosen by their text through IndexOf, since the option values are what
        // Change needs.
        page.FindAll(".modal select")[1].Change(IndexOf(page.FindAll(".modal select")[1], "Orders: CustomerId"));
        // The datalist input takes the compared value as typed text.
        page.Find(".modal input[list]").Change("Customers: CustomerId");
        page.FindAll(".modal select")[2].Change(IndexOf(page.FindAll(".modal select")[2], "Orders: OrderDate"));
        page.FindAll(".modal select")[3].Change("1");
        page.Find(".modal .justify-content-end .btn").Click();
        Assert.Empty(page.FindAll(".modal"));
        Assert.Equal(new[] { "CustomerOrders", "CustomerOpenOrders", "Orders" }, Rows(page));

        // A second list starts from fresh drafts and leaves the first one's appends as they were.
        page.Find(".tab-content .d-flex.p-2 button").Click();
        page.FindAll(".modal select")[0].Change("2");
        page.Find(".modal .justify-content-end .btn").Click();
        // The first added list stores a where append comparing CustomerId with EQ against the
        // entity property, typed guid, and an ascending order by OrderDate.
        var added = LinkedLists("Customers").Single(x => x.Name == "Orders").Domain.OleDB.QueryExtensions;
        var where = Assert.Single(added.Where.Appends);
        Assert.Equal(("CustomerId", "EQ", "BusinessEntityProperty:CustomerId", "guid"), (where.PropertyName, where.Operator, where.PropertyValue, where.DataType));
        var orderBy = Assert.Single(added.OrderBy.Appends);
        Assert.Equal(("BusinessEntityProperty:OrderDate", "ASC"), (orderBy.PropertyName, orderBy.Operator));
        // The test sets no page size, so 20 is what adding a list gives.
        Assert.Equal(20, LinkedLists("Customers").Single(x => x.Name == "Orders").PageSize);
        // The second list was saved without choosing a property, so its where value is the prefix
        // alone.
        Assert.Equal("BusinessEntityProperty:", LinkedLists("Customers").Single(x => x.Name == "Users").Domain.OleDB.QueryExtensions.Where.Appends.Single().PropertyValue);

        // The second row, CustomerOpenOrders, was the selected list, so after it goes the editor
        // shows no list and four rows drop to three.
        page.FindAll(".tab-content tbody button.text-danger")[1].Click();
        page.WaitForAssertion(() => Assert.Equal(3, Rows(page).Count));
        Assert.Contains("No linked list!", page.Find(".tab-content").TextContent);
        Assert.DoesNotContain(LinkedLists("Customers"), x => x.Name == "CustomerOpenOrders");

        page.Find(".breadcrumbs-card.active .content-modal .text-primary[title='Navigate to customerorders linked list']").Click();
        Assert.EndsWith("/BusinessControllers/Customers/LinkedLists/CustomerOrders", Services.GetRequiredService<NavigationManager>().Uri);

        // Linked lists without their list show the empty table.
        app.Get<ISilverBusinessEntityEditService>().GetList(app.Solution).Single(x => x.Name == "Orders").LinkedLists = new();
        Assert.Contains("doesn't have any", Open("Orders", "LinkedLists/CustomerOrders").Find(".tab-content .custom-hoverable-table tbody").TextContent);
    }

    [Fact]
    public void A_linked_list_name_that_exists_shows_the_error_toast_and_adds_nothing()
    {
        // The main layout is rendered to host the toasts, so the error appears in its markup, not
        // the page's.
        var layout = Render<MainLayout>();
        var page = Open("Customers", "LinkedLists");
        page.Find(".tab-content .d-flex.p-2 button").Click();
        page.Find(".modal input.form-control").Change("CustomerOrders");
        page.Find(".modal .justify-content-end .btn").Click();

        layout.WaitForAssertion(() => Assert.Contains("Another linked list with this name exists!", layout.Markup));
        // The count stays at the demo's two lists, so the duplicate name was not saved.
        Assert.Equal(2, LinkedLists("Customers").Count());

        // A typed decimal that names no property is a float. The toast's timer may hold the
        // renderer, so the click can run after Click returns.
        page.Find(".modal input.form-control").Change("Prices");
        page.Find(".modal input[list]").Change("1.5");
        page.Find(".modal .justify-content-end .btn").Click();
        page.WaitForAssertion(() => Assert.Equal("float", LinkedLists("Customers").Single(x => x.Name == "Prices").Domain.OleDB.QueryExtensions.Where.Appends.Single().DataType));
    }

    /// <summary>
    /// Returns the value of the first option whose text matches exactly; First throws if none does.
    /// </summary>
    private static string IndexOf(AngleSharp.Dom.IElement select, string text) =>
        select.QuerySelectorAll("option").First(x => x.TextContent == text).GetAttribute("value");
}
