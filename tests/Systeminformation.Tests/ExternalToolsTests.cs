using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Plugin.EvteTor;
using Plugin.UI.EvteTor;
using Xunit;

namespace Systeminformation.Tests
{
    public class ExternalToolsTests
    {
        [Fact]
        public void SystemToolsListDescribeAndStartTheTools()
        {
            string started = Path.Combine(Ui.ProgramsFolder, "started.log");
            File.Delete(started);
            using (var host = Ui.StartLoaded())
            {
                var form = host.InformationForm;
                Ui.Click(host, "toolButtonRefresh");
                var links = Ui.Field<Panel>(form, "panelSystemTools").Controls.OfType<LinkLabel>().ToList();
                Assert.Equal(new[] { "Fjärrhjälp", "Loggboken" }, links.Select(link => link.Text));
                Assert.Equal(((EvteTor)host.GetInstance(typeof(EvteTor))).ClientMachine.CydemexPSPath + "/Fjarrhjalp.exe",
                    ((ExternalTool)links[0].Tag).TranslatedPath);
                Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.System) + "/eventvwr.exe",
                    ((ExternalTool)links[1].Tag).TranslatedPath);

                Action<string, LinkLabel> raise = (handler, link) => typeof(InformationForm)
                    .GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { link, EventArgs.Empty });
                raise("link_MouseHover", links[1]);
                Assert.Equal("Loggboken", Ui.Field<Label>(form, "labelCaption").Text);
                Assert.StartsWith("Loggboken visar", Ui.Field<Label>(form, "labelDescription").Text);

                raise("link_Click", links[0]);
                Ui.WaitFor(() => File.Exists(started));
                raise("link_Click", links[1]);
                Assert.True(form.Visible);
            }
        }
    }
}
