/*
 * Builds SQL Server table and column statements for a base entity, reads a table's column list,
 * and runs statements over OLE DB. CreateTableQuery and CreateNewColumnQuery share ColumnName,
 * ColumnDefinition and Quote. A property therefore gets the same bracketed name and the same type
 * text whether its table is created whole or its column is added later. Every method that touches
 * the database opens and disposes its own connection, so no state is kept between calls.
 */
using System.Data;
using System.Data.OleDb;
using Microsoft.Data.SqlClient;
using Silver.Models;
using Silver.Models.EditModel;

namespace Silver.Services
{
    /// <summary>
    /// SQL Server statements for base entities, run through OLE DB. Identifiers are bracket-quoted.
    /// </summary>
    public static class SqlBuilder
    {
        public static IEnumerable<DbColumnInfo> GetOledbDatabaseTableColumns(string tableName, string connectionString)
        {
            using var connection = new OleDbConnection(connectionString);
            connection.Open();
            // The restrictions run catalog, schema, table name, column name, and only the table
            // name is set. Rows therefore come from every schema in the catalog that holds a table
            // of that name.
            var schema = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, tableName, null });
            // Sorting by ORDINAL_POSITION returns the columns in their definition order, not in
            // the order the provider lists the schema rows.
            return schema.Rows.Cast<DataRow>().OrderBy(x => Convert.ToInt32(x["ORDINAL_POSITION"]))
                .Select(x => new DbColumnInfo { TABLE_NAME = x["TABLE_NAME"].ToString(), COLUMN_NAME = x["COLUMN_NAME"].ToString() }).ToList();
        }

        /// <summary>
        /// CREATE TABLE of the base entity's table with a column per property; a key property gets
        /// a new id by default.
        /// </summary>
        public static string CreateTableQuery(BaseEntityEditModel baseEntity, string databaseName)
        {
            // Columns follow the order of the Properties list. A non-key string property Name that
            // is not required becomes [Name] NVARCHAR(MAX) NULL.
            var columns = baseEntity.Properties.Property.Select(x => Quote(ColumnName(x)) + " " + ColumnDefinition(x));
            // The schema is always dbo. With databaseName Shop and DataTableName Order the text
            // starts CREATE TABLE [Shop].[dbo].[Order] (.
            return $"CREATE TABLE {Quote(databaseName)}.[dbo].{Quote(baseEntity.Domain.OleDB.DataTableName)} ({string.Join(", ", columns)})";
        }

        public static string CreateNewColumnQuery(Silver.Models.EditModel.Property property, string tableName, string databaseName)
        {
            // Builds the column text the same way as CreateTableQuery, so [Price] DECIMAL(18,2)
            // NOT NULL reads the same here as in a CREATE TABLE.
            return $"ALTER TABLE {Quote(databaseName)}.[dbo].{Quote(tableName)} ADD {Quote(ColumnName(property))} {ColumnDefinition(property)}";
        }

        public static ConnectionStringInfo TryParsConnectionString(string connectionString)
        {
            // The SQL Server builder does not know the OLE DB Provider keyword.
            var oleDbBuilder = new OleDbConnectionStringBuilder(connectionString);
            // For Provider=SQLOLEDB;Data Source=.;Initial Catalog=Shop, this leaves Data Source
            // and Initial Catalog, and DatabaseName becomes Shop.
            oleDbBuilder.Remove("Provider");
            // Any other keyword SqlConnectionStringBuilder does not accept throws
            // ArgumentException, and nothing in this method catches it.
            var builder = new SqlConnectionStringBuilder(oleDbBuilder.ConnectionString);
            return new ConnectionStringInfo { DatabaseName = builder.InitialCatalog };
        }

        /// <summary>
        /// Any failure, whether opening the connection or executing the statement, is written to
        /// the console and turned into false, so callers learn only success or failure.
        /// </summary>
        public static bool RunSql(string sql, string connectionString)
        {
            try
            {
                using var connection = new OleDbConnection(connectionString);
                connection.Open();
                new OleDbCommand(sql, connection).ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The OLE DB column name wins when it is set. With a null Domain, OleDB or DataColumnName,
        /// the property's own name is used, so a property Price with no mapping becomes the column
        /// Price.
        /// </summary>
        private static string ColumnName(Silver.Models.EditModel.Property property) => property.Domain?.OleDB?.DataColumnName ?? property.BaseEntityPropertyName;

        private static string ColumnDefinition(Silver.Models.EditModel.Property property)
        {
            // Unlisted type names fall to NVARCHAR(MAX), and a null DataType does too, because the
            // discard pattern also matches null.
            var type = property.DataType switch
            {
                "guid" => "UNIQUEIDENTIFIER",
                "int" => "INT",
                "long" => "BIGINT",
                "bool" => "BIT",
                "decimal" => "DECIMAL(18,2)",
                "double" => "FLOAT",
                "date" or "datetime" => "DATETIME",
                "time" => "TIME",
                "oledbimage" => "VARBINARY(MAX)",
                _ => "NVARCHAR(MAX)"
            };
            // A key column is always NOT NULL, whatever Required says. Only a guid key gets a
            // default: guid gives UNIQUEIDENTIFIER NOT NULL PRIMARY KEY DEFAULT NEWID(), while int
            // gives INT NOT NULL PRIMARY KEY with no default.
            if (property.PrimaryKey)
                return type + " NOT NULL PRIMARY KEY" + (type == "UNIQUEIDENTIFIER" ? " DEFAULT NEWID()" : "");
            return type + (property.Required ? " NOT NULL" : " NULL");
        }

        /// <summary>
        /// Doubling every closing bracket keeps the whole name one identifier, so a]b becomes
        /// [a]]b]. A null name throws NullReferenceException.
        /// </summary>
        internal static string Quote(string name) => "[" + name.Replace("]", "]]") + "]";
    }

    /// <summary>
    /// The parts of a connection string that the editor reads.
    /// </summary>
    public class ConnectionStringInfo
    {
        /// <summary>
        /// Holds the Initial Catalog value read by TryParsConnectionString.
        /// </summary>
        public string DatabaseName { get; set; }
    }
}
