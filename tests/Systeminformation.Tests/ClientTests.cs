using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Plugin.Alias;
using Plugin.EvteTor;
using Xunit;

namespace Systeminformation.Tests
{
    public class ClientTests
    {
        private static string[] column(ListView list, int index)
        {
            return list.Items.Cast<ListViewItem>().Select(item => item.SubItems[index].Text).ToArray();
        }

        [Fact]
        public void LoadFillsTheClientPanelsFromThisMachine()
        {
            const string odbcKey = @"SOFTWARE\ODBC\ODBCINST.INI\ODBC Drivers";
            const string frameworkKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";
            using (RegistryKey drivers = Registry.LocalMachine.CreateSubKey(odbcKey))
            {
                drivers.SetValue("Testdrivrutin", "Installed");
            }
            using (RegistryKey framework = Registry.LocalMachine.CreateSubKey(frameworkKey))
            {
                framework.SetValue("Version", "4.8.09037");
            }
            try
            {
                using (var host = Ui.StartLoaded())
                {
                    var license = (PropertyGrid)Ui.Panel(host, "Licensinformation").Controls[0];
                    Assert.Equal(Ui.Licensee, ((Customer)license.SelectedObject).Name);
                    var client = (PropertyGrid)Ui.Panel(host, "Klient").Controls[0];
                    Assert.Equal(Environment.MachineName, ((ClientMachine)client.SelectedObject).ComputerName);

                    Assert.NotEmpty(Ui.List(host, "Video").Items);
                    Assert.Contains("PATH", column(Ui.List(host, "Miljövariabler"), 0));
                    Assert.Contains("/", column(Ui.List(host, "Enheter"), 0));
                    Assert.Equal("Drivrutin", Ui.List(host, "ODBC").Columns[0].Text);
                    Assert.Contains("Testdrivrutin", column(Ui.List(host, "ODBC"), 0));
                    Assert.Contains("4.8.09037", column(Ui.List(host, "Installerade .NET Framework"), 1));
                    Assert.Equal(new[] { "Fjarrhjalp.exe", "Licens.txt" }, column(Ui.List(host, "Cydemex PS"), 0));
                    Assert.Equal("Entre.dll", column(Ui.List(host, "CydemexEntré"), 0).Single());
                    Assert.NotEmpty(column(Ui.List(host, "CydemexEntré"), 1).Single());
                    Assert.Empty(Ui.List(host, "CydemexRekryt").Items);
                    Assert.Empty(Ui.List(host, "Systemhanteraren").Items);
                    Assert.IsType<ListView>(Ui.Panel(host, "Skrivare").Controls[0]);
                }
            }
            finally
            {
                using (RegistryKey drivers = Registry.LocalMachine.OpenSubKey(odbcKey, true))
                {
                    drivers.DeleteValue("Testdrivrutin");
                }
                Registry.LocalMachine.DeleteSubKey(frameworkKey);
            }
        }

        [Fact]
        public void ProgressRisesFromZeroToOneAndHidesTheBar()
        {
            using (var host = Ui.Start())
            {
                var progress = new List<double>();
                var evteTor = (EvteTor)host.GetInstance(typeof(EvteTor));
                evteTor.ProgressUpdate += (sender, e) => progress.Add(e.Progress);
                ((Alias)host.GetInstance(typeof(Alias))).SelectedConnection =
                    new Connection { Server = "localhost", Database = "CydemexPS", Username = "cydemex", Password = "Sommar2026" };

                Ui.Click(host.InformationForm, "toolButtonRefresh");

                Assert.Equal(0, progress.First());
                Assert.Equal(1, progress.Last());
                Assert.Equal(progress.OrderBy(value => value), progress);
                Assert.Contains(progress, value => value > 0 && value < 1);
                Assert.False(Ui.Field<ToolStripProgressBar>(host.InformationForm, "toolProgressBar").Visible);
                Assert.True(Ui.Field<TreeView>(host.InformationForm, "treeInformation").Enabled);
            }
        }

        [Fact]
        public void BrowsingShowsPanelsSortsColumnsAndRefreshKeepsTheLists()
        {
            using (var host = Ui.StartLoaded())
            {
                var tree = Ui.Field<TreeView>(host.InformationForm, "treeInformation");
                tree.SelectedNode = tree.Nodes[3].Nodes[1];
                Assert.True(Ui.Panel(host, "Miljövariabler").Visible);
                Assert.False(Ui.Panel(host, "Klient").Visible);

                ListView list = Ui.List(host, "Miljövariabler");
                int rows = list.Items.Count, columns = list.Columns.Count;
                MethodInfo columnClick = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);
                Action<int> click = index => columnClick.Invoke(list, new object[] { new ColumnClickEventArgs(index) });

                click(1);
                var values = column(list, 1);
                Assert.Equal(values.OrderBy(value => value, StringComparer.CurrentCultureIgnoreCase), values);
                click(1);
                Assert.Equal(values.Reverse(), column(list, 1));

                Ui.Click(host.InformationForm, "toolButtonRefresh");
                Assert.Same(list, Ui.List(host, "Miljövariabler"));
                Assert.Equal(rows, list.Items.Count);
                Assert.Equal(columns, list.Columns.Count);
                click(1);
                click(1);
                Assert.Equal(values.Reverse(), column(list, 1));
            }
        }

        [Fact]
        public void UserSessionLoadsByItselfOnceAConnectionIsChosen()
        {
            using (var host = Ui.Start("--usersession"))
            {
                System.Threading.Thread.Sleep(500);
                Application.DoEvents();
                Assert.False(Ui.Field<TreeView>(host.InformationForm, "treeInformation").Enabled);

                ((Alias)host.GetInstance(typeof(Alias))).SelectedConnection =
                    new Connection { Server = "localhost", Database = "CydemexPS", Username = "cydemex", Password = "Sommar2026" };

                Ui.WaitForLoad(host);
            }
        }
    }
}
