/*
 * Lets an administrator edit an XML configuration whose root is WIModel, together with settings
 * stored on a TFS server. On load, LoadConfig closes any open document, takes the path from saved
 * settings or a file dialog, checks the root, version and administrator account, and then fills
 * the controls through SetupGUIFromConfig, which connects to TFS when a URL is present. Control
 * edits reach ContentChanged, which sets ConfigDirty and so enables Save; SaveConfig first copies
 * the current project and server controls back into the XmlDocument. On the project tab, choosing
 * a team project commits the previous one, then loads its RecycleBin and Integration elements, its
 * alert subscription and whether the hierarchy fields exist. The hierarchy button exports each
 * work item type, adds or removes three fields, then validates and imports it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml;

using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.TeamFoundation.Server;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Common;

using WorkItem = Microsoft.TeamFoundation.WorkItemTracking.Client.WorkItem;
using SolraRix;

namespace RenvaVel
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Full path of the loaded configuration file; it is also the base folder for relative icon
		/// paths and for the web.config check.
		/// </summary>
		protected string ConfigPFN;
		/// <summary>
		/// The configuration held in memory; it is set to null when a load fails, an administrator
		/// check fails, or a dirty configuration is closed.
		/// </summary>
		protected XmlDocument Config;
		// Shortcut elements
		protected XmlElement Projects;

		/// <summary>
		/// Unsaved-changes flag; the setter keeps the Save menu item's Enabled state equal to the
		/// flag.
		/// </summary>
		protected bool ConfigDirty
		{
			get
			{
				return _ConfigDirty;
			}
			set
			{
				_ConfigDirty = value;
				saveConfigurationToolStripMenuItem.Enabled = value;
			}
		}
		/// <summary>
		/// Backing value for ConfigDirty; writing it directly skips the menu update.
		/// </summary>
		internal bool _ConfigDirty;

		// TFS stuffs
		private TeamFoundationServer TFS;
		/// <summary>
		/// Work item store, version control server and event service, all obtained in ConnectToTFS
		/// and used by the project tab.
		/// </summary>
		private WorkItemStore WIS;
		private VersionControlServer SC;
		private IEventService EventSvc;
		/// <summary>
		/// Work item type names across all projects, where key and value are the same name, so each
		/// name is kept once and in sorted order.
		/// </summary>
		private SortedList<string, string> WITList = new SortedList<string, string>();

		// Project
		private Project CurrentProject;
		/// <summary>
		/// Version control view of the selected project, handed to the area and security group
		/// dialogs.
		/// </summary>
		private TeamProject CurrentTeamProject;

		// Validate result
		private bool WITValidateSucceed = true;

		/// <summary>
		/// InitializeComponent must run first, because the ConfigDirty setter touches a menu item
		/// that it creates.
		/// </summary>
		public MainForm()
		{
			InitializeComponent();
			this.ConfigDirty = false;
		}

		private void MainForm_Load(object sender, EventArgs e)
		{
			// Passing true lets the path saved in the application settings skip the file dialog.
			this.LoadConfig(true);
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The window stays open when the user answers Cancel to the save prompt.
			e.Cancel = !this.CloseConfig();
		}

		#region Configuration management

		/// <summary>
		/// Returns true in both paths; it saves only when the flag is still set after the controls
		/// are committed.
		/// </summary>
		private bool SaveConfig()
		{
			// The controls hold only one project's values at a time, so they are written into its
			// Project element before saving.
			if (this.CurrentProject != null)
				this.CommitProject(this.CurrentProject.Name);

			this.CommitServerSettings();

			if (!this.ConfigDirty)
				return true;

			saveConfigurationToolStripMenuItem.Enabled = false;
			// Writes over the file that was loaded.
			this.Config.Save(this.ConfigPFN);
			this.ConfigDirty = false;
			this.StatusText.Text = "Configuration file saved.";
			return true;
		}

		/// <summary>
		/// Returns false only when the user cancels the prompt. The document is set to null only in
		/// the dirty path.
		/// </summary>
		private bool CloseConfig()
		{
			if (this.ConfigDirty)
			{
				DialogResult res = MessageBox.Show("Do you want to save the Configuration ?",
					"Work Item Creator Admin", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if (res == DialogResult.Cancel)
					return false;
				if (res == DialogResult.Yes)
				{
					this.SaveConfig();
				}
				this.Config = null;
				this.ConfigDirty = false;
			}
			this.StatusText.Text = "Configuration file closed";
			this.closeConfigurationToolStripMenuItem.Enabled = false;
			return true;
		}

		/// <summary>
		/// With usesettings false, the file dialog is always shown; otherwise the saved path is
		/// used unless it is null or empty.
		/// </summary>
		private bool LoadConfig(bool usesettings)
		{
			// An open configuration must be closed first; if the user cancels, the new file is not
			// loaded.
			if (!this.CloseConfig())
				return false;

			string fname = usesettings ? Properties.Settings.Default.XMLConfigLocation : null;

			if (fname == null || fname == "")
			{
				OpenFileDialog ofd = new OpenFileDialog();
				ofd.CheckFileExists = true;
				ofd.DefaultExt = "xml";
				ofd.FileName = "NetworkModels.xml";
				ofd.Multiselect = false;
				ofd.Title = "Choose the NetworkModels.xml file to administer";
				if (ofd.ShowDialog() != DialogResult.OK)
					return false;
				fname = ofd.FileName;
			}

			try
			{
				this.ConfigPFN = fname;
				
				this.Config = new XmlDocument();
				this.Config.Load(this.ConfigPFN);
				// Check if format is right !
				XmlElement root = (this.Config.SelectSingleNode("WIModel") as XmlElement);
				// A missing WIModel root is sent to the catch below, so it shows the same "not
				// valid" message as a parse error.
				if (root == null)
					throw new Exception();

				string v = root.GetAttribute("version");
				// GetAttribute returns an empty string for a missing attribute, so a file without
				// a version is also treated as outdated.
				if (v == null || v != "1.1")
				{
					DialogResult res = MessageBox.Show("The version of the configuration file is outdated, you must upgrade it to continue",
						"Work Item Creator Admin", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
					if (res != DialogResult.OK)
						return false;

					// SaveConfig below runs CommitServerSettings, which reads the controls, so the
					// controls must first hold this file's values.
					this.SetupGUIFromConfig();

					root.SetAttribute("version", "1.1");
					// Add Project element
					XmlElement elem = this.Config.CreateElement("Projects");
					// With no existing children, ChildNodes[0] is null and InsertBefore appends
					// the new element instead.
					root.InsertBefore(elem, root.ChildNodes[0]);
					this.ConfigDirty = true;

					this.SaveConfig();
				}

				// Shortcut used by SetupProject and CommitProject to find the Project elements.
				this.Projects = (root.SelectSingleNode("Projects") as XmlElement);
				XmlElement settings = (root.SelectSingleNode("WIAdmin") as XmlElement);
				// A missing WIAdmin element is read as a first run, and the current Windows
				// account becomes the administrator.
				if (settings == null)
				{
					DialogResult choice = MessageBox.Show(String.Format("Looks like this is the first time you run the admin tool, the account {0} will be used as the administrator, are you ok with it ?", WindowsIdentity.GetCurrent().Name),
						"Work Item Creator Admin", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
					if (choice != DialogResult.OK)
						return false;


					settings = this.Config.CreateElement("WIAdmin");
					root.InsertBefore(settings, root.ChildNodes[0]);
					// Change setting for current domain account
					XmlElement account = this.Config.CreateElement("AccountName");
					account.InnerText = WindowsIdentity.GetCurrent().Name;
					settings.AppendChild(account);
					this.ConfigDirty = true;
				}
				else
				{
					// Only the account stored in AccountName may go on. If WIAdmin has no
					// AccountName child, the lookup throws and the catch reports an invalid file.
					if (WindowsIdentity.GetCurrent().Name != settings.SelectSingleNode("AccountName").InnerText)
					{
						this.Config = null;
						MessageBox.Show("You are not logged with the account that can administrate the Work Item Creator!",
							"Work Item Creator Admin", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return false;
					}
				}
			}
			catch (Exception)
			{
				// Any failure while reading or checking leaves no document loaded and returns
				// false.
				this.Config = null;
				MessageBox.Show("This is not a valid configuration file",
						"Work Item Creator Admin", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// Check Web.Config for CacheDirectory
			this.CheckWITCache();

			this.StatusText.Text = String.Format("Loaded the configuration: {0}", this.ConfigPFN);

			// Keep in settings
			Properties.Settings.Default.XMLConfigLocation = this.ConfigPFN;
			// The path is saved only after a successful load, so the next start reopens this file.
			Properties.Settings.Default.Save();

			this.closeConfigurationToolStripMenuItem.Enabled = true;

			this.SetupGUIFromConfig();

			return true;
		}

		private void loadConfigurationFileToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.LoadConfig(false);
		}

		private void saveConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.SaveConfig();
		}

		private void closeConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.CloseConfig();
		}

		/// <summary>
		/// Reads web.config from the folder of the configuration file. A missing file, a missing
		/// WorkItemTrackingCacheRoot key or a bad path raises an error that is only shown, and
		/// loading still goes on.
		/// </summary>
		private void CheckWITCache()
		{
			try
			{
				FileInfo configfi = new FileInfo(this.ConfigPFN);

				XmlDocument docweb = new XmlDocument();
				docweb.Load(configfi.DirectoryName + @"\web.config");

				XmlNamespaceManager nsm = new XmlNamespaceManager(docweb.NameTable);
				// The appSettings entries are looked up in this namespace, so the XPath below
				// needs the nc prefix.
				nsm.AddNamespace("nc", "http://schemas.microsoft.com/.NetConfiguration/v2.0");

				XmlElement cachelocation = (docweb.SelectSingleNode("nc:configuration/nc:appSettings/nc:add[@key=\"WorkItemTrackingCacheRoot\"]", nsm) as XmlElement);

				// Check directory
				DirectoryInfo di = new DirectoryInfo(cachelocation.GetAttribute("value"));
				if (!di.Exists)
				{
					MessageBox.Show(String.Format("WARNING, you must create a directory '{0}' that can be accessed by the WebService for the Work Item caching.\r\nIf you want to change the location, you still can modify the web.config.", di.FullName),
						"Work Item Creator Admin", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(String.Format("Couldn't get the configuration of the Work Item caching directory in the web.config file (see documentation of Work Item Creator).\r\n{0}", e.ToString()),
						"Work Item Creator Admin", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

		}

		#endregion

		#region TFS Settings management

		/// <summary>
		/// Copies TFSSettings attributes into the text boxes. Setting their Text raises
		/// TextChanged, so ContentChanged can mark the configuration dirty when a value differs
		/// from what the box held.
		/// </summary>
		private void SetupGUIFromConfig()
		{
			XmlElement tfssettings = (this.Config.SelectSingleNode("WIModel/TFSSettings") as XmlElement);
			if (tfssettings == null)
				return;

			this.TFSURL.Text = tfssettings.GetAttribute("url");
			this.TFSLogin.Text = tfssettings.GetAttribute("login");
			this.TFSLoginPassword.Text = tfssettings.GetAttribute("password");
			this.TFSLoginDomain.Text = tfssettings.GetAttribute("domain");
			// Without a URL no server is contacted, and the icon grid and its type choices are
			// emptied.
			if (this.TFSURL.Text != "")
				this.ConnectToTFS();
			else
			{
				DataGridViewComboBoxColumn col = (this.IconList.Columns[0] as DataGridViewComboBoxColumn);
				col.Items.Clear();
				// Remove all lines
				this.IconList.Rows.Clear();

			}
		}

		/// <summary>
		/// Writes the server controls and icon rows into the XmlDocument without saving it. Login,
		/// password and domain are written only when non-empty, so clearing a box keeps the earlier
		/// attribute in the file.
		/// </summary>
		private void CommitServerSettings()
		{
			XmlElement tfssettings = (this.Config.SelectSingleNode("WIModel/TFSSettings") as XmlElement);
			if (tfssettings == null)
				return;

			tfssettings.SetAttribute("url", this.TFSURL.Text);
			if (this.TFSLogin.Text != "")
				tfssettings.SetAttribute("login", this.TFSLogin.Text);
			if (this.TFSLoginPassword.Text != "")
				tfssettings.SetAttribute("password", this.TFSLoginPassword.Text);
			if (this.TFSLoginDomain.Text != "")
				tfssettings.SetAttribute("domain", this.TFSLoginDomain.Text);

			// Store icons locations
			XmlElement icons = (this.Config.SelectSingleNode("WIModel/WIIcons") as XmlElement);

			// Rows without a type are skipped, which covers the grid's empty new row. Icon entries
			// whose type is not shown in the grid are left as they are in the file.
			foreach (DataGridViewRow row in this.IconList.Rows)
			{
				DataGridViewComboBoxCell wit = (row.Cells[0] as DataGridViewComboBoxCell);
				if (wit.Value == null)
					continue;

				// Find element
				XmlElement witelem = (this.Config.SelectSingleNode(String.Format("WIModel/WIIcons/WorkItem[@type=\"{0}\"]", wit.Value as string)) as XmlElement);
				if (witelem == null)
				{
					witelem = this.Config.CreateElement("WorkItem");
					witelem.SetAttribute("type", wit.Value as string);
					icons.AppendChild(witelem);
				}

				witelem.SetAttribute("location", row.Cells[1].Value as string);
			}
		}

		/// <summary>
		/// Shared by the text boxes and the icon grid, so any edit enables Save.
		/// </summary>
		private void ContentChanged(object sender, EventArgs e)
		{
			this.ConfigDirty = true;
		}

		/// <summary>
		/// Returns false only when getting the server or its services throws. Success fills the
		/// type column, the project list and the icon rows from the configuration.
		/// </summary>
		private bool ConnectToTFS()
		{
			// Reset controls
			this.WITList.Clear();
			this.IconList.Rows.Clear();
			DataGridViewComboBoxColumn col = (this.IconList.Columns[0] as DataGridViewComboBoxColumn);
			col.Items.Clear();
			// Default is offered first, before the server's types, so a fallback icon row can be
			// chosen.
			col.Items.Add("Default");

			try
			{
				this.TFS = TeamFoundationServerFactory.GetServer(this.TFSURL.Text);
				this.WIS = (this.TFS.GetService(typeof(WorkItemStore)) as WorkItemStore);
				this.SC = (this.TFS.GetService(typeof(VersionControlServer)) as VersionControlServer);
				this.EventSvc = (IEventService)this.TFS.GetService(typeof(IEventService));
			}
			catch (Exception)
			{
				this.TFSCheckResult.Text = "Wrong URL...";
				return false;
			}
			this.TFSCheckResult.Text = "Ok !";

			// Types with the same name in several projects are listed once. For example, projects
			// with Bug and Task and with Bug give the items Default, Bug, Task.
			foreach (Project prj in this.WIS.Projects)
			{
				foreach (WorkItemType wit in prj.WorkItemTypes)
				{
					if (!this.WITList.ContainsKey(wit.Name))
						this.WITList.Add(wit.Name, wit.Name);
				}
			}
			foreach (string s in this.WITList.Values)
				col.Items.Add(s);

			// Keep only team projects
			this.TeamProjectList.Items.Clear();
			foreach(Project tp in this.WIS.Projects)
			{
				this.TeamProjectList.Items.Add(tp.Name);
			}

			// No project is selected after a reconnect, so the project buttons stay disabled until
			// one is chosen.
			this.ResetProjectSettings();

			// Add icons
			XmlNodeList wits = this.Config.SelectNodes("WIModel/WIIcons/WorkItem");
			foreach (XmlElement wit in wits)
			{
				string witname = wit.GetAttribute("type");
				// A combo cell's value must be one of the column's items, so only rows whose type
				// is on this server or is Default are added to the grid.
				if ((this.WITList.Keys.Contains(witname)) || (witname == "Default"))
				{
					this.IconList.Rows.Add(witname, wit.GetAttribute("location"));
				}
			}

			return true;
		}

		private void TFSCheckButton_Click(object sender, EventArgs e)
		{
			// A successful connect marks the configuration dirty so that the URL and credentials
			// are saved.
			if (this.ConnectToTFS())
				this.ConfigDirty = true;
		}

		private void IconList_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// A row index of -1 is the header row.
			if (e.RowIndex == -1)
				return;

			// Column 2 is the SelectIcon button column.
			if (e.ColumnIndex == 2)
			{
				// Open dialog
				OpenFileDialog ofd = new OpenFileDialog();
				ofd.CheckFileExists = true;
				ofd.Multiselect = false;
				ofd.Title = "Choose the picture to associate with the Work Item type";
				// Set current path of model (image must be relative)
				ofd.InitialDirectory = Path.GetDirectoryName(this.ConfigPFN);
				if (ofd.ShowDialog() != DialogResult.OK)
					return;

				// Only a file under the config folder can be served with it, so any other is refused.
				// For example, with the config in C:\svc and a pick of C:\svc\icons\bug.png, 7
				// characters are removed ("C:\svc" plus the separator), giving icons\bug.png.
				if (!ofd.FileName.StartsWith(ofd.InitialDirectory + Path.DirectorySeparatorChar))
				{
					MessageBox.Show("The picture must be in the folder of the configuration file or below it",
						"Work Item Creator Admin", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				string relpath = ofd.FileName.Remove(0, ofd.InitialDirectory.Length + 1);
				// Setting the cell raises CellValueChanged, which marks the configuration dirty.
				IconList.Rows[e.RowIndex].Cells[1].Value = relpath;
			}
		}
		#endregion

		#region Project Settings management
		/// <summary>
		/// Switching projects commits the one being left first; otherwise its unsaved control
		/// values would be lost when SetupProject overwrites them.
		/// </summary>
		private void TeamProjectList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (sender == this.TeamProjectList)
			{
				// No project selection
				if (this.TeamProjectList.SelectedItem == null)
				{
					this.ResetProjectSettings();
					return;
				}
				// Save previous project settings
				if (this.CurrentProject != null)
					this.CommitProject(this.CurrentProject.Name);

				string item = (this.TeamProjectList.SelectedItem as string);
				// Both lookups use the selected name, since the list was filled from the work item
				// store's project names.
				this.CurrentProject = this.WIS.Projects[item];
				this.CurrentTeamProject = this.SC.GetTeamProject(item);

				this.SetupProject(this.CurrentProject);
			}
		}

		/// <summary>
		/// Clears the recycle and alert fields and disables every project button, so no handler
		/// runs while no project is selected.
		/// </summary>
		private void ResetProjectSettings()
		{
			this.RecycleWI.Text = "";
			this.ChooseRecycleWIBtn.Enabled = false;
			this.ChooseRecycleAreaBtn.Enabled = false;
			this.RecycleArea.Text = "";
			this.RemoveRecycleBtn.Enabled = false;

			this.AlertStatus.Text = "";
			this.ChangeAlertStatusBtn.Enabled = false;
			this.ChangeIntegrationRoleBtn.Enabled = false;
			this.ChangeHierarchyFieldsBtn.Enabled = false;
		}

		/// <summary>
		/// Creates an empty Project element when none exists, because CommitProject returns without
		/// writing when it finds none.
		/// </summary>
		private void SetupProject(Project project)
		{
			XmlElement prjsettings = (this.Projects.SelectSingleNode(String.Format("Project[@name=\"{0}\"]", project.Name)) as XmlElement);
			if (prjsettings == null)
			{
				prjsettings = Config.CreateElement("Project");
				prjsettings.SetAttribute("name", project.Name);
				this.Projects.AppendChild(prjsettings);
			}

			XmlElement rb = (prjsettings.SelectSingleNode("RecycleBin") as XmlElement);
			if (rb != null)
			{
				this.RecycleWI.Text = rb.GetAttribute("id");
				this.RecycleArea.Text = rb.GetAttribute("areapath");
			}
			else
			{
				this.RecycleWI.Text = "";
				this.RecycleArea.Text = "";
			}

			XmlElement intg = (prjsettings.SelectSingleNode("Integration") as XmlElement);
			if (intg != null)
			{
				this.IntegrationRoleText.Text = intg.GetAttribute("tfsrole");
			}
			else
			{
				this.IntegrationRoleText.Text = "";
			}

			// Both status checks query the server, so selecting a project waits on network calls.
			this.UpdateAlertStatus(project);
			this.UpdateHierarchyStatus(project);

			this.ChooseRecycleWIBtn.Enabled = true;
			this.ChooseRecycleAreaBtn.Enabled = true;
			this.RemoveRecycleBtn.Enabled = true;
			this.ChangeAlertStatusBtn.Enabled = true;
			this.ChangeIntegrationRoleBtn.Enabled = true;
			this.ChangeHierarchyFieldsBtn.Enabled = true;
		}

		/// <summary>
		/// An empty RecycleWI removes the whole RecycleBin element, and an empty area removes only
		/// its attribute. For example, id "42" with no area gives a RecycleBin element with id="42"
		/// and no areapath.
		/// </summary>
		private void CommitProject(string projectname)
		{
			if (projectname == null)
				return;

			XmlElement prjsettings = (this.Projects.SelectSingleNode(String.Format("Project[@name=\"{0}\"]", projectname)) as XmlElement);
			if (prjsettings == null)
				return;

			// Commit recycle bin
			XmlElement rb = (prjsettings.SelectSingleNode("RecycleBin") as XmlElement);
			if (this.RecycleWI.Text == "")
			{
				if (rb != null)
					rb.ParentNode.RemoveChild(rb);
			}
			else
			{
				if (rb == null)
				{
					rb = this.Config.CreateElement("RecycleBin");
					prjsettings.AppendChild(rb);
				}
				rb.SetAttribute("id", this.RecycleWI.Text);
				if (this.RecycleArea.Text != "")
					rb.SetAttribute("areapath", this.RecycleArea.Text);
				else
					rb.RemoveAttribute("areapath");
			}

			// Commit integration role
			XmlElement integ = (prjsettings.SelectSingleNode("Integration") as XmlElement);
			// Same rule for the role: empty text removes the Integration element, otherwise
			// tfsrole holds the group text.
			if (this.IntegrationRoleText.Text == "")
			{
				if (integ != null)
					integ.ParentNode.RemoveChild(integ);
			}
			else
			{
				if (integ == null)
				{
					integ = this.Config.CreateElement("Integration");
					prjsettings.AppendChild(integ);
				}
				integ.SetAttribute("tfsrole", this.IntegrationRoleText.Text);
			}
		}

		private void ChooseRecycleWIBtn_Click(object sender, EventArgs e)
		{
			// The chosen id is read from the dialog only after it closes with OK.
			WISelectionForm dlg = new WISelectionForm(TFS, WIS);
			dlg.SetTeamProject(this.CurrentProject);
			DialogResult res = dlg.ShowDialog();
			if (res != DialogResult.OK)
				return;

			int wid = dlg.m_SelectedWorkItemID;
			// CommitProject stores this text as the id attribute, which ZenmeZa reads as a number.
			this.RecycleWI.Text = wid.ToString();
			this.RecycleWI.Tag = wid;
		}
		
		private void ChooseRecycleAreaBtn_Click(object sender, EventArgs e)
		{
			BrowseAreaIteration dlg = new BrowseAreaIteration(this.TFS, this.CurrentTeamProject, true);
			DialogResult res = dlg.ShowDialog();
			if (res != DialogResult.OK)
				return;

			// The selected node's text is stored as the area path.
			this.RecycleArea.Text = dlg.m_SelItem.Text;
		}

		/// <summary>
		/// Clearing both boxes makes the next CommitProject remove the RecycleBin element.
		/// </summary>
		private void RemoveRecycleBtn_Click(object sender, EventArgs e)
		{
			this.RecycleWI.Text = "";
			this.RecycleArea.Text = "";
		}

		/// <summary>
		/// Looks up the current Windows user's subscriptions. The button's Tag holds the matching
		/// Subscription or null, and ChangeAlertStatusBtn_Click uses it to choose between
		/// unsubscribing and subscribing.
		/// </summary>
		private void UpdateAlertStatus(Project project)
		{
			Subscription[] subarr = this.EventSvc.EventSubscriptions(WindowsIdentity.GetCurrent().Name);
			Subscription subcurr = this.GetAlertForProject(project, subarr);
			if (subcurr != null)
			{
				this.AlertStatus.Text = "Registered";
				this.ChangeAlertStatusBtn.Text = "Unregister...";
				this.ChangeAlertStatusBtn.Tag = subcurr;
			}
			else
			{
				this.AlertStatus.Text = "Not registered";
				this.ChangeAlertStatusBtn.Text = "Register...";
				this.ChangeAlertStatusBtn.Tag = null;
			}
		}

		/// <summary>
		/// Returns the first subscription that is a SOAP WorkItemChangedEvent, whose condition
		/// contains the quoted project name, and whose address contains the service path; otherwise
		/// null. For project Alpha, a condition containing 'Alpha' matches.
		/// </summary>
		Subscription GetAlertForProject(Project wip, Subscription[] sub)
		{
			foreach(Subscription s in sub)
			{
				if (s.EventType != "WorkItemChangedEvent" || s.DeliveryPreference.Type != DeliveryType.Soap)
					continue;
				if (!s.ConditionString.Contains(String.Format("'{0}'", wip.Name)))
					continue;
				if (!s.DeliveryPreference.Address.Contains("WINetwork/Service.asmx"))
					continue;
				return s;
			}
			return null;
		}

		private void ChangeAlertStatusBtn_Click(object sender, EventArgs e)
		{
			if (this.ChangeAlertStatusBtn.Tag == null)
			{
				// The condition quotes the project name the way GetAlertForProject searches for
				// it, so the new subscription is found on the next check.
				string condition = String.Format("\"PortfolioProject\" = '{0}'", this.CurrentProject.Name);
				DeliveryPreference delivery = new DeliveryPreference();
				delivery.Address = String.Format("{0}WINetwork/Service.asmx", this.TFS.Uri.AbsoluteUri);
				delivery.Schedule = DeliverySchedule.Immediate;
				delivery.Type = DeliveryType.Soap;

				this.StatusText.Text = String.Format("Registering alert for '{0}'...", this.CurrentProject.Name);
				this.EventSvc.SubscribeEvent(WindowsIdentity.GetCurrent().Name,
					"WorkItemChangedEvent", condition, delivery);
				this.StatusText.Text = String.Format("Registering alert for '{0}' done!", this.CurrentProject.Name);
			}
			else
			{
				Subscription sub = this.ChangeAlertStatusBtn.Tag as Subscription;
				this.StatusText.Text = String.Format("Unregistering alert for '{0}'...", this.CurrentProject.Name);
				this.EventSvc.UnsubscribeEvent(sub.ID);
				this.StatusText.Text = String.Format("Unregistering alert for '{0}' done!", this.CurrentProject.Name);
			}

			// Queries the server again, so the label and Tag show the actual state after the
			// change.
			this.UpdateAlertStatus(this.CurrentProject);
		}

		private void ChangeIntegrationRoleBtn_Click(object sender, EventArgs e)
		{
			SelectSecurityGroup dlg = new SelectSecurityGroup(this.TFS, this.CurrentTeamProject, true);
			DialogResult res = dlg.ShowDialog();
			if (res != DialogResult.OK)
				return;

			this.IntegrationRoleText.Text = dlg.SelectedGroup;
		}

		private void RemoveIntegrationRoleBtn_Click(object sender, EventArgs e)
		{
			this.IntegrationRoleText.Text = "";
		}

		/// <summary>
		/// Reports "Included" only when every work item type of the project has all three fields.
		/// Tag holds true or false for ChangeHierarchyFieldsBtn_Click.
		/// </summary>
		private void UpdateHierarchyStatus(Project project)
		{
			// This is not done before, so assume the fields are there ...
			this.HierarchyFieldsStatus.Text = "Included";
			this.ChangeHierarchyFieldsBtn.Text = "Remove them...";
			this.HierarchyFieldsStatus.Tag = true;

			// Check each WIT to see if the fields are there
			foreach (WorkItemType wit in project.WorkItemTypes)
			{
				try
				{
					FieldDefinition f;
					// The indexer throws for a missing field, so the catch below is the "missing"
					// branch; the first type missing any field ends the check.
					f = wit.FieldDefinitions["Calralio.ParentWI"];
					f = wit.FieldDefinitions["Calralio.FirstChildWI"];
					f = wit.FieldDefinitions["Calralio.NextWI"];
				}
				catch (System.Exception)
				{
					this.HierarchyFieldsStatus.Text = "No present";
					this.ChangeHierarchyFieldsBtn.Text = "Add them...";
					this.HierarchyFieldsStatus.Tag = false;
					break;
				}
			}
		}

		private void ChangeHierarchyFieldsBtn_Click(object sender, EventArgs e)
		{
			// Tag true means the fields are present, so the click removes them; false means they
			// are added.
			this.UpgradeWITs(this.CurrentProject.Name, !((bool)this.HierarchyFieldsStatus.Tag));
		}

		/// <summary>
		/// Always returns true. When adding, types that already have all three fields are skipped;
		/// when removing, every type is processed. A type that fails shows its own message, and the
		/// loop goes on to the next type.
		/// </summary>
		private bool UpgradeWITs(string prjname, bool add)
		{
			List<string> witlist = new List<string>();
			Project prjold = WIS.Projects[prjname];
			// The handler stays attached to this collection for the loop below. Any validation
			// event whose severity is not Info clears WITValidateSucceed until the next reset.
			prjold.WorkItemTypes.ImportEventHandler += new ImportEventHandler(this.WorkItemType_ValidationEventHandler);
		
			// Get the list of WITs and dispose of the collection
			// because we must refresh cache !
			foreach (WorkItemType wit in prjold.WorkItemTypes)
			{
				// Only names are kept, so each type can be looked up again after the refresh in
				// the loop.
				witlist.Add(wit.Name);
			}
			// Work on each WIT (new variables because of the GC)
			foreach (string w in witlist)
			{
				// Need to loop because refreshing cache would invalidate variables !
				this.WIS.RefreshCache();
				this.WIS.SyncToCache();
				Project prj = WIS.Projects[prjname];
				WorkItemType tempwit = prj.WorkItemTypes[w];
				if (add)
				{
					// Upgrading if we find one not upgraded
					try
					{
						FieldDefinition f;
						f = tempwit.FieldDefinitions["Calralio.ParentWI"];
						f = tempwit.FieldDefinitions["Calralio.FirstChildWI"];
						f = tempwit.FieldDefinitions["Calralio.NextWI"];
						// upgrated already, go to next one
						continue;
					}
					catch (System.Exception)
					{
						UpgradeWIT(prj, tempwit);
					}
				}
				else
				{
					RemoveWITFields(prj, tempwit);
				}
			}

			// Refresh and recheck
			this.WIS.RefreshCache();
			this.WIS.SyncToCache();
			// Runs the status check again on the refreshed project, so the label and button
			// reflect what was imported.
			this.UpdateHierarchyStatus(this.WIS.Projects[prjname]);

			return true;
		}

		/// <summary>
		/// Adds only the fields missing from the exported definition, each an Integer with default
		/// 0, then validates and imports. It returns false after showing a message when either step
		/// fails.
		/// </summary>
		private bool UpgradeWIT(Project prj, WorkItemType wit)
		{
			this.StatusText.Text = String.Format("Modifying definition of '{0}'...", wit.Name);
			// Lets the status bar repaint while the server calls block the UI thread.
			Application.DoEvents();

			// Get export of WIT, and modify it
			XmlDocument xmlwit = wit.Export(false);
			// Finds the FIELDS element under WORKITEMTYPE, whatever the root element is named.
			XmlElement fdecl = (xmlwit.SelectSingleNode("*/WORKITEMTYPE/FIELDS") as XmlElement);
			XmlElement current = (fdecl.SelectSingleNode("FIELD[@refname=\"Calralio.ParentWI\"]") as XmlElement);
			if (current == null)
			{
				current = xmlwit.CreateElement("FIELD");
				current.SetAttribute("name", "ParentWI");
				current.SetAttribute("refname", "Calralio.ParentWI");
				current.SetAttribute("type", "Integer");
				current.InnerXml = "<HELPTEXT>The ID of the Parent Work Item</HELPTEXT><DEFAULT from=\"value\" value=\"0\" />";
				fdecl.AppendChild(current);
			}

			current = (fdecl.SelectSingleNode("FIELD[@refname=\"Calralio.FirstChildWI\"]") as XmlElement);
			if (current == null)
			{
				current = xmlwit.CreateElement("FIELD");
				current.SetAttribute("name", "FirstChildWI");
				current.SetAttribute("refname", "Calralio.FirstChildWI");
				current.SetAttribute("type", "Integer");
				current.InnerXml = "<HELPTEXT>The ID of the first children</HELPTEXT><DEFAULT from=\"value\" value=\"0\" />";
				fdecl.AppendChild(current);
			}

			current = (fdecl.SelectSingleNode("FIELD[@refname=\"Calralio.NextWI\"]") as XmlElement);
			if (current == null)
			{
				current = xmlwit.CreateElement("FIELD");
				current.SetAttribute("name", "NextWI");
				current.SetAttribute("refname", "Calralio.NextWI");
				current.SetAttribute("type", "Integer");
				current.InnerXml = "<HELPTEXT>The ID of the next Work Item</HELPTEXT><DEFAULT from=\"value\" value=\"0\" />";
				fdecl.AppendChild(current);
			}

			//
			// Validate & Import
			//
			try
			{
				// Reset before Validate, so the result reflects only events raised during this
				// validation.
				this.WITValidateSucceed = true;
				Microsoft.TeamFoundation.WorkItemTracking.Client.WorkItemType.Validate(prj, xmlwit.OuterXml);
				if (!this.WITValidateSucceed)
				{
					MessageBox.Show("Work Item Type couldn't pass validation, something went wrong",
							"Work Item Creator Admin", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}

				// Import is reached only when validation raised no event above Info.
				prj.WorkItemTypes.Import(xmlwit.OuterXml);
			}
			catch (Exception e)
			{
				MessageBox.Show(string.Format("Work Item Type couldn't be imported.\r\n{0}", e.ToString()),
							"Work Item Creator Admin", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			this.StatusText.Text = String.Format("Hierarchy fields was added to '{0}'...", wit.Name);
			Application.DoEvents();

			return true;
		}

		/// <summary>
		/// Mirrors UpgradeWIT: deletes any of the three fields that are present, then validates and
		/// imports the same way.
		/// </summary>
		private bool RemoveWITFields(Project prj, WorkItemType wit)
		{
			this.StatusText.Text = String.Format("Modifying definition of '{0}'...", wit.Name);
			Application.DoEvents();

			// Get export of WIT, and modify it
			XmlDocument xmlwit = wit.Export(false);
			XmlElement fdecl = (xmlwit.SelectSingleNode("*/WORKITEMTYPE/FIELDS") as XmlElement);
			XmlElement current = (fdecl.SelectSingleNode("FIELD[@refname=\"Calralio.ParentWI\"]") as XmlElement);
			if (current != null)
			{
				current.ParentNode.RemoveChild(current);
			}

			current = (fdecl.SelectSingleNode("FIELD[@refname=\"Calralio.FirstChildWI\"]") as XmlElement);
			if (current != null)
			{
				current.ParentNode.RemoveChild(current);
			}

			current = (fdecl.SelectSingleNode("FIELD[@refname=\"Calralio.NextWI\"]") as XmlElement);
			if (current != null)
			{
				current.ParentNode.RemoveChild(current);
			}

			//
			// Validate & Import
			//
			try
			{
				this.WITValidateSucceed = true;
				Microsoft.TeamFoundation.WorkItemTracking.Client.WorkItemType.Validate(prj, xmlwit.OuterXml);
				if (!this.WITValidateSucceed)
				{
					MessageBox.Show("Work Item Type couldn't pass validation, something went wrong",
							"Work Item Creator Admin", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}

				prj.WorkItemTypes.Import(xmlwit.OuterXml);
			}
			catch (Exception e)
			{
				MessageBox.Show(string.Format("Work Item Type couldn't be imported.\r\n{0}", e.ToString()),
							"Work Item Creator Admin", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			this.StatusText.Text = String.Format("Hierarchy fields was removed from '{0}'...", wit.Name);
			Application.DoEvents();

			return true;
		}

		private void WorkItemType_ValidationEventHandler(Object sender, ImportEventArgs e)
		{
			// The &= keeps the flag false once any event is not Info; for example, Info followed
			// by Warning leaves it false.
			this.WITValidateSucceed &= (e.Severity == ImportSeverity.Info);
		}

		#endregion

	}
}
