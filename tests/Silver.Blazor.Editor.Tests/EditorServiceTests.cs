/*
 * Runs the editor services against a TestApp that xUnit builds afresh for each test and disposes
 * afterwards, so edits made in one test never reach another. Each test fetches controllers by name
 * through the controller edit service. It then checks change tracking, entity linking on load,
 * ApplyChange and ReloadEntities, cloning, and saving to the solution's JSON file.
 */
using Silver.Models.EditModel;
using Silver.Models.EditModel.Controller;
using Silver.Services;
using Silver.Services.EditorServices;
using Xunit;

namespace Silver.Blazor.Editor.Tests;

public class EditorServiceTests : IDisposable
{
    private readonly TestApp app = new TestApp();

    public void Dispose() => app.Dispose();

    /// <summary>
    /// Looks the controller up in the app's loaded solution, so repeated calls return the cached
    /// model instead of loading it again.
    /// </summary>
    private BusinessControllerEditModel Controller(string name) => app.Get<ISilverControllerEditService>().GetController(app.Solution, name);

    [Fact]
    public void Change_tracking_marks_edits_of_the_model_and_what_it_holds()
    {
        var controller = Controller("Customers");
        // Loading ran every setter without a tracker.
        Assert.Null(controller.ChangeTracker);
        var tracker = new ChangeTracker();
        var raised = 0;
        tracker.Changed += () => raised++;
        controller.AttachTracker(tracker, recursive: true);

        // Assigning the value already held does not count as a change: neither HasChanges nor the
        // Changed event fires.
        controller.UiName = controller.UiName;
        Assert.False(tracker.HasChanges);
        Assert.Equal(0, raised);

        // An edit one level down reaches the same tracker because it was attached recursively.
        // AcceptChanges then clears the flag, so the next edit is checked on its own.
        controller.SubControllers[0].UiName = "Orders";
        Assert.True(tracker.HasChanges);
        tracker.AcceptChanges();

        // Replacing the board is itself a change. It is accepted here so that the next assertion
        // proves the new KanbanModel was given the tracker when it was assigned.
        controller.Kanban = new KanbanModel();
        tracker.AcceptChanges();
        controller.Kanban.SortBy = "Name";
        Assert.True(tracker.HasChanges);
        tracker.AcceptChanges();

        var column = new KanbanColumn();
        // Adding to the nested column collection counts as a change, and so does a later edit of
        // the added column, which is tracked from the moment it joins.
        controller.Kanban.KanbanColumns.Columns.Add(column);
        Assert.True(tracker.HasChanges);
        tracker.AcceptChanges();
        column.Title = "Done";
        Assert.True(tracker.HasChanges);
    }

    [Fact]
    public void Loading_links_the_entities_named_in_the_solution()
    {
        var controller = Controller("Orders");

        // Assert.Same rather than Equal: the controller holds the very instances the entity
        // services return, not copies of them.
        Assert.Same(app.Get<ISilverBusinessEntityEditService>().GetList(app.Solution).Single(x => x.Name == "Orders"), controller.SilverBusinessEntity);
        Assert.Same(app.Get<IBusinessEntityEditService>().Get(app.Solution, "Orders"), controller.SilverBusinessEntity.BusinessEntity);
        Assert.Equal("OrdersList", controller.SilverBusinessEntity.BusinessEntityList.Name);
        var baseEntities = controller.SilverBusinessEntity.BusinessEntity.BaseEntities.ToList();
        Assert.Equal(new[] { "Orders", "OrderExtras" }, baseEntities.Select(x => x.Name));
        // Each property points back at the base entity that owns it.
        Assert.Same(baseEntities[0], baseEntities[0].Properties.Property[0].BaseEntity);
        Assert.Equal("Users", app.Get<IUserService>().GetAuthenticationControllerName());
    }

    [Fact]
    public void ApplyChange_replaces_the_cached_model_and_cleans_its_tracker()
    {
        var editorService = app.Get<IEditorService>();
        var copy = new BusinessControllerEditModel { Name = "Orders", Group = "Shipping" };
        copy.AttachTracker(new ChangeTracker(), true);
        copy.UiName = "All orders";

        // The copy has never been loaded. ApplyChange puts it in the cache in place of the loaded
        // Orders and accepts its pending change.
        editorService.ApplyChange(app.Solution, copy);

        Assert.False(copy.ChangeTracker.HasChanges);
        Assert.Same(copy, Controller("Orders"));
        // There are still three controllers, so the copy replaced Orders instead of being added
        // beside it.
        Assert.Equal(3, app.Get<ISilverControllerEditService>().GetControllersList(app.Solution).Count);
        Assert.Equal(new[] { "Sales", "Shipping", "Administration" }, app.Get<ISilverControllerEditService>().GetGroups(app.Solution).Select(x => x.Value));
        // The copy names no silver business entities, so relinking leaves its SilverBusinessEntity
        // null.
        editorService.ReloadEntities(app.Solution);
        Assert.Null(copy.SilverBusinessEntity);
    }

    [Fact]
    public void CloneController_copies_the_entities_with_only_list_properties()
    {
        var controllers = app.Get<ISilverControllerEditService>();
        // The clone is only built here. It reaches the cache through ApplyChange and gets its
        // entities linked by ReloadEntities.
        var clone = controllers.CloneController(app.Solution, Controller("Orders"), "OrdersCloned", "OrdersClonedSbe");
        app.Get<IEditorService>().ApplyChange(app.Solution, clone);
        app.Get<IEditorService>().ReloadEntities(app.Solution);

        Assert.Same(clone, Controller("OrdersCloned"));
        Assert.Equal("OrdersClonedSbe", clone.SilverBusinessEntity.Name);
        var businessEntity = clone.SilverBusinessEntity.BusinessEntity;
        Assert.Equal("OrdersCloned", businessEntity.Name);
        // The clone's first base entity keeps four of the five properties of Orders, and its
        // second keeps only Priority.
        Assert.Equal(new[] { "CustomerId", "OrderDate", "StatusId", "Total" }, businessEntity.BaseEntity[0].Property.Select(x => x.BaseEntityPropertyName));
        Assert.Equal(new[] { "Priority" }, businessEntity.BaseEntity[1].Property.Select(x => x.BaseEntityPropertyName));
        Assert.Equal(new[] { "CustomerId", "OrderDate", "StatusId", "Total" }, businessEntity.BaseEntities.First().Properties.Property.Select(x => x.BaseEntityPropertyName));
        // The original keeps all of its properties.
        Assert.Equal(5, app.Get<IBaseEntityEditService>().GetBaseEntity(app.Solution, "Orders").Properties.Property.Count);
        Assert.Equal(5, Controller("Orders").SilverBusinessEntity.BusinessEntity.BaseEntity[0].Property.Count);
    }

    [Fact]
    public void Saved_solution_loads_with_the_change()
    {
        var controller = Controller("Customers");
        controller.Description = "Changed";
        app.Get<ISolutionService>().SaveSolution(app.Solution);

        // Reads the written file back with Newtonsoft.Json, so the check covers what reached disk
        // and not the in-memory model.
        var reloaded = Newtonsoft.Json.JsonConvert.DeserializeObject<Silver.Application.SilverSolution>(
            File.ReadAllText(Path.Combine(app.ApplicationPath, "xml", "Demo.json")));
        Assert.Equal("Changed", reloaded.BusinessControllers.Single(x => x.Name == "Customers").Description);
    }
}
