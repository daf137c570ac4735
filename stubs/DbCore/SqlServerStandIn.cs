// Stand-in for the SQL Server behind DbCoreConnection, since no SQL Server runs here. It serves
// the servers, logins and databases of an XML data file that a person can edit: SqlServer.xml
// beside the program, or the file that the appSettings key "SqlServerStandIn.DataFile" of the
// program's configuration file names. Each statement is answered from that data and from what
// the statement says: SELECT with its columns, aliases and functions (DATABASEPROPERTYEX,
// OBJECT_NAME), FROM a table of the database that it names (else of the connection's database,
// else of the server), WHERE with AND, ORDER BY; and the procedures sp_helpdb and sp_helpsort.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Row = System.Collections.Generic.Dictionary<string, string>;

namespace Cydemex.CydemexPS.Server.DbCore
{
    internal class SqlServerStandIn
    {
        private static readonly Regex tokenPattern = new Regex(
            @"\s*(N?'(?:[^']|'')*'|-?\d+(?:\.\d+)?|\[[^\]]*\]|[\w@#$]+|<>|!=|>=|<=|\S)");
        private static readonly string[] keywords = { "FROM", "WHERE", "ORDER", "AND", "AS" };

        private XElement server;
        private string database;
        private List<string> tokens;
        private int position;

        /// <summary>
        /// Returns the server's stand-in when the data file holds the server, the login and the
        /// database; else null.
        /// </summary>
        public static SqlServerStandIn Connect(string serverName, string database, string username, string password)
        {
            string file = ConfigurationManager.AppSettings["SqlServerStandIn.DataFile"] ??
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SqlServer.xml");
            if (!File.Exists(file))
            {
                return null;
            }

            foreach (XElement server in XDocument.Load(file).Root.Elements("server"))
            {
                if (same(attribute(server, "name"), serverName) &&
                    server.Elements("login").Any(login => same(attribute(login, "name"), username) &&
                        attribute(login, "password") == password) &&
                    server.Elements("database").Any(element => same(attribute(element, "name"), database)))
                {
                    return new SqlServerStandIn { server = server, database = database };
                }
            }
            return null;
        }

        /// <summary>
        /// Runs the statement and adds its result to the table.
        /// </summary>
        public void Fill(string statement, DataTable table)
        {
            tokens = tokenPattern.Matches(statement).Cast<Match>().Select(match => match.Groups[1].Value).ToList();
            position = 0;
            if (!accept("EXEC"))
            {
                accept("EXECUTE");
            }

            List<string> columns = new List<string>();
            List<object[]> rows;
            string command = next();
            if (same(command, "SELECT"))
            {
                rows = select(columns);
            }
            else if (same(command, "sp_helpdb"))
            {
                rows = helpDb(columns);
            }
            else if (same(command, "sp_helpsort"))
            {
                columns.Add("Server default collation");
                Row collation = (getTable("sys.fn_helpcollations") ?? new List<Row>())
                    .FirstOrDefault(row => same(value(row, "name"), attribute(server, "collation")));
                rows = new List<object[]> { new object[] { collation == null ? null : value(collation, "description") } };
            }
            else
            {
                throw new DataException("Could not find stored procedure '" + command + "'.");
            }
            accept(";");
            if (position < tokens.Count)
            {
                throw new DataException("Incorrect syntax near '" + tokens[position] + "'.");
            }

            foreach (string column in columns)
            {
                if (!table.Columns.Contains(column))
                {
                    table.Columns.Add(column);
                }
            }
            foreach (object[] values in rows)
            {
                DataRow row = table.NewRow();
                for (int i = 0; i < columns.Count; i++)
                {
                    row[columns[i]] = values[i] ?? DBNull.Value;
                }
                table.Rows.Add(row);
            }
        }

