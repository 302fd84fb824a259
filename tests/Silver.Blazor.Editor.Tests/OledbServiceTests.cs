/*
 * The constructor creates a database whose name carries a fresh GUID, points the solution's first
 * OLE DB domain at it and asserts that the creation succeeded; Dispose drops it again. A typical
 * test first creates tables with raw SQL through Run and then loads a base entity from the
 * solution. It then calls one of IOledbService's jobs and checks two things: the table's columns,
 * read back in order through SqlBuilder, and the edits made to the base entity and business entity
 * models. Database-level calls use Server, which names no catalog. Table-level calls use
 * connectionString, which adds the test's catalog.
 */
using Silver.Blazor.Editor.Services;
using Silver.Core;
using Silver.Models.EditModel;
using Silver.Services;
using Silver.Services.EditorServices;
using Xunit;

namespace Silver.Blazor.Editor.Tests;

/// <summary>
/// The design-time database jobs through the registered services, on the OLE DB stand-in; each
/// test works in a database of its own.
/// </summary>
public class OledbServiceTests : IDisposable
{
    private const string Server = "Provider=SQLOLEDB;Data Source=localhost;Integrated Security=SSPI;";
    private readonly TestApp app = new TestApp();
    private readonly IOledbService oledb;
    /// <summary>
    /// The "N" format gives 32 hex digits with no hyphens, so the name can be used as a catalog
    /// name without quoting.
    /// </summary>
    private readonly string database = "Test" + Guid.NewGuid().ToString("N");
    private readonly string connectionString;

    public OledbServiceTests()
    {
        oledb = app.Get<IOledbService>();
        // Server already ends with ';', so appending the catalog keeps the connection string well
        // formed.
        connectionString = Server + "Initial Catalog=" + database + ";";
        // The solution has a single OLE DB domain (DemoDb, checked in the table test). Rewriting
        // index 0 therefore points every base entity at this test's database.
        app.Solution.Configuration.Domains.OleDB[0].ConnectionString = connectionString;
        Assert.True(oledb.CreateDatabase(database, Server));
    }

    public void Dispose()
    {
        // The drop result is not checked, so a failed drop cannot fail a test that has already
        // finished.
        oledb.DropDatabase(database, Server);
        app.Dispose();
    }

    private BaseEntityEditModel BaseEntity(string name) => app.Get<IBaseEntityEditService>().GetBaseEntity(app.Solution, name);

    /// <summary>
    /// Column names come back in table order, which lets the assertions show that added columns go
    /// after the existing ones.
    /// </summary>
    private List<string> Columns(string table) => SqlBuilder.GetOledbDatabaseTableColumns(table, connectionString).Select(x => x.COLUMN_NAME).ToList();

    /// <summary>
    /// CreateTableFromQuery runs whatever statement it is given, so Run also serves for INSERT
    /// statements.
    /// </summary>
    private void Run(string sql) => Assert.True(oledb.CreateTableFromQuery(sql, connectionString));

    [Fact]
    public void TryAddCreator_adds_the_missing_audit_columns_and_properties()
    {
        Run("CREATE TABLE Customers (CustomerId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, Name NVARCHAR(100) NULL, Created DATETIME NULL)");
        var customers = BaseEntity("Customers");

        Assert.True(oledb.TryAddCreator(app.Solution, customers));

        // Only CreatedBy is added, because Created is already in the table.
        Assert.Equal(new[] { "CustomerId", "Name", "Created", "CreatedBy" }, Columns("Customers"));
        var createdBy = customers.Properties.Property.Single(x => x.BaseEntityPropertyName == "CreatedBy");
        Assert.Equal("guid", createdBy.DataType);
        Assert.Equal("Customers", createdBy.DbColumnInfo.TABLE_NAME);
        // No property is added for Created either, because the column already existed.
        Assert.DoesNotContain(customers.Properties.Property, x => x.BaseEntityPropertyName == "Created");
        var entry = app.Get<IBusinessEntityEditService>().Get(app.Solution, "Customers").BaseEntity[0].Property.Single(x => x.BaseEntityPropertyName == "CreatedBy");
        // The new business entity entry gets ordinal position 101, and its dynamic source is
        // applied on add only, not on update.
        Assert.Equal(101, entry.OrdinalPosition);
        Assert.Equal("$$Security:UserControllerID$$", entry.Source.DynamicIdentifier);
        Assert.True(entry.Source.OnAddNew);
        Assert.False(entry.Source.OnUpdate);
    }

