/*
 * Builds a docked window that shows facts about the client machine, installed program files and
 * the selected database as a tree of captions, where each tree node's Tag holds the panel to show.
 * InformationForm_Load creates the nodes and panels through addTab and subscribes to the plugin's
 * progress events. When the form is shown, a background thread waits for a connection in
 * user-session mode and then calls getData, which tests the connection, asks the EvteTor plugin to
 * load its information and fills each panel with a property grid, list view, data grid or rich
 * text box from the get...ForPanel helpers. Toolbar buttons save an HTML report, or write it to a
 * temp folder, zip it and open a mail message with the archive attached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using log4net;
using PluginInterface;
using Plugin.EvteTor;
using Plugin.Alias;
using Plugin.UI.Tools;
using WeifenLuo.WinFormsUI.Docking;
using ICSharpCode.SharpZipLib.Zip;
using Cydemex.CydemexPS.Server.DbCore;
using System.ComponentModel;

namespace Plugin.UI.EvteTor
{
    /// <summary>
    /// Detta fönster visar information om datorsystemet och har verktyg för att 
    /// rapportera informationen till tekniksupport.
    /// </summary>
    public partial class InformationForm : DockContent
    {
        /// <summary>
        /// Used only by the report-sending methods, for progress messages and for errors that are
        /// logged rather than shown.
        /// </summary>
        private ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Gives access to the host, which resolves both the Alias plugin and the EvteTor plugin
        /// through GetInstance.
        /// </summary>
        private EvteTorUI evteTorUI;
        private Plugin.Alias.Alias alias;
        /// <summary>
        /// Null until setToolTips first runs; LoadExternalTools then replaces it with a new list on
        /// every getData call.
        /// </summary>
        private List<ExternalTool> externalTools;

        /// <summary>
        /// Filled through the out parameter of addTab in InformationForm_Load; tabSummary is
        /// selected at the end of getData to show the summary.
        /// </summary>
        private TreeNode tabSummary;
        private TreeNode tabFiles;
        private TreeNode tabLicense;
        private TreeNode tabFile;
        private TreeNode tabClient;
        private TreeNode tabVideo;
        private TreeNode tabEnv;
        private TreeNode tabDrives;
        private TreeNode tabPrinters;
        private TreeNode tabFrameworks;
        private TreeNode tabInstalledFrameworks;
        private TreeNode tabODBC;
        private TreeNode tabSystemTools;
        private TreeNode tabDatabase;
        private TreeNode tabAlias;
        private TreeNode tabBackups;
        private TreeNode tabRestores;
        private TreeNode tabDbParams;
        private TreeNode tabServerParams;
        private TreeNode tabIndexInformation;
        private TreeNode tabHelpDatabase;
        private TreeNode tabHelpDb;
        private TreeNode tabHelpSort;
        private TreeNode tabDbCollation;
        private TreeNode tabTempDbCollation;

        /// <summary>
        /// Each panel is created by addTab when it is still null, added to the form as a
        /// fill-docked child and stored as its node's Tag. panelTools is the exception: it is set
        /// to the designer's panelSystemTools before addTab sees it.
        /// </summary>
        private Panel panelSummary;
        private Panel panelLicense;
        private Panel panelFiles;
        private Panel panelCydemex;
        private Panel panelSystemManager;
        private Panel panelCydemexEntre;
        private Panel panelCydemexPSServices;
        private Panel panelCydemexRekryt;
        private Panel panelCydemexRekrytKonfiguration;
        private Panel panelCydemexRekrytWebServices;
        private Panel panelCydemexRekrytWebServicesKonfiguration;
        private Panel panelClient;
        private Panel panelVideo;
        private Panel panelEnvironmentVariables;
        private Panel panelDrives;
        private Panel panelPrinters;
        private Panel panelFrameworks;
        private Panel panelInstalledFrameworks;
        private Panel panelODBC;
        private Panel panelTools;
        private Panel panelDatabase;
        private Panel panelAlias;
        private Panel panelBackups;
        private Panel panelRestores;
        private Panel panelDbParams;
        private Panel panelServerParams;
        private Panel panelIndexInformation;
        private Panel panelHelpDb;
        private Panel panelHelpSort;
        private Panel panelDbCollation;
        private Panel panelTempDbCollation;

        public InformationForm(EvteTorUI evteTorUI)
        {
            InitializeComponent();

            this.evteTorUI = evteTorUI;
            // The host returns a shared instance, so a cast failure here would mean the host
            // registered a different type under this key.
            alias = (Plugin.Alias.Alias)evteTorUI.Host.GetInstance(typeof(Plugin.Alias.Alias));
        }
     
        Plugin.EvteTor.EvteTor evteTor;

        /// <summary>
        /// Hämtar eller ställer in detta formulärs systeminformationsplugin.
        /// </summary>
        public Plugin.EvteTor.EvteTor EvteTor
        {
            // Lazy lookup: the first read asks the host for the plugin and caches it in the field,
            // while the setter lets a caller inject one. LoadExternalTools reads the field
            // directly and relies on this getter having already run.
            get
            {
                if (evteTor == null)
                {
                    evteTor = (Plugin.EvteTor.EvteTor)evteTorUI.Host.GetInstance(typeof(Plugin.EvteTor.EvteTor));
                }

                return evteTor;
            }
            set { evteTor = value; }
        }






        #region Panel-hanterings-metoder

        /// <summary>
        /// Hämtar den dataGridView som ligger inbäddad i det valda panelen.
        /// Om inget finns skapas ett nytt grid och adderas till panelen.
        /// </summary>
        /// <returns></returns>
        private static DataGridView getDataGridViewForPanel(Panel panel)
        {
            // Reuses the first grid already in the panel, so a refresh from getData rebinds the
            // same grid instead of creating a second one.
            DataGridView dataGrid = null;

            foreach (Control control in panel.Controls)
            {
                if (control is DataGridView)
                {
                    dataGrid = (DataGridView)control;
                    break;
                }
            }

            if (dataGrid == null)
            {
                dataGrid = new DataGridView();
            }

            dataGrid.Dock = DockStyle.Fill;
            ThreadSafe.AddControl(panel, dataGrid);

            return dataGrid;
        }

        /// <summary>
        /// Hämtar den propertyGrid som ligger inbäddad i det valda panelen.
        /// Om inget finns skapas ett nytt grid och adderas till panelen.
        /// </summary>
        /// <returns></returns>
        private static PropertyGrid getPropertyGridForPanel(Panel panel)
        {
            // Same reuse scheme as the data grid: the first PropertyGrid in the panel is returned,
            // otherwise a new one is made.
            PropertyGrid propertyGrid = null;

            foreach (Control control in panel.Controls)
            {
                if (control is PropertyGrid)
                {
                    propertyGrid = (PropertyGrid)control;
                    break;
                }
            }

            if (propertyGrid == null)
            {
                propertyGrid = new PropertyGrid();
            }

            propertyGrid.Dock = DockStyle.Fill;
            propertyGrid.ToolbarVisible = false;
            propertyGrid.HelpVisible = false;
            // Disabling the grid makes it display-only, so the user cannot edit the plugin objects
            // that SelectObject puts in it.
            propertyGrid.Enabled = false;

            ThreadSafe.AddControl(panel, propertyGrid);

            return propertyGrid;
        }

        private static void addControlToPanel(Panel panel, Control control)
        {
            control.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Hämtar den richtextBox som ligger inbäddad i det valda panelen.
        /// Om inget finns skapas ett nytt grid och adderas till panelen.
        /// </summary>
        /// <returns></returns>
        private static RichTextBox getRichTextBoxForPanel(Panel panel)
        {
            // Only the summary panel uses this. InformationForm_Load creates the box early, and
            // getData later finds the same box again to load the RTF report.
            RichTextBox richTextBox = null;

            foreach (Control control in panel.Controls)
            {
                if (control is RichTextBox)
                {
                    richTextBox = (RichTextBox)control;
                    break;
                }
            }

            if (richTextBox == null)
            {
                richTextBox = new RichTextBox();
            }

            richTextBox.BorderStyle = BorderStyle.FixedSingle;
            richTextBox.ReadOnly = true;
            richTextBox.BackColor = Color.White;

            ThreadSafe.AddControl(panel, richTextBox);

            return richTextBox;
        }

        /// <summary>
        /// Hämtar den listView som ligger inbäddad i det valda panelen.
        /// Om inget finns skapas ett nytt grid och adderas till panelen.
        /// </summary>
        /// <returns></returns>
        private static ListView getListViewForPanel(Panel panel)
        {
            // Returns the panel's existing list when there is one, so a refresh refills the same
            // control.
            ListView listView = null;

            foreach (Control control in panel.Controls)
            {
                if (control is ListView )
                {
                    listView = (ListView)control;
                    break;
                }
            }

            if (listView == null)
            {
                // The handlers are attached only when a list is created. A reused list therefore
                // never gets a second subscription, which would otherwise sort or redraw twice per
                // event.
                listView = new ListView();
                listView.ColumnClick += new ColumnClickEventHandler(listView_ColumnClick);
                listView.VisibleChanged += new EventHandler(listView_VisibleChanged);
            }
            // Empties the reused list before fillListWithData adds its columns and rows again.
            ThreadSafe.ListView.clear(listView);

            listView.View = View.Details;
            listView.Scrollable = true;
            listView.FullRowSelect = true;


            addControlToPanel(panel, listView);
            ThreadSafe.AddControl(panel, listView);

            // Starts each list sorted ascending on its first column; listView_ColumnClick changes
            // the column afterwards.
            ListViewColumnSorter.Sort(ref listView, 0, System.Windows.Forms.SortOrder.Ascending);

            return listView;
        }

        /// <summary>
        /// Fyller den sökta listView:en med data ur den angivna collectionen baserat på vilka
        /// properties som har DisplayName-attribut.
        /// </summary>
        /// <param name="listView">Listview som ska fyllas med data</param>
        /// <param name="data">Lista med data att visa</param>
        private void fillListWithData(ListView listView, IEnumerable data)
        {
            // A null collection leaves the list empty without columns.
            if (data == null)
            {
                return;
            }

            object dataObject = null;

            var enumerator = data.GetEnumerator();
            // Columns come from the first element only. An empty collection, or a null first
            // element, returns before any column is added.
            if (enumerator.MoveNext())
            {
                dataObject = enumerator.Current;
            }
            
            if (dataObject == null)
            {
                return;
            }

            var columns = new ListView.ColumnHeaderCollection(listView);

            string displayName;
            object[] customAttributes;
            // Each public property becomes one column, named by its DisplayName attribute when
            // present and by the property name otherwise. For example, a property Size marked
            // [DisplayName("Storlek")] gives the header "Storlek".
            foreach (PropertyInfo info in dataObject.GetType().GetProperties())
            {
                displayName = info.Name;

                customAttributes = info.GetCustomAttributes(
                    typeof(DisplayNameAttribute), false);
                if (customAttributes.Length > 0)
                {
                    displayName = ((DisplayNameAttribute)customAttributes[0]).DisplayName;
                }

                ThreadSafe.ListView.addColumn(listView, displayName);
            }

            ListViewItem item;
            bool first;
            foreach (var dataItem in data)
            {
                item = new ListViewItem();
                first = true;
                // Values are added in the order GetProperties returns them. The first property
                // fills the item text, and each later one adds a subitem, which matches the column
                // order built above.
                foreach (PropertyInfo info in dataItem.GetType().GetProperties())
                {
                    if (first)
                    {
                        item.Text = getItemString(info.GetValue(dataItem, null));
                        first = false;
                    }
                    else
                    {
                        item.SubItems.Add(getItemString(info.GetValue(dataItem, null)));
                    }
                }

                ThreadSafe.ListView.addItem(listView, item);
            }

            // Sizes the columns to their cell contents once all rows are in.
            ThreadSafe.ListView.autoSizeColumns(listView,
                ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        /// <summary>
        /// Null values are passed on as null rather than as an empty string; other values use their
        /// own ToString.
        /// </summary>
        private string getItemString(object value)
        {
            if (value == null)
            {
                return null;
            }

            return value.ToString();
        }


        /// <summary>
        /// Creates the panel when the ref argument is null, adds it to the form as a fill-docked
        /// child and brings it forward. It then adds a node under the parent, or at the root when
        /// the parent is null, and stores the panel in the node's Tag so that
        /// treeInformation_AfterSelect can show it. The same icon index is used for the selected
        /// and unselected states.
        /// </summary>
        private void addTab(string caption, TreeNode parent, int iconIndex, 
            out TreeNode node, ref Panel panel)
        {
            if (panel == null)
            {
                panel = new Panel();
            }
            Controls.Add(panel);
            panel.Dock = DockStyle.Fill;
            panel.BringToFront();

            if (parent == null)
            {
                node = treeInformation.Nodes.Add(caption);
            }
            else
            {
                node = parent.Nodes.Add(caption);
            }

            node.Tag = panel;
            node.ImageIndex = iconIndex;
            node.SelectedImageIndex = iconIndex;
        }


        /// <summary>
        /// Root-level overload; it passes a null parent.
        /// </summary>
        private void addTab(string caption, int iconIndex, out TreeNode node, ref Panel panel)
        {
            addTab(caption, null, iconIndex, out node, ref panel);
        }

        #endregion

        #region Utskrifts-metoder

        /// <summary>
        /// Delegates to the plugin's generator, which getData uses to build the summary text.
        /// </summary>
        public RTFReportGenerator RTFGenerator
        {
            get 
            {
                return EvteTor.RTFGenerator;
            }
        }


        #endregion

        #region Håll reda på, visa och dölj panelerna


        /// <summary>
        /// Visa endast det valda panelen.
        /// </summary>
        /// <param name="panel"></param>
        private void showPanel(Panel panel)
        {
            // Walks the form's direct children and makes exactly one Panel visible. Every Panel
            // placed directly on the form takes part, including those added by the designer.
            foreach (Control control in this.Controls)
            {
                if (control is Panel)
                {
                    Panel currentPanel = (Panel)control;
                    bool show = (currentPanel == panel);
                    currentPanel.Visible = show;
                }
            }
        }

        #endregion
    
        /// <summary>
        /// Försöker fylla panelerna med data
        /// </summary>
        private void getData()
        {
            #region AlertToFix

            // Nothing is loaded without a chosen connection. The message box is shown even when
            // getData runs on the worker thread from GetInfo.
            if (!EvteTor.Alias.HasSelection)
            {
                MessageBox.Show("Du måste välja en databasanslutning i verktygsfältet innan " +
                    "du försöker hämta informationen!", "Välj anslutning", MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                return;
            }

            try
            {
                // Opens and immediately disposes a connection with a timeout of 30 only to test
                // that the server is reachable. Only SqlException is caught here; any other
                // exception propagates to the caller.
                using (var dbCon = new DbCoreConnection(
                    EvteTor.Alias.Server,
                    EvteTor.Alias.Database,
                    EvteTor.Alias.Username,
                    EvteTor.Alias.Password,
                    30,
                    null))
                {
                }
            }
            catch (SqlException)
            {
                MessageBox.Show("Det gick inte att ansluta till databasen.", "Anslutningsfel",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // Shows the wait text on the label that InformationForm_Load brought to the front; the
            // end of getData sends it back.
            ThreadSafe.SetText(labelInfo, "Information hämtas, var god vänta.");
            #endregion

            // Runs before the panels are filled, since every panel below reads ClientMachine,
            // Database or Alias data from the plugin.
            EvteTor.LoadInformation();
            
            

            #region Panel-fyllning


            // The license panel shows the customer object of the client machine as read-only
            // properties.
            PropertyGrid propertyGrid = getPropertyGridForPanel(panelLicense);
            ThreadSafe.SelectObject(propertyGrid, EvteTor.ClientMachine.Customer);

            //Klient
            propertyGrid = getPropertyGridForPanel(panelClient);
            ThreadSafe.SelectObject(propertyGrid, EvteTor.ClientMachine);

            ListView videos = getListViewForPanel(panelVideo);
            fillListWithData(videos, EvteTor.ClientMachine.Video);

            ListView drives = getListViewForPanel(panelDrives);
            fillListWithData(drives, EvteTor.ClientMachine.Drives);

            ListView environmentVariables = getListViewForPanel(panelEnvironmentVariables);
            fillListWithData(environmentVariables, EvteTor.ClientMachine.EnvironmentVariables);

            ListView printers = getListViewForPanel(panelPrinters);
            fillListWithData(printers, EvteTor.ClientMachine.Printers);

            ListView frameworks = getListViewForPanel(panelInstalledFrameworks);
            fillListWithData(frameworks, EvteTor.ClientMachine.Frameworks);

            ListView drivers = getListViewForPanel(panelODBC);
            fillListWithData(drivers, EvteTor.ClientMachine.DriversODBC);

            //Filer
            ListView cydemexProgramFilesFiles = getListViewForPanel(panelCydemex);
            // Each program-file panel gets its own list from the matching ClientMachine
            // collection; the panels come from the Programfiler branch built in
            // InformationForm_Load.
            fillListWithData(cydemexProgramFilesFiles, EvteTor.ClientMachine.CydemexPSProgramFiles);

            ListView systemManagerProgramFiles = getListViewForPanel(panelSystemManager);
            fillListWithData(systemManagerProgramFiles, EvteTor.ClientMachine.SystemManagerProgramFiles);

            ListView cydemexEntreProgramFiles = getListViewForPanel(panelCydemexEntre);
            fillListWithData(cydemexEntreProgramFiles, EvteTor.ClientMachine.CydemexEntreProgramFiles);

            ListView cydemexPSServicesProgramFiles = getListViewForPanel(panelCydemexPSServices);
            fillListWithData(cydemexPSServicesProgramFiles, EvteTor.ClientMachine.CydemexPSServicesProgramFiles);

            ListView cydemexRekrytProgramFiles = getListViewForPanel(panelCydemexRekryt);
            fillListWithData(cydemexRekrytProgramFiles, EvteTor.ClientMachine.CydemexRekrytProgramFiles);

            ListView cydemexRekrytKonfigurationProgramFiles = getListViewForPanel(panelCydemexRekrytKonfiguration);
            fillListWithData(cydemexRekrytKonfigurationProgramFiles, EvteTor.ClientMachine.CydemexRekrytKonfigurationProgramFiles);

            ListView cydemexRekrytWebServicesProgramFiles = getListViewForPanel(panelCydemexRekrytWebServices);
            fillListWithData(cydemexRekrytWebServicesProgramFiles, EvteTor.ClientMachine.CydemexRekrytWebServicesProgramFiles);

            ListView cydemexRekrytWebServicesKonfigurationProgramFiles = getListViewForPanel(panelCydemexRekrytWebServicesKonfiguration);
            fillListWithData(cydemexRekrytWebServicesKonfigurationProgramFiles, EvteTor.ClientMachine.CydemexRekrytWebServicesKonfigurationProgramFiles);

            //Databas
            propertyGrid = getPropertyGridForPanel(panelDatabase);
            ThreadSafe.SelectObject(propertyGrid, EvteTor.Database);

            propertyGrid = getPropertyGridForPanel(panelAlias);
            // Shows the connection currently chosen in the Alias plugin, the same one that was
            // tested above.
            ThreadSafe.SelectObject(propertyGrid, EvteTor.Alias.SelectedConnection);

            ListView backups = getListViewForPanel(panelBackups);
            fillListWithData(backups, EvteTor.Database.Backups);

            ListView restores = getListViewForPanel(panelRestores);
            fillListWithData(restores, EvteTor.Database.Restores);

            ListView dbParams = getListViewForPanel(panelDbParams);
            fillListWithData(dbParams, EvteTor.Database.DbParams);

            ListView serverParams = getListViewForPanel(panelServerParams);
            fillListWithData(serverParams, EvteTor.Database.ServerParams);

            ListView indexInformation = getListViewForPanel(panelIndexInformation);
            fillListWithData(indexInformation, EvteTor.Database.IndexInformation);

            DataGridView grid = getDataGridViewForPanel(panelHelpDb);
            // The database name is placed inside a quoted SQL literal. escapeSqlLiteral doubles
            // any apostrophe, so a name such as O'Brien becomes 'O''Brien'.
            fillDataGrid(grid, string.Format("sp_helpdb '{0}'", escapeSqlLiteral(EvteTor.Alias.Database)));

            grid = getDataGridViewForPanel(panelHelpSort);
            fillDataGrid(grid, "sp_helpsort");

            grid = getDataGridViewForPanel(panelDbCollation);
            fillDataGrid(grid, string.Format(
                "SELECT DATABASEPROPERTYEX('{0}', 'Collation')  SQLCollation;",
                    escapeSqlLiteral(EvteTor.Alias.Database)));

            grid = getDataGridViewForPanel(panelTempDbCollation);
            // tempdb is a fixed name, so this statement needs no escaping.
            fillDataGrid(grid,
                "SELECT DATABASEPROPERTYEX('tempdb', 'Collation')  SQLCollation;");

   
            //Sammanfattningen
            setToolTips();
            RichTextBox richTextBox = getRichTextBoxForPanel(panelSummary);
            // The summary RTF is built last, after every other panel has been filled from the same
            // loaded plugin state.
            ThreadSafe.SetRtf(richTextBox, RTFGenerator.GenerateRTF());

            #endregion

            // Enables the tree, hides the wait label and selects the summary node. Selecting the
            // node raises AfterSelect, which calls showPanel with the summary panel.
            ThreadSafe.ToggleEnabled(treeInformation, true);
            ThreadSafe.SendToBack(labelInfo);
            ThreadSafe.TreeView.SelectNode(treeInformation, tabSummary);
        }

        /// <summary>
        /// Dubblerar apostrofer så att värdet kan ligga i en SQL-sträng.
        /// </summary>
        private static string escapeSqlLiteral(string value)
        {
            // Null passes through unchanged; otherwise each ' becomes '', so "a'b" becomes "a''b".
            if (value == null)
            {
                return null;
            }

            return value.Replace("'", "''");
        }

        private void fillDataGrid(DataGridView grid, string selectStatement)
        {
            // Each call makes a new table and appends it to the plugin's SqlInfos, so one getData
            // run adds four tables. The invariant locale keeps the table's formatting independent
            // of the user's culture.
            DataTable sqlInfo = new DataTable();
            EvteTor.SqlInfos.Add(sqlInfo);
            sqlInfo.Locale = System.Globalization.CultureInfo.InvariantCulture;
            // Runs the statement on the Alias plugin's connection and fills the table before it is
            // bound.
            EvteTor.Alias.GetDbCoreConnection().Fill(selectStatement, sqlInfo, false);

            // The grid is bound through a BindingSource, and its read-only, no-new-row and
            // no-row-header settings are applied before the data source is set.
            BindingSource source = new BindingSource();
            source.DataSource = sqlInfo;

            ThreadSafe.AutoResizeColumns(grid, DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader);
            ThreadSafe.SetReadOnly(grid, true);
            ThreadSafe.AllowUsersToAddRows(grid, false);
            ThreadSafe.RowHeadersVisible(grid, false);
            ThreadSafe.SetDataSource(grid, source);
        }

        /// <summary>
        /// Tar fram tooltips att visa för de externa verktygen.
        /// </summary>
        private void setToolTips()
        {
            // Reloads the tool list, then removes the previous run's LinkLabels. Iterating a
            // copied ArrayList is needed because removing controls while enumerating the live
            // Controls collection would change it during the loop.
            LoadExternalTools();

            //ta bort existerande kontroller
            foreach (Control control in new ArrayList(panelSystemTools.Controls))
            {
                if (control is LinkLabel)
                {
                    ThreadSafe.Remove(panelSystemTools, control);
                    ThreadSafe.Dispose(control);

                }
            }

            // Links are stacked in one column 136 wide, starting at left 5 and top 56. Each link
            // adds 20 to top, so the first three sit at 56, 76 and 96.
            const int height = 20;
            int left = 5;
            int top = 56;

            foreach (ExternalTool tool in ExternalTools)
            {
                LinkLabel link = new LinkLabel();
                link.Text = tool.Name;
                link.Tag = tool;
                link.TextAlign = ContentAlignment.MiddleLeft;
                link.AutoSize = false;
                link.Height = height;
                link.Width = 136;
                link.Left = left;
                link.Top = top;

                top = top + height;
                // Click runs the tool, hover fills the caption and description labels, and enter
                // and leave change the background colour.
                link.Click += new EventHandler(link_Click);
                link.MouseHover += new EventHandler(link_MouseHover);
                link.MouseEnter += new EventHandler(link_MouseEnter);
                link.MouseLeave += new EventHandler(link_MouseLeave);

                ThreadSafe.AddControl(panelSystemTools, link);
            }
        }

        /// <summary>
        /// Restores the normal background when the pointer leaves, undoing link_MouseEnter.
        /// </summary>
        private void link_MouseLeave(object sender, EventArgs e)
        {
            ((LinkLabel)sender).BackColor = SystemColors.Control;
        }

        private void link_MouseEnter(object sender, EventArgs e)
        {
            ((LinkLabel)sender).BackColor = SystemColors.ControlDark;
        }

        /// <summary>
        /// Reads the ExternalTool stored in the link's Tag by setToolTips and shows its name and
        /// trimmed description.
        /// </summary>
        private void link_MouseHover(object sender, EventArgs e)
        {
            if (sender is LinkLabel)
            {
                LinkLabel linkLabel = (LinkLabel)sender;
                if ((linkLabel.Tag != null) && (linkLabel.Tag is ExternalTool))
                {
                    labelDescription.Text = ((ExternalTool)linkLabel.Tag).Description.Trim();
                    labelCaption.Text = ((ExternalTool)linkLabel.Tag).Name;
                }
            }
        }

        /// <summary>
        /// Runs the tool stored in the Tag; links without an ExternalTool do nothing.
        /// </summary>
        private void link_Click(object sender, EventArgs e)
        {
            if (sender is LinkLabel)
            {
                LinkLabel linkLabel = (LinkLabel)sender;
                if ((linkLabel.Tag != null) && (linkLabel.Tag is ExternalTool))
                {
                    ((ExternalTool)linkLabel.Tag).Execute();
                }
            }
        }

        #region UI events

        private void InformationForm_ImeModeChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Builds the whole tree and its panels once. The summary rich text box is created here, so
        /// the summary panel has its control before any data arrives.
        /// </summary>
        private void InformationForm_Load(object sender, EventArgs e)
        {
            #region Create tabs

            // Summering
            addTab("Åtgärder", 0, out tabSummary, ref panelSummary);
            RichTextBox richTextBox = getRichTextBoxForPanel(panelSummary);
            addControlToPanel(panelSummary, richTextBox);

            //Licensinformation
            addTab("Licensinformation", 1, out tabLicense, ref panelLicense);

            //Filer
            addTab("Programfiler", 13, out tabFiles, ref panelFiles);
            // tabFile is overwritten by each of these calls and ends up holding the last
            // program-file node.
            addTab("Cydemex PS", tabFiles, 12, out tabFile, ref panelCydemex);
            addTab("CydemexEntré", tabFiles, 12, out tabFile, ref panelCydemexEntre);
            addTab("CydemexPSServices", tabFiles, 12, out tabFile, ref panelCydemexPSServices);
            addTab("CydemexRekryt", tabFiles, 12, out tabFile, ref panelCydemexRekryt);
            addTab("CydemexRekrytKonfiguration", tabFiles, 12, out tabFile, ref panelCydemexRekrytKonfiguration);
            addTab("CydemexRekrytWebServices", tabFiles, 12, out tabFile, ref panelCydemexRekrytWebServices);
            addTab("CydemexRekrytWebServicesKonfiguration", tabFiles, 12, out tabFile, ref panelCydemexRekrytWebServicesKonfiguration);
            addTab("Systemhanteraren", tabFiles, 12, out tabFile, ref panelSystemManager);

            //Klient
            addTab("Klient", 2, out tabClient, ref panelClient);
            addTab("Video", tabClient, 7, out tabVideo, ref panelVideo);
            addTab("Miljövariabler", tabClient, 8, out tabEnv, ref panelEnvironmentVariables);
            addTab("Enheter", tabClient, 9, out tabDrives, ref panelDrives);
            addTab("Skrivare", tabClient, 3, out tabPrinters, ref panelPrinters);

            //Databas
            addTab("Databas", 6, out tabDatabase, ref panelDatabase);
            addTab("Alias", tabDatabase, 6, out tabAlias, ref panelAlias);
            addTab("Säkerhetskopior", tabDatabase, 6, out tabBackups, ref panelBackups);
            addTab("Återläsningar", tabDatabase, 6, out tabRestores, ref panelRestores);
            addTab("Databasinställningar", tabDatabase, 6, out tabDbParams, ref panelDbParams);
            addTab("Serverinställningar", tabDatabase, 6, out tabServerParams, ref panelServerParams);
            addTab("Indexinformation", tabDatabase, 6, out tabIndexInformation, ref panelIndexInformation);
            addTab("Avancerad databasinformation", 6, out tabHelpDatabase, ref panelDatabase);
            addTab("sp_helpdb", tabHelpDatabase, 6, out tabHelpDb, ref panelHelpDb);
            addTab("sp_helpsort", tabHelpDatabase, 6, out tabHelpSort, ref panelHelpSort);
            addTab("db_collation", tabHelpDatabase, 6, out tabDbCollation, ref panelDbCollation);
            addTab("tempdb_collation", tabHelpDatabase, 6, out tabTempDbCollation, ref panelTempDbCollation);

            //Drivrutiner
            addTab("Drivrutiner", 4, out tabFrameworks, ref panelFrameworks);
            addTab("Installerade .NET Framework", tabFrameworks, 10, out tabInstalledFrameworks, ref panelInstalledFrameworks);
            addTab("ODBC", tabFrameworks, 10, out tabODBC, ref panelODBC);


            //Verktyg
            panelTools = panelSystemTools;
            addTab("Systemverktyg", 5, out tabSystemTools, ref panelTools);
            addControlToPanel(panelTools, panelSystemTools);

            #endregion

            // Expands all nodes so every section is visible without clicking.
            treeInformation.ExpandAll();

            // Subscribed here and removed in InformationForm_FormClosed with an equal delegate.
            this.EvteTor.ProgressUpdate += new ProgressUpdateEventHandler(progressUpdate);

            toolStripMain.Refresh();
            // The wait label covers the panels until getData sends it to the back.
            labelInfo.BringToFront();
        }

        /// <summary>
        /// Progress is a fraction. The bar and separator are shown only strictly between 0 and 1,
        /// and the bar value is the fraction times 100, so 0.37 gives 37. At 1 both are hidden and
        /// the value is set to 100.
        /// </summary>
        private void progressUpdate(object sender, ProgressUpdateEventArgs e)
        {
            bool visible = e.Progress > 0 && e.Progress < 1;
            if (visible != toolProgressBar.Visible)
            {
                // Toggling only on a change avoids resetting visibility on every progress event.
                ThreadSafe.ToolStripItem.ToggleVisible(toolProgressBar, visible);
                ThreadSafe.ToolStripItem.ToggleVisible(toolStripSeparator2, visible);
            }
            ThreadSafe.ProgressBar.Value(toolProgressBar.ProgressBar, (int)(e.Progress * 100));
        }

        /// <summary>
        /// Re-sorts the clicked list by the clicked column through ListViewColumnSorter.
        /// </summary>
        static void listView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (sender is ListView)
            {
                ListView listView = (ListView)sender;
                ListViewColumnSorter.Sort(ref listView, e.Column);
            }
        }

        /// <summary>
        /// Under Mono visas inte kolumnrubrikerna för en lista som fylldes medan den var dold,
        /// förrän listan ritas upp på nytt.
        /// </summary>
        static void listView_VisibleChanged(object sender, EventArgs e)
        {
            // Switching to List and back to Details forces the layout to be rebuilt, and the list
            // ends in Details view as getListViewForPanel set it.
            ListView listView = (ListView)sender;
            if (listView.Visible)
            {
                listView.View = View.List;
                listView.View = View.Details;
            }
        }

        private void treeInformation_HideSelectionChanged(object sender, bool visible)
        {
            showPanel((Panel)sender);
        }

        /// <summary>
        /// The Tag set by addTab decides which panel becomes the only visible one.
        /// </summary>
        private void treeInformation_AfterSelect(object sender, TreeViewEventArgs e)
        {
            showPanel((Panel)e.Node.Tag);
        }

        private void refresh_Click(object sender, EventArgs e)
        {
            // Runs getData on the UI thread, unlike the first load, which runs on the thread
            // started in InformationForm_Shown.
            getData();
        }

        private void toolButtonRefresh_Click(object sender, EventArgs e)
        {
            getData();
        }

        #endregion

        private void toolStripMain_Resize(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Se till att informationen uppdateras när vi ändrar storlek.
        /// </summary>
        private void InformationForm_Resize(object sender, EventArgs e)
        {
            // Before the first selection there is no node, so nothing is shown.
            if (treeInformation.SelectedNode != null)
                showPanel((Panel)treeInformation.SelectedNode.Tag);
        }

        private void InformationForm_ResizeEnd(object sender, EventArgs e)
        {
        }

        #region External tools

        public List<ExternalTool> ExternalTools
        {
            get { return externalTools; }
            set { externalTools = value; }
        }

        private void LoadExternalTools()
        {
            //Ladda information:




            Assembly asm = Assembly.GetExecutingAssembly();
            // The tool list comes from an XML file embedded in this assembly under this exact
            // resource name.
            Stream resxStream = asm.GetManifestResourceStream("Plugin.UI.EvteTor.ExternalTools.xml");

            //reset list
            ExternalTools = new List<ExternalTool>();

            XmlDocument xml = new XmlDocument();
            // With no resolver, the document loader does not fetch external DTDs or entities
            // referenced by the XML.
            xml.XmlResolver = null;
            xml.Load(resxStream);

            //load information
            XmlNode externalNode = xml.SelectSingleNode("external");
            // Expected shape: an external root with a tools element containing tool elements. Each
            // tool element takes the first of its name, path, parameters and description children.
            if (externalNode != null)
            {
                //Load tools
                XmlNode toolsNode = externalNode.SelectSingleNode("tools");
                XmlNodeList toolsList = toolsNode.SelectNodes("tool");

                ExternalTool tool;
                foreach (XmlNode toolNode in toolsList)
                {
                    tool = new ExternalTool();
                    tool.Name = toolNode.SelectNodes("name")[0].InnerText;
                    tool.Path = toolNode.SelectNodes("path")[0].InnerText;
                    tool.Parameters = toolNode.SelectNodes("parameters")[0].InnerText;
                    tool.Description = toolNode.SelectNodes("description")[0].InnerText;
                    // Uses the backing field; by the time this runs from getData, the EvteTor
                    // getter has already filled it.
                    tool.EvteTor = evteTor;

                    ExternalTools.Add(tool);
                }
            }

            // Orders the tools by ExternalTool's own comparison, which sets the top-to-bottom
            // order of the links.
            ExternalTools.Sort();
        }

        #endregion




        #region Buttons

        /// <summary>
        /// Saves an HTML report where the user chooses; cancelling the dialog writes nothing.
        /// </summary>
        private void toolButtonHtmlReport_Click(object sender, EventArgs e)
        {
            VisualSaveFileDialog.Title = "Spara rapport";
            VisualSaveFileDialog.FileName = "Systemrapport.html";
            VisualSaveFileDialog.Filter = "Rapportfiler|*.html";


            if (VisualSaveFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            string file = VisualSaveFileDialog.FileName;
            EvteTor.GenerateReport(file);
        }

        /// <summary>
        /// Works in a fixed temp subfolder. The zip is created in the temp root, outside that
        /// folder, so the archive does not try to include itself.
        /// </summary>
        private void toolButtonSendReport_Click(object sender, EventArgs e)
        {
            //skapa filer
            string reportFolder = Path.Combine(Path.GetTempPath(), "CydemexSystemInformationsRapport");

            // Clears the previous run's folder and zip first, so the archive contains only this
            // report.
            removeTemporaryFiles(reportFolder);

            if (!Directory.Exists(reportFolder))
            {
                Directory.CreateDirectory(reportFolder);
            }

            //Skapa rapport:
            string reportFile = Path.Combine(reportFolder, "Systemrapport.html");
            string zipFile = Path.Combine(Path.GetTempPath(), "Systemrapport.zip");

            // Any failure in generating, zipping or mailing is logged and not shown to the user.
            try
            {
                Logger.Info("Skapar systeminformationsrapport.");
                EvteTor.GenerateReport(reportFile);

                Logger.Info("Komprimerar filer.");
                zipFiles(zipFile, reportFolder);

                Logger.Info("Skickar filer till [teknik@support.example]");
                sendFiles(zipFile);
            }
            catch (Exception ex)
            {
                Logger.Error("Kunde inte generera och skicka rapportfiler.", ex);
            }
        }


        /// <summary>
        /// Swallows every exception, so a locked or missing file does not stop a new report from
        /// being sent.
        /// </summary>
        private void removeTemporaryFiles(string folder)
        {
            try
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }

                string zipFile = Path.Combine(Path.GetTempPath(), "Systemrapport.zip");
                if (File.Exists(zipFile))
                {
                    File.Delete(zipFile);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Zips the folder recursively, with an empty filter and empty directories kept. It returns
        /// the zip path on success, or an empty string after logging the error.
        /// </summary>
        private string zipFiles(string zipFile, string reportFolder)
        {
            try
            {
                FastZip zipper = new FastZip();
                zipper.CreateEmptyDirectories = true;
                zipper.CreateZip(zipFile, reportFolder, true, string.Empty);
                return zipFile;
            }
            catch (Exception ex)
            {
                Logger.Error("Fel vid komprimering av rapport.", ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Försöker öppna default mailhanteraren och skicka mailet med en förifylld bilaga.
        /// </summary>
        /// <param name="zipPath">Vägen till filen som ska skickas</param>
        private void sendFiles(string zipPath)
        {
            Logger.Info("Startar e-post klient...");

            MapiMailMessage message = new MapiMailMessage(
                "Systeminformationsrapport för " + EvteTor.ClientMachine.ComputerName,
                "Rapport genererad " + DateTime.Now);

            message.Recipients.Add("teknik@support.example");
            message.Files.Add(zipPath);
            message.ShowDialog();
        }

        #endregion

        /// <summary>
        /// Keeps the wait label 10 pixels to the right of the splitter.
        /// </summary>
        private void splitter_SplitterMoved(object sender, SplitterEventArgs e)
        {
            labelInfo.Left = splitter.Left + 10;
        }

        /// <summary>
        /// Loading runs off the UI thread so the form can paint first. IsBackground keeps the
        /// thread from holding the process open after the form exits.
        /// </summary>
        private void InformationForm_Shown(object sender, EventArgs e)
        {
            Thread thread = new Thread(new ThreadStart(GetInfo));
            thread.IsBackground = true;
            thread.Start();
        }

        private void GetInfo()
        {
            // In user-session mode the thread polls every millisecond until a connection is
            // chosen. In other modes it loads only if a connection is already selected.
            if ((EvteTor.Host.RunMode & RunMode.UserSession) == RunMode.UserSession)
            {
                while (!EvteTor.Alias.HasSelection)
                {
                    Thread.Sleep(1);
                }
            }

            if (EvteTor.Alias.HasSelection)
            {
                getData();
            }
        }

        private void InformationForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A new delegate with the same target and method equals the subscribed one, so this
            // removes the handler added in InformationForm_Load.
            this.EvteTor.ProgressUpdate -= new ProgressUpdateEventHandler(progressUpdate);
        }

        private void InformationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // In user-session mode the user cannot close the window; closes for any other reason
            // still go through.
            if ((EvteTor.Host.RunMode & RunMode.UserSession) == RunMode.UserSession && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
            }
        }

        private void linkLabelRemoteHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }

        private void linkLabelRemoteHelp_MouseMove(object sender, MouseEventArgs e)
        {
            // Fills the same caption and description labels that link_MouseHover uses for the
            // external tools.
            labelDescription.Text = "Fjärrhjälp låter dig ge Agdas kundsupport kontroll över datorn för att hjälpa dig med eventuella frågor och problem.";
            labelCaption.Text = "Fjärrhjälp";
        }
    }
}
