using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cydemex.CydemexPS.Server.DbCore;
using Plugin.Alias;
using Plugin.EvteTor;
using Xunit;

namespace Systeminformation.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void LoadShowsTheChosenDatabaseAndReadsTheDataAgainOnRefresh()
        {
            string dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SqlServer.xml");
            string data = File.ReadAllText(dataFile);
            try
            {
                using (var host = Ui.StartLoaded())
                {
                    var database = (Database)Ui.Panel<PropertyGrid>(host, "Databas").SelectedObject;
                    Assert.Equal("CydemexPS", database.Name);
                    Assert.Equal("Finnish_Swedish_CI_AS", database.Collation);
                    Assert.Equal("CydemexPS", ((Connection)Ui.Panel<PropertyGrid>(host, "Alias").SelectedObject).Database);
                    Assert.Equal(new[] { "Fullständig", "Logg", "Differentiell" }, Ui.Column(Ui.Panel<ListView>(host, "Säkerhetskopior"), 2));
                    Assert.Equal("2025-05-20 08:12:44", Ui.Column(Ui.Panel<ListView>(host, "Återläsningar"), 0).Single());
                    Assert.Contains("FULL", Ui.Column(Ui.Panel<ListView>(host, "Databasinställningar"), 1));
                    Assert.Equal(3, Ui.Panel<ListView>(host, "Serverinställningar").Items.Count);
                    Assert.Equal(new[] { "Anstallning", "Person", "Person" }, Ui.Column(Ui.Panel<ListView>(host, "Indexinformation"), 0));

                    var sqlInfos = ((EvteTor)host.GetInstance(typeof(EvteTor))).SqlInfos;
                    Assert.Equal("CydemexPS", sqlInfos[0].Rows.Cast<DataRow>().Single()["name"]);
                    Assert.StartsWith("Finnish-Swedish", (string)sqlInfos[1].Rows[0][0]);
                    Assert.Equal("Finnish_Swedish_CI_AS", sqlInfos[2].Rows[0]["SQLCollation"]);
                    Assert.Equal("Finnish_Swedish_CI_AS", sqlInfos[3].Rows[0]["SQLCollation"]);
                    Assert.Same(sqlInfos[2], ((BindingSource)Ui.Panel<DataGridView>(host, "db_collation").DataSource).DataSource);

                    File.WriteAllText(dataFile, data.Replace("recovery_model_desc=\"FULL\"", "recovery_model_desc=\"BULK_LOGGED\""));
                    Ui.Click(host, "toolButtonRefresh");
                    Assert.Equal("BULK_LOGGED", ((Database)Ui.Panel<PropertyGrid>(host, "Databas").SelectedObject).RecoveryModel);
                    Assert.Equal(4, sqlInfos.Count);
                }
            }
            finally
            {
                File.WriteAllText(dataFile, data);
            }
        }

        [Fact]
        public void DatabaseWithoutHistoryHasEmptyLists()
        {
            var database = new Database();
            database.Load(new DbCoreConnection("localhost", "CydemexRekryt", "cydemex", "Sommar2026", 30, null), "tempdb");

            Assert.Equal("SIMPLE", database.RecoveryModel);
            Assert.Empty(database.Backups);
            Assert.Empty(database.Restores);
        }

        [Fact]
        public void RowMapsToItsItem()
        {
            var table = new DataTable();
            table.Columns.AddRange(new[] { "backup_start_date", "backup_finish_date", "type", "user_name" }.Select(name => new DataColumn(name)).ToArray());
            table.Columns.Add("backup_size", typeof(decimal));
            var backup = new Backup(table.Rows.Add("2026-12-10 06:00:00", "2026-12-10 06:00:09", "L", "sa", 52428800m));

            Assert.Equal("Logg", backup.Type);
            Assert.Equal(50, backup.Size);
            Assert.Equal("2026-12-10 06:00:09", backup.Finished);
            Assert.Equal("Q", new Backup(table.Rows.Add(null, null, "Q", null, 0m)).Type);
        }
    }
}
