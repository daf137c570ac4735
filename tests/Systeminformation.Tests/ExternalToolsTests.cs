using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Systeminformation.Tests
{
    public class ExternalToolsTests
    {
        [Fact]
        public void SystemToolsListsTheToolsOfTheXml()
        {
            using (var host = Ui.StartLoaded())
            {
                Panel panel = Ui.Field<Panel>(host.InformationForm, "panelSystemTools");
                foreach (Control c in panel.Controls) System.Console.WriteLine(c.GetType().Name + " " + c.Text + " " + c.Bounds + " " + c.Visible);
            }
        }
    }
}