        private List<object[]> select(List<string> columns)
        {
            List<Func<Row, object>> expressions = new List<Func<Row, object>>();
            bool star = false;
            do
            {
                if (accept("*"))
                {
                    star = true;
                    continue;
                }
                string name;
                expressions.Add(expression(out name));
                if (accept("AS") || isAlias(peek()))
                {
                    name = unbracket(next());
                }
                columns.Add(name);
            }
            while (accept(","));

            List<Row> rows = new List<Row> { new Row() };
            if (accept("FROM"))
            {
                string name = tableName();
                rows = getTable(name);
                if (rows == null)
                {
                    throw new DataException("Invalid object name '" + name + "'.");
                }
            }
            if (accept("WHERE"))
            {
                do
                {
                    Func<Row, bool> condition = this.condition();
                    rows = rows.Where(condition).ToList();
                }
                while (accept("AND"));
            }

            List<string> starColumns = star ? rows.SelectMany(row => row.Keys).Distinct().ToList() : new List<string>();
            List<object[]> result = rows.Select(row => starColumns.Select(column => (object)value(row, column))
                .Concat(expressions.Select(expression => expression(row))).ToArray()).ToList();
            columns.InsertRange(0, starColumns);

            if (accept("ORDER"))
            {
                accept("BY");
                string orderBy = unbracket(next());
                int index = columns.FindIndex(column => same(column, orderBy));
                int direction = accept("DESC") ? -1 : 1;
                accept("ASC");
                result.Sort((x, y) => direction * (compare(x[index], y[index]) ?? (x[index] == null ? -1 : 1)));
            }
            return result;
        }

        private List<object[]> helpDb(List<string> columns)
        {
            string name = peek() != null && peek() != ";" ? literal(next()) : null;
            columns.AddRange(new[] { "name", "db_size", "owner", "dbid", "created", "status", "compatibility_level" });
            List<object[]> rows = new List<object[]>();
            foreach (Row row in getTable("sys.databases").Where(row => name == null || same(value(row, "name"), name)))
            {
                string database = value(row, "name");
                double pages = (getTable(database + ".sys.database_files") ?? new List<Row>())
                    .Sum(file => double.Parse(value(file, "size"), CultureInfo.InvariantCulture));
                XElement owner = server.Elements("login").FirstOrDefault(login => attribute(login, "sid") == value(row, "owner_sid"));
                rows.Add(new object[] {
                    database,
                    string.Format(CultureInfo.InvariantCulture, "{0,10:0.00} MB", pages * 8 / 1024),
                    owner == null ? null : attribute(owner, "name"),
                    value(row, "database_id"),
                    value(row, "create_date"),
                    string.Format("Status={0}, Updateability={1}, UserAccess={2}, Recovery={3}, Collation={4}",
                        value(row, "state_desc"), value(row, "is_read_only") == "1" ? "READ_ONLY" : "READ_WRITE",
                        value(row, "user_access_desc"), value(row, "recovery_model_desc"), value(row, "collation_name")),
                    value(row, "compatibility_level") });
            }
            return rows;
        }

        private Func<Row, object> expression(out string name)
        {
            string token = next();
            name = string.Empty;
            if (token.StartsWith("'") || token.StartsWith("N'"))
            {
                string text = literal(token);
                return row => text;
            }
            if (char.IsDigit(token[0]) || token[0] == '-')
            {
                return row => token;
            }
            if (accept("("))
            {
                List<Func<Row, object>> arguments = new List<Func<Row, object>>();
                while (!accept(")"))
                {
                    string ignored;
                    arguments.Add(expression(out ignored));
                    accept(",");
                }
                return function(token, arguments);
            }
            string column = name = unbracket(token);
            return row => value(row, column);
        }

        private Func<Row, object> function(string name, List<Func<Row, object>> arguments)
        {
            if (same(name, "DATABASEPROPERTYEX"))
            {
                return row => same((string)arguments[1](row), "Collation") ?
                    lookup("sys.databases", "name", arguments[0](row), "collation_name") : null;
            }
            if (same(name, "OBJECT_NAME"))
            {
                return row => lookup("sys.objects", "object_id", arguments[0](row), "name");
            }
            throw new DataException("'" + name + "' is not a recognized built-in function name.");
        }

