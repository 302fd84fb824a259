/*
 * Exercises the generator model factory and the code generator against the demo solution held by
 * TestApp. Most tests build a GController for the Orders controller through CreateOrders, flip
 * switches on its model or repository, and check the generated C# text with substring or regex
 * matches. The expected text uses "\n" line breaks and tab indents, so those assertions depend on
 * the exact whitespace. xUnit creates a new class instance for every test, so each test gets its
 * own TestApp. Edits to app.Solution therefore never reach another test, and Dispose releases the
 * app afterwards.
 */
using Microsoft.Extensions.DependencyInjection;
using Silver.Application;
using Silver.Blazor.Editor.Models;
using Silver.Blazor.Editor.Services;
using Silver.Services.EditorServices;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Silver.Blazor.Editor.Tests;

public class GeneratorTests : IDisposable
{
    private readonly TestApp app = new TestApp();

    public void Dispose() => app.Dispose();

    /// <summary>
    /// Builds a fresh GController from the solution's current Orders controller. A test passes its
    /// own factory when it must reuse that same instance for UpdateLookup or for GControllerList
    /// and saving; otherwise one is resolved from the app.
    /// </summary>
    private GController CreateOrders(IGeneratorModelFactory factory = null)
    {
        var controller = app.Get<ISilverControllerEditService>().GetController(app.Solution, "Orders");
        return (factory ?? app.Get<IGeneratorModelFactory>()).Create(app.Solution, controller);
    }

    [Fact]
    public void Create_takes_base_entities_key_and_lookups_from_the_controller()
    {
        var gController = CreateOrders();

        Assert.Equal("Demo", gController.Namespace);
        // The base entities appear in the business entity's order, Orders first and OrderExtras
        // second, and the first one is the Main entity.
        Assert.Equal(new[] { "Orders", "OrderExtras" }, gController.Model.GBaseEntities.BaseEntities.Select(x => x.Name));
        var main = gController.Model.GBaseEntities.BaseEntities[0];
        Assert.True(main.Main);
        Assert.True(main.Properties.Properties.Single(x => x.Name == "OrderId").KeyProperty);
        Assert.Equal("DateTime?", main.Properties.Properties.Single(x => x.Name == "OrderDate").Type);
        // Only the Main base entity gives a key.
        Assert.DoesNotContain(gController.Model.GBaseEntities.BaseEntities[1].Properties.Properties, x => x.KeyProperty);

        var lookup = gController.Repository.Lookups.Lookups.Single(x => x.LookupName == "CustomersByCountry");
        Assert.Equal(new[] { "CustomerId" }, lookup.LinkedProperties);
        Assert.Equal("GetCustomersByCountryLookup", lookup.Method.MethodName);
        // Parameters keep the solution's data type names such as guid and int. The lookup
        // generator turns them into C# parameters, so CountryId:guid becomes "string countryId" in
        // the lookup test below.
        Assert.Equal(new[] { "CountryId:guid", "IsActive:int" }, lookup.Method.Parameters.Select(x => x.Name + ":" + x.DataType));

        // A base entity that the business entity still names but the solution no longer holds is left out.
        app.Solution.BaseEntities.RemoveAll(x => x.Name == "OrderExtras");
        // A new GController is built after the removal, because the one created above already
        // holds its own list of base entities.
        Assert.Equal(new[] { "Orders" }, CreateOrders().Model.GBaseEntities.BaseEntities.Select(x => x.Name));
    }

