using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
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
                var links = Ui.Panel(host, "Systemverktyg").Controls.OfType<LinkLabel>().ToList();
                Assert.Equal(new[] { "Fjärrhjälp", "Loggboken" }, links.Select(link => link.Text));
                Assert.Equal(((Plugin.EvteTor.EvteTor)host.GetInstance(typeof(Plugin.EvteTor.EvteTor))).ClientMachine.CydemexPSPath + "/Fjarrhjalp.exe",
                    ((ExternalTool)links[0].Tag).TranslatedPath);
                Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.System) + "/eventvwr.exe",
                    ((ExternalTool)links[1].Tag).TranslatedPath);

                Ui.Call(form, typeof(InformationForm), "link_MouseHover", links[1], EventArgs.Empty);
                Assert.Equal("Loggboken", Ui.Field<Label>(form, "labelCaption").Text);
                Assert.StartsWith("Loggboken visar", Ui.Field<Label>(form, "labelDescription").Text);

                Ui.Call(form, typeof(InformationForm), "link_Click", links[0], EventArgs.Empty);
                Ui.WaitFor(() => File.Exists(started));
                Ui.Call(form, typeof(InformationForm), "link_Click", links[1], EventArgs.Empty);
                Assert.True(form.Visible);
            }
        }
    }
}