        private Func<Row, bool> condition()
        {
            string ignored;
            Func<Row, object> left = expression(out ignored);
            string comparison = next();
            Func<Row, object> right = expression(out ignored);
            return row =>
            {
                int? result = compare(left(row), right(row));
                switch (comparison)
                {
                    case "=": return result == 0;
                    case "<>":
                    case "!=": return result != null && result != 0;
                    case ">": return result > 0;
                    case "<": return result < 0;
                    case ">=": return result >= 0;
                    case "<=": return result <= 0;
                    default: throw new DataException("Incorrect syntax near '" + comparison + "'.");
                }
            };
        }

        /// <summary>
        /// Compares as numbers when both values are numbers, else as text; null when either is NULL.
        /// </summary>
        private static int? compare(object x, object y)
        {
            if (x == null || y == null)
            {
                return null;
            }
            decimal numberX, numberY;
            if (decimal.TryParse((string)x, NumberStyles.Number, CultureInfo.InvariantCulture, out numberX) &&
                decimal.TryParse((string)y, NumberStyles.Number, CultureInfo.InvariantCulture, out numberY))
            {
                return numberX.CompareTo(numberY);
            }
            return string.Compare((string)x, (string)y, StringComparison.OrdinalIgnoreCase);
        }

        private string lookup(string table, string keyColumn, object key, string column)
        {
            Row found = (getTable(table) ?? new List<Row>()).FirstOrDefault(row => compare(value(row, keyColumn), key) == 0);
            return found == null ? null : value(found, column);
        }

        /// <summary>
        /// The rows of a table named [database.]schema.table, or null when the data file has no such table.
        /// </summary>
        private List<Row> getTable(string name)
        {
            string[] parts = name.Split('.');
            string databaseName = parts.Length > 2 ? parts[0] : database;
            string table = string.Join(".", parts.Skip(Math.Max(0, parts.Length - 2)));
            if (parts.Length == 1)
            {
                table = "dbo." + table;
            }

            XElement found = server.Elements("database").Where(element => same(attribute(element, "name"), databaseName))
                .Concat(new[] { server }).Elements("table").FirstOrDefault(element => same(attribute(element, "name"), table));
            return found == null ? null : found.Elements("row").Select(row => row.Attributes()
                .ToDictionary(a => a.Name.LocalName, a => a.Value, StringComparer.OrdinalIgnoreCase)).ToList();
        }

        private string tableName()
        {
            string name = unbracket(next());
            while (accept("."))
            {
                name += "." + unbracket(next());
            }
            return name;
        }

        private static string value(Row row, string column)
        {
            string text;
            return row.TryGetValue(column, out text) ? text : null;
        }

        private static string attribute(XElement element, string name)
        {
            return (string)element.Attribute(name);
        }

        private static string literal(string token)
        {
            return token.Substring(token.IndexOf('\'') + 1, token.Length - token.IndexOf('\'') - 2).Replace("''", "'");
        }

        private static string unbracket(string token)
        {
            return token.StartsWith("[") ? token.Substring(1, token.Length - 2) : token;
        }

        private static bool same(string x, string y)
        {
            return string.Equals(x, y, StringComparison.OrdinalIgnoreCase);
        }

        private bool isAlias(string token)
        {
            return token != null && (char.IsLetter(token[0]) || token[0] == '[' || token[0] == '_') &&
                !keywords.Any(keyword => same(keyword, token));
        }

        private string peek()
        {
            return position < tokens.Count ? tokens[position] : null;
        }

        private string next()
        {
            if (position >= tokens.Count)
            {
                throw new DataException("Incorrect syntax near the end of the statement.");
            }
            return tokens[position++];
        }

        private bool accept(string token)
        {
            if (!same(peek(), token))
            {
                return false;
            }
            position++;
            return true;
        }
    }
}