    [Fact]
    public void TryAddModifier_adds_columns_set_on_update()
    {
        Run("CREATE TABLE Customers (CustomerId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY)");
        var customers = BaseEntity("Customers");

        Assert.True(oledb.TryAddModifier(app.Solution, customers));
        // The second call succeeds but adds nothing: Modified and ModifiedBy each appear once,
        // both in the table and in the model.
        Assert.True(oledb.TryAddModifier(app.Solution, customers));

        Assert.Equal(new[] { "CustomerId", "Modified", "ModifiedBy" }, Columns("Customers"));
        Assert.Single(customers.Properties.Property, x => x.BaseEntityPropertyName == "Modified");
        var entry = app.Get<IBusinessEntityEditService>().Get(app.Solution, "Customers").BaseEntity[0].Property.Single(x => x.BaseEntityPropertyName == "Modified");
        Assert.Equal("$$System:DateTimeNow$$", entry.Source.DynamicIdentifier);
        Assert.True(entry.Source.OnUpdate);
        // ReadOnly holds the string "true", not a bool.
        Assert.Equal("true", entry.Input.ReadOnly);
    }

    [Fact]
    public void TryAddId_names_column_property_and_entry_alike()
    {
        Run("CREATE TABLE Users (UserName NVARCHAR(100) NULL)");
        var users = BaseEntity("Users");
        // UserId is removed from the model so that TryAddId has something to add, matching the
        // table, which lacks the column.
        users.Properties.Property.Remove(users.Properties.Property.Single(x => x.BaseEntityPropertyName == "UserId"));

        Assert.True(oledb.TryAddId(app.Solution, users));

        Assert.Equal(new[] { "UserName", "UserId" }, Columns("Users"));
        var id = users.Properties.Property.Single(x => x.BaseEntityPropertyName == "UserId");
        Assert.True(id.PrimaryKey);
        Assert.Equal("UserId", id.DbColumnInfo.COLUMN_NAME);
        var entries = app.Get<IBusinessEntityEditService>().Get(app.Solution, "Users").BaseEntity[0].Property.Where(x => x.BaseEntityPropertyName == "UserId");
        // The business entity may already list UserId, so the entry added last is the one checked.
        Assert.Equal("false", entries.Last().List.ListColumnField);
    }

    [Fact]
    public void ColumnIsAvailable_ignores_case()
    {
        Run("CREATE TABLE Users (UserId UNIQUEIDENTIFIER NULL, Email NVARCHAR(100) NULL)");
        var users = BaseEntity("Users");

        Assert.True(oledb.ColumnIsAvailable(app.Solution, users, "EMAIL"));
        Assert.False(oledb.ColumnIsAvailable(app.Solution, users, "UserName"));
        users.Domain.OleDB.OleDBIdentifier = "Unknown";
        // With an identifier that names no domain the column cannot be looked up, so the answer is
        // false even for a column that exists.
        Assert.False(oledb.ColumnIsAvailable(app.Solution, users, "Email"));
    }

    [Fact]
    public void Tables_are_created_from_a_base_entity_and_from_a_query()
    {
        var domainService = app.Get<IDomainService>();
        Assert.DoesNotContain(domainService.GetOledbDataBaseTableSchema(connectionString), x => x.TABLE_NAME == "Orders");

        Assert.True(oledb.CreateTableFromBaseEntity(app.Solution, BaseEntity("Orders")));
        // A second create on the same base entity fails, because the table now exists.
        Assert.False(oledb.CreateTableFromBaseEntity(app.Solution, BaseEntity("Orders")));
        Assert.True(oledb.CreateTableFromQuery("CREATE TABLE Notes (NoteId INT NOT NULL PRIMARY KEY, Text NVARCHAR(MAX) NULL)", connectionString));
        // An incomplete statement gives false instead of throwing.
        Assert.False(oledb.CreateTableFromQuery("CREATE TABLE", connectionString));

        Assert.Equal(new[] { "OrderId", "CustomerId", "OrderDate", "StatusId", "Total" }, Columns("Orders"));
        // The names are sorted before comparing, because the order of the schema listing is not
        // fixed by this test.
        Assert.Equal(new[] { "Notes", "Orders" }, domainService.GetOledbDataBaseTableSchema(connectionString).Select(x => x.TABLE_NAME).OrderBy(x => x));
        Assert.Equal("DemoDb", Assert.Single(domainService.GetOldbDomainList(app.Solution)).Identifier);
    }

    [Fact]
    public async Task Databases_are_created_and_dropped_with_escaped_names()
    {
        // The name holds a closing bracket and a quote, so it has to be escaped both as a
        // bracketed identifier and as a string literal.
        const string name = "we]ird'db";
        Assert.True(oledb.CreateDatabase(name, Server));
        // Creating a database that already exists still reports success.
        Assert.True(oledb.CreateDatabase(name, Server));
        // Called on the server connection, GetAvailableTables lists database names, which is how
        // the new database is found.
        Assert.Contains(name, (List<string>)(await oledb.GetAvailableTables(Server)).ResultObject);

        Assert.True(oledb.DropDatabase(name, Server));
        // Dropping a database that no longer exists reports failure.
        Assert.False(oledb.DropDatabase(name, Server));
        Assert.DoesNotContain(name, (List<string>)(await oledb.GetAvailableTables(Server)).ResultObject);
    }

