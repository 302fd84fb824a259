using Blazored.Toast;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Silver.Blazor.Editor.Components.Pages;
using Syncfusion.Blazor;
using Xunit;

namespace Silver.Blazor.Editor.Tests;

/// <summary>
/// The editor's pages rendered with the program's services.
/// </summary>
public class ControllerPageTests : BunitContext
{
    private readonly TestApp app = new TestApp();

    public ControllerPageTests()
    {
        foreach (var service in app.ServiceCollection)
            Services.Add(service);
        Services.AddBlazoredToast();
        Services.AddSyncfusionBlazor();
        JSInterop.Mode = JSRuntimeMode.Loose;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        app.Dispose();
    }

    private IRenderedComponent<BusinessControllers> Open(string controller, string path) =>
        Render<BusinessControllers>(p => p.Add(x => x.SolutionId, "demo").Add(x => x.ControllerName, controller).Add(x => x.Path, path));

    [Theory]
    [InlineData("Customers", "Attributes", "Description")]
    [InlineData("Customers", "SilverBusinessEntity", "Display Text")]
    [InlineData("Customers", "SubController", "Orders of the customer")]
    [InlineData("Customers", "LinkedLists", "CustomerOpenOrders")]
    [InlineData("Customers", "EventTrigger", "Subscribe type")]
    [InlineData("Customers", "GenerateCode", "Repository")]
    [InlineData("Customers", "ExtractController", "Create Basic Version")]
    [InlineData("Orders", "Kanban", "Kanban Settings")]
    [InlineData("Customers", "Dependencies", "CREATE TABLE")]
    [InlineData("Users", "Role", "Customers")]
    [InlineData("Users", "Dashboard", "SalesOverview")]
    public void Every_tab_of_a_controller_renders(string controller, string tab, string content)
    {
        var page = Open(controller, tab);

        page.WaitForAssertion(() => Assert.Contains(content, page.Find(".tab-content").TextContent));
        Assert.Equal(controller, page.Find(".breadcrumbs-card.active h3").TextContent);
    }
}
