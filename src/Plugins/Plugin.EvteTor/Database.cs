using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using Cydemex.CydemexPS.Server.DbCore;

namespace Plugin.EvteTor
{
    /// <summary>
    /// Information om den valda databasen och dess server.
    /// </summary>
    public class Database
    {
        [DisplayName("Namn")]
        public string Name { get; private set; }

        [DisplayName("Sortering")]
        public string Collation { get; private set; }

        [DisplayName("Skapad")]
        public string Created { get; private set; }

        [DisplayName("Återställningsmodell")]
        public string RecoveryModel { get; private set; }

        [DisplayName("Kompatibilitetsnivå")]
        public string CompatibilityLevel { get; private set; }

        [Browsable(false)]
        public List<Backup> Backups { get; private set; }

        [Browsable(false)]
        public List<Restore> Restores { get; private set; }

        [Browsable(false)]
        public List<DbParam> DbParams { get; private set; }

        [Browsable(false)]
        public List<ServerParam> ServerParams { get; private set; }

        [Browsable(false)]
        public List<IndexInfo> IndexInformation { get; private set; }

        /// <summary>
        /// Hämtar databasens inställningar, historik och index genom anslutningen.
        /// </summary>
        public void Load(DbCoreConnection connection, string databaseName)
        {
            string name = databaseName.Replace("'", "''");

            DbParams = new List<DbParam>();
            foreach (DataRow row in select(connection, "SELECT * FROM sys.databases WHERE name = '{0}'", name))
            {
                Name = Convert.ToString(row["name"]);
                Collation = Convert.ToString(row["collation_name"]);
                Created = Convert.ToString(row["create_date"]);
                RecoveryModel = Convert.ToString(row["recovery_model_desc"]);
                CompatibilityLevel = Convert.ToString(row["compatibility_level"]);
                foreach (DataColumn column in row.Table.Columns)
                {
                    DbParams.Add(new DbParam(column.ColumnName, Convert.ToString(row[column])));
                }
            }

            Backups = select(connection, "SELECT backup_start_date, backup_finish_date, type, backup_size, user_name " +
                "FROM msdb.dbo.backupset WHERE database_name = '{0}'", name).Select(row => new Backup(row)).ToList();
            Restores = select(connection, "SELECT restore_date, restore_type, user_name FROM msdb.dbo.restorehistory " +
                "WHERE destination_database_name = '{0}'", name).Select(row => new Restore(row)).ToList();
            ServerParams = select(connection, "SELECT name, value, value_in_use, description FROM sys.configurations")
                .Select(row => new ServerParam(row)).ToList();
            IndexInformation = select(connection, "SELECT OBJECT_NAME(object_id) AS table_name, name, type_desc, " +
                "is_unique, is_primary_key FROM sys.indexes WHERE index_id > 0").Select(row => new IndexInfo(row)).ToList();
        }

        private static IEnumerable<DataRow> select(DbCoreConnection connection, string statement, params object[] values)
        {
            DataTable table = new DataTable();
            table.Locale = CultureInfo.InvariantCulture;
            connection.Fill(string.Format(statement, values), table, false);
            return table.Rows.Cast<DataRow>();
        }

        /// <summary>
        /// Översätter SQL Servers typkod för en säkerhetskopia eller återläsning.
        /// </summary>
        internal static string GetTypeName(string type)
        {
            switch (type)
            {
                case "D": return "Fullständig";
                case "I": return "Differentiell";
                case "L": return "Logg";
                case "F": return "Fil";
                case "G": return "Filgrupp";
                case "V": return "Verifiering";
                default: return type;
            }
        }
    }

    public class Backup
    {
        public Backup(DataRow row)
        {
            Started = Convert.ToString(row["backup_start_date"]);
            Finished = Convert.ToString(row["backup_finish_date"]);
            Type = Database.GetTypeName(Convert.ToString(row["type"]));
            Size = Convert.ToInt64(row["backup_size"], CultureInfo.InvariantCulture) / (1024 * 1024);
            User = Convert.ToString(row["user_name"]);
        }

        [DisplayName("Startad")]
        public string Started { get; private set; }

        [DisplayName("Klar")]
        public string Finished { get; private set; }

        [DisplayName("Typ")]
        public string Type { get; private set; }

        [DisplayName("Storlek (MB)")]
        public long Size { get; private set; }

        [DisplayName("Användare")]
        public string User { get; private set; }
    }

    public class Restore
    {
        public Restore(DataRow row)
        {
            Date = Convert.ToString(row["restore_date"]);
            Type = Database.GetTypeName(Convert.ToString(row["restore_type"]));
            User = Convert.ToString(row["user_name"]);
        }

        [DisplayName("Återläst")]
        public string Date { get; private set; }

        [DisplayName("Typ")]
        public string Type { get; private set; }

        [DisplayName("Användare")]
        public string User { get; private set; }
    }

    public class DbParam
    {
        public DbParam(string name, string value)
        {
            Name = name;
            Value = value;
        }

        [DisplayName("Inställning")]
        public string Name { get; private set; }

        [DisplayName("Värde")]
        public string Value { get; private set; }
    }

    public class ServerParam
    {
        public ServerParam(DataRow row)
        {
            Name = Convert.ToString(row["name"]);
            Value = Convert.ToString(row["value"]);
            ValueInUse = Convert.ToString(row["value_in_use"]);
            Description = Convert.ToString(row["description"]);
        }

        [DisplayName("Inställning")]
        public string Name { get; private set; }

        [DisplayName("Värde")]
        public string Value { get; private set; }

        [DisplayName("Värde i bruk")]
        public string ValueInUse { get; private set; }

        [DisplayName("Beskrivning")]
        public string Description { get; private set; }
    }

    public class IndexInfo
    {
        public IndexInfo(DataRow row)
        {
            Table = Convert.ToString(row["table_name"]);
            Name = Convert.ToString(row["name"]);
            Type = Convert.ToString(row["type_desc"]);
            Unique = Convert.ToString(row["is_unique"]);
            PrimaryKey = Convert.ToString(row["is_primary_key"]);
        }

        [DisplayName("Tabell")]
        public string Table { get; private set; }

        [DisplayName("Index")]
        public string Name { get; private set; }

        [DisplayName("Typ")]
        public string Type { get; private set; }

        [DisplayName("Unikt")]
        public string Unique { get; private set; }

        [DisplayName("Primärnyckel")]
        public string PrimaryKey { get; private set; }
    }
}
