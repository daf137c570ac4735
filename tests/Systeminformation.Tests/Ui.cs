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
    /// Starts the host as a user does and reaches into the window that it docks.
    /// </summary>
    internal static class Ui
    {
        public static readonly string[] Connection =
            { "--server", "localhost", "--database", "CydemexPS", "--user", "cydemex", "--password", "Sommar2026" };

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
            WaitFor(() => Field<TreeView>(host.InformationForm, "treeInformation").Enabled);
            return host;
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static void Click(InformationForm form, string button)
        {
            Field<ToolStripButton>(form, button).PerformClick();
            Application.DoEvents();
        }
    }
}
