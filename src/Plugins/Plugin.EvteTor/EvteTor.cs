using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using log4net;
using PluginInterface;

namespace Plugin.EvteTor
{
    public delegate void ProgressUpdateEventHandler(object sender, ProgressUpdateEventArgs e);

    /// <summary>
    /// Hur långt insamlingen av information har kommit, från 0 till 1.
    /// </summary>
    public class ProgressUpdateEventArgs : EventArgs
    {
        private double progress;

        public ProgressUpdateEventArgs(double progress)
        {
            this.progress = progress;
        }

        public double Progress
        {
            get { return progress; }
        }
    }

    /// <summary>
    /// Systeminformationspluginen: samlar in information om klientdatorn och den valda
    /// databasen och gör rapporter av den.
    /// </summary>
    public class EvteTor
    {
        private ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private IPluginHost host;
        private ClientMachine clientMachine;
        private Database database;
        private List<DataTable> sqlInfos = new List<DataTable>();

        /// <summary>
        /// Meddelar hur långt insamlingen har kommit.
        /// </summary>
        public event ProgressUpdateEventHandler ProgressUpdate;

        /// <summary>
        /// Hämtar eller ställer in värdprogrammet.
        /// </summary>
        public IPluginHost Host
        {
            get { return host; }
            set { host = value; }
        }

        /// <summary>
        /// Hämtar värdprogrammets databasanslutningar.
        /// </summary>
        public Plugin.Alias.Alias Alias
        {
            get { return (Plugin.Alias.Alias)host.GetInstance(typeof(Plugin.Alias.Alias)); }
        }

        public ClientMachine ClientMachine
        {
            get { return clientMachine; }
        }

        public Database Database
        {
            get { return database; }
        }

        /// <summary>
        /// Tabellerna med avancerad databasinformation.
        /// </summary>
        public List<DataTable> SqlInfos
        {
            get { return sqlInfos; }
        }

        public RTFReportGenerator RTFGenerator
        {
            get { return new RTFReportGenerator(this); }
        }

        /// <summary>
        /// Samlar in informationen om klientdatorn och den valda databasen.
        /// </summary>
        public void LoadInformation()
        {
            Logger.Info("Hämtar systeminformation.");
            sqlInfos.Clear();
            onProgressUpdate(0);

            clientMachine = new ClientMachine();
            clientMachine.LoadSystem();
            onProgressUpdate(0.25);

            clientMachine.LoadDrivers();
            onProgressUpdate(0.5);

            clientMachine.LoadProgramFiles();
            onProgressUpdate(0.75);

            database = new Database();
            database.Load(Alias.GetDbCoreConnection(), Alias.Database);
            onProgressUpdate(1);
        }

        private void onProgressUpdate(double progress)
        {
            if (ProgressUpdate != null)
            {
                ProgressUpdate(this, new ProgressUpdateEventArgs(progress));
            }
        }

        #region HTML-rapport

        /// <summary>
        /// Skriver all insamlad information till en HTML-fil.
        /// </summary>
        public void GenerateReport(string file)
        {
            StringBuilder html = new StringBuilder();
            html.Append("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>Systeminformation för ")
                .Append(encode(clientMachine.ComputerName)).Append("</title></head><body>\n");

            addSection(html, "Åtgärder", RTFGenerator.GetActions());
            addSection(html, "Licensinformation", clientMachine.Customer);
            addSection(html, "Programfiler: Cydemex PS", clientMachine.CydemexPSProgramFiles);
            addSection(html, "Programfiler: CydemexEntré", clientMachine.CydemexEntreProgramFiles);
            addSection(html, "Programfiler: CydemexPSServices", clientMachine.CydemexPSServicesProgramFiles);
            addSection(html, "Programfiler: CydemexRekryt", clientMachine.CydemexRekrytProgramFiles);
            addSection(html, "Programfiler: CydemexRekrytKonfiguration", clientMachine.CydemexRekrytKonfigurationProgramFiles);
            addSection(html, "Programfiler: CydemexRekrytWebServices", clientMachine.CydemexRekrytWebServicesProgramFiles);
            addSection(html, "Programfiler: CydemexRekrytWebServicesKonfiguration", clientMachine.CydemexRekrytWebServicesKonfigurationProgramFiles);
            addSection(html, "Programfiler: Systemhanteraren", clientMachine.SystemManagerProgramFiles);
            addSection(html, "Klient", clientMachine);
            addSection(html, "Video", clientMachine.Video);
            addSection(html, "Miljövariabler", clientMachine.EnvironmentVariables);
            addSection(html, "Enheter", clientMachine.Drives);
            addSection(html, "Skrivare", clientMachine.Printers);
            addSection(html, "Databas", database);
            addSection(html, "Alias", Alias.SelectedConnection);
            addSection(html, "Säkerhetskopior", database.Backups);
            addSection(html, "Återläsningar", database.Restores);
            addSection(html, "Databasinställningar", database.DbParams);
            addSection(html, "Serverinställningar", database.ServerParams);
            addSection(html, "Indexinformation", database.IndexInformation);

            html.Append("<h2>Avancerad databasinformation</h2>\n");
            foreach (DataTable table in sqlInfos)
            {
                addTable(html, table);
            }

            addSection(html, "Installerade .NET Framework", clientMachine.Frameworks);
            addSection(html, "ODBC", clientMachine.DriversODBC);
            html.Append("</body></html>\n");

            File.WriteAllText(file, html.ToString(), Encoding.UTF8);
            Logger.Info("Rapporten har sparats i [" + file + "]");
        }

        /// <summary>
        /// Lägger till en lista som tabell med en kolumn för varje egenskap, eller ett objekt
        /// som namn och värde för varje egenskap som fönstret visar.
        /// </summary>
        private static void addSection(StringBuilder html, string caption, object data)
        {
            html.Append("<h2>").Append(encode(caption)).Append("</h2>\n<table border=\"1\">\n");
            IEnumerable list = data as IEnumerable;
            if (list == null && data != null)
            {
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(data, new Attribute[] { BrowsableAttribute.Yes }))
                {
                    addRow(html, "td", property.DisplayName, property.GetValue(data));
                }
            }
            else if (list != null)
            {
                bool first = true;
                foreach (object item in list)
                {
                    List<PropertyDescriptor> properties = TypeDescriptor.GetProperties(item).Cast<PropertyDescriptor>().ToList();
                    if (first)
                    {
                        addRow(html, "th", properties.Select(property => property.DisplayName).ToArray());
                        first = false;
                    }
                    addRow(html, "td", properties.Select(property => property.GetValue(item)).ToArray());
                }
            }
            html.Append("</table>\n");
        }

        private static void addTable(StringBuilder html, DataTable table)
        {
            html.Append("<table border=\"1\">\n");
            addRow(html, "th", table.Columns.Cast<DataColumn>().Select(column => column.ColumnName).ToArray());
            foreach (DataRow row in table.Rows)
            {
                addRow(html, "td", row.ItemArray);
            }
            html.Append("</table>\n");
        }

        private static void addRow(StringBuilder html, string cell, params object[] values)
        {
            html.Append("<tr>");
            foreach (object value in values)
            {
                html.AppendFormat("<{0}>{1}</{0}>", cell, encode(Convert.ToString(value)));
            }
            html.Append("</tr>\n");
        }

        private static string encode(string text)
        {
            return WebUtility.HtmlEncode(text);
        }

        #endregion
    }
}
