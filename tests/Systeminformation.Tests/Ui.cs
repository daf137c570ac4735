using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Plugin.UI.EvteTor;
using Systemhanteraren;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Systeminformation.Tests
{
    /// <summary>
    /// Starts the host as a user does and reaches into the window that it docks. The test's
    /// configuration points the program folder at CydemexProgram, which is laid out here.
    /// </summary>
    internal static class Ui
    {
        public static readonly string[] Connection =
            { "--server", "localhost", "--database", "CydemexPS", "--user", "cydemex", "--password", "Sommar2026" };

        public const string Licensee = @"Exempel & <Kommun> {AB}\";

        public static readonly string ProgramsFolder = Path.GetFullPath("CydemexProgram");

        static Ui()
        {
            string cydemexPS = Path.Combine(ProgramsFolder, "Cydemex PS");
            Directory.CreateDirectory(cydemexPS);
            Directory.CreateDirectory(Path.Combine(ProgramsFolder, "CydemexEntré"));
            Directory.CreateDirectory(Path.Combine(ProgramsFolder, "CydemexRekryt"));
            File.WriteAllText(Path.Combine(cydemexPS, "Licens.txt"), "Licensinnehavare=" + Licensee + "\nKundnummer=4711\n");
            File.WriteAllText(Path.Combine(cydemexPS, "Fjarrhjalp.exe"), "#!/bin/sh\necho started > \"$(dirname \"$0\")/../started.log\"\n");
            Process.Start("chmod", "+x \"" + Path.Combine(cydemexPS, "Fjarrhjalp.exe") + "\"").WaitForExit();
            File.Copy(typeof(Ui).Assembly.Location, Path.Combine(ProgramsFolder, "CydemexEntré", "Entre.dll"), true);
        }

        public static MainForm Start(params string[] args)
        {
            MainForm host = new MainForm(args);
            host.Show();
            Application.DoEvents();
            return host;
        }

        /// <summary>
        /// Starts the host with the sample connection and waits until the information is loaded.
        /// </summary>
        public static MainForm StartLoaded()
        {
            MainForm host = Start(Connection);
            WaitForLoad(host);
            return host;
        }

        public static void WaitForLoad(MainForm host)
        {
            WaitFor(() => Field<TreeView>(host.InformationForm, "treeInformation").Enabled);
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static object Call(object owner, Type type, string method, params object[] arguments)
        {
            return type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, arguments);
        }

        public static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(90), "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static void Click(InformationForm form, string button)
        {
            Field<ToolStripButton>(form, button).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Clicks the button and closes the message box that it opens; returns the message's text.
        /// </summary>
        public static string ClickForMessage(InformationForm form, string button)
        {
            string text = null;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    FieldInfo message = open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (message != null)
                    {
                        text = (string)message.GetValue(open);
                        timer.Stop();
                        open.Close();
                        return;
                    }
                }
            };
            timer.Start();
            Click(form, button);
            timer.Dispose();
            return text;
        }

        /// <summary>
        /// The list view in the panel that the tree node with this text shows.
        /// </summary>
        public static ListView List(MainForm host, string node)
        {
            return (ListView)Panel(host, node).Controls[0];
        }

        public static Control Panel(MainForm host, string node)
        {
            TreeView tree = Field<TreeView>(host.InformationForm, "treeInformation");
            return (Control)Find(tree.Nodes, node).Tag;
        }

        private static TreeNode Find(TreeNodeCollection nodes, string text)
        {
            foreach (TreeNode node in nodes)
            {
                TreeNode found = node.Text == text ? node : Find(node.Nodes, text);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
