/*
 * Contract for building and storing generator models. It holds a GControllerList, creates a
 * GController from a business controller, loads and saves the controller list as JSON for a
 * solution, and sets a lookup name on a property.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pluralize.NET;
using Microsoft.Data.SqlClient;
using Silver.Application;
using Silver.Blazor.Editor.Models;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.Controller;

namespace Silver.Blazor.Editor.Services;

public interface IGeneratorModelFactory
{
    GControllerList GControllerList { get; set; }
    GController Create(SilverSolution Solution, BusinessControllerEditModel businessController);
    void LoadGControllerJson(SilverSolution solution);
    /// <summary>
    /// Reports success as a bool instead of throwing.
    /// </summary>
    bool SaveGControllerJson(SilverSolution solution);
    void UpdateLookup(SilverSolution Solution, GController gController, GProperty gProperty, string lookupName);
}
