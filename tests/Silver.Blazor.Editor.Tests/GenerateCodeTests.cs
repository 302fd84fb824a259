/*
 * Opens the Generate Code tab of the controller page and drives its model and repository editors,
 * with the browser side answered through bUnit's JS interop. The constructor answers the copy,
 * download and URL-update calls. At sets what getLocation reports, since the tab reads the address
 * to decide which controller and property to show. The tests then check the clipboard and download
 * payloads and the saved Demo.GeneratedCode.json. They also check the links between the Lookup and
 * Property views, and how the tab behaves when the page is re-rendered for another controller or
 * for one whose entities are missing.
 */
using System.Text;
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Silver.Blazor.Editor.Components.Pages;
using Silver.Blazor.ExtendedServices;
using Silver.Models.EditModel.Controller;
using Silver.Services;
using Xunit;

namespace Silver.Blazor.Editor.Tests;

/// <summary>
/// The Generate Code tab of the controller page: the model and repository editors, copy,
/// download, the code editor page and Apply.
/// </summary>
public class GenerateCodeTests : EditorContext
{
    /// <summary>
    /// Base address of the controller pages. A controller, GenerateCode and a property are appended
    /// to it, as in Orders/GenerateCode/Total.
    /// </summary>
    private const string Controllers = "http://localhost/Editor/demo/BusinessControllers/";

    public GenerateCodeTests()
    {
        // The matcher accepts any arguments, so every call succeeds and stays recorded for
        // VerifyInvoke.
        browser.SetupVoid("copyToClipboard", _ => true).SetVoidResult();
        browser.SetupVoid("downloadFile", _ => true).SetVoidResult();
        browser.SetupVoid("updateUrl", _ => true).SetVoidResult();
    }

    /// <summary>The browser's address, as getLocation answers it.</summary>
    private void At(string address) =>
        browser.Setup<BrowserLocation>("getLocation").SetResult(new BrowserLocation { Href = address, Pathname = new Uri(address).AbsolutePath });

    private IRenderedComponent<BusinessControllers> OpenGenerateCode(string controller)
    {
        // The address is set before opening, so the tab's first read of getLocation already names
        // this controller.
        At(Controllers + controller + "/GenerateCode");
        var page = Open(controller, "GenerateCode");
        // Waiting for an accordion header ensures the asynchronous load has rendered before
        // anything is clicked.
        page.WaitForElement(".accordion-button");
        // The tab renders its load from a thread-pool continuation. A click dispatched while that
        // still holds the renderer is queued and runs after the test has read the page.
        page.InvokeAsync(() => { }).Wait();
        return page;
    }

    private static IElement Button(IRenderedComponent<BusinessControllers> page, string text) =>
        page.FindAll("button").First(x => x.TextContent.Trim() == text);

    /// <summary>
    /// index picks among rows with the same text, as when two base entities share a property name.
    /// </summary>
    private static IElement Row(IRenderedComponent<BusinessControllers> page, string text, int index = 0) =>
        page.FindAll("tr.d-flex").Where(x => x.TextContent.Trim() == text).ElementAt(index);

