// Stand-in for the System.Data.OleDb provider and the SQL Server behind it (the real package works only on Windows): an in-memory server.
//
// One server per process answers this machine's names (localhost, 127.0.0.1, ".", "(local)", each
// optionally with \INSTANCE or ,port; no Data Source also means this machine); other Data Sources
// are refused like an unreachable server. It keeps databases, tables and rows and runs only these statements:
// IF NOT EXISTS (SELECT name FROM sys.databases WHERE name = N'..') CREATE DATABASE[..],
// CREATE DATABASE, DROP DATABASE, CREATE TABLE, ALTER TABLE .. ADD <one column>,
// INSERT INTO t (cols) VALUES (..), SELECT cols|* FROM t [WHERE c op v AND ..] [ORDER BY ..],
// each optionally after "USE [db];". Names compare case-insensitively, as under SQL Server's
// default collation.
//
// Where the environment variable OLEDB_STANDIN_FILE names a file, the state is loaded from it at
// first use and written back after each change. Its shape (values are read back by the column's
// type: INT/BIGINT/DECIMAL/FLOAT as numbers, BIT as true/false, DATETIME as "yyyy-MM-ddTHH:mm:ss",
// UNIQUEIDENTIFIER and text as strings, null for NULL; a row key left out is NULL; "nullable"
// defaults to true, "primaryKey" to false, "default" to none):
// {
//   "databases": [
//     { "name": "Demo",
//       "tables": [
//         { "name": "Customers",
//           "columns": [
//             { "name": "CustomerId", "type": "UNIQUEIDENTIFIER", "nullable": false, "primaryKey": true, "default": "NEWID()" },
//             { "name": "Name", "type": "NVARCHAR(100)", "nullable": false },
//             { "name": "Created", "type": "DATETIME", "default": "GETDATE()" } ],
//           "rows": [
//             { "CustomerId": "0f8fad5b-d9cb-469f-a165-70867728950e", "Name": "Alice", "Created": "2024-05-01T09:30:00" } ] } ] } ]
// }
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    internal sealed class Col
    {
        public string Name, Type, Default;
        public bool Nullable = true, PrimaryKey;
    }

    internal sealed class Table
    {
        public string Name;
        public List<Col> Columns = new List<Col>();
        public List<object[]> Rows = new List<object[]>();
        public int Find(string column) => Columns.FindIndex(c => Eq(c.Name, column));
        static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    internal sealed class Db
    {
        public string Name;
        public List<Table> Tables = new List<Table>();
        public Table Find(string table) => Tables.Find(t => string.Equals(t.Name, table, StringComparison.OrdinalIgnoreCase));
    }

    internal static class OleDbServer
    {
        private static readonly object Gate = new object();
        private static List<Db> dbs;
        private static string file;
        private static readonly StringComparison IC = StringComparison.OrdinalIgnoreCase;

        internal static OleDbException Error(string message) => new OleDbException(message);

        // ---- connection and schema ----

        /// <summary>Validates the connection string and returns the catalog to use ("master" when none).</summary>
        internal static string Connect(string connectionString)
        {
            var b = new OleDbConnectionStringBuilder(connectionString);
            if (string.IsNullOrWhiteSpace(Get(b, "Provider")))
                throw new ArgumentException("An OLE DB Provider was not specified in the ConnectionString.  An example would be, 'Provider=SQLOLEDB;'.");
            var host = (Get(b, "Data Source") ?? Get(b, "Server") ?? "").Trim();
            host = host.Split(',')[0].Split('\\')[0].Trim();
            var local = new[] { "", "localhost", "127.0.0.1", ".", "(local)" };
            if (!local.Any(n => string.Equals(n, host, IC)))
                throw Error("[DBNETLIB][ConnectionOpen (Connect()).]SQL Server does not exist or access denied.");
            var catalog = Get(b, "Initial Catalog") ?? Get(b, "Database");
            if (string.IsNullOrWhiteSpace(catalog)) catalog = "master";
            lock (Gate)
            {
                var db = FindDb(catalog)
                    ?? throw Error($"Cannot open database \"{catalog}\" requested by the login. The login failed.");
                return db.Name;
            }
        }

        private static string Get(System.Data.Common.DbConnectionStringBuilder b, string key) => b.TryGetValue(key, out var v) && v != null ? v.ToString() : null;

        internal static DataTable Schema(OleDbConnection conn, Guid schema, object[] r)
        {
            lock (Gate)
            {
                Load();
                bool M(int i, string v) => r == null || r.Length <= i || r[i] == null || r[i] is DBNull || string.Equals(r[i].ToString(), v, IC);
                string catalog = r != null && r.Length > 0 && r[0] != null && !(r[0] is DBNull) ? r[0].ToString() : conn.Catalog;
                var tables = dbs.Where(d => string.Equals(d.Name, catalog, IC))
                    .SelectMany(d => d.Tables.Where(t => M(1, "dbo") && M(2, t.Name)).Select(t => (d, t)))
                    .OrderBy(x => x.t.Name, StringComparer.OrdinalIgnoreCase).ToList();
                var dt = new DataTable();
                if (schema == OleDbSchemaGuid.Catalogs)
                {
                    dt.Columns.Add("CATALOG_NAME", typeof(string));
                    foreach (var d in dbs.Where(d => M(0, d.Name)).OrderBy(d => d.Name, StringComparer.OrdinalIgnoreCase))
                        dt.Rows.Add(d.Name);
                }
                else if (schema == OleDbSchemaGuid.Tables)
                {
                    // Only these four columns are filled, every table is reported in schema dbo,
                    // and every table's type is TABLE. The OLE DB Tables rowset has more columns
                    // and also lists views and system tables.
                    foreach (var c in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE" }) dt.Columns.Add(c, typeof(string));
                    foreach (var (d, t) in tables.Where(_ => M(3, "TABLE"))) dt.Rows.Add(d.Name, "dbo", t.Name, "TABLE");
                }
                else if (schema == OleDbSchemaGuid.Columns)
                {
                    foreach (var c in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "COLUMN_NAME" }) dt.Columns.Add(c, typeof(string));
                    dt.Columns.Add("ORDINAL_POSITION", typeof(int));
                    dt.Columns.Add("IS_NULLABLE", typeof(bool));
                    // DATA_TYPE holds the column's SQL type text, such as NVARCHAR(100), where the
                    // OLE DB Columns rowset gives a numeric type code.
                    dt.Columns.Add("DATA_TYPE", typeof(string));
                    foreach (var (d, t) in tables)
                        for (int i = 0; i < t.Columns.Count; i++)
                            if (M(3, t.Columns[i].Name))
                                dt.Rows.Add(d.Name, "dbo", t.Name, t.Columns[i].Name, i + 1, t.Columns[i].Nullable, t.Columns[i].Type);
                }
                else throw new ArgumentException($"The schema {schema} is not supported by the OLE DB stand-in.");
                return dt;
            }
        }

        // ---- statements ----

        internal static (int Affected, DataTable Rows) Execute(OleDbConnection conn, string sql, List<object> parameters)
        {
            lock (Gate)
            {
                Load();
                var p = new Parser(sql, parameters);
                var result = p.Statement(conn);
                if (p.Changed) Save();
                return result;
            }
        }

        internal static Db FindDb(string name)
        {
            Load();
            return dbs.Find(d => string.Equals(d.Name, name, IC));
        }

        internal static void AddDb(string name) => dbs.Add(new Db { Name = name });
        internal static void RemoveDb(Db db) => dbs.Remove(db);

        // ---- values ----

        internal static Type ClrType(string type)
        {
            var m = Regex.Match(type ?? "", @"^\s*\[?(\w+)");
            switch (m.Groups[1].Value.ToUpperInvariant())
            {
                // SMALLINT and TINYINT values come back as int here, where the OLE DB provider
                // returns them as short and byte.
                case "INT": case "SMALLINT": case "TINYINT": return typeof(int);
                case "BIGINT": return typeof(long);
                case "BIT": return typeof(bool);
                case "DECIMAL": case "NUMERIC": case "MONEY": case "SMALLMONEY": return typeof(decimal);
                // REAL values come back as double here, where the provider returns a float
                // (Single).
                case "FLOAT": case "REAL": return typeof(double);
                case "DATETIME": case "DATETIME2": case "SMALLDATETIME": case "DATE": return typeof(DateTime);
                case "UNIQUEIDENTIFIER": return typeof(Guid);
                default: return typeof(string);
            }
        }

        /// <summary>Converts a value to the column's type, failing like SQL Server's implicit conversion.</summary>
        internal static object Coerce(object v, Col c)
        {
            if (v == null || v is DBNull) return null;
            var t = ClrType(c.Type);
            var inv = CultureInfo.InvariantCulture;
            try
            {
                // A DateTime stored in a text column is written as ISO 8601 with a T separator.
                // SQL Server's implicit datetime-to-text conversion uses its default month-name
                // style instead.
                if (t == typeof(string)) return v is DateTime d ? FormatDate(d) : Convert.ToString(v, inv);
                if (t == typeof(Guid)) return v is Guid ? v : Guid.Parse(v.ToString());
                if (t == typeof(DateTime)) return v is DateTime ? v : DateTime.Parse(v.ToString(), inv);
                if (t == typeof(bool) && v is string s) return s.Trim() == "1" || (s.Trim() != "0" && bool.Parse(s));
                return Convert.ChangeType(v, t, inv);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                throw Error($"Conversion failed when converting the value '{v}' to data type {c.Type} (column '{c.Name}').");
            }
        }

        internal static int Compare(object a, object b)
        {
            if (a == null) return b == null ? 0 : -1;
            if (b == null) return 1;
            if (a is string x && b is string y) return string.Compare(x, y, IC);
            return ((IComparable)a).CompareTo(b);
        }

        private static string FormatDate(DateTime d) => d.ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);

        // ---- persistence ----

        private static void Load()
        {
            if (dbs != null) return;
            dbs = new List<Db>();
            file = Environment.GetEnvironmentVariable("OLEDB_STANDIN_FILE");
            if (!string.IsNullOrWhiteSpace(file) && File.Exists(file))
            {
                try
                {
                    var root = JsonNode.Parse(File.ReadAllText(file));
                    foreach (var d in root?["databases"]?.AsArray() ?? new JsonArray())
                    {
                        var db = new Db { Name = (string)d["name"] };
                        foreach (var t in d["tables"]?.AsArray() ?? new JsonArray())
                        {
                            var table = new Table { Name = (string)t["name"] };
                            foreach (var c in t["columns"]?.AsArray() ?? new JsonArray())
                                table.Columns.Add(new Col
                                {
                                    Name = (string)c["name"], Type = (string)c["type"] ?? "NVARCHAR(MAX)", Default = (string)c["default"],
                                    Nullable = (bool?)c["nullable"] ?? true, PrimaryKey = (bool?)c["primaryKey"] ?? false
                                });
                            foreach (var row in t["rows"]?.AsArray() ?? new JsonArray())
                                table.Rows.Add(table.Columns.Select(c => Coerce(FromJson(row[c.Name]), c)).ToArray());
                            db.Tables.Add(table);
                        }
                        dbs.Add(db);
                    }
                }
                catch (Exception e) when (!(e is OleDbException))
                {
                    dbs = null;
                    throw Error($"Cannot read OLEDB_STANDIN_FILE '{file}': {e.Message}");
                }
            }
            if (!dbs.Any(d => string.Equals(d.Name, "master", IC))) dbs.Insert(0, new Db { Name = "master" });
        }

        private static object FromJson(JsonNode n)
        {
            if (n == null) return null;
            var e = n.GetValue<JsonElement>();
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number: return e.TryGetDecimal(out var m) ? m : e.GetDouble();
                default: return null;
            }
        }

        private static JsonNode ToJson(object v) => v switch
        {
            null => null,
            Guid g => JsonValue.Create(g.ToString()),
            DateTime d => JsonValue.Create(FormatDate(d)),
            bool b => JsonValue.Create(b),
            int i => JsonValue.Create(i),
            long l => JsonValue.Create(l),
            decimal m => JsonValue.Create(m),
            double f => JsonValue.Create(f),
            _ => JsonValue.Create(v.ToString()),
        };

        private static void Save()
        {
            if (string.IsNullOrWhiteSpace(file)) return;
            var root = new JsonObject
            {
                ["databases"] = new JsonArray(dbs.Where(d => d.Name != "master" || d.Tables.Count > 0).Select(d => (JsonNode)new JsonObject
                {
                    ["name"] = d.Name,
                    ["tables"] = new JsonArray(d.Tables.Select(t => (JsonNode)new JsonObject
                    {
                        ["name"] = t.Name,
                        ["columns"] = new JsonArray(t.Columns.Select(c => (JsonNode)new JsonObject
                        {
                            ["name"] = c.Name, ["type"] = c.Type, ["nullable"] = c.Nullable, ["primaryKey"] = c.PrimaryKey, ["default"] = c.Default
                        }).ToArray()),
                        ["rows"] = new JsonArray(t.Rows.Select(r =>
                        {
                            var o = new JsonObject();
                            for (int i = 0; i < t.Columns.Count; i++) o[t.Columns[i].Name] = ToJson(r[i]);
                            return (JsonNode)o;
                        }).ToArray())
                    }).ToArray())
                }).ToArray())
            };
            var full = Path.GetFullPath(file);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            var options = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            File.WriteAllText(full, root.ToJsonString(options));
        }
    }
}
