using System.Data;
using System.Data.OleDb;
using Silver.Application;
using Silver.Models;
using Silver.Models.EditModel;

namespace Silver.Blazor.Editor.Services;

/// <summary>
/// The solution's OLE DB domains and the tables of their databases.
/// </summary>
public interface IDomainService
{
    List<OleDBEditModel> GetOldbDomainList(SilverSolution solution);
    /// <summary>
    /// The tables of the connection's database; each item names one table.
    /// </summary>
    List<DbColumnInfo> GetOledbDataBaseTableSchema(string connectionString);
}

public class DomainService : IDomainService
{
    public List<OleDBEditModel> GetOldbDomainList(SilverSolution solution) => solution.Configuration.Domains.OleDB;

    public List<DbColumnInfo> GetOledbDataBaseTableSchema(string connectionString)
    {
        using var connection = new OleDbConnection(connectionString);
        connection.Open();
        var schema = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
        return schema.Rows.Cast<DataRow>().Select(x => new DbColumnInfo { TABLE_NAME = x["TABLE_NAME"].ToString() }).ToList();
    }
}
