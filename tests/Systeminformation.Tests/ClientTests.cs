using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Plugin.EvteTor;
using Xunit;

namespace Systeminformation.Tests
{
    public class ClientTests
    {
        [Fact]
        public void LoadFillsTheClientPanelsFromThisMachine()
        {
            const string odbc = @"SOFTWARE\ODBC\ODBCINST.INI\ODBC Drivers", framework = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";
            Registry.LocalMachine.CreateSubKey(odbc).SetValue("Testdrivrutin", "Installed");
            Registry.LocalMachine.CreateSubKey(framework).SetValue("Version", "4.8.09037");
            try
            {
                using (var host = Ui.StartLoaded())
                {
                    Assert.Equal(Ui.Licensee, ((Customer)Ui.Panel<PropertyGrid>(host, "Licensinformation").SelectedObject).Name);
                    Assert.Equal(Environment.MachineName, ((ClientMachine)Ui.Panel<PropertyGrid>(host, "Klient").SelectedObject).ComputerName);
                    Assert.NotEmpty(Ui.Panel<ListView>(host, "Video").Items);
                    Assert.Contains("PATH", Ui.Column(Ui.Panel<ListView>(host, "Miljövariabler"), 0));
                    Assert.Contains("/", Ui.Column(Ui.Panel<ListView>(host, "Enheter"), 0));
                    Assert.Equal("Drivrutin", Ui.Panel<ListView>(host, "ODBC").Columns[0].Text);
                    Assert.Contains("Testdrivrutin", Ui.Column(Ui.Panel<ListView>(host, "ODBC"), 0));
                    Assert.Contains("4.8.09037", Ui.Column(Ui.Panel<ListView>(host, "Installerade .NET Framework"), 1));
                    Assert.Equal(new[] { "Fjarrhjalp.exe", "Licens.txt" }, Ui.Column(Ui.Panel<ListView>(host, "Cydemex PS"), 0));
                    Assert.NotEmpty(Ui.Column(Ui.Panel<ListView>(host, "CydemexEntré"), 1).Single());
                    Assert.Empty(Ui.Panel<ListView>(host, "CydemexRekryt").Items);
                    Assert.Empty(Ui.Panel<ListView>(host, "Systemhanteraren").Items);
                }
            }
            finally
            {
                Registry.LocalMachine.OpenSubKey(odbc, true).DeleteValue("Testdrivrutin");
                Registry.LocalMachine.DeleteSubKey(framework);
            }
        }

        [Fact]
        public void ProgressRisesFromZeroToOneAndHidesTheBar()
        {
            using (var host = Ui.Start())
            {
                var progress = new List<double>();
                ((EvteTor)host.GetInstance(typeof(EvteTor))).ProgressUpdate += (sender, e) => progress.Add(e.Progress);
                Ui.Choose(host, "localhost");
                Ui.Click(host, "toolButtonRefresh");

                Assert.Equal(0, progress.First());
                Assert.Equal(1, progress.Last());
                Assert.Equal(progress.OrderBy(value => value), progress);
                Assert.Contains(progress, value => value > 0 && value < 1);
                Assert.False(Ui.Field<ToolStripProgressBar>(host.InformationForm, "toolProgressBar").Visible);
                Assert.True(Ui.Tree(host).Enabled);
            }
        }

        [Fact]
        public void BrowsingShowsPanelsSortsColumnsAndRefreshKeepsTheLists()
        {
            using (var host = Ui.StartLoaded())
            {
                Ui.Tree(host).SelectedNode = Ui.Find(Ui.Tree(host).Nodes, "Miljövariabler");
                ListView list = Ui.Panel<ListView>(host, "Miljövariabler");
                Assert.True(list.Parent.Visible);
                Assert.False(Ui.Panel<PropertyGrid>(host, "Klient").Parent.Visible);

                int rows = list.Items.Count, columns = list.Columns.Count;
                MethodInfo columnClick = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);
                Action click = () => columnClick.Invoke(list, new object[] { new ColumnClickEventArgs(0) });
                var names = Ui.Column(list, 0);
                Assert.Equal(names.OrderBy(name => name, StringComparer.CurrentCultureIgnoreCase), names);
                click();
                Assert.Equal(names.Reverse(), Ui.Column(list, 0));
                click();
                Assert.Equal(names, Ui.Column(list, 0));

                Ui.Click(host, "toolButtonRefresh");
                Assert.Same(list, Ui.Panel<ListView>(host, "Miljövariabler"));
                Assert.Equal(rows, list.Items.Count);
                Assert.Equal(columns, list.Columns.Count);
                click();
                Assert.Equal(names.Reverse(), Ui.Column(list, 0));
            }
        }

        [Fact]
        public void UserSessionLoadsByItselfOnceAConnectionIsChosen()
        {
            using (var host = Ui.Start("--usersession"))
            {
                System.Threading.Thread.Sleep(500);
                Application.DoEvents();
                Assert.False(Ui.Tree(host).Enabled);
                Ui.Choose(host, "localhost");
                Ui.WaitFor(() => Ui.Tree(host).Enabled);
            }
        }
    }
}
