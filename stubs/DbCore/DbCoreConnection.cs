// Stand-in for DbCoreConnection, the database core of CydemexPS Server, which can't be had here:
// a connection on System.Data.SqlClient. A server, database and login that the data file of
// SqlServerStandIn holds are answered by that stand-in, since no SQL Server runs here; any
// other goes to SqlClient.
using System;
using System.Data;
using System.Data.SqlClient;

namespace Cydemex.CydemexPS.Server.DbCore
{
    public class DbCoreConnection : IDisposable
    {
        private SqlServerStandIn standIn;
        private SqlConnection connection;

        /// <summary>
        /// Opens the connection; a server that can't be reached gives a SqlException.
        /// </summary>
        public DbCoreConnection(string server, string database, string username, string password,
            int timeout, string applicationName)
        {
            standIn = SqlServerStandIn.Connect(server, database, username, password);
            if (standIn != null)
            {
                return;
            }

            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = server;
            builder.InitialCatalog = database;
            builder.UserID = username;
            builder.Password = password;
            builder.ConnectTimeout = timeout;
            if (applicationName != null)
            {
                builder.ApplicationName = applicationName;
            }
            connection = new SqlConnection(builder.ConnectionString);
            connection.Open();
        }

        /// <summary>
        /// Runs the statement and adds its result to the table.
        /// </summary>
        public void Fill(string statement, DataTable table, bool withKey)
        {
            if (standIn != null)
            {
                standIn.Fill(statement, table);
                return;
            }

            using (SqlDataAdapter adapter = new SqlDataAdapter(statement, connection))
            {
                if (withKey)
                {
                    adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                }
                adapter.Fill(table);
            }
        }

        public void Dispose()
        {
            if (connection != null)
            {
                connection.Dispose();
            }
        }
    }
}