    [Fact]
    public void Saved_controllers_load_into_a_fresh_factory()
    {
        var factory = app.Get<IGeneratorModelFactory>();
        var gController = CreateOrders(factory);
        gController.Model.ClassName = "OrderModel";
        // SaveGControllerJson writes whatever list is set on the factory, so the list is filled
        // first.
        factory.GControllerList = new GControllerList { GControllers = { gController } };
        Assert.True(factory.SaveGControllerJson(app.Solution));

        // A new scope resolves another factory instance, so the values checked below must come
        // from the saved JSON rather than from the saving factory's list. This holds as long as
        // the factory is registered per scope.
        using var scope = app.Services.CreateScope();
        var fresh = scope.ServiceProvider.GetRequiredService<IGeneratorModelFactory>();
        fresh.LoadGControllerJson(app.Solution);

        // Assert.Single also returns the only element, which the following checks read.
        var loaded = Assert.Single(fresh.GControllerList.GControllers);
        Assert.Equal("OrderModel", loaded.Model.ClassName);
        Assert.Equal(2, loaded.Model.GBaseEntities.BaseEntities.Count);
        Assert.Equal("GetCustomersByCountryLookup", loaded.Repository.Lookups.Lookups.Single(x => x.LookupName == "CustomersByCountry").Method.MethodName);

        // A solution with no saved file starts with an empty list, not the previous solution's.
        fresh.LoadGControllerJson(new SilverSolution { Configuration = { ID = "other", Name = "Other" } });
        Assert.Empty(fresh.GControllerList.GControllers);
    }

    [Fact]
    public void UpdateLookup_links_a_property_and_unlinking_drops_the_lookup()
    {
        var factory = app.Get<IGeneratorModelFactory>();
        var gController = CreateOrders(factory);
        var total = gController.Model.GBaseEntities.BaseEntities[0].Properties.Properties.Single(x => x.Name == "Total");

        // The property's LookupName is set, and the same name is passed to UpdateLookup, so the
        // property and the call always agree.
        total.LookupName = "Countries";
        factory.UpdateLookup(app.Solution, gController, total, "Countries");
        var linked = gController.Repository.Lookups.Lookups.Single(x => x.LookupName == "Countries");
        Assert.Equal(new[] { "Total" }, linked.LinkedProperties);
        // The method name is "Get" + lookup name + "Lookup": Countries gives GetCountriesLookup,
        // and CustomersByCountry gives GetCustomersByCountryLookup.
        Assert.Equal("GetCountriesLookup", linked.Method.MethodName);

        total.LookupName = "";
        factory.UpdateLookup(app.Solution, gController, total, "");
        // Countries is removed because Total was its only linked property. OrderStatuses is still
        // linked through StatusId, so it stays.
        Assert.DoesNotContain(gController.Repository.Lookups.Lookups, x => x.LookupName == "Countries");
        Assert.Contains(gController.Repository.Lookups.Lookups, x => x.LookupName == "OrderStatuses");

        // A lookup without a Where.Append list gets no repository entry, and clearing another property leaves it be.
        app.Get<ILookupEditService>().GetLookups(app.Solution).Single(x => x.Name == "Countries").Domain.OleDB.QueryExtensions.Where.Append = null;
        total.LookupName = "Countries";
        factory.UpdateLookup(app.Solution, gController, total, "Countries");
        var status = gController.Model.GBaseEntities.BaseEntities[0].Properties.Properties.Single(x => x.Name == "StatusId");
        status.LookupName = "";
        factory.UpdateLookup(app.Solution, gController, status, "");
        // Both rules show in the result. Countries is never added, since it no longer has an
        // Append list, and OrderStatuses disappears once StatusId, its last linked property, is
        // cleared.
        Assert.Equal(new[] { "CustomersByCountry" }, gController.Repository.Lookups.Lookups.Select(x => x.LookupName));
    }

    [Fact]
    public void Model_code_follows_the_model_switches()
    {
        var generator = app.Get<IGGenerator>();
        var gController = CreateOrders();

        var code = generator.EncloseModelWithNameSpace(app.Solution, gController);
        // By default the file starts with the using line, followed by the namespace taken from the
        // solution.
        Assert.StartsWith("using Silver.BusinessEntities;\n", code);
        Assert.Contains("namespace Demo\n{", code);
        Assert.Contains("\t[Serializable]\n\tpublic partial class OrdersModel\n", code);
        Assert.Contains("public Error Errors {get; set;}", code);
        Assert.Contains("[Key]\n\t\t[Required]\n\t\tpublic string OrderId {get; set;}", code);
        Assert.Contains("public OrdersModel(DataRow row)", code);
        // GetModelCsFile returns the UTF-8 bytes of the same text that EncloseModelWithNameSpace
        // returns.
        Assert.Equal(code, Encoding.UTF8.GetString(generator.GetModelCsFile(app.Solution, gController)));

        gController.Model.Serializable = false;
        gController.Model.IncludeErrors = false;
        gController.Model.IncludeDataRowConstuctor = false;
        // A disabled property is left out of the class and out of both constructors.
        gController.Model.GBaseEntities.BaseEntities[0].Properties.Properties.Single(x => x.Name == "Total").Enable = false;
        code = generator.EncloseModelWithNameSpace(app.Solution, gController);
        Assert.DoesNotContain("[Serializable]", code);
        Assert.DoesNotContain("Errors", code);
        Assert.DoesNotContain("DataRow", code);
        Assert.DoesNotContain("decimal Total", code);
        // Turning off the DataRow constructor still leaves the constructor that takes an
        // IBusinessEntity.
        Assert.Contains("public OrdersModel(IBusinessEntity be)", code);
    }

