using System.ComponentModel;
using Cydemex.CydemexPS.Server.DbCore;

namespace Plugin.Alias
{
    /// <summary>
    /// Håller reda på den databasanslutning som är vald i verktygsfältet.
    /// </summary>
    public class Alias
    {
        private Connection selectedConnection;

        /// <summary>
        /// Hämtar eller ställer in den valda anslutningen.
        /// </summary>
        public Connection SelectedConnection
        {
            get { return selectedConnection; }
            set { selectedConnection = value; }
        }

        /// <summary>
        /// Anger om någon anslutning är vald.
        /// </summary>
        public bool HasSelection
        {
            get { return selectedConnection != null; }
        }

        public string Server
        {
            get { return selectedConnection.Server; }
        }

        public string Database
        {
            get { return selectedConnection.Database; }
        }

        public string Username
        {
            get { return selectedConnection.Username; }
        }

        public string Password
        {
            get { return selectedConnection.Password; }
        }

        /// <summary>
        /// Öppnar en anslutning till den valda databasen.
        /// </summary>
        public DbCoreConnection GetDbCoreConnection()
        {
            return new DbCoreConnection(Server, Database, Username, Password, 30, null);
        }
    }

    /// <summary>
    /// En databasanslutning.
    /// </summary>
    public class Connection
    {
        [DisplayName("Server")]
        public string Server { get; set; }

        [DisplayName("Databas")]
        public string Database { get; set; }

        [DisplayName("Användare")]
        public string Username { get; set; }

        [Browsable(false)]
        public string Password { get; set; }
    }
}
