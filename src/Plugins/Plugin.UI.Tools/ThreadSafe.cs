using System.Windows.Forms;

namespace Plugin.UI.Tools
{
    /// <summary>
    /// Utför anrop mot kontroller på kontrollens egen tråd, så att de kan göras
    /// från en bakgrundstråd.
    /// </summary>
    public static class ThreadSafe
    {
        /// <summary>
        /// Kör anropet direkt om vi redan är på kontrollens tråd, annars via Invoke.
        /// </summary>
        private static void invoke(Control control, MethodInvoker method)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(method);
            }
            else
            {
                method();
            }
        }

        public static void AddControl(Control parent, Control control)
        {
            invoke(parent, delegate { parent.Controls.Add(control); });
        }

        public static void Remove(Control parent, Control control)
        {
            invoke(parent, delegate { parent.Controls.Remove(control); });
        }

        public static void Dispose(Control control)
        {
            invoke(control, delegate { control.Dispose(); });
        }

        public static void SetText(Control control, string text)
        {
            invoke(control, delegate { control.Text = text; });
        }

        public static void ToggleEnabled(Control control, bool enabled)
        {
            invoke(control, delegate { control.Enabled = enabled; });
        }

        public static void SendToBack(Control control)
        {
            invoke(control, delegate { control.SendToBack(); });
        }

        public static void SelectObject(PropertyGrid propertyGrid, object selectedObject)
        {
            invoke(propertyGrid, delegate { propertyGrid.SelectedObject = selectedObject; });
        }

        public static void SetRtf(RichTextBox richTextBox, string rtf)
        {
            invoke(richTextBox, delegate { richTextBox.Rtf = rtf; });
        }

        public static void AutoResizeColumns(DataGridView grid, DataGridViewAutoSizeColumnsMode mode)
        {
            invoke(grid, delegate { grid.AutoResizeColumns(mode); });
        }

        public static void SetReadOnly(DataGridView grid, bool readOnly)
        {
            invoke(grid, delegate { grid.ReadOnly = readOnly; });
        }

        public static void AllowUsersToAddRows(DataGridView grid, bool allow)
        {
            invoke(grid, delegate { grid.AllowUserToAddRows = allow; });
        }

        public static void RowHeadersVisible(DataGridView grid, bool visible)
        {
            invoke(grid, delegate { grid.RowHeadersVisible = visible; });
        }

        public static void SetDataSource(DataGridView grid, object dataSource)
        {
            invoke(grid, delegate { grid.DataSource = dataSource; });
        }

        public static class ListView
        {
            public static void addColumn(System.Windows.Forms.ListView listView, string text)
            {
                invoke(listView, delegate { listView.Columns.Add(text); });
            }

            public static void addItem(System.Windows.Forms.ListView listView, ListViewItem item)
            {
                invoke(listView, delegate { listView.Items.Add(item); });
            }

            public static void autoSizeColumns(System.Windows.Forms.ListView listView, ColumnHeaderAutoResizeStyle style)
            {
                invoke(listView, delegate { listView.AutoResizeColumns(style); });
            }

            public static void clear(System.Windows.Forms.ListView listView)
            {
                invoke(listView, delegate { listView.Clear(); });
            }
        }

        public static class TreeView
        {
            public static void SelectNode(System.Windows.Forms.TreeView treeView, TreeNode node)
            {
                invoke(treeView, delegate { treeView.SelectedNode = node; });
            }
        }

        public static class ToolStripItem
        {
            public static void ToggleVisible(System.Windows.Forms.ToolStripItem item, bool visible)
            {
                invoke(item.Owner, delegate { item.Visible = visible; });
            }
        }

        public static class ProgressBar
        {
            public static void Value(System.Windows.Forms.ProgressBar progressBar, int value)
            {
                invoke(progressBar, delegate { progressBar.Value = value; });
            }
        }
    }
}