    [Fact]
    public void Repository_code_follows_the_repository_switches()
    {
        var generator = app.Get<IGGenerator>();
        var gController = CreateOrders();

        var code = generator.EncloseModelAndRepoWithNameSpace(app.Solution, gController);
        Assert.Contains("public partial class OrdersModel", code);
        Assert.Contains("public partial class OrdersRepository", code);
        Assert.Contains("GetSbelAsync(", code);
        Assert.Contains("public async Task<OrdersModel> UpdateAsync(OrdersModel ordersModel)", code);
        // UpdateAsync looks the record up by the key property, OrderId, read from the model
        // argument.
        Assert.Contains("GetSbeAsync(_controllerName, ordersModel.OrderId)", code);
        // Lookups are left out unless IncludeLookups is set.
        Assert.DoesNotContain("#region Lookup", code);

        gController.Repository.RepositoryName = "OrderStore";
        gController.Repository.GetAll = false;
        gController.Repository.Delete = false;
        gController.Repository.IncludeLookups = true;
        // GetRepositoryCsFile emits only the repository class, named after RepositoryName, without
        // the model class.
        var repository = Encoding.UTF8.GetString(generator.GetRepositoryCsFile(app.Solution, gController));
        Assert.Contains("public partial class OrderStore", repository);
        Assert.DoesNotContain("GetAllAsync", repository);
        Assert.DoesNotContain("DeleteAsync", repository);
        Assert.DoesNotContain("partial class OrdersModel", repository);
        Assert.Contains("#region Lookup", repository);
    }

    [Fact]
    public void Generated_code_uses_only_the_members_it_declares()
    {
        var generator = app.Get<IGGenerator>();
        var gController = CreateOrders();
        // The list covers both base entities, so Priority from OrderExtras can be switched off as
        // well.
        var properties = gController.Model.GBaseEntities.BaseEntities.SelectMany(x => x.Properties.Properties).ToList();
        // CustomName renames only the C# member. The source name stays OrderId, as the GetProperty
        // call checked below shows.
        properties.First(x => x.Name == "OrderId").CustomName = "OrderKey";
        properties.First(x => x.Name == "Priority").Enable = false;
        gController.Repository.Delete = true;
        gController.Repository.IncludeLookups = true;
        gController.Repository.IncludeMethods = true;
        gController.Repository.ExtendedMethods.ExtendedMethods.Add(new GExtendedMethod { Method = new GRepositoryMethod("Approve", null) });

        var code = generator.EncloseModelAndRepoWithNameSpace(app.Solution, gController);
        // Collects every auto-property name that the generated code declares in the "public Type
        // Name {get;" form.
        var declared = Regex.Matches(code, @"public \S+ (\w+) \{get;").Select(x => x.Groups[1].Value).ToList();
        Assert.Contains("OrderKey", declared);
        Assert.DoesNotContain("Priority", code);
        var beAssigned = Regex.Matches(code, @"(\w+) = be\.GetProperty").Select(x => x.Groups[1].Value);
        var rowAssigned = Regex.Matches(code, @"(\w+) = row\.GetProperty").Select(x => x.Groups[1].Value);
        // Assert.Equal compares the sequences in order. Every declared property except Errors must
        // therefore be assigned exactly once, in declaration order, in both the IBusinessEntity
        // and the DataRow constructors. A member declared but not assigned, or assigned but not
        // declared, fails the test.
        Assert.Equal(declared.Where(x => x != "Errors"), beAssigned);
        Assert.Equal(declared.Where(x => x != "Errors"), rowAssigned);
        Assert.Contains("OrderKey = be.GetProperty<string>(\"OrderId\");", code);
        Assert.Contains("GetSbeAsync(_controllerName, ordersModel.OrderKey)", code);
        Assert.Contains("public async Task DeleteAsync(string key)", code);
        Assert.Contains("await controllerService.GetLookup(", code);
        // The generated code refers to the injected service as controllerService, with no
        // underscore-prefixed field.
        Assert.DoesNotContain("_controllerService", code);
        // An extended method takes a string id, loads the entity through GetSbeAsync and runs
        // ExecuteMethodAsync with the method's name.
        Assert.Contains("public async Task<bool> Approve(string id)\n\t\t{\n\t\t\tvar sbe = await controllerService.GetSbeAsync(_controllerName, id);\n\t\t\tvar res = await ExecuteMethodAsync(\"Approve\", sbe);\n", code);
    }

