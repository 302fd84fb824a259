using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Silver.Application;
using Silver.Blazor.Editor;
using Silver.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Silver.Blazor.Editor.Tests;

/// <summary>
/// The program's services on a temporary copy of src/App_Data.
/// </summary>
public sealed class TestApp : IDisposable
{
    public string ApplicationPath { get; }
    public ServiceProvider Services { get; }
    public SilverSolution Solution { get; }

    public TestApp()
    {
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Silver.Blazor.Editor.sln")))
            root = Path.GetDirectoryName(root);
        ApplicationPath = Path.Combine(Path.GetTempPath(), "silver-tests-" + Guid.NewGuid().ToString("N"));
        foreach (var file in Directory.GetFiles(Path.Combine(root, "src", "App_Data"), "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(ApplicationPath, Path.GetRelativePath(Path.Combine(root, "src", "App_Data"), file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string> { ["Silver:ApplicationPath"] = ApplicationPath })
            .Build();
        Services = new ServiceCollection().AddSilverEditor(configuration, root).BuildServiceProvider();
        Solution = Get<ISolutionService>().GetSolution("demo");
    }

    public T Get<T>() => Services.GetRequiredService<T>();

    public void Dispose()
    {
        Services.Dispose();
        Directory.Delete(ApplicationPath, true);
    }
}
