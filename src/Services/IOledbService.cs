/*
 * Contract for database work on a solution. It adds standard columns to a base entity, checks and
 * creates columns and tables, creates and drops databases, and tests a server and lists its tables
 * asynchronously. Failures surface as bool or SilverActionResult values, alongside an Errors
 * property.
 */
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Silver.Application;
using Silver.Core;
using Silver.Models.EditModel;
using System.Threading.Tasks;

namespace Silver.Blazor.Editor.Services;

public interface IOledbService
{
    /// <summary>
    /// Each Try method returns a bool instead of throwing.
    /// </summary>
    bool TryAddCreator(SilverSolution solution, BaseEntityEditModel baseEntityModel);
    bool TryAddModifier(SilverSolution solution, BaseEntityEditModel baseEntityModel);
    bool TryAddId(SilverSolution solution, BaseEntityEditModel baseEntityModel);
    bool ColumnIsAvailable(SilverSolution solution, BaseEntityEditModel baseEntityModel, string columnName);
    bool CreateTableFromBaseEntity(SilverSolution solution, BaseEntityEditModel bEditModel);
    bool CreateDatabase(string databaseName, string conString);
    bool CreateTableFromQuery(string query, string conString);
    /// <summary>
    /// Async check that returns a SilverActionResult; timeout is optional and defaults to 0.
    /// </summary>
    Task<SilverActionResult> IsServerAvailable(string connectionString, int timeout = 0);
    Task<SilverActionResult> GetAvailableTables(string connectionString);
    void CreateNewProperties(BaseEntityEditModel beem, string dbName, string connectionString);
    SilverActionResult CreateNewColumns(SilverSolution solution, BaseEntityEditModel beem);
    bool DropDatabase(string databaseName, string conString);
    /// <summary>
    /// Explicit public is allowed on interface members since C# 8.
    /// </summary>
    public Errors Errors { get; set; }

}
