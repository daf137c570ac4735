// Stand-in for the SQL Server behind DbCoreConnection, since no SQL Server runs here. It serves
// the servers, logins and databases of an XML data file that a person can edit: SqlServer.xml
// beside the program, or the file that the appSettings key "SqlServerStandIn.DataFile" names.
// Each statement is answered from that data and from what the statement says: SELECT with its
// columns, aliases and functions (DATABASEPROPERTYEX, OBJECT_NAME), FROM a table of the database
// that it names (else of the connection's database, else of the server), WHERE with AND; and the
// procedures sp_helpdb and sp_helpsort.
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
        private static readonly Regex tokenPattern = new Regex(@"\s*(N?'(?:[^']|'')*'|[\w@#$.-]+|\[[^\]]*\]|<>|\S)");

        private XElement server;
        private string database;
        private List<string> tokens;
        private int position;

        /// <summary>
        /// The server's stand-in when the data file holds the server, the login and the database; else null.
        /// </summary>
        public static SqlServerStandIn Connect(string serverName, string database, string username, string password)
        {
            string file = ConfigurationManager.AppSettings["SqlServerStandIn.DataFile"] ??
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SqlServer.xml");
            XElement server = !File.Exists(file) ? null : XDocument.Load(file).Root.Elements("server").FirstOrDefault(element =>
                same(attribute(element, "name"), serverName) &&
                element.Elements("login").Any(login => same(attribute(login, "name"), username) && attribute(login, "password") == password) &&
                element.Elements("database").Any(child => same(attribute(child, "name"), database)));
            return server == null ? null : new SqlServerStandIn { server = server, database = database };
        }

        /// <summary>
        /// Runs the statement and adds its result to the table.
        /// </summary>
        public void Fill(string statement, DataTable table)
        {
            tokens = tokenPattern.Matches(statement).Cast<Match>().Select(match => match.Groups[1].Value).ToList();
            position = 0;
            List<string> columns = new List<string>();
            List<object[]> rows;
            string command = next();
            if (same(command, "SELECT"))
            {
                rows = select(columns);
            }
            else if (same(command, "sp_helpdb"))
            {
                rows = helpDb(columns, literal(next()));
            }
            else if (same(command, "sp_helpsort"))
            {
                columns.Add("Server default collation");
                rows = new List<object[]> { new object[] { lookup("sys.fn_helpcollations", "name", attribute(server, "collation"), "description") } };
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

            foreach (string column in columns.Where(column => !table.Columns.Contains(column)))
            {
                table.Columns.Add(column);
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
                string alias = peek();
                if (accept("AS") || (alias != null && char.IsLetter(alias[0]) && !new[] { "FROM", "WHERE", "AND" }.Any(word => same(word, alias))))
                {
                    name = next().Trim('[', ']');
                }
                columns.Add(name);
            }
            while (accept(","));

            List<Row> rows = new List<Row> { new Row() };
            if (accept("FROM"))
            {
                string name = next().Replace("[", "").Replace("]", "");
                rows = getTable(name);
                if (rows == null)
                {
                    throw new DataException("Invalid object name '" + name + "'.");
                }
            }
            while (accept("WHERE") || accept("AND"))
            {
                string ignored;
                Func<Row, object> left = expression(out ignored);
                string comparison = next();
                Func<Row, object> right = expression(out ignored);
                rows = rows.Where(row =>
                {
                    int? result = compare(left(row), right(row));
                    return result != null && (comparison == "=" ? result == 0 : comparison == ">" ? result > 0 :
                        comparison == "<" ? result < 0 : result != 0);
                }).ToList();
            }

            List<string> starColumns = star ? rows.SelectMany(row => row.Keys).Distinct().ToList() : new List<string>();
            columns.InsertRange(0, starColumns);
            return rows.Select(row => starColumns.Select(column => (object)value(row, column))
                .Concat(expressions.Select(expression => expression(row))).ToArray()).ToList();
        }

        private List<object[]> helpDb(List<string> columns, string name)
        {
            columns.AddRange(new[] { "name", "db_size", "owner", "dbid", "created", "status", "compatibility_level" });
            return getTable("sys.databases").Where(row => same(value(row, "name"), name)).Select(row => new object[] {
                value(row, "name"),
                string.Format(CultureInfo.InvariantCulture, "{0,10:0.00} MB", (getTable(name + ".sys.database_files") ?? new List<Row>())
                    .Sum(file => double.Parse(value(file, "size"), CultureInfo.InvariantCulture)) * 8 / 1024),
                server.Elements("login").Where(login => attribute(login, "sid") == value(row, "owner_sid"))
                    .Select(login => attribute(login, "name")).FirstOrDefault(),
                value(row, "database_id"),
                value(row, "create_date"),
                string.Format("Status={0}, UserAccess={1}, Recovery={2}, Collation={3}", value(row, "state_desc"),
                    value(row, "user_access_desc"), value(row, "recovery_model_desc"), value(row, "collation_name")),
                value(row, "compatibility_level") }).ToList();
        }

        private Func<Row, object> expression(out string name)
        {
            string token = next();
            name = string.Empty;
            if (token.Contains("'"))
            {
                return row => literal(token);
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
                    arguments.Add(expression(out name));
                    accept(",");
                }
                name = string.Empty;
                if (same(token, "DATABASEPROPERTYEX"))
                {
                    return row => same((string)arguments[1](row), "Collation") ?
                        lookup("sys.databases", "name", arguments[0](row), "collation_name") : null;
                }
                if (same(token, "OBJECT_NAME"))
                {
                    return row => lookup("sys.objects", "object_id", arguments[0](row), "name");
                }
                throw new DataException("'" + token + "' is not a recognized built-in function name.");
            }
            string column = name = token.Trim('[', ']');
            return row => value(row, column);
        }

        /// <summary>
        /// Compares as numbers when both values are numbers, else as text; null when either is NULL.
        /// </summary>
        private static int? compare(object x, object y)
        {
            decimal numberX, numberY;
            if (x == null || y == null)
            {
                return null;
            }
            if (decimal.TryParse((string)x, NumberStyles.Number, CultureInfo.InvariantCulture, out numberX) &&
                decimal.TryParse((string)y, NumberStyles.Number, CultureInfo.InvariantCulture, out numberY))
            {
                return numberX.CompareTo(numberY);
            }
            return string.Compare((string)x, (string)y, StringComparison.OrdinalIgnoreCase);
        }

        private string lookup(string table, string keyColumn, object key, string column)
        {
            return (getTable(table) ?? new List<Row>()).Where(row => compare(value(row, keyColumn), key) == 0)
                .Select(row => value(row, column)).FirstOrDefault();
        }

        /// <summary>
        /// The rows of a table named [database.]schema.table, or null when the data file has no such table.
        /// </summary>
        private List<Row> getTable(string name)
        {
            string[] parts = name.Split('.');
            string databaseName = parts.Length > 2 ? parts[0] : database;
            string table = parts.Length == 1 ? "dbo." + name : string.Join(".", parts.Skip(parts.Length - 2));
            XElement found = server.Elements("database").Where(element => same(attribute(element, "name"), databaseName))
                .Concat(new[] { server }).Elements("table").FirstOrDefault(element => same(attribute(element, "name"), table));
            return found == null ? null : found.Elements("row").Select(row => row.Attributes()
                .ToDictionary(a => a.Name.LocalName, a => a.Value, StringComparer.OrdinalIgnoreCase)).ToList();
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

        private static bool same(string x, string y)
        {
            return string.Equals(x, y, StringComparison.OrdinalIgnoreCase);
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
            bool found = same(peek(), token);
            position += found ? 1 : 0;
            return found;
        }
    }
}
