/*
 * Loads solution JSON files from the "xml" folder under the application path and links their
 * entities through ReloadEntities. It caches the loaded solutions in a static dictionary, so every
 * service instance works on the same objects. GetSolution also records the chosen solution as
 * CurrentSolution on this instance, and UserService reads it. SaveSolution writes a solution back
 * as indented JSON.
 */
using System.Collections.Concurrent;
using Newtonsoft.Json;
using Silver.Application;
using Silver.Services.EditorServices;

namespace Silver.Services
{
    public interface ISolutionService
    {
        /// <summary>
        /// The solutions in the application's xml folder.
        /// </summary>
        List<SilverSolution> GetSolutions();
        /// <summary>
        /// The solution with that ID, which becomes the current one of this user.
        /// </summary>
        SilverSolution GetSolution(string id);
        SilverSolution CurrentSolution { get; }
        void SaveSolution(SilverSolution solution);
        SolutionConfiguration GetSolutionConfigurations(SilverSolution solution);
    }

    public class SolutionService : ISolutionService
    {
        // Loaded solutions by file, shared by every user so that all edit the same instances.
        private static readonly ConcurrentDictionary<string, SilverSolution> solutions = new ConcurrentDictionary<string, SilverSolution>();
        private readonly IEditorService editorService;

        public SolutionService(IEditorService editorService)
        {
            this.editorService = editorService;
        }

        /// <summary>
        /// Per service instance, not shared. It stays null until GetSolution runs on this instance,
        /// and null again when an ID matches nothing.
        /// </summary>
        public SilverSolution CurrentSolution { get; private set; }

        private static string Folder => Path.Combine(SilverApplication.Instance.Configuration.ApplicationPath, "xml");

        public List<SilverSolution> GetSolutions()
        {
            // A missing folder gives an empty list rather than an error.
            if (!Directory.Exists(Folder))
                return new List<SilverSolution>();
            // Skips *.GeneratedCode.json and sorts by path. Keys are full paths, and each file is
            // only parsed when not yet cached. Later edits to a file on disk are not reread.
            return Directory.GetFiles(Folder, "*.json").Where(x => !x.EndsWith(".GeneratedCode.json"))
                .OrderBy(x => x).Select(x => solutions.GetOrAdd(Path.GetFullPath(x), Load)).ToList();
        }

        private SilverSolution Load(string path)
        {
            // The entity links only exist after ReloadEntities, because the JSON keeps only names.
            var solution = JsonConvert.DeserializeObject<SilverSolution>(File.ReadAllText(path));
            editorService.ReloadEntities(solution);
            return solution;
        }

        public SilverSolution GetSolution(string id)
        {
            // Re-lists the folder on each call, but already cached solutions are reused.
            CurrentSolution = GetSolutions().FirstOrDefault(x => x.Configuration.ID == id);
            return CurrentSolution;
        }

        public void SaveSolution(SilverSolution solution)
        {
            // StringEnumConverter writes enum members by name, for example Changed rather than 0.
            var json = JsonConvert.SerializeObject(solution, Formatting.Indented, new Newtonsoft.Json.Converters.StringEnumConverter());
            // The file name comes from Configuration.Name, not from the path the solution was
            // loaded from. The cache key is left unchanged.
            File.WriteAllText(Path.Combine(Folder, solution.Configuration.Name + ".json"), json);
        }

        public SolutionConfiguration GetSolutionConfigurations(SilverSolution solution) => solution.Configuration;
    }

    public interface IUserService
    {
        /// <summary>
        /// Name of the current solution's authentication controller.
        /// </summary>
        string GetAuthenticationControllerName();
    }

    public class UserService : IUserService
    {
        private readonly ISolutionService solutionService;

        public UserService(ISolutionService solutionService)
        {
            this.solutionService = solutionService;
        }

        /// <summary>
        /// Null when this service's CurrentSolution is not set.
        /// </summary>
        public string GetAuthenticationControllerName() => solutionService.CurrentSolution?.Configuration.AuthenticationController;
    }
}
