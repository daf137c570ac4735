// Stand-in for the Cydemex PS system manager, the host program that loads the plug-ins and docks
// their windows: it does the host's part for the Systeminformation plug-in and no more. It takes
// the connection and the run mode from its command line:
//   Systemhanteraren.exe [--server S --database D --user U --password P] [--usersession]
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using log4net.Config;
using Plugin.Alias;
using Plugin.UI.EvteTor;
using PluginInterface;
using WeifenLuo.WinFormsUI.Docking;

namespace Systemhanteraren
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            BasicConfigurator.Configure();
            Application.Run(new MainForm(args));
        }
    }

    /// <summary>
    /// Huvudfönstret med dockningspanelen och pluginernas instanser.
    /// </summary>
    public class MainForm : Form, IPluginHost
    {
        private Dictionary<Type, object> instances = new Dictionary<Type, object>();
        private RunMode runMode = RunMode.Normal;

        public MainForm(string[] args)
        {
            Text = "Systemhanteraren";
            ClientSize = new Size(1000, 640);

            Connection connection = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--usersession")
                {
                    runMode = RunMode.UserSession;
                    continue;
                }
                connection = connection ?? new Connection { Username = string.Empty, Password = string.Empty };
                switch (args[i])
                {
                    case "--server": connection.Server = args[++i]; break;
                    case "--database": connection.Database = args[++i]; break;
                    case "--user": connection.Username = args[++i]; break;
                    case "--password": connection.Password = args[++i]; break;
                    default: throw new ArgumentException("Okänt argument: " + args[i]);
                }
            }

            instances[typeof(Alias)] = new Alias { SelectedConnection = connection };
            instances[typeof(Plugin.EvteTor.EvteTor)] = new Plugin.EvteTor.EvteTor { Host = this };

            DockPanel = new DockPanel { Dock = DockStyle.Fill };
            Controls.Add(DockPanel);
            InformationForm = new EvteTorUI { Host = this }.Start(DockPanel);
        }

        public DockPanel DockPanel { get; private set; }

        public InformationForm InformationForm { get; private set; }

        public RunMode RunMode
        {
            get { return runMode; }
        }

        public object GetInstance(Type type)
        {
            return instances[type];
        }
    }
}
