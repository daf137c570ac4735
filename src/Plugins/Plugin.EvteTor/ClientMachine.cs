using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Plugin.EvteTor
{
    /// <summary>
    /// Information om klientdatorn: hårdvara, miljö, drivrutiner och Cydemex-programmens filer.
    /// </summary>
    public class ClientMachine
    {
        /// <summary>
        /// Filen i Cydemex PS-mappen som anger licensinnehavaren.
        /// </summary>
        public const string LicenseFile = "Licens.txt";

        private string programsFolder = ConfigurationManager.AppSettings["CydemexProgramsFolder"] ?? string.Empty;

        [DisplayName("Datornamn")]
        public string ComputerName
        {
            get { return Environment.MachineName; }
        }

        [DisplayName("Cydemex PS-mapp")]
        public string CydemexPSPath
        {
            get { return Path.Combine(programsFolder, "Cydemex PS"); }
        }

        [Browsable(false)]
        public Customer Customer { get; private set; }
        [Browsable(false)]
        public List<VideoInformation> Video { get; private set; }
        [Browsable(false)]
        public List<EnvironmentVariable> EnvironmentVariables { get; private set; }
        [Browsable(false)]
        public List<DriveInformation> Drives { get; private set; }
        [Browsable(false)]
        public List<Printer> Printers { get; private set; }
        [Browsable(false)]
        public List<Framework> Frameworks { get; private set; }
        [Browsable(false)]
        public List<OdbcDriver> DriversODBC { get; private set; }
        [Browsable(false)]
        public List<ProgramFile> CydemexPSProgramFiles { get; private set; }
        [Browsable(false)]
        public List<ProgramFile> CydemexEntreProgramFiles { get; private set; }
        [Browsable(false)]
        public List<ProgramFile> CydemexPSServicesProgramFiles { get; private set; }
        [Browsable(false)]
        public List<ProgramFile> CydemexRekrytProgramFiles { get; private set; }
        [Browsable(false)]
        public List<ProgramFile> CydemexRekrytKonfigurationProgramFiles { get; private set; }
        [Browsable(false)]
        public List<ProgramFile> CydemexRekrytWebServicesProgramFiles { get; private set; }
        [Browsable(false)]
        public List<ProgramFile> CydemexRekrytWebServicesKonfigurationProgramFiles { get; private set; }
        [Browsable(false)]
        public List<ProgramFile> SystemManagerProgramFiles { get; private set; }

        /// <summary>
        /// Hämtar skärmar, miljövariabler, enheter och skrivare.
        /// </summary>
        public void LoadSystem()
        {
            Video = new List<VideoInformation>();
            foreach (Screen screen in Screen.AllScreens)
            {
                Video.Add(new VideoInformation(screen));
            }

            EnvironmentVariables = new List<EnvironmentVariable>();
            foreach (DictionaryEntry variable in Environment.GetEnvironmentVariables())
            {
                EnvironmentVariables.Add(new EnvironmentVariable((string)variable.Key, (string)variable.Value));
            }

            Drives = new List<DriveInformation>();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.IsReady)
                {
                    Drives.Add(new DriveInformation(drive));
                }
            }

            Printers = new List<Printer>();
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                Printers.Add(new Printer(printer));
            }
        }

        /// <summary>
        /// Hämtar de installerade .NET Framework-versionerna och ODBC-drivrutinerna ur registret.
        /// </summary>
        public void LoadDrivers()
        {
            Frameworks = new List<Framework>();
            using (RegistryKey ndp = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP"))
            {
                foreach (string name in getSubKeyNames(ndp))
                {
                    using (RegistryKey version = ndp.OpenSubKey(name))
                    {
                        if (version.GetValue("Version") != null)
                        {
                            Frameworks.Add(new Framework(name, version));
                        }

                        // v4 har sina versioner i undernycklarna Client och Full
                        foreach (string profile in version.GetSubKeyNames())
                        {
                            using (RegistryKey profileKey = version.OpenSubKey(profile))
                            {
                                if (profileKey.GetValue("Version") != null)
                                {
                                    Frameworks.Add(new Framework(name + " " + profile, profileKey));
                                }
                            }
                        }
                    }
                }
            }

            DriversODBC = new List<OdbcDriver>();
            using (RegistryKey drivers = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ODBC\ODBCINST.INI\ODBC Drivers"))
            {
                if (drivers != null)
                {
                    foreach (string name in drivers.GetValueNames())
                    {
                        DriversODBC.Add(new OdbcDriver(name, Convert.ToString(drivers.GetValue(name))));
                    }
                }
            }
        }

        private static string[] getSubKeyNames(RegistryKey key)
        {
            return key == null ? new string[0] : key.GetSubKeyNames();
        }

        /// <summary>
        /// Hämtar licensinnehavaren och filerna i Cydemex-programmens mappar.
        /// </summary>
        public void LoadProgramFiles()
        {
            Customer = new Customer(Path.Combine(CydemexPSPath, LicenseFile));

            CydemexPSProgramFiles = getProgramFiles("Cydemex PS");
            CydemexEntreProgramFiles = getProgramFiles("CydemexEntré");
            CydemexPSServicesProgramFiles = getProgramFiles("CydemexPSServices");
            CydemexRekrytProgramFiles = getProgramFiles("CydemexRekryt");
            CydemexRekrytKonfigurationProgramFiles = getProgramFiles("CydemexRekrytKonfiguration");
            CydemexRekrytWebServicesProgramFiles = getProgramFiles("CydemexRekrytWebServices");
            CydemexRekrytWebServicesKonfigurationProgramFiles = getProgramFiles("CydemexRekrytWebServicesKonfiguration");
            SystemManagerProgramFiles = getProgramFiles("Systemhanteraren");
        }

        /// <summary>
        /// Hämtar filerna i programmets mapp. En mapp som saknas ger en tom lista.
        /// </summary>
        private List<ProgramFile> getProgramFiles(string program)
        {
            List<ProgramFile> files = new List<ProgramFile>();
            string folder = Path.Combine(programsFolder, program);
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    files.Add(new ProgramFile(new FileInfo(file)));
                }
            }
            return files;
        }
    }
}
