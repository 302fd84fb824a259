/*
 * Renders the BusinessControllers page of the demo solution. The theory opens one tab of one
 * controller per case, waits until that tab shows an expected text, and checks that the active
 * breadcrumb names the controller. The second test renders the page with an unknown or absent
 * controller name and checks the heading that explains why.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Silver.Blazor.Editor.Components.Pages;
using Xunit;

namespace Silver.Blazor.Editor.Tests;

/// <summary>
/// The controller page with every tab of the demo controllers.
/// </summary>
public class ControllerPageTests : EditorContext
{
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
        // Open comes from EditorContext and returns the rendered page for this controller and tab.
        var page = Open(controller, tab);

        // WaitForAssertion retries the check on each render until it passes or times out, so a tab
        // whose content arrives after asynchronous loading still passes.
        page.WaitForAssertion(() => Assert.Contains(content, page.Find(".tab-content").TextContent));
        Assert.Equal(controller, page.Find(".breadcrumbs-card.active h3").TextContent);
    }

    [Theory]
    [InlineData("NoSuchController", "Controller not does not exist!")]
    [InlineData(null, "Controller not selected!")]
    public void An_address_without_a_known_controller_says_why(string controller, string message)
    {
        // The navigation manager's address is set to the same route before rendering, so the
        // page's address and its parameters agree; a null controller leaves the controller segment
        // off the address.
        Services.GetRequiredService<NavigationManager>().NavigateTo("http://localhost/Editor/demo/BusinessControllers" + (controller == null ? "" : "/" + controller));
        var page = Render<BusinessControllers>(p => p.Add(x => x.SolutionId, "demo").Add(x => x.ControllerName, controller));

        Assert.Equal(message, page.Find("h1.display-4").TextContent);
    }
}