    [Fact]
    public async Task Server_availability_and_catalogs_are_reported()
    {
        var available = await oledb.IsServerAvailable(connectionString);
        Assert.Equal(SilverActionResult.SilverActionsResults.Ok, available.Result);
        var catalogs = await oledb.GetAvailableTables(connectionString);
        Assert.Equal(SilverActionResult.SilverActionsResults.Ok, catalogs.Result);
        Assert.Contains(database, (List<string>)catalogs.ResultObject);

        var remote = await oledb.GetAvailableTables("Provider=SQLOLEDB;Data Source=db.example.com;Initial Catalog=Shop;");
        // A server that cannot be reached gives an Error result with a fixed message and exactly
        // one error entry.
        Assert.Equal(SilverActionResult.SilverActionsResults.Error, remote.Result);
        Assert.Equal("OleDB server is unavailable", remote.Message);
        Assert.Single(remote.Errors);
        var noProvider = await oledb.IsServerAvailable("Data Source=localhost;");
        // A connection string without a provider also gives an Error instead of throwing.
        Assert.Equal(SilverActionResult.SilverActionsResults.Error, noProvider.Result);
    }

    [Fact]
    public void CreateNewColumns_adds_new_columns_and_stops_at_the_first_failure()
    {
        Run("CREATE TABLE Orders (OrderId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, Total DECIMAL(18,2) NULL)");
        var orders = BaseEntity("Orders");
        foreach (var name in new[] { "CustomerId", "OrderDate" })
            orders.Properties.Property.Single(x => x.BaseEntityPropertyName == name).DbColumnInfo.IsNewColumn = true;
        // HasNewColumn turns true once any property is flagged as a new column.
        Assert.True(orders.Properties.HasNewColumn);

        var result = oledb.CreateNewColumns(app.Solution, orders);

        Assert.Equal(SilverActionResult.SilverActionsResults.Ok, result.Result);
        // One message per column, in property order, each naming the database taken from the
        // connection string.
        Assert.Equal(new[] { $"New Column CustomerId added to {database} successfully!", $"New Column OrderDate added to {database} successfully!" }, (List<string>)result.ResultObject);
        // The flags are cleared after a successful run.
        Assert.False(orders.Properties.HasNewColumn);
        Assert.Equal(new[] { "OrderId", "Total", "CustomerId", "OrderDate" }, Columns("Orders"));

        // OrderDate is in the table already, so it fails and StatusId is not tried.
        foreach (var name in new[] { "OrderDate", "StatusId" })
            orders.Properties.Property.Single(x => x.BaseEntityPropertyName == name).DbColumnInfo.IsNewColumn = true;
        result = oledb.CreateNewColumns(app.Solution, orders);

        Assert.Equal(SilverActionResult.SilverActionsResults.Error, result.Result);
        // Only the failure message is returned. It replaces the earlier success messages rather
        // than adding to them.
        Assert.Equal(new[] { $"column OrderDate could not be added to {database}" }, (List<string>)result.ResultObject);
        Assert.DoesNotContain("StatusId", Columns("Orders"));
    }

    [Fact]
    public async Task GetLookupComboBox_returns_a_row_per_item()
    {
        Run("CREATE TABLE OrderStatuses (StatusId INT NOT NULL PRIMARY KEY, Name NVARCHAR(50) NOT NULL)");
        Run("INSERT INTO OrderStatuses (StatusId, Name) VALUES (2, 'Shipped')");
        Run("INSERT INTO OrderStatuses (StatusId, Name) VALUES (1, 'New')");

        var items = await app.Get<IControllerService>().GetLookupComboBox(app.Solution, "OrderStatuses");

        // Shipped is inserted first, yet New comes first in the items.
        Assert.Equal(new[] { "New:1", "Shipped:2" }, items.Select(x => x.Text + ":" + x.Value));
    }

    [Fact]
    public void Dependency_script_creates_the_base_entities_of_the_controller()
    {
        var dependencies = app.Get<IEntityDependencyService>();
        var controller = app.Get<ISilverControllerEditService>().GetController(app.Solution, "Orders");

        var tree = dependencies.GetDependencies(app.Solution, controller, false);
        // GetSqlScript takes no arguments and returns the script for the tree built by the
        // GetDependencies call just before it, so the two calls must run in that order.
        var script = dependencies.GetSqlScript();

        Assert.Equal("Orders", tree.Dependencies[0].Name);
        // Table names in the script are three-part names built from the connection's catalog.
        Assert.Contains($"CREATE TABLE [{database}].[dbo].[Orders] ([OrderId] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY DEFAULT NEWID(), [CustomerId] UNIQUEIDENTIFIER NOT NULL,", script);
        // Statements are separated by ";\n\n". Splitting on that separator leaves a ';' on the
        // last one, so every piece is trimmed before it is run.
        foreach (var statement in script.Split(";\n\n"))
            Run(statement.TrimEnd(';'));
        // OrderExtras is created too, because the Orders business entity stands on it.
        Assert.Equal(new[] { "OrderId", "Notes", "Priority" }, Columns("OrderExtras"));
    }
}
