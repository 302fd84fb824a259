/*
 * Renders the controller page through EditorContext on its Event Trigger or Kanban tab and drives
 * it the way a user would. Each test checks both the markup and the controller model read back
 * from the edit service. Selects are read through two helpers: Chosen gives the selected option's
 * text, and Offered gives the texts of all options except empty placeholders. Edits reach the
 * model at once, while Apply hands the solution to the app state as pending. The last test renders
 * the Kanban status multi-select on its own and checks its grouping, its exclusions and the value
 * it reports.
 */
using AngleSharp.Dom;
using Bunit;
using Silver.Blazor.Editor.Components.Solution.Controllers.KanbanComponents;
using Microsoft.Extensions.DependencyInjection;
using Silver.Blazor.Editor.Data;
using Silver.Models.EditModel.Controller;
using Silver.Services.EditorServices;
using Xunit;

namespace Silver.Blazor.Editor.Tests;

/// <summary>
/// The Event Trigger and Kanban tabs of the demo controllers, and the Kanban status multi-select.
/// </summary>
public class EventTriggerKanbanTests : EditorContext
{
    private BusinessControllerEditModel Controller(string name) => app.Get<ISilverControllerEditService>().GetController(app.Solution, name);

    /// <summary>
    /// Returns an empty string when no option carries the selected attribute, for example a select
    /// still showing its placeholder.
    /// </summary>
    private static string Chosen(IElement select) => select.QuerySelector("option[selected]")?.TextContent ?? "";

    private static List<string> Offered(IElement select) => select.QuerySelectorAll("option").Select(x => x.TextContent).Where(x => x != "").ToList();

    /// <summary>
    /// Single makes the test fail if no header, or more than one, has exactly that text.
    /// </summary>
    private static void Expand(IRenderedComponent<Components.Pages.BusinessControllers> page, string header) =>
        page.FindAll(".accordion-button").Single(x => x.TextContent == header).Click();