    /// <summary>
    /// Collapses runs of whitespace: Split with a null separator breaks on any whitespace and drops
    /// empty pieces. For example, "Used in:\n   Total" becomes "Used in: Total".
    /// </summary>
    private static string Text(IElement element) => string.Join(" ", element.TextContent.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));

    [Fact]
    public void Edits_are_copied_downloaded_shown_in_the_code_editor_and_applied()
    {
        var page = OpenGenerateCode("Orders");
        // The first accordion holds the model editor, and its first text input is the class name.
        page.FindAll(".accordion-button")[0].Click();
        page.Find(".accordion-body input.form-control").Change("OrderRecord");
        Button(page, "Property").Click();
        Row(page, "Total").Click();
        // Selecting a property pushes its path into the address bar.
        Assert.Equal(Controllers + "Orders/GenerateCode/Total", browser.VerifyInvoke("updateUrl").Arguments[0]);
        page.Find(".col-9 textarea").Change("Order total");
        Assert.Contains("UnSaved Changes!", page.Find(".tab-content").TextContent);

        page.Find("button[title='Copy generated model to clipboard']").Click();
        // Arguments[0] is the text put on the clipboard, whose lines end in \n.
        var model = (string)browser.VerifyInvoke("copyToClipboard").Arguments[0];
        Assert.Contains("public partial class OrderRecord\n", model);
        Assert.Contains("/// Order total\n", model);
        page.WaitForAssertion(() => Assert.Contains("Copied", page.Find(".tab-content").TextContent));
        // The Copied notice is temporary and must disappear within four seconds.
        page.WaitForAssertion(() => Assert.DoesNotContain("Copied", page.Find(".tab-content").TextContent), TimeSpan.FromSeconds(4));
        page.Find("button[title='Copy generated model & repository to clipboard']").Click();
        // The combined copy is the second clipboard call, so it is read at index 1.
        page.WaitForAssertion(() => Assert.Contains("public partial class OrdersRepository\n", (string)browser.VerifyInvoke("copyToClipboard", 2)[1].Arguments[0]));

        // Each button's title names its file. The model download's bytes decode to exactly the
        // text copied above.
        page.Find("button[title='Download Demo_OrderRecord.Generated.cs']").Click();
        page.Find("button[title='Download Demo_OrdersRepository.Generated.cs']").Click();
        var downloads = browser.VerifyInvoke("downloadFile", 2);
        Assert.Equal("Demo_OrderRecord.Generated.cs", downloads[0].Arguments[0]);
        Assert.Equal(model, Encoding.UTF8.GetString((byte[])downloads[0].Arguments[1]));
        Assert.Equal("Demo_OrdersRepository.Generated.cs", downloads[1].Arguments[0]);
        Assert.StartsWith("using Silver.BusinessEntities;", Encoding.UTF8.GetString((byte[])downloads[1].Arguments[1]));

        // This button saves the generated-code settings. That clears the unsaved banner and writes
        // Demo.GeneratedCode.json with ClassName and Summery keys.
        page.Find(".tab-content button.pr-2").Click();
        Assert.DoesNotContain("UnSaved Changes!", page.Find(".tab-content").TextContent);
        var saved = File.ReadAllText(Path.Combine(app.ApplicationPath, "xml", "Demo.GeneratedCode.json"));
        Assert.Contains("\"ClassName\":\"OrderRecord\"", saved);
        Assert.Contains("\"Summery\":\"Order total\"", saved);

        // An edit after the first save stays in the editor's model; the code editor shows it.
        page.FindAll(".col-9 input[role=switch]")[1].Change(true);
        page.Find("button[title='Open generated model in code editor']").Click();
        // The code editor is reached by navigation, so it is rendered separately with the same
        // solution id and controller name to read its markup.
        Assert.Equal("http://localhost/Editor/demo/CodeEditor/Orders", Services.GetRequiredService<NavigationManager>().Uri);
        var editor = Render<CodeEditor>(p => p.Add(x => x.SolutionId, "demo").Add(x => x.ControllerName, "Orders"));
        Assert.Contains("public decimal? Total {get; set;}", editor.Markup);
        Assert.Contains("public partial class OrderRecord", editor.Markup);
    }

    [Fact]
    public void A_lookup_chosen_for_a_property_is_listed_and_its_link_opens_the_property()
    {
        var page = OpenGenerateCode("Orders");
        page.FindAll(".accordion-button")[0].Click();
        Button(page, "Property").Click();
        Row(page, "Total").Click();
        // The address now names Total, matching the earlier updateUrl call, and the tab reads it
        // on re-render.
        At(Controllers + "Orders/GenerateCode/Total");
        // The list input sets the property's lookup by name.
        page.Find(".col-9 input[list]").Change("Countries");

        page.FindAll(".accordion-button")[0].Click();
        page.FindAll(".accordion-button")[1].Click();
        Button(page, "Lookup").Click();
        var lookup = page.FindAll(".lookup-list tr").Single(x => x.QuerySelector("span").TextContent == "Countries");
        // Each lookup lists the properties that use it.
        Assert.Equal("Used in: Total", Text(lookup.QuerySelector("li")));

        lookup.Click();
        // Opening the lookup shows its method name, GetCountriesLookup.
        Assert.Equal("GetCountriesLookup", page.Find(".col-9 input[placeholder='GetCountriesLookup']").GetAttribute("value"));

        At(Controllers + "Orders/GenerateCode/CustomerId");
        // The property link switches to the Property view with CustomerId selected and pushes its
        // path as the second updateUrl call.
        page.FindAll(".lookup-list a").Single(x => x.TextContent == "CustomerId").Click();
        Assert.Equal(Controllers + "Orders/GenerateCode/CustomerId", browser.VerifyInvoke("updateUrl", 2)[1].Arguments[0]);
        Assert.Equal("CustomerId", page.Find(".property-list tr.bg-primary").TextContent.Trim());
        Assert.Contains(page.FindAll("button.nav-link.active"), x => x.TextContent == "Property");
        Assert.Equal("string", page.Find(".col-9 input.form-control").GetAttribute("value"));
    }

    [Fact]
    public void A_cleared_lookup_leaves_the_repository_and_an_unknown_name_is_cleared()
    {
        var page = OpenGenerateCode("Orders");
        page.FindAll(".accordion-button")[0].Click();
        Button(page, "Property").Click();
        // Gives both Total and Notes the Countries lookup before some lookups are cleared below.
        foreach (var name in new[] { "Total", "Notes" })
        {
            Row(page, name).Click();
            page.Find(".col-9 input[list]").Change("Countries");
        }
        Row(page, "Total").Click();
        page.Find(".col-9 input[list]").Change("");
        // StatusId is cleared as well; the lookup view afterwards lists no OrderStatuses.
        Row(page, "StatusId").Click();
        page.Find(".col-9 input[list]").Change("");
        Row(page, "OrderDate").Click();
        // A name that matches no lookup is not kept: the input is emptied.
        page.Find(".col-9 input[list]").Change("NoSuchLookup");
        Assert.Equal("", page.Find(".col-9 input[list]").GetAttribute("value"));

        page.FindAll(".accordion-button")[0].Click();
        page.FindAll(".accordion-button")[1].Click();
        Button(page, "Lookup").Click();
        Assert.DoesNotContain(page.FindAll(".lookup-list tr span"), x => x.TextContent == "OrderStatuses");
        // Notes is a property of the other base entity, OrderExtras.
        var lookup = page.FindAll(".lookup-list tr").Single(x => x.QuerySelector("span").TextContent == "Countries");
        // Total was cleared, so Countries remains only for Notes.
        Assert.Equal("Used in: Notes", Text(lookup.QuerySelector("li")));

        page.FindAll(".accordion-button")[1].Click();
        page.FindAll(".accordion-button")[0].Click();
        Button(page, "Property").Click();
        Row(page, "Notes").Click();
        page.Find(".col-9 input[list]").Change("");
        page.FindAll(".accordion-button")[0].Click();
        page.FindAll(".accordion-button")[1].Click();
        Button(page, "Lookup").Click();
        // With Notes cleared too, Countries is gone and only CustomersByCountry remains.
        Assert.Equal(new[] { "CustomersByCountry" }, page.FindAll(".lookup-list tr span").Select(x => x.TextContent));
    }

    [Fact]
    public void A_property_name_shared_by_two_base_entities_keeps_the_chosen_one_selected()
    {
        var page = OpenGenerateCode("Orders");
        page.FindAll(".accordion-button")[0].Click();
        Button(page, "Property").Click();
        // Row index 0 is used because OrderId appears once under each base entity.
        Row(page, "OrderId").Click();
        At(Controllers + "Orders/GenerateCode/OrderId");
        // The switch re-renders the whole tab, which reads the address again.
        page.FindAll(".col-9 input[role=switch]")[1].Change(true);

        // After the re-render the first OrderId row is still the selected one, and the switch
        // keeps its state.
        Assert.Contains("bg-primary", Row(page, "OrderId").ClassName);
        Assert.DoesNotContain("bg-primary", Row(page, "OrderId", 1).ClassName);
        Assert.Equal("Orders", page.FindAll(".col-9 input.form-control")[2].GetAttribute("value"));
        Assert.True(page.FindAll(".col-9 input[role=switch]")[1].HasAttribute("checked"));
    }

    [Fact]
    public void Another_controller_in_the_open_tab_is_tracked_and_linked_under_its_own_name()
    {
        var page = OpenGenerateCode("Orders");
        page.FindAll(".accordion-button")[1].Click();
        Button(page, "Lookup").Click();
        At(Controllers + "Customers");
        // Re-rendering with another ControllerName and a null Path opens Customers in the same
        // tab, and At has already set its address.
        page.Render(p => p.Add(x => x.ControllerName, "Customers").Add(x => x.Path, null));

        // WaitForAssertion retries the click until the Customers load has rendered its lookup
        // list.
        page.WaitForAssertion(() => page.FindAll(".lookup-list tr").Single(x => x.TextContent.Contains("Countries")).Click());
        page.FindAll(".col-9 select")[1].Change("2");   // return type Orders
        Assert.Contains("UnSaved Changes!", page.Find(".tab-content").TextContent);
        // The property link uses the controller now shown, Customers, not the one first opened.
        page.FindAll(".lookup-list a").Single(x => x.TextContent == "CountryId").Click();
        Assert.Equal(Controllers + "Customers/GenerateCode/CountryId", browser.VerifyInvoke("updateUrl").Arguments[0]);
    }

    [Fact]
    public void A_controller_without_its_entities_shows_missing_parameters_until_another_is_opened()
    {
        var solution = Services.GetRequiredService<ISolutionService>().GetSolution("demo");
        // Its silver business entity is the customers' one; no business or base entity is named Ghost.
        solution.BusinessControllers.Add(new BusinessControllerEditModel { Name = "Ghost", SilverBusinessEntities = new SilverBusinessEntities { SilverBusinessEntity = new SilverBusinessEntity { Name = "Customers" } } });

        // The tab cannot find the entities Ghost needs, so it reports missing parameters and shows
        // no editor accordions.
        At(Controllers + "Ghost/GenerateCode");
        var page = Open("Ghost", "GenerateCode");
        page.WaitForAssertion(() => Assert.Contains("Ghost missing parameters", page.Find(".tab-content").TextContent));
        Assert.Empty(page.FindAll(".accordion"));

        // Opening a controller that has its entities, in the same tab, replaces the message with
        // the Model editor.
        page.Render(p => p.Add(x => x.ControllerName, "Customers").Add(x => x.Path, null));
        page.WaitForAssertion(() => Assert.Contains("Model", page.Find(".accordion").TextContent));
    }
}
