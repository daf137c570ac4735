using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Plugin.Alias;
using Plugin.UI.Tools;
using Xunit;

namespace Systeminformation.Tests
{
    public class WindowTests
    {
        [Fact]
        public void StartOpensTheDockedWindowWithItsTabsAndToolbar()
        {
            using (var host = Ui.Start())
            {
                var form = host.InformationForm;
                Assert.True(form.Visible);
                Assert.Same(host.DockPanel.Documents, form.Parent);
                Assert.Equal("Systeminformation", form.TabText);

                var tree = Ui.Field<TreeView>(form, "treeInformation");
                Assert.Equal(new[] { "Åtgärder", "Licensinformation", "Programfiler", "Klient", "Databas",
                    "Avancerad databasinformation", "Drivrutiner", "Systemverktyg" },
                    tree.Nodes.Cast<TreeNode>().Select(node => node.Text));
                Assert.Equal(32, tree.GetNodeCount(true));
                Assert.False(tree.Enabled);
                Assert.Equal(14, tree.ImageList.Images.Count);

                var toolbar = Ui.Field<ToolStrip>(form, "toolStripMain");
                Assert.Equal(new[] { "Uppdatera", "Skicka rapport", "Spara HTML rapport" },
                    toolbar.Items.OfType<ToolStripButton>().Select(item => item.Text));
                Assert.StartsWith("Ingen databas är vald.", Ui.Field<Label>(form, "labelInfo").Text);
            }
        }

        [Fact]
        public void RefreshWithoutConnectionAsksForOne()
        {
            using (var host = Ui.Start())
            {
                string message = Ui.ClickForMessage(host.InformationForm, "toolButtonRefresh");

                Assert.StartsWith("Du måste välja en databasanslutning i verktygsfältet", message);
                Assert.False(Ui.Field<TreeView>(host.InformationForm, "treeInformation").Enabled);
            }
        }

        [Fact]
        public void RefreshWithUnreachableServerSaysSo()
        {
            using (var host = Ui.Start())
            {
                ((Alias)host.GetInstance(typeof(Alias))).SelectedConnection =
                    new Connection { Server = "nosuchserver", Database = "CydemexPS", Username = "cydemex", Password = "x" };

                string message = Ui.ClickForMessage(host.InformationForm, "toolButtonRefresh");

                Assert.Equal("Det gick inte att ansluta till databasen.", message);
                Assert.False(Ui.Field<TreeView>(host.InformationForm, "treeInformation").Enabled);
            }
        }

        [Fact]
        public void UserCanCloseTheWindowOnlyOutsideAUserSession()
        {
            using (var host = Ui.Start("--usersession"))
            {
                host.DockPanel.TabStrip.Items["close"].PerformClick();
                Application.DoEvents();
                Assert.False(host.InformationForm.IsDisposed);
                Assert.True(host.InformationForm.Visible);
            }
            using (var host = Ui.Start())
            {
                host.DockPanel.TabStrip.Items["close"].PerformClick();
                Application.DoEvents();
                Assert.False(host.InformationForm.Visible);
            }
        }

        [Fact]
        public void ThreadSafeRunsCallsOnTheControlsThread()
        {
            using (var label = new Label())
            {
                label.CreateControl();
                int uiThread = Thread.CurrentThread.ManagedThreadId;
                int ranOn = 0;
                label.TextChanged += delegate { ranOn = Thread.CurrentThread.ManagedThreadId; };

                ThreadSafe.SetText(label, "direkt");
                Assert.Equal(uiThread, ranOn);

                ranOn = 0;
                var worker = new Thread(() => ThreadSafe.SetText(label, "från en annan tråd"));
                worker.Start();
                Ui.WaitFor(() => !worker.IsAlive);
                Assert.Equal(uiThread, ranOn);
                Assert.Equal("från en annan tråd", label.Text);
            }
        }

        [Fact]
        public void ColumnSorterSortsNumbersAsNumbersAndReversesOnSecondClick()
        {
            var listView = new ListView();
            listView.CreateControl();
            {
                foreach (var row in new[] { new[] { "b", "10" }, new[] { "a", "9" }, new[] { "c", "100" } })
                {
                    listView.Items.Add(new ListViewItem(row));
                }
                var sorted = new System.Func<int, string[]>(column =>
                    listView.Items.Cast<ListViewItem>().Select(item => item.SubItems[column].Text).ToArray());

                ListViewColumnSorter.Sort(ref listView, 1);
                Assert.Equal(new[] { "9", "10", "100" }, sorted(1));
                ListViewColumnSorter.Sort(ref listView, 1);
                Assert.Equal(new[] { "100", "10", "9" }, sorted(1));
                ListViewColumnSorter.Sort(ref listView, 0);
                Assert.Equal(new[] { "a", "b", "c" }, sorted(0));
            }
        }
    }
}