    [Fact]
    public void A_trigger_with_conditions_is_edited_and_applied()
    {
        var page = Open("Customers", "EventTrigger");
        var trigger = Controller("Customers").EventTriggers.EventTrigger[0];

        // The saved trigger shows its subscriber and target property.
        var properties = page.FindAll(".trigger-card fieldset select");
        // The first two selects of the saved trigger's card hold the subscriber and the target
        // property.
        Assert.Equal("CountryId", Chosen(properties[0]));
        Assert.Equal("Email", Chosen(properties[1]));

        // The new card is the second one. Until a subscriber is chosen it has no On label and
        // offers only the Property kind.
        page.Find(".add-trigger button").Click();
        var card = page.FindAll(".trigger-card")[1];
        Assert.DoesNotContain("On", card.QuerySelectorAll(".card-items:first-child .label").Select(x => x.TextContent));
        Assert.Equal(new[] { "Property" }, Offered(card.QuerySelector("select")));
        // Adding the card also appended a trigger to the controller's list, so the edits below are
        // read straight from that model.
        var added = Controller("Customers").EventTriggers.EventTrigger[1];

        // The card is found again after each change because the change re-renders it. Option value
        // 1 picks Name as the subscriber, and option 2 below picks Email as the target.
        page.FindAll(".trigger-card")[1].QuerySelectorAll("fieldset select")[0].Change("1");
        Assert.Equal("Name", added.SubscriberName);
        Assert.Contains("On", page.FindAll(".trigger-card")[1].QuerySelectorAll(".card-items:first-child .label").Select(x => x.TextContent));
        page.FindAll(".trigger-card")[1].QuerySelectorAll("fieldset select")[1].Change("2");
        Assert.Equal("Email", added.TargetName);
        // A value written as $$Controller:Property$$ is stored as DynamicValue with ValueType
        // dynamic. The second mode button then switches to a method, stored in MethodValue with
        // ValueType method.
        page.FindAll(".trigger-card")[1].QuerySelector("input[placeholder=Value]").Change("$$Customers:Name$$");
        Assert.Equal(("$$Customers:Name$$", "dynamic"), (added.DynamicValue, added.ValueType));
        page.FindAll(".trigger-card")[1].QuerySelectorAll(".btn-group button")[1].Click();
        page.FindAll(".trigger-card")[1].QuerySelector("input[placeholder='Method name']").Change("Recalculate");
        Assert.Equal(("Recalculate", "method"), (added.MethodValue.MethodName, added.ValueType));

        // Two alternatives with "Or" between them; the first gets a constraint, the second goes.
        page.FindAll(".trigger-condition > div > button")[1].Click();
        page.FindAll(".trigger-condition > div > button")[1].Click();
        var condition = page.FindAll(".trigger-condition")[1];
        Assert.Equal(2, condition.QuerySelectorAll(".card").Length);
        Assert.Single(condition.QuerySelectorAll("strong"), x => x.TextContent == "Or");
        // The first card's body button adds a constraint, and option 3 of its property select
        // gives CountryId.
        condition.QuerySelector(".card .card-body > button").Click();
        page.FindAll(".trigger-condition")[1].QuerySelector(".card tbody fieldset select").Change("3");
        // After this the trigger holds one condition with one constraint, and with a single
        // alternative no Or separator is drawn.
        page.FindAll(".trigger-condition")[1].QuerySelectorAll(".card-header button")[1].Click();
        Assert.Equal("CountryId", Assert.Single(added.Condition).Constraint.Single().PropertyName);
        Assert.Empty(page.FindAll(".trigger-condition")[1].QuerySelectorAll("strong"));

        // The Apply button applies the edited controller.
        var apply = page.FindAll("button").Single(x => x.TextContent == "Apply");
        // Apply is enabled because the controller has edits. After the click it is disabled again,
        // and the solution is queued exactly once in PendingSolutions.
        Assert.False(apply.HasAttribute("disabled"));
        apply.Click();
        Assert.True(page.FindAll("button").Single(x => x.TextContent == "Apply").HasAttribute("disabled"));
        Assert.Same(app.Solution, Assert.Single(Services.GetService<IEditorAppState>().PendingSolutions));
        // The applied list keeps the saved trigger first and the added one second, as the same
        // instances.
        Assert.Equal(new[] { trigger, added }, Controller("Customers").EventTriggers.EventTrigger);

        // Find returns the first card's delete button each time, so two clicks remove both
        // triggers.
        page.Find(".card-button button").Click();
        page.Find(".card-button button").Click();
        Assert.Contains("No Event Trigger", page.Find(".trigger-content").TextContent);
    }

    [Fact]
    public void A_board_is_started_and_a_column_gets_statuses_from_the_lookup_rows()
    {
        var page = Open("Customers", "Kanban");

        // Opening the tab gives the controller no board.
        Assert.Contains("Start a Kanban for Customers", page.Find(".tab-content").TextContent);
        // Only the Start Kanban button creates the board, so viewing the tab leaves the model
        // unchanged and Apply disabled.
        Assert.Null(Controller("Customers").Kanban);
        Assert.True(page.FindAll("button").Single(x => x.TextContent == "Apply").HasAttribute("disabled"));

        page.FindAll("button").Single(x => x.TextContent == "Start Kanban").Click();
        var kanban = Controller("Customers").Kanban;
        Assert.NotNull(kanban);
        Expand(page, "Kanban Settings");
        var source = page.Find(".kanban-edit-container fieldset select");
        // Only CountryId is offered, and choosing option 0 stores it as ColumnsSource.
        Assert.Equal(new[] { "CountryId" }, Offered(source));
        source.Change("0");
        Assert.Equal("CountryId", kanban.ColumnsSource);

        Expand(page, "Kanban Template");
        page.Find("button[title='Add new column']").Click();
        var column = Assert.Single(kanban.KanbanColumns.Columns);
        // A new column has no statuses yet, so the empty-field warning shows. The checkboxes list
        // the rows of the lookup behind the column source.
        Assert.Contains("This field is empty", page.Find(".statuses-container").TextContent);
        Assert.Equal(new[] { "Austria", "Brazil", "Canada" }, page.FindAll(".statuses-container label.form-check-label").Select(x => x.TextContent));
        // Ticking the second status and the third transition stores their values in SelectedValues
        // and TransitionValues, and the warning goes away.
        page.FindAll(".statuses-container input[type=checkbox]")[1].Change(true);
        page.FindAll(".transition-container input[type=checkbox]")[2].Change(true);
        Assert.Equal(new[] { "00000000-0000-0000-0000-000000000102" }, column.SelectedValues);
        Assert.Equal(new[] { "00000000-0000-0000-0000-000000000103" }, column.TransitionValues);
        Assert.DoesNotContain("This field is empty", page.Find(".statuses-container").TextContent);

        page.Find(".column-header input").Change("Brazil");
        page.Find(".icon-picker button[title='Pick an icon']").Click();
        page.Find(".icon-picker button[title='fas fa-truck']").Click();
        Assert.Equal(("Brazil", "fas fa-truck"), (column.Title, column.Icon));
        Assert.Equal("fas fa-truck", page.Find(".icon-picker input").GetAttribute("value"));
        // With a column in place, the settings fieldset is rendered disabled.
        Assert.True(page.Find(".kanban-edit-container fieldset").HasAttribute("disabled"));

        // Deleting the column removes it from both the model and the page.
        page.Find(".kanban-delete button").Click();
        Assert.Empty(kanban.KanbanColumns.Columns);
        Assert.Empty(page.FindAll(".kanban-column-container"));
    }

