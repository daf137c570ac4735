// Stand-in for DockPanelSuite (WeifenLuo.WinFormsUI.Docking), which no package registry serves here:
// a dock panel that shows its documents one at a time under a tab strip with a close button.
using System;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    public enum DockState
    {
        Unknown,
        Float,
        Document
    }

    /// <summary>
    /// Ett fönster som kan dockas i en DockPanel.
    /// </summary>
    public class DockContent : Form
    {
        public DockState ShowHint { get; set; }

        public string TabText { get; set; }

        /// <summary>
        /// Dockar fönstret som dokument i panelen och visar det.
        /// </summary>
        public void Show(DockPanel dockPanel)
        {
            TopLevel = false;
            FormBorderStyle = FormBorderStyle.None;
            Dock = DockStyle.Fill;
            dockPanel.Documents.Controls.Add(this);
            dockPanel.TabStrip.Items.Add(new ToolStripLabel(TabText));
            dockPanel.TabStrip.Items.Add(new ToolStripButton("×", null, delegate { Close(); }) { Name = "close" });
            FormClosed += delegate { dockPanel.TabStrip.Items.Clear(); };
            if (dockPanel.IsHandleCreated)
            {
                Show();
            }
            else
            {
                // as in DockPanelSuite, the content is shown, and so loaded, once the panel is
                dockPanel.HandleCreated += delegate { dockPanel.BeginInvoke(new MethodInvoker(Show)); };
            }
        }
    }

    /// <summary>
    /// Panelen som håller de dockade fönstren.
    /// </summary>
    public class DockPanel : Panel
    {
        public DockPanel()
        {
            Documents = new Panel { Dock = DockStyle.Fill };
            TabStrip = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
            Controls.Add(Documents);
            Controls.Add(TabStrip);
        }

        public Panel Documents { get; private set; }

        public ToolStrip TabStrip { get; private set; }
    }
}
