using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Plugin.Alias;
using Systemhanteraren;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Systeminformation.Tests
{
    /// <summary>
    /// Starts the host as a user does and reaches into its window. The test's configuration
    /// points the program folder at CydemexProgram, laid out here.
    /// </summary>
    internal static class Ui
    {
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

        public static MainForm StartLoaded()
        {
            MainForm host = Start("--server", "localhost", "--database", "CydemexPS", "--user", "cydemex", "--password", "Sommar2026");
            WaitFor(() => Tree(host).Enabled);
            return host;
        }

        public static void Choose(MainForm host, string server)
        {
            ((Alias)host.GetInstance(typeof(Alias))).SelectedConnection =
                new Connection { Server = server, Database = "CydemexPS", Username = "cydemex", Password = "Sommar2026" };
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static TreeView Tree(MainForm host)
        {
            return Field<TreeView>(host.InformationForm, "treeInformation");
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

        public static void Click(MainForm host, string button)
        {
            Field<ToolStripButton>(host.InformationForm, button).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Clicks Uppdatera, closes the message box that it opens and returns the message.
        /// </summary>
        public static string RefreshForMessage(MainForm host)
        {
            string text = null;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                {
                    FieldInfo message = open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (message != null)
                    {
                        text = (string)message.GetValue(open);
                        timer.Stop();
                        open.Close();
                    }
                }
            };
            timer.Start();
            Click(host, "toolButtonRefresh");
            timer.Dispose();
            return text;
        }

        /// <summary>
        /// The first control in the panel that the tree node with this text shows.
        /// </summary>
        public static T Panel<T>(MainForm host, string node) where T : Control
        {
            return (T)((Control)Find(Tree(host).Nodes, node).Tag).Controls[0];
        }

        public static string[] Column(ListView list, int index)
        {
            return list.Items.Cast<ListViewItem>().Select(item => item.SubItems[index].Text).ToArray();
        }

        public static TreeNode Find(TreeNodeCollection nodes, string text)
        {
            return nodes.Cast<TreeNode>().Select(node => node.Text == text ? node : Find(node.Nodes, text))
                .FirstOrDefault(node => node != null);
        }
    }
}
