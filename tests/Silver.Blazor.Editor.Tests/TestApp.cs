/*
 * Builds the editor's real service container over a private copy of src/App_Data for each
 * instance, so tests can change solution files and leave the sources alone. The static constructor
 * runs once, before any instance. It copies the demo database to a temp file and publishes that
 * file's path in OLEDB_STANDIN_FILE. Each instance then copies the app data, points
 * Silver:ApplicationPath at the copy and loads the demo solution. Parallel tests are turned off
 * for the assembly because all instances share that database file and the variable. Dispose
 * releases the services and deletes the copy.
 */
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
    public IServiceCollection ServiceCollection { get; } = new ServiceCollection();
    public ServiceProvider Services { get; }
    public SilverSolution Solution { get; }

    private static readonly string root = FindRoot();

    static TestApp()
    {
        // The OLE DB stand-in serves a copy of the demo database to every test of the run.
        var database = Path.Combine(Path.GetTempPath(), "silver-tests-" + Guid.NewGuid().ToString("N") + ".db.json");
        File.Copy(Path.Combine(root, "src", "App_Data", "DemoShop.db.json"), database);
        Environment.SetEnvironmentVariable("OLEDB_STANDIN_FILE", database);
    }

    /// <summary>
    /// Walks up from the test binaries' folder until a folder holds the solution file; if none
    /// does, GetDirectoryName reaches null and Path.Combine throws.
    /// </summary>
    private static string FindRoot()
    {
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Silver.Blazor.Editor.sln")))
            root = Path.GetDirectoryName(root);
        return root;
    }

    public TestApp()
    {
        // A new GUID folder name keeps each instance's copy apart from the others.
        ApplicationPath = Path.Combine(Path.GetTempPath(), "silver-tests-" + Guid.NewGuid().ToString("N"));
        foreach (var file in Directory.GetFiles(Path.Combine(root, "src", "App_Data"), "*", SearchOption.AllDirectories))
        {
            // Keeps each file's path relative to App_Data so that subfolders are recreated in the
            // copy.
            var target = Path.Combine(ApplicationPath, Path.GetRelativePath(Path.Combine(root, "src", "App_Data"), file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string> { ["Silver:ApplicationPath"] = ApplicationPath })
            .Build();
        Services = ServiceCollection.AddSilverEditor(configuration, root).BuildServiceProvider();
        Solution = Get<ISolutionService>().GetSolution("demo");
    }

    public T Get<T>() => Services.GetRequiredService<T>();

    public void Dispose()
    {
        Services.Dispose();
        // The recursive delete removes the whole copy, including any files the tests wrote.
        Directory.Delete(ApplicationPath, true);
    }
}
