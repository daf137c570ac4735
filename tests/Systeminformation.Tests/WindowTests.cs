using System.Linq;
using System.Threading;
using System.Windows.Forms;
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
                Assert.Equal(new[] { "Åtgärder", "Licensinformation", "Programfiler", "Klient", "Databas",
                    "Avancerad databasinformation", "Drivrutiner", "Systemverktyg" },
                    Ui.Tree(host).Nodes.Cast<TreeNode>().Select(node => node.Text));
                Assert.Equal(32, Ui.Tree(host).GetNodeCount(true));
                Assert.Equal(14, Ui.Tree(host).ImageList.Images.Count);
                Assert.False(Ui.Tree(host).Enabled);
                Assert.Equal(new[] { "Uppdatera", "Skicka rapport", "Spara HTML rapport" },
                    Ui.Field<ToolStrip>(form, "toolStripMain").Items.OfType<ToolStripButton>().Select(item => item.Text));
                Assert.StartsWith("Ingen databas är vald.", Ui.Field<Label>(form, "labelInfo").Text);
            }
        }

        [Fact]
        public void RefreshWithoutConnectionAsksForOne()
        {
            using (var host = Ui.Start())
            {
                Assert.StartsWith("Du måste välja en databasanslutning i verktygsfältet", Ui.RefreshForMessage(host));
                Assert.False(Ui.Tree(host).Enabled);
            }
        }

        [Fact]
        public void RefreshWithUnreachableServerSaysSo()
        {
            using (var host = Ui.Start())
            {
                Ui.Choose(host, "nosuchserver");
                Assert.Equal("Det gick inte att ansluta till databasen.", Ui.RefreshForMessage(host));
                Assert.False(Ui.Tree(host).Enabled);
            }
        }

        [Fact]
        public void UserCanCloseTheWindowOnlyOutsideAUserSession()
        {
            foreach (var runMode in new[] { "--usersession", null })
            {
                using (var host = runMode == null ? Ui.Start() : Ui.Start(runMode))
                {
                    host.DockPanel.TabStrip.Items["close"].PerformClick();
                    Application.DoEvents();
                    Assert.Equal(runMode != null, host.InformationForm.Visible);
                }
            }
        }

        [Fact]
        public void ThreadSafeRunsCallsOnTheControlsThread()
        {
            var label = new Label();
            label.CreateControl();
            int ranOn = 0;
            label.TextChanged += delegate { ranOn = Thread.CurrentThread.ManagedThreadId; };

            ThreadSafe.SetText(label, "direkt");
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, ranOn);

            ranOn = 0;
            var worker = new Thread(() => ThreadSafe.SetText(label, "från en annan tråd"));
            worker.Start();
            Ui.WaitFor(() => !worker.IsAlive);
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, ranOn);
        }

        [Fact]
        public void ColumnSorterSortsNumbersAsNumbersAndReversesOnSecondClick()
        {
            var listView = new ListView();
            listView.CreateControl();
            listView.Items.AddRange(new[] { new ListViewItem(new[] { "b", "10" }), new ListViewItem(new[] { "a", "9" }),
                new ListViewItem(new[] { "c", "100" }) });

            ListViewColumnSorter.Sort(ref listView, 1);
            Assert.Equal(new[] { "9", "10", "100" }, Ui.Column(listView, 1));
            ListViewColumnSorter.Sort(ref listView, 1);
            Assert.Equal(new[] { "100", "10", "9" }, Ui.Column(listView, 1));
            ListViewColumnSorter.Sort(ref listView, 0);
            Assert.Equal(new[] { "a", "b", "c" }, Ui.Column(listView, 0));
        }
    }
}
