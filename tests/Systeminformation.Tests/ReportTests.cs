using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Plugin.EvteTor;
using Xunit;

namespace Systeminformation.Tests
{
    public class ReportTests
    {
        [Fact]
        public void SummaryShowsWhatWasLoaded()
        {
            using (var host = Ui.StartLoaded())
            {
                string text = Ui.Panel<RichTextBox>(host, "Åtgärder").Text;
                Assert.Contains("Systeminformation för " + Environment.MachineName, text);
                Assert.Contains("Licensinnehavare: " + Ui.Licensee, text);
                Assert.Contains("Databas: CydemexPS på localhost", text);
            }
        }

        [Fact]
        public void HtmlReportHoldsEverySectionEncodedAndTheSqlTables()
        {
            using (var host = Ui.StartLoaded())
            {
                string file = Path.GetTempFileName();
                ((EvteTor)host.GetInstance(typeof(EvteTor))).GenerateReport(file);
                string html = File.ReadAllText(file);

                var positions = new[] { "Åtgärder", "Licensinformation", "Programfiler: Cydemex PS", "Klient", "Video",
                    "Miljövariabler", "Enheter", "Skrivare", "Databas", "Alias", "Säkerhetskopior", "Återläsningar",
                    "Databasinställningar", "Serverinställningar", "Indexinformation", "Avancerad databasinformation",
                    "Installerade .NET Framework", "ODBC" }.Select(section => html.IndexOf("<h2>" + WebUtility.HtmlEncode(section) + "</h2>")).ToArray();
                Assert.DoesNotContain(-1, positions);
                Assert.Equal(positions.OrderBy(position => position), positions);
                Assert.Contains("<tr><td>Licensinnehavare</td><td>Exempel &amp; &lt;Kommun&gt; {AB}\\</td></tr>", html);
                Assert.Contains("<th>Server default collation</th>", html);
                Assert.Equal(3, html.Split(new[] { "<th>SQLCollation</th>" }, StringSplitOptions.None).Length);
            }
        }

        [Fact]
        public void SendReportZipsTheReportAndHandsItToTheMailClient()
        {
            string zip = Path.Combine(Path.GetTempPath(), "Systemrapport.zip");
            string mail = Path.Combine(Environment.GetEnvironmentVariable("TMPDIR") ?? "/tmp", "MAPISendMail.txt");
            File.Delete(mail);
            using (var host = Ui.StartLoaded())
            {
                Ui.Click(host, "toolButtonSendReport");
            }

            using (var archive = new ZipFile(zip))
            {
                Assert.Equal("Systemrapport.html", archive.Cast<ZipEntry>().Single().Name);
            }
            string[] message = File.ReadAllLines(mail);
            Assert.Contains("Subject: Systeminformationsrapport för " + Environment.MachineName, message);
            Assert.Contains("To: teknik@support.example <SMTP:teknik@support.example>", message);
            Assert.Contains("Attachment: " + zip, message);
        }
    }
}