    [Fact]
    public void Lookup_code_has_a_parameter_and_filter_per_where_append()
    {
        var generator = app.Get<IGGenerator>();
        var gController = CreateOrders();
        var lookup = gController.Repository.Lookups.Lookups.Single(x => x.LookupName == "CustomersByCountry");
        // Summery is the property name as it stands. Its text is written into a /// comment line.
        lookup.Method.Summery = "Customers of a country";

        var code = generator.GenerateRepoLookup(app.Solution, gController);
        Assert.Contains("/// Customers of a country", code);
        // With the default async method, "Async" is added to the name and a DataTable is returned.
        // Parameter names are camel-cased, and their types are mapped from the solution's types.
        Assert.Contains("public async Task<DataTable> GetCustomersByCountryLookupAsync(string countryId, int isActive)", code);
        // Each Where.Append entry produces one filter, which passes the parameter's ToString value
        // with "EQ".
        Assert.Contains("filters.Add(new SilverLookUpFilter(\"CountryId\", countryId.ToString(), \"EQ\"));", code);
        // The OrderStatuses lookup is generated alongside it, because GenerateRepoLookup covers
        // every lookup in the repository.
        Assert.Contains("string nameOfLookup = \"OrderStatuses\";", code);

        lookup.ReturnType = "Customer";
        lookup.Method.IsAsync = false;
        code = generator.GenerateRepoLookup(app.Solution, gController);
        // Setting a ReturnType changes the return type to a list of that type, and clearing
        // IsAsync drops the Async suffix.
        Assert.Contains("public List<Customer> GetCustomersByCountryLookup(string countryId, int isActive)", code);
        // The synchronous form blocks on .Result of GetLookup.
        Assert.Contains("var table = controllerService.GetLookup(nameOfLookup, filters).Result;", code);
        // The list variable is the camel-cased return type followed by "List", here customerList.
        Assert.Contains("customerList.Add(new Customer());", code);
    }

    [Fact]
    public void Business_entity_model_has_each_property_once()
    {
        var businessEntity = app.Get<IBusinessEntityEditService>().Get(app.Solution, "Orders");
        // This path works straight from the business entity and the base entity list, without a
        // GController.
        var code = app.Get<IGGenerator>().GetBusinessEntitiesModelCode(businessEntity, app.Get<IBaseEntityEditService>().GetBaseEntityList(app.Solution));

        Assert.StartsWith("public class OrdersModel\n{\n", code);
        // OrderId exists in both Orders and OrderExtras, yet exactly one line declares it.
        Assert.Single(code.Split('\n'), x => x.Contains(" OrderId "));
        Assert.Contains("\tpublic string Notes {get; set;}\n", code);
        Assert.Contains("\tpublic DateTime? OrderDate {get; set;}\n", code);

        // A base entity missing from the list is left out.
        code = app.Get<IGGenerator>().GetBusinessEntitiesModelCode(businessEntity, app.Get<IBaseEntityEditService>().GetBaseEntityList(app.Solution).Where(x => x.Name != "OrderExtras").ToList());
        // OrderDate comes from Orders, so it stays when OrderExtras is missing.
        Assert.Contains("\tpublic DateTime? OrderDate {get; set;}\n", code);
    }
}
