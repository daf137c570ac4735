using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Plugin.EvteTor
{
    /// <summary>
    /// Gör sammanfattningen av den insamlade informationen och de åtgärder den pekar på.
    /// </summary>
    public class RTFReportGenerator
    {
        private EvteTor evteTor;

        public RTFReportGenerator(EvteTor evteTor)
        {
            this.evteTor = evteTor;
        }

        /// <summary>
        /// Tar fram de åtgärder som den insamlade informationen pekar på.
        /// </summary>
        public List<string> GetActions()
        {
            ClientMachine client = evteTor.ClientMachine;
            Database database = evteTor.Database;
            List<string> actions = new List<string>();

            if (client.Customer.Name == null)
            {
                actions.Add("Licensinformation saknas: filen " +
                    Path.Combine(client.CydemexPSPath, ClientMachine.LicenseFile) + " finns inte.");
            }

            if (database.Backups.Count == 0)
            {
                actions.Add("Databasen " + database.Name + " har aldrig säkerhetskopierats.");
            }

            foreach (DriveInformation drive in client.Drives)
            {
                if (drive.FreeSpace * 10 < drive.Size)
                {
                    actions.Add("Enheten " + drive.Name + " har bara " + drive.FreeSpace + " MB ledigt.");
                }
            }

            if (actions.Count == 0)
            {
                actions.Add("Inga åtgärder behövs.");
            }

            return actions;
        }

        /// <summary>
        /// Gör sammanfattningen som RTF.
        /// </summary>
        public string GenerateRTF()
        {
            StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Microsoft Sans Serif;}}\fs20 ");
            rtf.Append(@"\b ").Append(Escape("Systeminformation för " + evteTor.ClientMachine.ComputerName)).Append(@"\b0\par ");
            rtf.Append(Escape("Licensinnehavare: " + evteTor.ClientMachine.Customer.Name)).Append(@"\par ");
            rtf.Append(Escape("Databas: " + evteTor.Database.Name + " på " + evteTor.Alias.Server)).Append(@"\par\par ");
            rtf.Append(@"\b ").Append(Escape("Åtgärder")).Append(@"\b0\par ");
            foreach (string action in GetActions())
            {
                rtf.Append(Escape("- " + action)).Append(@"\par ");
            }
            return rtf.Append("}").ToString();
        }

        /// <summary>
        /// Skyddar de tecken som RTF reserverar och skriver tecken utanför ASCII som \u-koder.
        /// </summary>
        private static string Escape(string text)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '\\' || c == '{' || c == '}')
                {
                    escaped.Append('\\').Append(c);
                }
                else if (c > 127)
                {
                    escaped.Append(@"\u").Append((short)c).Append('?');
                }
                else
                {
                    escaped.Append(c);
                }
            }
            return escaped.ToString();
        }
    }
}
