using Blazored.Toast;
using Microsoft.Extensions.DependencyInjection;
using Bunit;
using Silver.Blazor.Editor.Components.Pages;
using Silver.Blazor.ExtendedServices;
using Syncfusion.Blazor;

namespace Silver.Blazor.Editor.Tests;

/// <summary>
/// bUnit context with the program's services on a copy of the demo solution, and the browser
/// module of ISilverJsHandler answering as a browser at the page's address would.
/// </summary>
public abstract class EditorContext : BunitContext
{
    protected readonly TestApp app = new TestApp();
    protected readonly BunitJSModuleInterop browser;

    protected EditorContext()
    {
        foreach (var service in app.ServiceCollection)
            Services.Add(service);
        Services.AddBlazoredToast();
        Services.AddSyncfusionBlazor();
        JSInterop.Mode = JSRuntimeMode.Loose;
        browser = JSInterop.SetupModule("./js/silverJsHandler.js");
        browser.Setup<BrowserLocation>("getLocation").SetResult(new BrowserLocation { Href = "http://localhost/", Pathname = "/" });
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        app.Dispose();
    }

    /// <summary>
    /// The controller page at /Editor/demo/BusinessControllers/&lt;controller&gt;/&lt;path&gt;.
    /// </summary>
    protected IRenderedComponent<BusinessControllers> Open(string controller, string path)
    {
        var address = $"http://localhost/Editor/demo/BusinessControllers/{controller}/{path}";
        Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo(address);
        return Render<BusinessControllers>(p => p.Add(x => x.SolutionId, "demo").Add(x => x.ControllerName, controller).Add(x => x.Path, path));
    }
}
