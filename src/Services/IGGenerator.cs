/*
 * Generator contract that produces C# code from a SilverSolution. It builds entity model code from
 * a business entity and its base entities, wraps model and repository code in namespaces, builds
 * repository lookups, and returns repository and model files as byte arrays.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pluralize.NET;
using Silver.Application;
using Silver.Blazor.Editor.Models;
using Silver.Models.EditModel;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.Controller;
using System.Collections.Generic;
using System.Dynamic;

namespace Silver.Blazor.Editor.Services;

public interface IGGenerator
{
    string GetBusinessEntitiesModelCode(BusinessEntityEditModel beModel, List<BaseEntityEditModel> beList);
    string EncloseModelAndRepoWithNameSpace(SilverSolution solution, GController gController);
    string EncloseModelWithNameSpace(SilverSolution solution, GController gController);
    /// <summary>
    /// Returns the file contents as bytes rather than as a string.
    /// </summary>
    byte[] GetRepositoryCsFile(SilverSolution solution, GController gController);
    byte[] GetModelCsFile(SilverSolution solution, GController gController);
    string GenerateRepoLookup(SilverSolution solution, GController gController);
}
