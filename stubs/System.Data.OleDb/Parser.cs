// Stand-in for the System.Data.OleDb provider and the SQL Server behind it (the real package works only on Windows): an in-memory server, see OleDbServer.cs.
// This file reads and runs the statement shapes listed there; it is called under the server lock.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    internal enum K { Word, Ident, Str, Num, Sym, Param, End }

    internal readonly record struct Tok(K Kind, string Text, int Start, int End);

    internal sealed class Parser
    {
        private static readonly StringComparison IC = StringComparison.OrdinalIgnoreCase;
        private static readonly HashSet<string> Reserved = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "FROM", "WHERE", "AND", "OR", "ORDER", "BY", "AS", "NULL", "NOT", "PRIMARY", "KEY", "DEFAULT",
            "VALUES", "INSERT", "INTO", "CREATE", "TABLE", "ALTER", "ADD", "DROP", "DATABASE", "LIKE", "IF", "EXISTS",
            "USE", "CONSTRAINT"
        };
        private static readonly string[] Ops = { "=", "<>", "!=", "<", ">", "<=", ">=" };

        private readonly string sql;
        private readonly List<Tok> toks;
        private readonly List<object> ps;
        private int pos, pi;
        private bool inDefault;
        private string catalog;

        /// <summary>True once the statement has changed the server state (the caller then saves).</summary>
        public bool Changed { get; private set; }

        public Parser(string sql, List<object> parameters)
        {
            this.sql = sql ?? "";
            ps = parameters ?? new List<object>();
            toks = Lex(this.sql);
        }

        // ---- tokens ----

        private List<Tok> Lex(string s)
        {
            var list = new List<Tok>();
            int i = 0;
            while (true)
            {
                while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                if (i >= s.Length) { list.Add(new Tok(K.End, "", s.Length, s.Length)); return list; }
                int st = i;
                char ch = s[i];
                if (ch == '[')
                    list.Add(new Tok(K.Ident, Quoted(s, ref i, ']'), st, i));
                else if (ch == '\'' || ((ch == 'N' || ch == 'n') && i + 1 < s.Length && s[i + 1] == '\''))
                {
                    if (ch != '\'') i++;
                    list.Add(new Tok(K.Str, Quoted(s, ref i, '\''), st, i));
                }
                else if (char.IsDigit(ch) || (ch == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
                {
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    list.Add(new Tok(K.Num, s[st..i], st, i));
                }
                else if (char.IsLetter(ch) || ch == '_' || ch == '@' || ch == '#')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || "_@#$".IndexOf(s[i]) >= 0)) i++;
                    list.Add(new Tok(K.Word, s[st..i], st, i));
                }
                else
                {
                    var two = i + 1 < s.Length ? s.Substring(i, 2) : "";
                    i += two is "<=" or ">=" or "<>" or "!=" ? 2 : 1;
                    list.Add(new Tok(ch == '?' ? K.Param : K.Sym, s[st..i], st, i));
                }
            }
        }

        /// <summary>Reads a [bracketed] name or a 'string' from its opening character; the closer doubled is an escape.</summary>
        private string Quoted(string s, ref int i, char close)
        {
            var sb = new StringBuilder();
            i++;
            while (true)
            {
                // An unclosed string or bracket ends in this stub's generic unsupported-statement
                // error, where SQL Server reports an unclosed quotation mark.
                if (i >= s.Length) throw Unsupported();
                if (s[i] == close)
                {
                    if (i + 1 < s.Length && s[i + 1] == close) { sb.Append(close); i += 2; continue; }
                    i++;
                    return sb.ToString();
                }
                sb.Append(s[i++]);
            }
        }

        private Tok Peek => toks[pos];
        private Tok Next() => toks[pos == toks.Count - 1 ? pos : pos++];
        private bool Accept(string kw) { if (Peek.Kind == K.Word && Peek.Text.Equals(kw, IC)) { pos++; return true; } return false; }
        private void Expect(string kw) { if (!Accept(kw)) throw Unsupported(); }
        private bool IsSym(string s) => Peek.Kind == K.Sym && Peek.Text == s;
        private bool AcceptSym(string s) { if (IsSym(s)) { pos++; return true; } return false; }
        private void ExpectSym(string s) { if (!AcceptSym(s)) throw Unsupported(); }
        private void End() { AcceptSym(";"); if (Peek.Kind != K.End) throw Unsupported(); }

        private string Ident()
        {
            var t = Peek;
            if (t.Kind == K.Ident || (t.Kind == K.Word && !Reserved.Contains(t.Text))) { pos++; return t.Text; }
            throw Unsupported();
        }

        /// <summary>A 1-, 2- or 3-part name; an empty middle part (db..T) means dbo.</summary>
        private List<string> Name()
        {
            var parts = new List<string> { Ident() };
            while (AcceptSym(".")) parts.Add(IsSym(".") ? "" : Ident());
            if (parts.Count > 3) throw Unsupported();
            return parts;
        }

        private OleDbException Unsupported() => OleDbServer.Error($"Statement not supported by the OLE DB stand-in: {sql.Trim()}");
        private static OleDbException Err(string message) => OleDbServer.Error(message);

        // ---- values ----

        /// <summary>A ? parameter, a literal, NULL, GETDATE()/NEWID() and the like, optionally in parentheses.</summary>
        private object Term()
        {
            var t = Next();
            switch (t.Kind)
            {
                case K.Param when !inDefault:
                    if (pi >= ps.Count) throw Err("No value given for one or more required parameters.");
                    return ps[pi++];
                case K.Str: return t.Text;
                case K.Num: return Number(t.Text);
                case K.Sym when t.Text == "-" && Peek.Kind == K.Num:
                    return Number(Next().Text) switch { int i => -i, long l => -l, decimal m => -m, var o => o };
                case K.Sym when t.Text == "(":
                    var v = Term();
                    ExpectSym(")");
                    return v;
                case K.Word:
                    var w = t.Text.ToUpperInvariant();
                    if (w == "NULL") return null;
                    if (w == "CURRENT_TIMESTAMP") return DateTime.Now;
                    ExpectSym("(");
                    ExpectSym(")");
                    switch (w)
                    {
                        case "GETDATE": case "SYSDATETIME": return DateTime.Now;
                        case "GETUTCDATE": case "SYSUTCDATETIME": return DateTime.UtcNow;
                        case "NEWID": case "NEWSEQUENTIALID": return Guid.NewGuid();
                    }
                    break;
            }
            throw Unsupported();
        }

        private object Number(string text)
        {
            var inv = CultureInfo.InvariantCulture;
            if (int.TryParse(text, NumberStyles.None, inv, out var i)) return i;
            // A whole number past the int range becomes a long here, while SQL Server types such a
            // literal as numeric (decimal).
            if (long.TryParse(text, NumberStyles.None, inv, out var l)) return l;
            if (decimal.TryParse(text, NumberStyles.AllowDecimalPoint, inv, out var m)) return m;
            throw Unsupported();
        }

        /// <summary>Evaluates a stored DEFAULT text (again for each row, so NEWID() differs per row).</summary>
        internal static object DefaultFor(Col c)
        {
            if (c.Default == null) return null;
            var p = new Parser(c.Default, null) { inDefault = true };
            var v = p.Term();
            if (p.Peek.Kind != K.End) throw p.Unsupported();
            return OleDbServer.Coerce(v, c);
        }

        // ---- statements ----

        public (int Affected, DataTable Rows) Statement(OleDbConnection conn)
        {
            if (Accept("USE"))
            {
                var name = Ident();
                AcceptSym(";");
                conn.Catalog = (OleDbServer.FindDb(name) ?? throw Err($"Database '{name}' does not exist. Make sure that the name is entered correctly.")).Name;
                if (Peek.Kind == K.End) return (-1, null);
            }
            catalog = conn.Catalog;
            if (Accept("IF"))
            {
                Expect("NOT"); Expect("EXISTS"); ExpectSym("("); Expect("SELECT"); Expect("name"); Expect("FROM"); Expect("sys");
                ExpectSym("."); Expect("databases"); Expect("WHERE"); Expect("name"); ExpectSym("=");
                var checkedName = Next();
                if (checkedName.Kind != K.Str) throw Unsupported();
                ExpectSym(")"); Expect("CREATE"); Expect("DATABASE");
                var name = Ident();
                End();
                if (OleDbServer.FindDb(checkedName.Text) == null) CreateDatabase(name);
                return (-1, null);
            }
            if (Accept("CREATE"))
            {
                if (!Accept("DATABASE")) { Expect("TABLE"); return CreateTable(); }
                var name = Ident();
                End();
                CreateDatabase(name);
                return (-1, null);
            }
            if (Accept("DROP"))
            {
                Expect("DATABASE");
                var name = Ident();
                End();
                DropDatabase(name, conn);
                return (-1, null);
            }
            if (Accept("ALTER")) { Expect("TABLE"); return AlterTable(); }
            // Only one parenthesized row with a column list is read; SQL Server also takes several
            // VALUES rows, an omitted column list and INSERT ... SELECT.
            if (Accept("INSERT")) { Accept("INTO"); return Insert(); }
            if (Accept("SELECT")) return Select();
            throw Unsupported();
        }

        private void CreateDatabase(string name)
        {
            if (name.Length == 0) throw Err("An object or column name is missing or empty.");
            if (OleDbServer.FindDb(name) != null) throw Err($"Database '{name}' already exists. Choose a different database name.");
            OleDbServer.AddDb(name);
            Changed = true;
        }

        private void DropDatabase(string name, OleDbConnection conn)
        {
            var db = OleDbServer.FindDb(name) ?? throw Err($"Cannot drop the database '{name}', because it does not exist or you do not have permission.");
            // Only master is refused here; SQL Server also refuses to drop its other system
            // databases, such as tempdb, model and msdb.
            if (db.Name.Equals("master", IC)) throw Err("Cannot drop the database 'master' because it is a system database.");
            // Only this connection's own catalog counts as in use; unlike SQL Server, other open
            // connections to the database do not block the drop.
            if (db.Name.Equals(conn.Catalog, IC)) throw Err($"Cannot drop database \"{db.Name}\" because it is currently in use.");
            OleDbServer.RemoveDb(db);
            Changed = true;
        }

        private (Db Db, string Table) Target(List<string> parts)
        {
            var schema = parts.Count > 1 ? parts[^2] : "dbo";
            // Every schema but dbo is rejected, though SQL Server resolves objects in other
            // schemas too.
            if (schema != "" && !schema.Equals("dbo", IC)) throw Err($"Invalid object name '{string.Join(".", parts)}'.");
            var dbName = parts.Count == 3 ? parts[0] : catalog;
            var db = OleDbServer.FindDb(dbName) ?? throw Err($"Database '{dbName}' does not exist. Make sure that the name is entered correctly.");
            return (db, parts[^1]);
        }

        private (Db Db, Table Table) Existing(List<string> parts)
        {
            var (db, name) = Target(parts);
            return (db, db.Find(name) ?? throw Err($"Invalid object name '{string.Join(".", parts)}'."));
        }

        private static int ColIndex(Table t, string name)
        {
            var k = t.Find(name);
            return k >= 0 ? k : throw Err($"Invalid column name '{name}'.");
        }

        /// <summary>name TYPE[(..)] [NULL | NOT NULL] [PRIMARY KEY] [DEFAULT expr], modifiers in any order.</summary>
        private Col ColumnDef()
        {
            var c = new Col { Name = Ident() };
            var type = Next();
            if (type.Kind != K.Word && type.Kind != K.Ident) throw Unsupported();
            if (AcceptSym("("))
                while (!AcceptSym(")"))
                    if (Next().Kind == K.End) throw Unsupported();
            c.Type = sql[type.Start..toks[pos - 1].End];
            while (true)
            {
                if (Accept("NOT")) { Expect("NULL"); c.Nullable = false; }
                else if (Accept("NULL")) c.Nullable = true;
                else if (Accept("PRIMARY")) { Expect("KEY"); c.PrimaryKey = true; }
                else if (Accept("DEFAULT"))
                {
                    int start = Peek.Start;
                    inDefault = true;
                    Term();
                    inDefault = false;
                    c.Default = sql[start..toks[pos - 1].End];
                }
                else break;
            }
            if (c.PrimaryKey) c.Nullable = false;
            DefaultFor(c); // fails now on a default the column cannot take
            return c;
        }

        private (int, DataTable) CreateTable()
        {
            var parts = Name();
            ExpectSym("(");
            var cols = new List<Col>();
            do cols.Add(ColumnDef()); while (AcceptSym(","));
            ExpectSym(")");
            End();
            var (db, name) = Target(parts);
            if (db.Find(name) != null) throw Err($"There is already an object named '{name}' in the database.");
            var dup = cols.GroupBy(c => c.Name, StringComparer.OrdinalIgnoreCase).FirstOrDefault(g => g.Count() > 1);
            if (dup != null) throw Err($"Column names in each table must be unique. Column name '{dup.Key}' in table '{name}' is specified more than once.");
            if (cols.Count(c => c.PrimaryKey) > 1) throw Err($"Cannot add multiple PRIMARY KEY constraints to table '{name}'.");
            db.Tables.Add(new Table { Name = name, Columns = cols });
            Changed = true;
            return (-1, null);
        }

        private (int, DataTable) AlterTable()
        {
            var parts = Name();
            Expect("ADD");
            var c = ColumnDef();
            End();
            var (_, t) = Existing(parts);
            if (t.Find(c.Name) >= 0)
                throw Err($"Column names in each table must be unique. Column name '{c.Name}' in table '{t.Name}' is specified more than once.");
            if (c.PrimaryKey && t.Columns.Any(x => x.PrimaryKey))
                throw Err($"Table '{t.Name}' already has a primary key defined on it. Could not create constraint or index. See previous errors.");
            // Existing rows take the column's default (evaluated per row), else NULL.
            var values = t.Rows.Select(_ => DefaultFor(c)).ToList();
            if (!c.Nullable && values.Any(v => v == null))
                throw Err("ALTER TABLE only allows columns to be added that can contain nulls, or have a DEFAULT definition specified, or the column being added is an identity or timestamp column, or alternatively if none of the previous conditions are satisfied the table must be empty to allow addition of this column. " +
                          $"Column '{c.Name}' cannot be added to non-empty table '{t.Name}' because it does not satisfy these conditions.");
            if (c.PrimaryKey) CheckUnique(t, values, values);
            // Existing rows get the default even when the new column allows NULL, unlike SQL
            // Server, which leaves them NULL there unless WITH VALUES is given.
            for (int i = 0; i < t.Rows.Count; i++) t.Rows[i] = t.Rows[i].Append(values[i]).ToArray();
            t.Columns.Add(c);
            Changed = true;
            return (-1, null);
        }

        private static void CheckUnique(Table t, List<object> existing, List<object> added)
        {
            for (int i = 0; i < added.Count; i++)
                for (int j = 0; j < existing.Count; j++)
                    if (!(ReferenceEquals(existing, added) && i == j) && OleDbServer.Compare(added[i], existing[j]) == 0)
                        throw Err($"Violation of PRIMARY KEY constraint on table 'dbo.{t.Name}'. Cannot insert duplicate key in object 'dbo.{t.Name}'. The duplicate key value is ({added[i]}).");
        }

        private (int, DataTable) Insert()
        {
            var parts = Name();
            var names = new List<string>();
            var values = new List<object>();
            ExpectSym("(");
            do names.Add(Ident()); while (AcceptSym(","));
            ExpectSym(")");
            Expect("VALUES");
            ExpectSym("(");
            do values.Add(Term()); while (AcceptSym(","));
            ExpectSym(")");
            End();
            var (db, t) = Existing(parts);
            if (names.Count != values.Count)
                throw Err($"There are {(names.Count > values.Count ? "more" : "fewer")} columns in the INSERT statement than values specified in the VALUES clause. The number of values in the VALUES clause must match the number of columns specified in the INSERT statement.");
            var row = new object[t.Columns.Count];
            var given = new bool[t.Columns.Count];
            for (int i = 0; i < names.Count; i++)
            {
                int k = ColIndex(t, names[i]);
                if (given[k]) throw Err($"The column name '{names[i]}' is specified more than once in the SET clause or column list of an INSERT.");
                given[k] = true;
                row[k] = OleDbServer.Coerce(values[i], t.Columns[k]);
            }
            for (int k = 0; k < row.Length; k++)
            {
                var c = t.Columns[k];
                if (!given[k]) row[k] = DefaultFor(c);
                if (row[k] == null && !c.Nullable)
                    throw Err($"Cannot insert the value NULL into column '{c.Name}', table '{db.Name}.dbo.{t.Name}'; column does not allow nulls. INSERT fails.");
            }
            int pk = t.Columns.FindIndex(c => c.PrimaryKey);
            if (pk >= 0) CheckUnique(t, t.Rows.Select(r => r[pk]).ToList(), new List<object> { row[pk] });
            t.Rows.Add(row);
            Changed = true;
            return (1, null);
        }

        private (int, DataTable) Select()
        {
            var items = new List<(string Col, string Alias)>();
            if (!AcceptSym("*"))
                do items.Add((Name()[^1], Accept("AS") ? Ident() : null)); while (AcceptSym(","));
            Expect("FROM");
            var parts = Name();
            var conds = new List<(string Col, string Op, object Value)>();
            if (Accept("WHERE"))
                do
                {
                    var col = Name()[^1];
                    string op = Accept("LIKE") ? "LIKE" : Next() is var o && o.Kind == K.Sym && Ops.Contains(o.Text) ? o.Text : throw Unsupported();
                    conds.Add((col, op, Term()));
                } while (Accept("AND"));
            var order = new List<(string Col, bool Desc)>();
            if (Accept("ORDER"))
            {
                Expect("BY");
                do
                {
                    var col = Name()[^1];
                    bool desc = Accept("DESC");
                    if (!desc) Accept("ASC");
                    order.Add((col, desc));
                } while (AcceptSym(","));
            }
            End();

            var (_, t) = Existing(parts);
            var output = items.Count == 0
                ? t.Columns.Select((c, i) => (Index: i, Name: c.Name)).ToList()
                : items.Select(x => (Index: ColIndex(t, x.Col), Name: x.Alias ?? x.Col)).ToList();
            var filters = conds.Select(x =>
            {
                int k = ColIndex(t, x.Col);
                return (Index: k, x.Op, Value: x.Op == "LIKE" ? Text(x.Value) : OleDbServer.Coerce(x.Value, t.Columns[k]));
            }).ToList();
            IEnumerable<object[]> rows = t.Rows.Where(r => filters.All(f => Matches(r[f.Index], f.Op, f.Value)));
            IOrderedEnumerable<object[]> sorted = null;
            var comparer = Comparer<object>.Create(OleDbServer.Compare);
            foreach (var (col, desc) in order)
            {
                var alias = items.FindIndex(x => string.Equals(x.Alias, col, IC));
                int k = ColIndex(t, alias >= 0 ? items[alias].Col : col);
                sorted = sorted == null
                    ? (desc ? rows.OrderByDescending(r => r[k], comparer) : rows.OrderBy(r => r[k], comparer))
                    : (desc ? sorted.ThenByDescending(r => r[k], comparer) : sorted.ThenBy(r => r[k], comparer));
            }

            var dt = new DataTable();
            foreach (var (k, name) in output)
            {
                var n = name;
                while (dt.Columns.Contains(n)) n += "1";
                dt.Columns.Add(n, OleDbServer.ClrType(t.Columns[k].Type));
            }
            foreach (var r in sorted ?? rows) dt.Rows.Add(output.Select(o => r[o.Index] ?? DBNull.Value).ToArray());
            return (-1, dt);
        }

        /// <summary>
        /// A date matched with LIKE is read as yyyy-MM-dd HH:mm:ss text here, whereas SQL Server's
        /// implicit conversion to text uses its default style, which puts the month name first.
        /// </summary>
        private static string Text(object v) => v switch
        {
            null => null,
            DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
            _ => Convert.ToString(v, CultureInfo.InvariantCulture)
        };

        /// <summary>SQL comparison: NULL on either side matches nothing; text compares case-insensitively.</summary>
        private static bool Matches(object a, string op, object b)
        {
            if (a == null || b == null) return false;
            if (op == "LIKE")
            {
                // Only % and _ are wildcards here. SQL Server also reads [..] and [^..] as
                // character sets and accepts an ESCAPE clause, so a bracket in the pattern matches
                // only itself in this stub.
                var pattern = string.Concat(((string)b).Select(ch => ch == '%' ? ".*" : ch == '_' ? "." : Regex.Escape(ch.ToString())));
                return Regex.IsMatch(Text(a), "^" + pattern + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }
            int c = OleDbServer.Compare(a, b);
            return op switch { "=" => c == 0, "<>" or "!=" => c != 0, "<" => c < 0, ">" => c > 0, "<=" => c <= 0, _ => c >= 0 };
        }
    }
}
