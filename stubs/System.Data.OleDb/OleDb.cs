// Stand-in for the System.Data.OleDb provider and the SQL Server behind it (the real package works only on Windows): an in-memory server, see OleDbServer.cs.
// This file holds the public types, with only the members the project calls.
using System.Data.Common;

namespace System.Data.OleDb
{
    /// <summary>A connection to the in-memory server (see <see cref="OleDbServer"/>).</summary>
    public sealed class OleDbConnection : IDisposable
    {
        private readonly string connectionString;
        private bool open;

        /// <summary>The current database; set by Open and changed by a leading USE statement.</summary>
        internal string Catalog { get; set; }

        public OleDbConnection(string connectionString) => this.connectionString = connectionString ?? "";

        /// <summary>Checks Provider, Data Source and Initial Catalog as the real provider and server do.</summary>
        public void Open()
        {
            if (open) throw new InvalidOperationException("The connection was not closed. The connection's current state is open.");
            Catalog = OleDbServer.Connect(connectionString);
            open = true;
        }

        public Task OpenAsync()
        {
            try { Open(); return Task.CompletedTask; }
            catch (Exception e) { return Task.FromException(e); }
        }

        public void Close() => open = false;

        public void Dispose() => Close();

        /// <summary>Catalogs, Tables and Columns; see <see cref="OleDbServer.Schema"/> for the columns.</summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            EnsureOpen("GetOleDbSchemaTable");
            return OleDbServer.Schema(this, schema, restrictions);
        }

        internal void EnsureOpen(string method)
        {
            if (!open) throw new InvalidOperationException($"{method} requires an open and available Connection. The connection's current state is closed.");
        }
    }

    /// <summary>A statement with positional <c>?</c> parameters, bound in the order they were added.</summary>
    public sealed class OleDbCommand : IDisposable
    {
        private readonly string commandText;
        private readonly OleDbConnection connection;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            commandText = cmdText ?? "";
            this.connection = connection;
        }

        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        /// <summary>Rows affected: 1 per INSERT, -1 for DDL and SELECT.</summary>
        public int ExecuteNonQuery() => Run("ExecuteNonQuery").Affected;

        /// <summary>A reader over the SELECT result (an empty one for other statements).</summary>
        public DbDataReader ExecuteReader() => (Run("ExecuteReader").Rows ?? new DataTable()).CreateDataReader();

        public void Dispose() { }

        private (int Affected, DataTable Rows) Run(string method)
        {
            if (connection == null) throw new InvalidOperationException($"{method}: Connection property has not been initialized.");
            connection.EnsureOpen(method);
            return OleDbServer.Execute(connection, commandText, Parameters.Values);
        }
    }

    public sealed class OleDbParameter
    {
        internal OleDbParameter(string name, object value) { ParameterName = name; Value = value; }
        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    public sealed class OleDbParameterCollection
    {
        private readonly List<OleDbParameter> items = new List<OleDbParameter>();

        /// <summary>The name is kept but not used: OLE DB binds parameters by position.</summary>
        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            var p = new OleDbParameter(parameterName, value);
            items.Add(p);
            return p;
        }

        internal List<object> Values => items.Select(p => p.Value is DBNull ? null : p.Value).ToList();
    }

    public sealed class OleDbConnectionStringBuilder : DbConnectionStringBuilder
    {
        public OleDbConnectionStringBuilder(string connectionString) => ConnectionString = connectionString;
    }

    public static class OleDbSchemaGuid
    {
        public static readonly Guid Catalogs = new Guid("c8b52211-5cf3-11ce-ade5-00aa0044773d");
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
        public static readonly Guid Columns = new Guid("c8b52214-5cf3-11ce-ade5-00aa0044773d");
    }

    public sealed class OleDbException : DbException
    {
        internal OleDbException(string message) : base(message) { }
    }
}
