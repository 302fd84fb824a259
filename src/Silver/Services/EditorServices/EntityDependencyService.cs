/*
 * Builds a dependency tree for a business controller. The tree covers its silver business entity,
 * business entity, base entities, the lookups their properties use, its list, and its sub
 * controllers, recursively. GetDependencies resets and refills two fields: the base entities met
 * during the walk and the solution. GetSqlScript then reads those fields. GetDependencies must
 * therefore run first on the same instance, and each call replaces what the previous one found.
 */
using Silver.Application;
using Silver.Models.EditModel;
using Silver.Models.EditModel.Controller;

namespace Silver.Services.EditorServices
{
    public interface IEntityDependencyService
    {
        /// <summary>
        /// The tree of what the controller stands on: its silver business entity, business entity,
        /// base entities, lookups, list and sub controllers.
        /// </summary>
        SilverDependencyEditModel GetDependencies(SilverSolution solution, BusinessControllerEditModel controller, bool isSystemLevel);
        /// <summary>
        /// The CREATE TABLE script of the base entities found by the last GetDependencies.
        /// </summary>
        string GetSqlScript();
    }

    public class EntityDependencyService : IEntityDependencyService
    {
        /// <summary>
        /// Base entities found by the last GetDependencies.
        /// </summary>
        private readonly List<BaseEntityEditModel> baseEntities = new List<BaseEntityEditModel>();
        /// <summary>
        /// Set by GetDependencies. GetSqlScript reads it to find each base entity's connection
        /// string.
        /// </summary>
        private SilverSolution solution;

        public SilverDependencyEditModel GetDependencies(SilverSolution solution, BusinessControllerEditModel controller, bool isSystemLevel)
        {
            baseEntities.Clear();
            this.solution = solution;
            // A fresh visited set per call, so cycle detection does not carry over between calls.
            return ControllerNode(solution, controller, isSystemLevel, new HashSet<string>());
        }

        private SilverDependencyEditModel ControllerNode(SilverSolution solution, BusinessControllerEditModel controller, bool isSystemLevel, HashSet<string> visited)
        {
            // The authentication controller and what it stands on belong to the system.
            isSystemLevel |= controller.Name == solution.Configuration.AuthenticationController;
            // The node is built before the visited check. A controller met again still appears,
            // but as a leaf with no dependencies.
            var node = Node(controller.Name, "BusinessController", isSystemLevel);
            // Stops cycles. For A→B→A the tree is A, B, A, with the inner A empty.
            if (!visited.Add(controller.Name))
                return node;
            var sbe = controller.SilverBusinessEntity;
            if (sbe != null)
            {
                var sbeNode = Node(sbe.Name, "SilverBusinessEntity", isSystemLevel);
                node.Dependencies.Add(sbeNode);
                if (sbe.BusinessEntity != null)
                {
                    var beNode = Node(sbe.BusinessEntity.Name, "BusinessEntity", isSystemLevel);
                    sbeNode.Dependencies.Add(beNode);
                    foreach (var baseEntity in sbe.BusinessEntity.BaseEntities)
                    {
                        // Keeps each base entity once in the script list, even when several
                        // controllers or business entities use it.
                        if (!baseEntities.Contains(baseEntity))
                            baseEntities.Add(baseEntity);
                        var baseNode = Node(baseEntity.Name, "BaseEntity", isSystemLevel);
                        beNode.Dependencies.Add(baseNode);
                        // Lookup names come from each property's Input.LookupName. Null or empty
                        // names are skipped, and duplicates are removed within one base entity.
                        foreach (var lookup in baseEntity.Properties.Property.Select(x => x.Input?.LookupName).Where(x => !string.IsNullOrEmpty(x)).Distinct())
                            baseNode.Dependencies.Add(Node(lookup, "Lookup", isSystemLevel));
                    }
                }
                if (sbe.BusinessEntityList != null)
                    sbeNode.Dependencies.Add(Node(sbe.BusinessEntityList.Name, "BusinessEntityList", isSystemLevel));
            }
            // isSystemLevel only passes downward. Once it is true it stays true for the whole
            // subtree, but it never marks the parents.
            foreach (var subController in controller.SubControllers)
            {
                // Sub controllers whose name matches no controller are skipped without a node.
                var child = solution.BusinessControllers.FirstOrDefault(x => x.Name == subController.BusinessController);
                if (child != null)
                    node.Dependencies.Add(ControllerNode(solution, child, isSystemLevel, visited));
            }
            return node;
        }

        public string GetSqlScript()
        {
            // One statement per base entity, each ending in ";", separated by a blank line. An
            // empty list gives an empty string.
            return string.Join("\n\n", baseEntities.Select(x =>
            {
                // First throws when the base entity's OleDB identifier matches no configured
                // domain.
                var domain = solution.Configuration.Domains.OleDB.First(d => d.Identifier == x.Domain.OleDB.OleDBIdentifier);
                return SqlBuilder.CreateTableQuery(x, SqlBuilder.TryParsConnectionString(domain.ConnectionString).DatabaseName) + ";";
            }));
        }

        private static SilverDependencyEditModel Node(string name, string type, bool isSystemLevel) =>
            new SilverDependencyEditModel { Name = name, Type = type, IsSystemLevel = isSystemLevel };
    }
}
