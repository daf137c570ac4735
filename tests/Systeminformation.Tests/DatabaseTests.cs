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
        private static string[] column(ListView list, int index)
        {
            return list.Items.Cast<ListViewItem>().Select(item => item.SubItems[index].Text).ToArray();
        }

        [Fact]
        public void LoadShowsTheChosenDatabaseAndReadsTheDataAgainOnRefresh()
        {
            string dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SqlServer.xml");
            string data = File.ReadAllText(dataFile);
            try
            {
                using (var host = Ui.StartLoaded())
                {
                    var database = (Database)((PropertyGrid)Ui.Panel(host, "Databas").Controls[0]).SelectedObject;
                    Assert.Equal("CydemexPS", database.Name);
                    Assert.Equal("Finnish_Swedish_CI_AS", database.Collation);
                    var alias = (Connection)((PropertyGrid)Ui.Panel(host, "Alias").Controls[0]).SelectedObject;
                    Assert.Equal("CydemexPS", alias.Database);

                    Assert.Equal(new[] { "Differentiell", "Fullständig", "Logg" }, column(Ui.List(host, "Säkerhetskopior"), 2).OrderBy(type => type));
                    Assert.Equal("2025-05-20 08:12:44", column(Ui.List(host, "Återläsningar"), 0).Single());
                    Assert.Contains("FULL", column(Ui.List(host, "Databasinställningar"), 1));
                    Assert.Equal(3, Ui.List(host, "Serverinställningar").Items.Count);
                    Assert.Equal(new[] { "Anstallning", "Person", "Person" }, column(Ui.List(host, "Indexinformation"), 0));

                    var sqlInfos = ((EvteTor)host.GetInstance(typeof(EvteTor))).SqlInfos;
                    Assert.Equal(4, sqlInfos.Count);
                    Assert.Equal("CydemexPS", sqlInfos[0].Rows.Cast<DataRow>().Single()["name"]);
                    Assert.StartsWith("Finnish-Swedish", (string)sqlInfos[1].Rows[0][0]);
                    Assert.Equal("Finnish_Swedish_CI_AS", sqlInfos[2].Rows[0]["SQLCollation"]);
                    Assert.Equal("Finnish_Swedish_CI_AS", sqlInfos[3].Rows[0]["SQLCollation"]);
                    Assert.Same(sqlInfos[2], ((BindingSource)((DataGridView)Ui.Panel(host, "db_collation").Controls[0]).DataSource).DataSource);

                    File.WriteAllText(dataFile, data.Replace("recovery_model_desc=\"FULL\"", "recovery_model_desc=\"BULK_LOGGED\""));
                    Ui.Click(host.InformationForm, "toolButtonRefresh");

                    database = (Database)((PropertyGrid)Ui.Panel(host, "Databas").Controls[0]).SelectedObject;
                    Assert.Equal("BULK_LOGGED", database.RecoveryModel);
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
            foreach (string name in new[] { "backup_start_date", "backup_finish_date", "type", "backup_size", "user_name" })
            {
                table.Columns.Add(name, name == "backup_size" ? typeof(decimal) : typeof(string));
            }
            var backup = new Backup(table.Rows.Add("2026-12-10 06:00:00", "2026-12-10 06:00:09", "L", 52428800m, "sa"));

            Assert.Equal("Logg", backup.Type);
            Assert.Equal(50, backup.Size);
            Assert.Equal("2026-12-10 06:00:09", backup.Finished);
            Assert.Equal("Q", new Backup(table.Rows.Add(null, null, "Q", 0m, null)).Type);
        }
    }
}