    [Fact]
    public void Opening_the_trigger_tab_of_a_controller_without_triggers_changes_nothing()
    {
        var page = Open("Orders", "EventTrigger");

        Assert.Contains("No Event Trigger", page.Find(".tab-content").TextContent);
        Assert.True(page.FindAll("button").Single(x => x.TextContent == "Apply").HasAttribute("disabled"));
    }

    [Fact]
    public void A_controller_without_a_lookup_labelled_property_cannot_start_a_board()
    {
        var page = Open("Users", "Kanban");

        // No base entity of Users has a property that qualifies as a column source, so the tab
        // shows this message and no board is created.
        Assert.Contains("BaseEntity of Users has no eligable property", page.Find(".tab-content").TextContent);
        Assert.Null(Controller("Users").Kanban);
    }

    [Fact]
    public void The_column_source_offers_only_lookup_labelled_properties_of_every_base_entity()
    {
        var page = Open("Orders", "Kanban");
        Expand(page, "Kanban Settings");

        var source = page.Find(".kanban-edit-container fieldset select");
        // Lookup-labelled properties of both base entities of Orders are offered, and StatusId is
        // preselected.
        Assert.Equal(new[] { "CustomerId", "StatusId" }, Offered(source));
        Assert.Equal("StatusId", Chosen(source));
    }

    [Fact]
    public void The_status_multi_select_offers_the_grouped_properties_and_binds_the_choice()
    {
        List<string> chosen = null;
        var orders = app.Get<IBusinessEntityEditService>().Get(app.Solution, "Orders");
        // ValueChanged records each new value, so the test can read what the component reports.
        var select = Render<KanbanStatusMultiSelect>(p => p
            .Add(x => x.BusinessEntity, orders)
            .Add(x => x.ExcludedProperties, new List<string> { "Total", "Notes" })
            .Add(x => x.ValueChanged, value => chosen = value));

        Assert.Equal(new[] { "Orders", "OrderExtras" }, select.FindAll(".fw-semibold").Select(x => x.TextContent));
        // Total and Notes are excluded, and the remaining properties are listed in order under
        // their base entity headings.
        Assert.Equal(new[] { "OrderId", "CustomerId", "OrderDate", "StatusId", "Priority" }, select.FindAll("label").Select(x => x.TextContent));
        select.FindAll("input")[4].Change(true);
        // The fifth checkbox is Priority, reported with its base entity name in front as
        // OrderExtras.Priority.
        Assert.Equal(new[] { "OrderExtras.Priority" }, chosen);

        // Re-rendering with another entity and with OnlySearchableFields set narrows the list to
        // the single property Name.
        select.Render(p => p.Add(x => x.BusinessEntity, app.Get<IBusinessEntityEditService>().Get(app.Solution, "Customers")).Add(x => x.OnlySearchableFields, true));
        Assert.Equal("Name", select.Find("label").TextContent);
        Assert.Single(select.FindAll("label"));
    }
}
