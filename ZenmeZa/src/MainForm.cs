/*
 * Main window of a desktop tool that edits a tree of Team Foundation work items, where each item
 * stores its parent, first child and next sibling as integer fields. On load it reads an XML model
 * document from a configured web location, connects to the server, fills the project list and
 * creates a WINetworkModel, giving it delegates so it can walk WICObject nodes. Opening a database
 * builds a WICObject chain from the root ancestor down to the chosen item and mirrors it into the
 * TreeView, loading children lazily behind placeholder nodes. Edits feed a shared dirty counter
 * that enables Save. Saving runs three passes over the tree so new items get IDs before links are
 * written. Nested Action scopes on a stack drive the status bar, and DisableWIField scopes mute
 * field-change handling while the code changes fields itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;

using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Server;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Controls;

using WIManager;
using SolraRix;

namespace ZenmeZa {
  public class MainForm : System.Windows.Forms.Form {
    // Private members
    private TeamFoundationServer           _TFS;
    /// <summary>
    /// Work item store of the connected server. ID lookups, the project list, the selection form
    /// and the network model all go through it, so it is usable only after MainForm_Load has
    /// connected.
    /// </summary>
    private WorkItemStore                  m_WIS;
    private VersionControlServer           m_SC;
    /// <summary>
    /// Backing field of m_Root. Assign through the property so the HierarchyChanged subscription
    /// moves with the root.
    /// </summary>
    private WICObject                      _Root;
    /// <summary>
    /// XML model document loaded at startup. Its WIModel/Projects/Project entries give the
    /// per-project recycle bin and integration role, its TFSSettings and WIIcons entries are read
    /// on load, and it is handed to WINetworkModel.
    /// </summary>
    private XmlDocument                    m_DocModel;
    /// <summary>
    /// Work item that acts as the recycle bin for the current project. It stays null when the model
    /// document names none, and the context menu then hides "Send to Recycle Bin".
    /// </summary>
    private WorkItem                       m_RecycleBin;
    /// <summary>
    /// Area path that recycled items are moved to. It is read from the same RecycleBin element as
    /// the bin's ID.
    /// </summary>
    private string                         m_RecycleBinArea;
    private WINetworkModel                 m_NetModel;
    private WISelectionForm                m_WISelForm;
    /// <summary>
    /// Count of pending changes. It is written through m_DirtyCounter so the Save button follows
    /// it, and UpdateDirty keeps it in step with each WICObject's DirtyState.
    /// </summary>
    private int                            _DirtyCounter;
    /// <summary>
    /// When true, WIFieldChanged ignores events. It is set only through DisableWIField scopes while
    /// this form changes fields itself.
    /// </summary>
    private bool                           m_DisableFieldChangedNotif;
    private WICObject                      _SelWIC;
    private Project                        _WIP;
    /// <summary>
    /// Set by the m_WIP setter when the user is a direct member of the configured integration role.
    /// It decides whether BuildActionsMenu adds the release, branch comparison and integrity check
    /// items.
    /// </summary>
    private bool                           m_UserCanIntegrate;
    /// <summary>
    /// Cache used only while a hierarchy migration runs. It is created in DoHierarchyMigration and
    /// reset to null when that method ends.
    /// </summary>
    private WICache                        m_MigCache;
    /// <summary>
    /// Static counter for default titles of new items, shared by every instance. Two Task items
    /// created one after the other are titled "Task #1" and "Task #2".
    /// </summary>
    private static int                     wicounter = 1;
    private System.Windows.Forms.ToolStrip MainToolbar;
    private System.Windows.Forms.ToolStripComboBox       m_ProjectSelection;
    private System.Windows.Forms.SplitContainer           splitContainer1;
    private System.Windows.Forms.TreeView                 m_WITree;
    private WorkItemFormControl                           m_WIForm;
    private System.Windows.Forms.ToolStripSeparator       toolStripSeparator1;
    /// <summary>
    /// Stack of open Action scopes. Each Action pushes itself when created and pops itself on
    /// Dispose, so the top is the innermost running operation.
    /// </summary>
    private Stack<Action>                                 m_Actions = new Stack<Action>();
    public  System.Windows.Forms.ToolStripStatusLabel     StatusText;
    public  System.Windows.Forms.StatusStrip              StatusBar;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ToolStripDropDownButton  m_ActionsMenu;
    private System.Windows.Forms.ToolStripLabel toolStripLabel1;
    private System.Windows.Forms.ContextMenuStrip WITreeCtxMenu;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripButton m_SaveBtn;
    private System.Windows.Forms.ToolStripLabel toolStripLabel2;
    private System.Windows.Forms.ToolStripTextBox m_QuickOpenWID;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    private System.Windows.Forms.ToolStripButton m_GoQuickOpen;
    private System.Windows.Forms.Label m_WIInfoBar;
    private System.Windows.Forms.ToolStripButton m_RefreshBtn;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
    private System.Windows.Forms.ToolStripStatusLabel SBServerName;
    private System.Windows.Forms.ToolStripDropDownButton TBI_Settings;
    private System.Windows.Forms.ToolStripMenuItem tbi_ChangeServer;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
    private System.Windows.Forms.ToolStripButton m_WIToTopBtn;
    private System.Windows.Forms.ToolStripButton m_WIPrevBtn;
    private System.Windows.Forms.ToolStripButton m_WIDownBtn;
    private System.Windows.Forms.ToolStripButton m_WIToBottom;
    /// <summary>
    /// Validation result of the latest type upgrade. UpgradeWIT resets it to true, and the import
    /// event handler clears it on any event that is not Info.
    /// </summary>
    private bool WITValidateSucceed = true;
    private System.Windows.Forms.TextBox m_TitleFilter;
    private System.Windows.Forms.Button m_FilterBtn;
    /// <summary>
    /// Structured filter dialog. It is kept for the whole session and updated by field and
    /// hierarchy changes.
    /// </summary>
    private TreeFilterForm m_WIFilter = new TreeFilterForm();
    public System.Windows.Forms.ImageList TreeIL;
    private System.Windows.Forms.ToolStripDropDownButton m_FavoritesMenu;

    // Private Properties
    private TeamFoundationServer m_TFS {
      get { return _TFS; }
      set {
        _TFS = value;
        // Clearing the project runs the m_WIP setter, which deselects the node and empties the
        // tree, the pool and the dirty count left over from the previous server.
        m_WIP = null;
        SBServerName.Text = _TFS.Name;
      }
    }
    private WICObject m_Root {
      get { return _Root; }
      set {
        // unregister the changed event
        if (_Root != null) {
          // The old root stops notifying this form. Otherwise a discarded tree would still update
          // the filter.
          _Root.HierarchyChanged -= WICHierarchyChanged;
        }
        // set _Root
        _Root = value;
        // register the changed event
        if (_Root != null) {
          _Root.HierarchyChanged += WICHierarchyChanged;
        }
      }
    }
    private int m_DirtyCounter {
      get { return _DirtyCounter; }
      set {
        _DirtyCounter = value;
        // The Save button is enabled exactly when there is at least one pending change.
        m_SaveBtn.Enabled = _DirtyCounter != 0;
      }
    }
    private bool m_IsDirty {
      get { return _DirtyCounter != 0; }
    }
    /// <summary>
    /// The currently selected WorkItemCache
    /// </summary>
    private WICObject m_SelWIC {
      get { return _SelWIC; }
      set {
        // Assigning the node that is already selected returns early, so the work item form is not
        // reloaded and the info bar is not redrawn.
        if (ReferenceEquals(_SelWIC, value)) {
          return;
        }
        _SelWIC = value;
        //  Update the Work Item Form with the selected Work Item
        if (value != null) {
          m_WIForm.Item = value.WI;
        }
        else {
          m_WIForm.Item = null;
        }
        UpdateWIInfoBar(_SelWIC);
      }
    } // m_SelWIC
    /// <summary>
    /// The currently selected Work Item Project
    /// </summary>
    private Project m_WIP {
      get { return _WIP; }
      set {
        try {
          //  deselects currently selected node
          m_SelWIC = null;
          // kill the previous work item database
          ClearWIDatabase();
          // store the current WIP
          _WIP = value;
          // update the network model according to the new WIP
          if (m_NetModel != null) {
            // The network model may still be null here during the first connection in
            // MainForm_Load, because m_TFS is assigned before the model is created.
            m_NetModel.SetWIProject(_WIP);
          }
          // if _WIP != null
          if (_WIP != null) {
            // retrieve the recycle bin
            int wirecycleid = 0;
            try {
              // The XPath embeds the project name inside double quotes, so the bin is looked up
              // per project.
              XmlElement xeRB = m_DocModel.SelectSingleNode("WIModel/Projects/Project[@name=\"" + value.Name + "\"]/RecycleBin") as XmlElement;
              if (xeRB != null) {
                // A failed parse leaves the ID at 0, and the catch below reports that 0. A failed
                // lookup reports the parsed ID.
                wirecycleid   = int.Parse(xeRB.GetAttribute("id"));
                m_RecycleBin = m_WIS.GetWorkItem(wirecycleid);
                m_RecycleBinArea = xeRB.GetAttribute("areapath");
              }
            } catch (Exception) {
              MessageBox.Show(String.Format("Invalid Recycle Bin ID [{0}] in the Configuration file, or Work Item inexistent", wirecycleid), "Work Item Creator", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // try to retrieve the tfs role of the integrator
            m_UserCanIntegrate = false;
            // Any failure in the role check is swallowed, so m_UserCanIntegrate stays false and
            // the integrator items are left out of the menu.
            try {
              XmlElement xeIR = m_DocModel.SelectSingleNode("WIModel/Projects/Project[@name=\"" + value.Name + "\"]/Integration") as XmlElement;
              if (xeIR != null) {
                string tfsrole = xeIR.GetAttribute("tfsrole");
                IGroupSecurityService gss = m_TFS.GetService(typeof(IGroupSecurityService)) as IGroupSecurityService;
                // get current user project group
                Identity currentuser	= gss.ReadIdentity(SearchFactor.AccountName, m_TFS.AuthenticatedUserName, QueryMembership.Direct);
                // read build service agent identity
                Identity groupid = gss.ReadIdentity(SearchFactor.AccountName, tfsrole, QueryMembership.None);
                // get list of members in the gropuid buildservice Identity
                foreach (string group in currentuser.MemberOf) {
                  // Only the user's direct memberships are read, and each one is compared by SID
                  // with the role group.
                  if (groupid.Sid == group) {
                    m_UserCanIntegrate = true;
                    break;
                  }
                }
              }
            } catch (System.Exception) {
            }
            // Modifies the contents of the StatusText field
            BuildActionsMenu();
            // Project-dependent controls are enabled only after a non-null project is set.
            // MainForm_Load disables them first.
            m_ActionsMenu.Enabled = true;
            m_QuickOpenWID.Enabled = true;
            StatusText.Text = string.Format("Now using Team Project {0} from {1} logged as {2}", _WIP.Name, m_TFS.Name, m_TFS.AuthenticatedUserDisplayName);
          }
          if (m_WISelForm != null) {
            m_WISelForm.SetTeamProject(m_WIP);
          }
          // Clearing the quick-open box and running its handler again re-checks the ID against the
          // new project, which leaves Go disabled.
          m_QuickOpenWID.Text = "";
          TBI_QuickWIDTextChanged(this, null);
        } catch (System.Exception e) {
          StatusException(e);
        }
      }
    } // m_WIP

    // private methods
    private void StatusException(System.Exception ex) {
      // Shows the full exception text both in a dialog and in the status bar.
      MessageBox.Show(ex.ToString());
      StatusText.Text = ex.ToString();
      StatusBar.Update();
      // Every pending Action gets the error as its end message. When the surrounding using blocks
      // dispose, the status bar then keeps the error and does not switch to "Done".
      foreach(Action action in m_Actions) {
        action.m_EndMsg = ex.ToString();
      }
    }
    public void UpdateTopLevelAction(string endmsg) {
      // With no Action open, the message is shown at once. Otherwise it replaces the end message
      // of the innermost Action and appears when that Action is disposed.
      if (m_Actions.Count == 0) {
        StatusText.Text = endmsg;
        StatusBar.Update();
        return;
      }
      Action action = m_Actions.Peek();
      action.m_EndMsg = endmsg;
    }
    // Constructor
    public MainForm() {
      // All the real setup happens in MainForm_Load, which runs when the form is first shown and
      // again after a server change.
      InitializeComponent();
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine MainForm_Load, loads the window and populates combo boxes     //
    //////////////////////////////////////////////////////////////////////////////
    private void MainForm_Load(object sender, System.EventArgs e) {
      // get server name
      string httpserver = ZenmeZa.Properties.Settings.Default.XmlConfig;
      // get modeldoc uri
      string modeldoc;
      // The configured base URL is checked first. If the check fails, the user is asked for a new
      // one, and an accepted choice is saved to settings before it is used.
      try {
        if (!SelectServer.CheckURL(httpserver)) {
          SelectServer form = new SelectServer();
          if (form.ShowDialog() != DialogResult.OK) {
            throw new System.Exception("User couldn't find the server!");
          }
          httpserver = form.m_URL.Text;
          // save configxmlurl property
          ZenmeZa.Properties.Settings.Default.XmlConfig = httpserver;
          ZenmeZa.Properties.Settings.Default.Save();
        }
        // The model document is expected at a fixed name under the base URL.
        modeldoc = httpserver + "/NetworkModels.xml";
      } catch (System.Exception) {
        // delete configxmlurl property
        ZenmeZa.Properties.Settings.Default.XmlConfig = "";
        // After a failed or cancelled server choice, the stored URL is cleared and saved before
        // the exception propagates.
        ZenmeZa.Properties.Settings.Default.Save();
        throw;
      }
      // open the network model XML document
      string tfsserver = null;
      try {
        WebRequest WReq = WebRequest.Create(modeldoc);
        // The request uses the current Windows credentials, and so do the icon downloads below.
        WReq.Credentials = System.Net.CredentialCache.DefaultCredentials;
        HttpWebResponse WResp = (HttpWebResponse)WReq.GetResponse();
        m_DocModel = new System.Xml.XmlDocument();
        // With no resolver set, the loader fetches no external DTDs or entities referenced by the
        // downloaded document.
        m_DocModel.XmlResolver = null;
        m_DocModel.Load(WResp.GetResponseStream());
        WResp.Close();
        // get the TFS Server
        XmlElement xeTFSSettings = m_DocModel.SelectSingleNode("/WIModel/TFSSettings") as XmlElement;
        // The server URL comes from the model document when it has a TFSSettings element.
        // Otherwise the user is asked for it.
        if (xeTFSSettings != null) {
          tfsserver = xeTFSSettings.GetAttribute("url");
        } else {
          GetTFSURL urldialog = new GetTFSURL();
          if (urldialog.ShowDialog(this) != DialogResult.OK) {
            // A cancelled URL dialog ends the load with no server connection, and the rest of the
            // setup is skipped.
            return;
          }
          tfsserver = urldialog.m_TFSURL.Text;
        }
        StatusText.Text = String.Format("Loading configuration from {0}", modeldoc);
      } catch (System.Exception) {
        MessageBox.Show(String.Format("Couldn't load the XML Model definition at {0}", modeldoc), "Work Item Creator", MessageBoxButtons.OK, MessageBoxIcon.Error);
        throw;
      }
      // open a connection to the TFS
      try {
        // Assigning m_TFS also clears the project and shows the server name in the status bar.
        m_TFS	= TeamFoundationServerFactory.GetServer(tfsserver);
        m_SC = m_TFS.GetService(typeof(VersionControlServer)) as VersionControlServer;
        m_WIS = m_TFS.GetService(typeof(WorkItemStore)) as WorkItemStore;
      } catch (System.Exception ex) {
        MessageBox.Show(String.Format("Couldn't connect to the Team Foundation Server\r\n{0}", ex.ToString()), "Work Item Creator", MessageBoxButtons.OK, MessageBoxIcon.Error);
        throw;
      }
      // load WIIcons
      XmlElement xeIcons = m_DocModel.SelectSingleNode("/WIModel/WIIcons") as XmlElement;
      if (xeIcons != null) {
        // Icons are replaced only when the document has a WIIcons section. Otherwise the current
        // images stay.
        TreeIL.Images.Clear();
        XmlNodeList xndIcons = m_DocModel.SelectNodes("/WIModel/WIIcons/WorkItem");
        foreach (XmlElement xeIcon in xndIcons) {
          try {
            // Each icon location is relative to the configuration base URL.
            WebRequest iReq = WebRequest.Create(httpserver + "/" + xeIcon.GetAttribute("location"));
            iReq.Credentials = System.Net.CredentialCache.DefaultCredentials;
            HttpWebResponse iResp = (HttpWebResponse)iReq.GetResponse();
            // The whole icon is read and the response closed before decoding, so an icon that
            // fails to decode doesn't hold its connection.
            MemoryStream s = new MemoryStream();
            iResp.GetResponseStream().CopyTo(s);
            iResp.Close();
            s.Position = 0;
            // Icons are decoded at 16x16 to match the image list. They are stored under the work
            // item type name, which is how CreateTreeItem finds them, and any icon that fails is
            // skipped.
            Icon icon = new Icon(s, 16, 16);
            TreeIL.Images.Add(xeIcon.GetAttribute("type"), icon);
          } catch (System.Exception) {
          }
        }
      }
      // Fills the Project combo box on the toolbar with the new projects
      ProjectCollection projects = m_WIS.Projects;
      // The combo box is refilled from scratch, so running the load again after a server change
      // leaves no stale project names.
      m_ProjectSelection.Items.Clear();
      foreach(Project project in projects) {
        m_ProjectSelection.Items.Add(project.Name);
      }
      // reset menu states
      m_SaveBtn.Enabled        = false;
      m_ActionsMenu.Enabled    = false;
      m_QuickOpenWID.Enabled   = false;
      m_GoQuickOpen.Enabled    = false;
      // The network model is rebuilt for each load, and this form listens to field changes in its
      // pool.
      m_NetModel = new WINetworkModel(m_WIS, m_DocModel);
      m_NetModel.m_WIPool.WIFieldChanged += new WorkItemFieldChangeEventHandler(WIFieldChanged);
      // These four callbacks let the network model get a node's parent, children and work item,
      // and create new nodes, without knowing WICObject itself.
      m_NetModel.SetDelegates(GetParentUsingWICObj, GetChildrenUsingWICObj, FromObjectUsingWICObj, CreateFromWIUsingWICObj);
      // create sub forms
      m_WISelForm = new WISelectionForm(m_TFS, m_WIS);
      // Loads the last Team Project to which we were connected
      string wipname = ZenmeZa.Properties.Settings.Default.LastTeamProject;
      // Selecting the saved project raises SelectedIndexChanged, which runs TeamProjectChanged and
      // opens that project.
      if (wipname != "" && m_ProjectSelection.Items.Contains(wipname)) {
        m_ProjectSelection.SelectedItem = wipname;
      }
      // The favorites menu is rebuilt from saved settings once a server connection exists.
      LoadMRU();
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine GetParentUsingWICObj                                         //
    //////////////////////////////////////////////////////////////////////////////
    private object GetParentUsingWICObj(object obj) {
      // Callback for the network model. It returns null for anything that is not a WICObject.
      WICObject wic = obj as WICObject;
      if (wic == null) {
        return null;
      }
      return wic.Parent;
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine FromObjectUsingWICObj                                         //
    //////////////////////////////////////////////////////////////////////////////
    private WorkItem FromObjectUsingWICObj(object obj) {
      // Callback that unwraps a WICObject to its work item, returning null for null or foreign
      // objects.
      if (obj == null) {
        return null;
      }
      WICObject wic = obj as WICObject;
      if (wic == null) {
        return null;
      }
      return wic.WI;
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine CreateFromWIUsingWICObj                                       //
    //////////////////////////////////////////////////////////////////////////////
    private object CreateFromWIUsingWICObj(WorkItem wi, object parent) {
      // Callback that wraps a work item in a new database node. It attaches the node to the parent
      // only when the parent is a WICObject.
      WICObject wic = new WICObject(m_NetModel, WICObjType.DBObj, wi);
      if (parent != null) {
        WICObject prt = parent as WICObject;
        if (prt != null) {
          prt.AddChild(wic);
        }
      }
      return wic;
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine GetChildrenUsingWICObj                                       //
    //////////////////////////////////////////////////////////////////////////////
    private IEnumerable GetChildrenUsingWICObj(object obj) {
      // Callback that loads children on first request, so the model can walk subtrees that were
      // never expanded.
      WICObject wic = obj as WICObject;
      if (wic == null) {
        return null;
      }
      if (!wic.ChildrenLoaded) {
        wic.LoadChildren();
      }
      return wic.Children;
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine TeamProjectChanged                                            //
    //////////////////////////////////////////////////////////////////////////////
    private void TeamProjectChanged(object sender, System.EventArgs e) {
      // Offers Yes/No only. The answer does not stop the change, because the tree is cleared right
      // after either way.
      CheckWIToSave(false, true);
      ClearWIDatabase();
      try {
        // If the project's types lack the hierarchy fields and the user refuses to upgrade, the
        // project is not opened.
        if (!CheckWIP((string)m_ProjectSelection.SelectedItem)) {
          return;
        }
        // Setting m_WIP loads the recycle bin and the integration role and rebuilds the Actions
        // menu.
        m_WIP = m_WIS.Projects[(string)m_ProjectSelection.SelectedItem];
      }
      catch (System.Exception exp) {
        StatusException(exp);
        return;
      }

      // The project is remembered only after it was opened, so the next start reselects it.
      ZenmeZa.Properties.Settings.Default.LastTeamProject = (string)m_ProjectSelection.SelectedItem;
      ZenmeZa.Properties.Settings.Default.Save();
    } // TeamProjectChanged
    //////////////////////////////////////////////////////////////////////////////
    // subroutine WITree_ItemSelected                                           //
    //////////////////////////////////////////////////////////////////////////////
    private void WITree_ItemSelected(object sender, TreeViewEventArgs e) {
      // The tag is the WICObject that the node was built from. A node without one clears the
      // selection.
      m_SelWIC = e.Node.Tag as WICObject;
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine WITree_NodeClick                                              //
    //////////////////////////////////////////////////////////////////////////////
    private void WITree_NodeClick(object sender, TreeNodeMouseClickEventArgs e) {
      // A right click selects the node first, because every context menu command acts on
      // m_WITree.SelectedNode.
      if (e.Button == MouseButtons.Right) {
        m_WITree.SelectedNode = e.Node;
        BuildCtxMenuFor(e.Node, m_WITree.ContextMenuStrip);
      }
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine WITree_ItemClicked                                            //
    //////////////////////////////////////////////////////////////////////////////
    private void WITree_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
      // Commands are told apart by the item Name set in BuildCtxMenuFor. Any failure is shown
      // through StatusException.
      try {
        // if the task "Set as Root" was chosen
        if (e.ClickedItem.Name == "SetAsRoot") {
          // Build an Work Item with no Parent
          CmdSetAsRoot(m_WITree.SelectedNode);
        }
        // if the task "Unlink" was chosen
        if (e.ClickedItem.Name == "Unlink") {
          // Unlink the Work Item
          CmdUnlinkWI(m_WITree.SelectedNode);
          return;
        }
        // if the task "Link" was chosen
        if (e.ClickedItem.Name == "LinkWI") {
          // Link a existing, parentless Work Item to our destined parent
          CmdLinkExistingWI(m_WITree.SelectedNode);
          return;
        }
        if (e.ClickedItem.Name == "SendToRecycle") {
          // Send To Recycle Bin
          CmdSendToRecycle(m_WITree.SelectedNode);
          return;
        }
        // if the task "Delete" was chosen
        if (e.ClickedItem.Name == "DeleteWI") {
          // Delete the selected Work Item
          CmdDeleteWI(m_WITree.SelectedNode);
          return;
        }
        // CancelModifications
        if (e.ClickedItem.Name == "CancelModifications") {
          // Cancel modifications
          CmdCancelModifications(m_WITree.SelectedNode);
          return;
        }
        // update area path
        if (e.ClickedItem.Name == "UpdateAreaPath") {
          CmdUpdateAreaPath(m_WITree.SelectedNode);
          return;
        }
        // update iteration
        if (e.ClickedItem.Name == "UpdateIteration") {
          CmdUpdateIteration(m_WITree.SelectedNode);
          return;
        }
      } catch (System.Exception ex) {
        StatusException(ex);
      }
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine WITree_Expanding, loads if required children of a work item  //
    // before expanding and updates the tree accordingly                        //
    //////////////////////////////////////////////////////////////////////////////
    private void WITree_Expanding(object sender, TreeViewCancelEventArgs e) {
      // Records the expanded state so later redraws by _UpdateWITree keep the node open.
      WICObject wic = e.Node.Tag as WICObject;
      if (wic != null) {
        // Update the state of the WIC
        wic.Expanded = true;
        // Load the content of the Node
        if (!wic.ChildrenLoaded) {
          // The first expansion loads the children and redraws the subtree, which also removes the
          // placeholder node.
          using (new Action(this, string.Format("Loading children of {0}", wic.WI.Title), "Done")) {
            wic.LoadChildren();
            // If the node has not been refreshed because it has no dummy node, refresh it manually
            UpdateWITree(wic, true, true);
          }
        }
        else if (e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Name == "DummyNode") {
          // Children were loaded elsewhere (for example by a filter) but the placeholder is still
          // shown, so the subtree is redrawn.
          UpdateWITree(wic, true, true);
        }
      }
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine WITree_Collapsing                                             //
    //////////////////////////////////////////////////////////////////////////////
    private void WITree_Collapsing(object sender, TreeViewCancelEventArgs e) {
      // Records the collapsed state so a redraw does not reopen the node.
      WICObject wic = e.Node.Tag as WICObject;
      if (wic != null) {
        // Update the state of the WIC
        wic.Expanded = false;
      }
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine WIFieldChanged, look at Event Log changes when fields are     //
    // modified                                                                 //
    //////////////////////////////////////////////////////////////////////////////
    private void WIFieldChanged(object sender, WorkItemEventArgs e) {
      // Events raised by this form's own field updates are ignored during DisableWIField scopes.
      if (m_DisableFieldChangedNotif) {
        return;
      }
      try {
        // The filter dialog sees each changed field so its value lists stay current.
        if (e != null && e.Field != null) {
          m_WIFilter.UpdateField(e.Field);
        }
        WorkItem wi = sender as WorkItem;
        // One work item may back several nodes, and every one of them is re-counted and redrawn.
        IEnumerable<WICObject> wics = WICsFromWI(wi);
        foreach (WICObject wic in wics) {
          UpdateDirty(wic, UpdateMode.UM_Modify, false);
          UpdateWIGUI(wic);
        }
      }
      catch (System.Exception exp) {
        StatusException(exp);
      }
    } // WIFieldChanged
    //////////////////////////////////////////////////////////////////////////////
    // subroutine MI_ChangeServer                                               //
    // changes the server on which we're working                                //
    //////////////////////////////////////////////////////////////////////////////
    private void MI_ChangeServer(object sender, System.EventArgs e) {
      // The server is chosen first and pending changes are handled after that. Either step can
      // cancel the change.
      SelectServer form = new SelectServer();
      if (form.ShowDialog(this) != DialogResult.OK) {
        return;
      }
      if (!CheckWIToSave(false, false)) {
        return;
      }
      ZenmeZa.Properties.Settings.Default.XmlConfig = form.m_URL.Text;
      ZenmeZa.Properties.Settings.Default.Save();
      // Running the whole load again reconnects, reloads the model document and rebuilds the
      // project list.
      MainForm_Load(this, null);
    } // MI_ChangeServer
    //////////////////////////////////////////////////////////////////////////////
    // subroutine MainForm_FormClosing                                          //
    //////////////////////////////////////////////////////////////////////////////
    private void MainForm_FormClosing(object sender, FormClosingEventArgs e) {
      // Closing is cancelled when the user cancels the save prompt or the save fails.
      e.Cancel = !CheckWIToSave(false, false);
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine CreateTreeItem - Build an Item for our tree                   //
    //////////////////////////////////////////////////////////////////////////////
    private TreeNode CreateTreeItem(WICObject wic, bool createdummy) {
      // create an item name based on the WI
      string iName = GetTreeItemName(wic);
      // create the tree node
      TreeNode itemNode = new TreeNode(iName);
      WorkItem wi = wic.WI;
      itemNode.Tag = wic;
      // Update the Icon of the TreeNode according to the chosen Type
      int iIcon = TreeIL.Images.IndexOfKey(wi.Type.Name);
      // Types with no icon of their own use the "Default" image. If that is missing too, the index
      // stays -1.
      if (iIcon == -1) {
        iIcon = TreeIL.Images.IndexOfKey("Default");
      }
      itemNode.ImageIndex = itemNode.SelectedImageIndex = iIcon;
      // Turns TreeNode foreground to red if invalid
      if (wi.IsOpen) {
        // Only open items are checked here, and invalid ones are drawn in red.
        if (!wi.IsValid()) {
          itemNode.ForeColor = Color.Red;
        }
      }
      // Create a "phantom Node"
      if (createdummy) {
        // The placeholder gives the node an expand arrow before its children are loaded.
        // WITree_Expanding and _UpdateWITree look for the name "DummyNode".
        TreeNode dummyNode = itemNode.Nodes.Add("DummyNode");
        dummyNode.Name = "DummyNode";
      }
      return itemNode;
    } // CreateTreeItem
    //////////////////////////////////////////////////////////////////////////////
    // subroutine GetTreeItemName                                               //
    //////////////////////////////////////////////////////////////////////////////
    private string GetTreeItemName(WICObject wic) {
      WorkItem wi = wic.WI;
      // A dirty unsaved item titled "Task #3" in state "Active" shows as "* [New] Task #3-Active".
      return string.Format("{0}[{1}] {2}-{3}", wi.IsDirty ? "* " : "", wi.Id == 0 ? "New" : wi.Id.ToString(), wi.Title, wi.State);
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine UpdateWITree                                               //
    //////////////////////////////////////////////////////////////////////////////
    private void UpdateWITree(WICObject wic, bool removedummy, bool recurse) {
      if (wic == null) {
        return;
      }
      // Drawing is suspended for the whole recursive update, and EndUpdate runs even when the
      // update fails because the exception is caught here.
      m_WITree.BeginUpdate();
      try {
        _UpdateWITree(wic, removedummy, recurse);
      }
      catch (System.Exception exp) {
        StatusException(exp);
      }
      m_WITree.EndUpdate();
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine UpdateWITree that really updates the tree ( w/o BeginUpdate...// 
    //////////////////////////////////////////////////////////////////////////////
    private void _UpdateWITree(WICObject wic, bool removedummy, bool recurse) {
      // test filter
      if (wic.IsFiltered(true) || m_WIFilter.IsFiltered(wic, true)) {
        // A node hidden by the title filter or the structured filter loses its tree node
        // reference, and its subtree is not visited.
        if (wic.TN != null) {
          wic.TN = null;
        }
        return;
      }
      // Create an Item if the wi has no Item
      if (wic.TN == null) {
        // A placeholder is added only when the item's first-child field is non-zero, so leaf items
        // show no expand arrow.
        wic.TN = CreateTreeItem(wic, m_NetModel.GetFieldFirstChildWI(wic.WI) != 0);
      }
      // Work Item has to be added to the tree
      if (wic.TN.Parent == null) {
        // if its the root of our tree
        if (wic == m_Root) {
          // Add the node's TN to the Tree
          if (!m_WITree.Nodes.Contains(wic.TN)) {
            // The root is added only if it is not already in the tree, so redraws do not add it
            // twice.
            m_WITree.Nodes.Add(wic.TN);
          }
        } else {
          // The node goes right after its nearest previous sibling that is shown. With siblings A,
          // B, C where B is hidden, C is placed after A.
          TreeNode parentNode = wic.Parent.TN;
          WICObject previous = wic.Previous;
          while (previous != null && previous.TN == null) {
            previous = previous.Previous;
          }
          if (previous == null) {
            // With no previous sibling shown, the node becomes the first child of its parent's
            // node.
            parentNode.Nodes.Insert(0, wic.TN);
          } else {
            int previousIndex = parentNode.Nodes.IndexOf(previous.TN);
            // When the previous sibling's node is last, Add appends. Otherwise Insert puts the
            // node right after it.
            if (previousIndex + 1 == parentNode.Nodes.Count) {
              parentNode.Nodes.Add(wic.TN);
            } else {
              parentNode.Nodes.Insert(previousIndex + 1, wic.TN);
            }
          }
        }
      } else {
        // Update the text of the item
        wic.TN.Text = GetTreeItemName(wic);
      }
      // Update color
      if (wic.Type == WICObjType.DBObj && wic.WI.IsValid()) {
        // Hidden nodes were already skipped. A valid database item that matches the filters'
        // second test (argument false) is drawn gray, and any other valid one black.
        if (wic.IsFiltered(false) || m_WIFilter.IsFiltered(wic, false)) {
          wic.TN.ForeColor = Color.Gray;
        } else {
          wic.TN.ForeColor = Color.Black;
        }
      }
      // Some things to do if this is the first time this node gets loaded
      if (removedummy && wic.ChildrenLoaded && wic.TN.Nodes.Count > 0) {
        // The placeholder is removed only once children are actually loaded, so unexpanded nodes
        // keep their expand arrow.
        TreeNode child = wic.TN.Nodes[0];
        if (child.Name == "DummyNode") {
          child.Remove();
        }
      }
      // Update children
      if (recurse) {
        // Only children that are already loaded are visited, so an unexpanded subtree is never
        // loaded by a redraw.
        foreach (WICObject child in wic.Children) {
          _UpdateWITree(child, removedummy, true);
        }
      }
      // Each node's stored Expanded flag is applied again after the rebuild.
      if (wic.Expanded) {
        wic.TN.Expand();
      } else {
        wic.TN.Collapse();
      }
    }
    
    //////////////////////////////////////////////////////////////////////////////
    // subroutine IsFiltering return true if the m_Root WI is filtered          //
    //////////////////////////////////////////////////////////////////////////////
    private bool IsFiltering() {
      // The placeholder text counts as no title filter.
      return (m_TitleFilter.Text != "" && m_TitleFilter.Text != "<Title Filter>") || m_WIFilter.IsFiltering();
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine BuildCtxMenuFor, builds a context menu for the selected node  //
    // according to the type of the selected work item                          //
    //////////////////////////////////////////////////////////////////////////////
    private void BuildCtxMenuFor(System.Windows.Forms.TreeNode tn, System.Windows.Forms.ContextMenuStrip menu) {
      // The parent is read from the network model and not from the tree, so an item shown under a
      // node can still be offered "Set as Root".
      WICObject wic = tn.Tag as WICObject;
      WorkItem wi = wic.WI;
      WorkItem parent = m_NetModel.WIGetParent(wi);
      bool needsep = false;
      menu.Items.Clear();
      // if we can "Set as Root"
      if (parent == null) {
        if (needsep) {
          menu.Items.Add(new System.Windows.Forms.ToolStripSeparator());
        }
        // Every command item is tagged with the node and named with the key that
        // WITree_ItemClicked dispatches on.
        System.Windows.Forms.ToolStripItem ti = menu.Items.Add("Set as Root");
        ti.Name = "SetAsRoot";
        ti.Tag = wic;
      } else {
        // if wi has a parent we may "Unlink" it
        System.Windows.Forms.ToolStripItem ti = menu.Items.Add("Unlink from Parent");
        ti.Name = "Unlink";
        ti.Tag = wic;
      }
      // Recycling is offered only when the project defines a recycle bin.
      if (m_RecycleBin != null) {
        System.Windows.Forms.ToolStripItem ti = menu.Items.Add("Send to Recycle Bin");
        ti.Name = "SendToRecycle";
        ti.Tag = wic;
      }
      // we can link an existing Work Item
      System.Windows.Forms.ToolStripItem tib = menu.Items.Add("Link existing Work Item");
      tib.Name = "LinkWI";
      tib.Tag = wic;

      // if wi is a new work item, we may destroy it
      if (wi.Id == 0) {
        // Unsaved items (ID 0) can be deleted. Saved items that have edits get "Cancel
        // modifications" instead.
        System.Windows.Forms.ToolStripItem ti = menu.Items.Add("Delete");
        ti.Name = "DeleteWI";
        ti.Tag = wic;
      } else if (wi.IsDirty) {
        System.Windows.Forms.ToolStripItem ti = menu.Items.Add("Cancel modifications");
        ti.Name = "CancelModifications";
        ti.Tag = wic;
      }
      menu.Items.Add(new System.Windows.Forms.ToolStripSeparator());
      System.Windows.Forms.ToolStripItem tiu;
      // These two commands copy this item's area path or iteration to all open descendants.
      tiu = menu.Items.Add("Update children's Area Path");
      tiu.Name = "UpdateAreaPath";
      tiu.Tag = wic;
      tiu = menu.Items.Add("Update chidren's Iteration");
      tiu.Name = "UpdateIteration";
      tiu.Tag = wic;
      // if we have child WITypes, then we may create a new child WI
      needsep = true;
      try {
        // "Create Sub Work Item" appears only when the network model lists at least one child type
        // that may be created under this node.
        ArrayList wits = m_NetModel.GetCreableWITs(m_WIP.Name, wic);
        if (wits.Count > 0) {
          if (needsep) {
            menu.Items.Add(new ToolStripSeparator());
          }
          ToolStripMenuItem csubwi = new ToolStripMenuItem("Create Sub Work Item");
          // The submenu raises its own click event, handled by WITree_CreateSubWI rather than by
          // the tree menu's handler.
          csubwi.Owner = menu;
          csubwi.DropDownItemClicked += WITree_CreateSubWI;
          menu.Items.Add(csubwi);
          foreach (WorkItemType wit in wits) {
            ToolStripItem ti = csubwi.DropDownItems.Add(wit.Name);
            ti.Name = wit.Name;
            ti.Tag = wic;
          }
          // generate full templates list
          bool needsep2 = true;
          // Templates for this project whose root type is one of the allowed child types follow
          // the plain types, after one separator.
          foreach (KeyValuePair<string, WITemplate> pair in m_NetModel.m_WITemplates) {
            WITemplate template = pair.Value;
            if (!template.IsForProject(m_WIP.Name) || !template.IsRootOfType(wits)) {
              continue;
            }
            if (needsep2) {
              needsep2 = false;
              csubwi.DropDownItems.Add(new ToolStripSeparator());
            }
            ToolStripItem ti = csubwi.DropDownItems.Add(template.Name);
            ti.ToolTipText = template.Comments;
            ti.Name = template.Name;
            // Template items carry the WITemplate as their tag, while plain type items carry the
            // node. WITree_CreateSubWI uses this to tell them apart.
            ti.Tag = template;
          }
        }
      } catch (System.Exception e) {
        StatusException(e);
      }
    } // BuildCtxMenuFor
    //////////////////////////////////////////////////////////////////////////////
    // subroutine BuildActionsMenu, builds the "Actions" menu for the project   //
    //////////////////////////////////////////////////////////////////////////////
    private void BuildActionsMenu() {
      try {
        // Item names are the keys used by MIActionsMenuClicked. Any name that is not a fixed key
        // is read there as a work item type to create.
        m_ActionsMenu.DropDownItems.Clear();
        ToolStripItem ti = m_ActionsMenu.DropDownItems.Add("Open Database from Work Item");
        ti.Name = "OpenDB";
        // Passing null asks the model for the types that may be created with no parent.
        ArrayList wits = m_NetModel.GetCreableWITs(m_WIP.Name, null);
        foreach(WorkItemType wit in wits) {
          ti = m_ActionsMenu.DropDownItems.Add(string.Format("Create {0}", wit.Name));
          ti.Name = wit.Name;
        }
        // Add release item
        if (m_UserCanIntegrate) {
          // Release, branch comparison and database check appear only for members of the
          // integration role.
          m_ActionsMenu.DropDownItems.Add(new ToolStripSeparator());
          ti = m_ActionsMenu.DropDownItems.Add("Make a new release...");
          ti.Name = "MakeRelease";
          ti = m_ActionsMenu.DropDownItems.Add("Branches Comparison...");
          ti.Name = "BranchesComparison";
          ti = m_ActionsMenu.DropDownItems.Add("Check database integrity...");
          ti.Name = "CheckDB";
        }
      }
      catch (System.Exception e) {
        StatusException(e);
      }
    } // BuildActionsMenu
    //////////////////////////////////////////////////////////////////////////////
    // subroutine WITree_CreateSubWorkItem, called when the "Create x" operation//
    // is selected in the work item Context Menu                                //
    // e.ClickedItem is a WorkItemType selected in the m_TargetWIT              //
    // WorkItem (using the BuildCtxMenuFor function ) or a WITemplate           //
    //////////////////////////////////////////////////////////////////////////////
    private void WITree_CreateSubWI(object sender, ToolStripItemClickedEventArgs e) {
      // A tag holding a WICObject means a plain work item type was clicked.
      WICObject parent = e.ClickedItem.Tag as WICObject;
      // check if is a WIT
      if (parent != null) {
        // The type is looked up by the item name, which BuildCtxMenuFor set to the type name.
        WorkItemType wit = m_WIP.WorkItemTypes[e.ClickedItem.Name];
        if (wit == null) {
          UpdateTopLevelAction(string.Format("Unknown Work Item Type: {0}", e.ClickedItem.Name));
          return;
        }
        // create work item
        CreateWorkItem(m_WITree.SelectedNode, wit);
        return;
      }
      // check if is a WITemplate
      WICObject newwic;
      // A tag holding a WITemplate means a template was clicked. The template builds a whole
      // subtree under the selected node.
      WITemplate wtp = e.ClickedItem.Tag as WITemplate;
      if (wtp != null) {
        // make sure the children are here!
        WICObject pwic = m_WITree.SelectedNode.Tag as WICObject;
        // Children are loaded first so the template adds to the full child list.
        pwic.LoadChildren();
        // construct object hierarchy based on template selected for the given parent
        newwic = m_NetModel.ApplyTemplate(wtp, pwic) as WICObject;
        // update parent of new objects
        UpdateDirty(newwic, UpdateMode.UM_Modify, false);
        // update GUI childrens
        UpdateWITree(pwic, true, true);
        // restore node selection
        m_WITree.SelectedNode = newwic.TN;
      }
    } // WITree_CreateSubWorkItem
    //////////////////////////////////////////////////////////////////////////////
    // subroutine RefreshWIs, refreshes current tree and all nodes tag          //
    //////////////////////////////////////////////////////////////////////////////
    private void RefreshWIs(TreeNode tn) {
      // Reloads each work item from the server and redraws its label, recursing through the child
      // nodes in the tree.
      WICObject wic = tn.Tag as WICObject;
      WorkItem wi = wic.WI;
      if (wi == null) {
        return;
      }
      // SyncToLatest replaces the local values with the server's. TBI_RefreshDB calls this only
      // after pending changes were handled.
      wi.SyncToLatest();
      // Update the tree
      tn.Text = GetTreeItemName(wic);
      // refresh children nodes
      foreach (TreeNode child in tn.Nodes) {
        // Placeholder nodes carry no WICObject and are skipped.
        if (child.Name == "DummyNode") {
          continue;
        }
        RefreshWIs(child);
      }
    } // RefreshWIs
    //////////////////////////////////////////////////////////////////////////////
    // subroutine ClearWIDatabase, removes everything in the local database,    //
    // deselect all work items                                                  //
    //////////////////////////////////////////////////////////////////////////////
    private void ClearWIDatabase() {
      // Clear the tree
      m_WITree.Nodes.Clear();
      // thus deallocates the root of our tree
      m_Root = null;
      // If we have a local cache clear it as well
      if (m_NetModel != null) {
        // The work item pool is emptied too, so the next database starts with no cached items.
        m_NetModel.m_WIPool.Clear();
      }
      // There's no modified element
      m_DirtyCounter = 0;
      // Clear the title filter
      m_TitleFilter.Text = "<Title Filter>";
      // Resetting the filter text raises TitleFilter_TextChanged. That handler returns at once
      // because m_Root was set to null above.
      m_TitleFilter.ForeColor = System.Drawing.Color.Gray;
      // Focus moves to the tree so the filter box does not keep the caret on the placeholder text.
      m_WITree.Focus();
      // Clear the WIFilter
      m_WIFilter.Clear();
      // Done
    } // ClearWIDatabase
    //////////////////////////////////////////////////////////////////////////////
    // subroutine BuildWIDatabase, builds the network from one chosen work item //
    // and returns the selectedWIC object                                       //
    //////////////////////////////////////////////////////////////////////////////
    private WICObject BuildWIDatabase(WorkItem wi) {
      // Builds the ancestor chain and returns the node for the given item, or the deepest ancestor
      // node found if the walk down stops early.
      if (wi == null) {
        return null;
      }
      // build the list of work items, each child of the next in the list
      List<WorkItem> list = new List<WorkItem>();
      // The chain is built root first. For item 30 whose parent is 20, whose parent is 10, the
      // list becomes [10, 20, 30].
      WorkItem tmp = wi;
      while (tmp != null) {
        list.Insert(0, tmp);
        tmp = m_NetModel.WIGetParent(tmp);
      }
      // Loads the work item
      // We need to load at least the first node (to have a root)
      WICObject wic = null;
      try {
        // The root becomes the top of the tree and is counted in the dirty state, which matters
        // when it is a newly created item.
        m_Root = new WICObject(m_NetModel, WICObjType.DBObj, list[0]);
        wic = m_Root;
        UpdateDirty(m_Root, UpdateMode.UM_Modify, false);
        // Updates the GUI accordingly
        UpdateWITree(wic, false, true);

        // for each of the other items (now loading the children too)
        for (int i = 1 ; i < list.Count ; i++) {
          // Load the children
          wic.LoadChildren();
          // Each level loads its children and draws them before the walk moves down.
          WICObjectList children = wic.Children;
          // Update the GUI
          UpdateWITree(wic, true, true);
          // Find the proper node in the children
          foreach (WICObject child in children) {
            // The next level is found by ID. If no child matches, wic stays on the current node
            // and the next pass loads that node's children again.
            if (child.WI.Id == list[i].Id) {
              wic = child;
              break;
            }
          }
        }
        // The target node is scrolled into view and selected, which also loads it into the work
        // item form.
        wic.TN.EnsureVisible();
        m_WITree.SelectedNode = wic.TN; 
      }
      catch (System.Exception exp) {
        StatusException(exp);
      }
      return wic;
    } // BuildWIDatabase
    //////////////////////////////////////////////////////////////////////////////
    // subroutine UpdateDirty, updates the dirty counter                        //
    //////////////////////////////////////////////////////////////////////////////
    private void UpdateDirty(WICObject wic, UpdateMode mode, bool recursive) {
      // Keeps m_DirtyCounter equal to the number of pending changes. Remove subtracts unsaved
      // items, Modify follows the item's own dirty flag, and Add marks a node that changed only in
      // the tree.
      WorkItem wi = wic.WI;
      if (wi != null) {
        if (mode == UpdateMode.UM_Remove) {
          if (wi.Id == 0) {
            // Unsaved items are always counted as dirty, so removing one subtracts one.
            m_DirtyCounter = m_DirtyCounter - 1; // wi.IsDirty does not reflect changes when removing an item
          }
        } else if (mode == UpdateMode.UM_Modify) {
          // The counter changes only on a transition. If DirtyState is false and the item becomes
          // dirty, the counter goes up by 1 and DirtyState becomes true. Reverting the edit brings
          // it back down by 1.
          if (wic.DirtyState != wi.IsDirty) {
            m_DirtyCounter += wi.IsDirty ? +1 : -1;
            wic.DirtyState = wi.IsDirty;
          }
        } else if (mode == UpdateMode.UM_Add) {
          // A node counts once however many tree changes it has.
          if (!wic.DirtyState) {
            wic.DirtyState = true;
            m_DirtyCounter = m_DirtyCounter + 1;
          }
        }
      }
      // Update recursively
      if (recursive) {
        // With recursion the same mode is applied to every loaded descendant.
        foreach(WICObject child in wic.Children) {
          UpdateDirty(child, mode, true);
        }
      }
    } // UpdateDirty
    //////////////////////////////////////////////////////////////////////////////
    // subroutine LoadAll, loads all the children of a given wic object         //
    //////////////////////////////////////////////////////////////////////////////
    private void LoadAll(WICObject wic) {
      // Loads the whole subtree, showing an Action for each node that had to be loaded.
      if (!wic.ChildrenLoaded) {
        using (new Action(this, string.Format("Loading children of {0}", wic.WI.Title), "Done")) {
          wic.LoadChildren();
        }
      }
      foreach (WICObject child in wic.Children) {
        LoadAll(child);
      }
    } // LoadAll
    //////////////////////////////////////////////////////////////////////////////
    // subroutine DoHierarchyMigration, verifies if the given work item is part //
    // of a migrated work item hierarchy, if not asks for migration             //
    //////////////////////////////////////////////////////////////////////////////
    private bool DoHierarchyMigration(int wiid) {
      // make sure we can operate on work item, get root work item
      WorkItem wi = m_WIS.GetWorkItem(wiid);
      // Returns false only when the user cancels the migration. An unknown ID, an already migrated
      // root, a hierarchy without old links, and even a failed migration all return true.
      if (wi == null) {
        return true;
      }
      // The walk goes up through the parent field until the model reports a root.
      while (!m_NetModel.IsRootWorkItem(wi)) {
        wi = m_WIS.GetWorkItem(m_NetModel.GetFieldParentWI(wi));
      }
      wiid = wi.Id;
      // verify if the root has migrated linking
      if (m_NetModel.GetFieldFirstChildWI(wi) != 0) {
        // A non-zero first-child field on the root means the linked-list hierarchy is already
        // present.
        return true;
      }
      // verify if the hierarchy is parented
      bool noconvention = true;
      // Old-style hierarchies are marked by related links whose comment is "<WIManager>". A root
      // without such a link has nothing to migrate.
      foreach(Link link in wi.Links) {
        if (link.Comment != "<WIManager>") {
          continue;
        }
        noconvention = false;
        break;
      }
      // hierarchy is not parented, so there's nothing to migrate
      if (noconvention) {
        return true;
      }
      // cancel or proceed with the migration
      if (MessageBox.Show("The database needs to migrate to the new hierarchy format, you must do it before continuing"
                         , "Calralio Work Item Creator", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel) {
        // Cancelling stops the caller from opening the database.
        return false;
      }
      // migrate the database
      m_MigCache = new WICache(m_WIS, true, false);
      try {
        // collect all the work items
        WorkItem wir = m_MigCache.Get(wiid);
        // modify the links
        using (new Action(this, "Setting up new hierarchy format", "Done..")) {
          // Creates the first-child and next fields from the old links, working down through the
          // cache.
          MigrateHierarchy(wir);
        }
        // remove the old links (make sure none of the work items are open)
        using (new Action(this, "Removing old hierarchy format", "Done..")) {
          // Old links are removed only after the new fields exist, because the removal walks the
          // new chain.
          MigrateRemoveOldHierarchy(wir);
        }
        // save the work items
        using (new Action(this, "Saving Work Item Database", "Done..")) {
          string errors = "";
          // The save collects errors into a string, and this method does not show it. Exceptions
          // land in the catch below.
          m_MigCache.Save(ref errors);
        }
      }
      catch (System.Exception e) {
        MessageBox.Show(string.Format("ERROR: Couldn't perform the migration!\r\n{0}", e.ToString()), "Calralio Work Item Creator", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      
      // The cache is released whether or not the migration succeeded.
      m_MigCache = null;

      // Reaching here means the user agreed. The caller opens the database even if the migration
      // threw.
      return true;
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine MigrateHierarchy, migrates the hierarchy representation of a  //
    //////////////////////////////////////////////////////////////////////////////
    private void MigrateHierarchy(WorkItem wi) {
      // Turns the old marked links of an item into first-child and next fields, recursing into
      // each linked child.
      bool isfirstchild = true;
      WorkItem lastchild = null;
      foreach (Link link in wi.Links) {
        if (link.Comment != "<WIManager>") {
          continue;
        }
        RelatedLink rlink = link as RelatedLink;
        if (rlink == null) {
          continue;
        }
        WorkItem child = m_MigCache.Get(rlink.RelatedWorkItemId);
        // A marked link counts only when the cache returns the target and the model confirms it is
        // a child of this item.
        if (child == null || !m_NetModel.IsFatherAndSon(wi, child)) {
          continue;
        }
        // Each child is opened and its next field reset to 0, so the last child ends its chain.
        child.Open();
        m_NetModel.SetFieldNextWI(child, 0);
        // For marked links to 5, 7 and 9, the parent's first child becomes 5, 5's next becomes 7,
        // 7's next becomes 9, and 9's next stays 0.
        if (isfirstchild) {
          m_NetModel.SetFieldFirstChildWI(wi, child.Id);
          isfirstchild = false;
        } else {
          m_NetModel.SetFieldNextWI(lastchild, child.Id);
        }
        MigrateHierarchy(child);
        lastchild = child;
      }
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine RemoveOldHierarchy, removes the old hierarchy representation  //
    // of a given work item (b00)                                               //
    //////////////////////////////////////////////////////////////////////////////
    private void MigrateRemoveOldHierarchy(WorkItem wi) {
      // The index moves only when the current link is kept, because removing a link shifts the
      // later ones down.
      for (int i = 0 ; i < wi.Links.Count ; ) {
        Link link = wi.Links[i];
        if (link.Comment == "<WIManager>") {
          RelatedLink rlink = link as RelatedLink;
          if (rlink == null) {
            i++;
            continue;
          }
          WorkItem child = m_MigCache.Get(rlink.RelatedWorkItemId);
          if (child == null) {
            i++;
            continue;
          }
          if (!m_NetModel.IsFatherAndSon(wi, child)) {
            i++;
            continue;
          }
          // A marked link is removed only when it points to a cached item that is a child of this
          // one. Other marked links stay.
          wi.Links.Remove(link);
        } else {
          i++;
          continue;
        }
      }
      // If it has children make sure that they don't link to it
      WorkItem child2 = m_MigCache.Get(m_NetModel.GetFieldFirstChildWI(wi));
      // Children are reached through the new first-child and next fields. The walk ends when the
      // cache returns null.
      while (child2 != null) {
        MigrateRemoveOldHierarchy(child2);
        child2 = m_MigCache.Get(m_NetModel.GetFieldNextWI(child2));
      }
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine CreateWorkItem, Creates a new WI of a given type as a child of//
    // the selected node                                                        //
    //////////////////////////////////////////////////////////////////////////////
    private WorkItem CreateWorkItem(TreeNode parent, WorkItemType wit) {
      // Adds a new item of the given type as the last child of the node, selects it and returns
      // it. On failure it returns null after StatusException.
      try {
        // Find the parent work item
        WICObject pwic = parent.Tag as WICObject;
        // Children are loaded first so the new item is appended after the existing ones.
        pwic.LoadChildren();
        // Create a new WI
        WorkItem wiparent = pwic.WI;
        WorkItem wi = m_NetModel.m_WIPool.Create(wit);
        // The title comes from the shared static counter, for example "Bug #4".
        wi.Title = string.Format("{0} #{1}", wit.Name, wicounter++);
        // Iteration and area are copied from the parent, both path and ID.
        wi.IterationPath = wiparent.IterationPath;
        wi.IterationId = wiparent.IterationId;
        wi.AreaPath = wiparent.AreaPath;
        wi.AreaId = wiparent.AreaId;
        // Create a WIC from this new WI
        WICObject wic = new WICObject(m_NetModel, WICObjType.DBObj, wi);
        // A new item is dirty, so this counts it as one pending change.
        UpdateDirty(wic, UpdateMode.UM_Modify, false);
        // Add it to the tree
        pwic.AddChild(wic);
        // Update the display
        UpdateWITree(pwic, true, true);
        // Selecting the new node shows the item in the work item form so it can be edited at once.
        m_WITree.SelectedNode = wic.TN;
        return wi;
      } catch (System.Exception e) {
        StatusException(e);
      }
      return null;
    } // CreateWorkItem
    //////////////////////////////////////////////////////////////////////////////
    // subroutine MIActionsMenuClicked                                          //
    // Called when we click on the action dropdown and select an action         //
    //////////////////////////////////////////////////////////////////////////////
    private void MIActionsMenuClicked(object sender, ToolStripItemClickedEventArgs e) {
      // Opening a database handles pending changes, clears the tree and asks for an item.
      if (e.ClickedItem.Name == "OpenDB") {
        if (!CheckWIToSave(false, false)) {
          return;
        }
        ClearWIDatabase();
        if (m_WISelForm.ShowDialog() == DialogResult.OK) {
          using (new Action(this, "Opening Work Item Database...", "Database opened")) {
            // The hierarchy check runs inside the Action so its messages go to the status bar. A
            // cancelled migration replaces the Action's end message.
            if (!DoHierarchyMigration(m_WISelForm.m_SelectedWorkItemID)) {
              UpdateTopLevelAction("Migration cancel, databased opening aborted!");
              return;
            }
            BuildWIDatabase(m_NetModel.GetWorkItem(m_WISelForm.m_SelectedWorkItemID));
            // Every opened item is counted in the favorites list.
            AddToMRU(m_WISelForm.m_SelectedWorkItemID);
          }
        }
        return;
      }
      // Release, comparison and check items open dialogs, and the current tree is left alone.
      if (e.ClickedItem.Name == "MakeRelease") {
        MakeReleaseForm dlgform = new MakeReleaseForm(this, m_TFS);
        dlgform.ShowDialog(this);
        return;
      }
      if (e.ClickedItem.Name == "BranchesComparison") {
        BranchesComparisonSettingsForm settingsform = new BranchesComparisonSettingsForm(this, m_TFS);
        if (settingsform.ShowDialog(this) != DialogResult.OK) {
          return;
        }
        // The comparison uses the branches and date range chosen in the settings dialog.
        BranchesComparisonForm dlgform = new BranchesComparisonForm(this, m_TFS, settingsform.BranchesList.Items, settingsform.FromDate.Value, settingsform.ToDate.Value);
        dlgform.ShowDialog();
        return;
      }
      if (e.ClickedItem.Name == "CheckDB") {
        CheckDB dlgform = new CheckDB(this, m_TFS, m_WIP);
        dlgform.ShowDialog(this);
        return;
      }
      // if not the above then its the creation of a work item
      if (!CheckWIToSave(false, false)) {
        return;
      }
      ClearWIDatabase();
      // A name that matches no type shows a message and creates nothing.
      WorkItemType wit = m_WIP.WorkItemTypes[e.ClickedItem.Name];
      if (wit == null) {
        UpdateTopLevelAction(string.Format("Unknown Work Item Type: {0}", e.ClickedItem.Name));
        return;
      }
      // The new item comes from the model's pool, and BuildWIDatabase makes it the root of a new
      // tree.
      WorkItem wi = m_NetModel.m_WIPool.Create(wit);
      wi.Title = string.Format("{0} #{1}", wit.Name, wicounter++);
      BuildWIDatabase(wi);
    } // MIActionsMenuClicked
    //////////////////////////////////////////////////////////////////////////////
    // subroutine CheckWIToSave                                                 //
    //////////////////////////////////////////////////////////////////////////////
    public bool CheckWIToSave(bool must, bool nocancel) {
      // With no tree or no pending change there is nothing to lose, and the caller goes on.
      if (m_Root == null) {
        return true;
      }
      if (!m_IsDirty) {
        return true;
      }
      // With must=true only OK/Cancel is offered. Otherwise Yes/No/Cancel is offered, or Yes/No
      // when nocancel is set.
      MessageBoxButtons btn = MessageBoxButtons.OKCancel;
      string msg = "You must save the database to continue!";
      if (!must) {
        btn = nocancel ? MessageBoxButtons.YesNo : MessageBoxButtons.YesNoCancel;
        msg = "Do you want to save the Work Item database ?";
      }
      // OK or Yes saves and returns whether the save succeeded. No returns true without saving.
      // Cancel or closing the box returns false.
      switch (MessageBox.Show(msg, "Calralio Work Item Creator", btn)) {
        case DialogResult.OK:
        case DialogResult.Yes:
            if (!CmdSaveDatabase()) {
              return false;
            }
            return true;
        case DialogResult.No:
            return true;
        default:
            return false;
      }
    } // CheckworkItemToSave
    //////////////////////////////////////////////////////////////////////////////
    // subroutine _SaveItem                                                     //
    //////////////////////////////////////////////////////////////////////////////
    public bool _SaveWorkItems(WICObject wic, bool recurse, int step) {
      // Step 0 runs the others over the tree. Step 1 saves new items so they get IDs. Step 2
      // writes parent, first-child and next fields from the tree. Step 3 saves dirty items. Any
      // failure makes the result false.
      bool success = true;
      try {
        // Saves the work item if it has been created
        if (step == 0) {
          // open action
          using (new Action(this, "Saving the database...", "Done")) {
            // save new Work Items first
            success &= _SaveWorkItems(wic, recurse, 1);
            // save database/disable notification when changing hierarchy
            using (new DisableWIField(this)) {
              // Step 1 must come before step 2. A new child only gets its ID when saved, and step
              // 2 writes that ID into its parent's first-child field and its previous sibling's
              // next field.
              using (new Action(this, "Update hierarchy of the database...", "Done")) {
                success &= _SaveWorkItems(wic, recurse, 2);
              }
              // Notifications stay off through steps 2 and 3, so writing hierarchy fields and
              // saving do not go back through WIFieldChanged into the counter.
              success &= _SaveWorkItems(wic, recurse, 3);
              // save work items the recycle bin
              foreach (WorkItem wi in m_NetModel.m_ToRecycle) {
                // Items sent to the recycle bin during this session are saved when dirty and
                // valid, and the list is then emptied.
                if (wi.IsDirty && wi.IsValid()) {
                  wi.Save();
                  m_DirtyCounter -= 1;
                }
              }
              m_NetModel.m_ToRecycle.Clear();
              // save the recycle bin itself
              if (m_RecycleBin != null) {
                // The bin itself is saved and so are its dirty children, which are reached through
                // the model's first-child and next chain.
                if (m_RecycleBin.IsDirty && m_RecycleBin.IsValid()) {
                  m_RecycleBin.Save();
                }
                WorkItem wi = m_NetModel.GetFirstChildWorkItem(m_RecycleBin);
                while (wi != null) {
                  if (wi.IsDirty && wi.IsValid()) {
                    wi.Save();
                  }
                  wi = m_NetModel.GetNextWorkItem(wi);
                }
              }
              // set dirty counter to 0
              m_DirtyCounter = 0;
            }
          }
          return success;
        }
        // step 1, save the work item if it is new
        else if (step == 1) {
          // Only new database items (ID 0) are saved here. An invalid one throws so the catch
          // marks it.
          if (wic.Type == WICObjType.DBObj && wic.WI.Id == 0) {
            WorkItem wi = wic.WI;
            if (!wi.IsValid()) {
              throw new System.Exception("Invalid Work Item");
            }
            using (new Action(this, string.Format("Saving the newly created Work Item {0}...", wi.Title), "Saved")) {
              wi.Save();
            }
          }
        }
        else if (step == 2) {
          // Loads the network to file
          if (wic.Type == WICObjType.DBObj) {
            // Parent is written only when the node has one. Next is always written, as 0 for the
            // last sibling.
            WorkItem wi = wic.WI;
            // first/parent
            if (wic.Parent != null) {
              WorkItem parent   = wic.Parent.WI;
              m_NetModel.SetFieldParentWI(wi, parent.Id);
            }
            // The first-child field is written only when children are loaded. An unexpanded node
            // keeps the value it already has.
            if (wic.ChildrenLoaded) {
              if (wic.Children.Count > 0) {
                WorkItem child    = wic.Children[0].WI;
                m_NetModel.SetFieldFirstChildWI(wi, child.Id);
              } else {
                m_NetModel.SetFieldFirstChildWI(wi, 0);
              }
            }
            if (wic.Next != null) {
              WorkItem next    = wic.Next.WI;
              m_NetModel.SetFieldNextWI(wi, next.Id);
            } else {
              m_NetModel.SetFieldNextWI(wi, 0);
            }
          }
        }
        else if (step == 3) {
          // Loads the network to file
          if (wic.Type == WICObjType.DBObj) {
            // Saves dirty items. An invalid one throws with the CWC0001 marker, which the catch
            // reports as invalid.
            WorkItem wi = wic.WI;
            TreeNode tn = wic.TN;
            // Updates tree node foreground
            if (wi.IsDirty) {
              if (!wi.IsValid()) {
                throw new System.Exception("CWC0001 Invalid Work Item");
              }
              using (new Action(this, string.Format("Saving the Work Item {0}...", wi.Title), "Saved")) {
                wi.Save();
                // After the save the node is counted again, which lowers the counter when the item
                // is no longer dirty.
                UpdateDirty(wic, UpdateMode.UM_Modify, false);
              }
            }
            // finally update the treenode
            if (tn != null) {
              // The node is redrawn black with a new label that drops the "* " marker.
              tn.ForeColor = Color.Black;
              tn.Text = GetTreeItemName(wic);
            }
          }
        }
      } catch (System.Exception e) {
        // A failing item is revealed and drawn red, and the failure becomes the end message of the
        // innermost Action.
        TreeNode tn = wic.TN;
        if (tn != null) {
          tn.EnsureVisible();
          tn.ForeColor = Color.Red;
        }
        // The reason is chosen from the exception text. Text containing CWC0001 means the item is
        // invalid. Anything else is reported as a newer version on the server.
        UpdateTopLevelAction(String.Format("Can't save the Work Item {0} because {1}.", wic.WI.Title, e.ToString().Contains("CWC0001") ? "it is invalid" : "there's a more recent version on the server"));
        success = false;
        // The failed node's DirtyState is cleared. Step 0 later sets the counter to 0 in any case.
        wic.DirtyState = false;
      }
      // Recursion happens after this node's own step, so parents are handled before children in
      // every pass.
      if (recurse) {
        foreach(WICObject child in wic.Children) {
          success &= _SaveWorkItems(child, true, step);
        }
      }
      return success;
    } // _SaveItem
    //////////////////////////////////////////////////////////////////////////////
    // subroutine WICsFromWI                                                    //
    // returns a list of all wic that reference the given work item             //
    //////////////////////////////////////////////////////////////////////////////
    private IEnumerable<WICObject> WICsFromWI(WorkItem wi) {
      // Returns every node in the loaded tree that shows the given item. The list is empty when no
      // tree is open.
      List<WICObject> tmp = new List<WICObject>();
      if (m_Root == null) {
        return tmp;
      }
      _FromWI(m_Root, wi, tmp, true);
      return tmp;
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine FromWI, retrieves the WIC object corresponding to the given WI//
    //////////////////////////////////////////////////////////////////////////////
    private WICObject FromWI(WorkItem wi) {
      // Returns the first matching node in tree order, or null.
      List<WICObject> tmp = new List<WICObject>();
      if (m_Root == null) {
        return null;
      }
      _FromWI(m_Root, wi, tmp, false);
      if (tmp.Count <= 0) {
        return null;
      }
      return tmp[0];
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine _FromWI, retrieves the WIC objects corresponding to a given WI//
    //////////////////////////////////////////////////////////////////////////////
    private void _FromWI(WICObject wic, WorkItem wi, List<WICObject> list, bool includedep) {
      // Only database nodes are compared, and the walk still visits the children of every node.
      WorkItem wiw = wic.WI;
      if (wic.Type == WICObjType.DBObj) {
        // new work item, ref (could have multiple reference)
        if (wiw.Id == 0) {
          // All unsaved items share ID 0, so they are matched by reference.
          if (ReferenceEquals(wi, wiw)) {
            // add the wic to our list
            list.Add(wic);
          }
        }
        else {
          // Saved items are matched by ID, so separate objects for the same server item all match.
          if (wi.Id == wiw.Id) {
            // add the wic to our list
            list.Add(wic);
          }
        }
      }
      foreach(WICObject child in wic.Children) {
        _FromWI(child, wi, list, includedep);
      }
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine RemoveWIC, verifies if the wic has been modified, and if not  //
    // removes it from its parent                                               //
    //////////////////////////////////////////////////////////////////////////////
    private bool RemoveWIC(WICObject wic) {
      // The user is warned only when the node or a descendant has pending changes.
      if (wic.IsDirtyRecursive(true)) {
        if (MessageBox.Show("This operation will discard the changes made to the object you are unlinking and also its children!", "Calralio Work Item Creator", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel) {
          return false;
        }
      }
      // Unsaved items in the removed subtree are taken off the counter first.
      UpdateDirty(wic, UpdateMode.UM_Remove, true);
      using (new DisableWIField(this)) {
        // Removing a clean saved item changes the tree links that a save must write, so it adds
        // one pending change.
        if (wic.WI.Id != 0 && !wic.WI.IsDirty) {
          m_DirtyCounter += 1;
        }
        // The node is removed while notifications are off, so field changes made during removal do
        // not reach WIFieldChanged.
        wic.Remove();
      }
      return true;
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine CheckWIP Verifies if WIP is correct                           //
    //////////////////////////////////////////////////////////////////////////////
    private bool CheckWIP(string prjname) {
      // An unknown project name returns true, and the caller's lookup of that project is left to
      // handle it.
      Project prj = m_WIS.Projects[prjname];
      if (prj == null) {
        return true;
      }
      foreach (WorkItemType wit in prj.WorkItemTypes) {
        try {
          FieldDefinition tmp;
          // The field indexer throws when a field is missing, and that exception starts the
          // upgrade. Reading a type that has all three fields has no effect.
          tmp = wit.FieldDefinitions["Calralio.ParentWI"];
          tmp = wit.FieldDefinitions["Calralio.FirstChildWI"];
          tmp = wit.FieldDefinitions["Calralio.NextWI"];
        }
        catch (System.Exception) {
          // upgrade wi types
          return UpgradeWITs(prjname);
        }
      }
      return true;
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine UpgradeWITs, upgrades the WIT to handle the "ParentWI" field  //
    //////////////////////////////////////////////////////////////////////////////
    private bool UpgradeWITs(string prjname) {
      // Declining leaves the types as they are and returns false, so the project is not opened.
      if (MessageBox.Show(string.Format("The Work Item Types of the '{0}' project don't have the fields required to handle hierarchy.\r\n"
                                       + "Do you want to upgrade the WIT definition to handle hierarchy?\r\n"
                                       + "If refuse, WICreator won't handle this project.", prjname), 
                          "Work Item Creator", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                          == DialogResult.No)
      {
        return false;
      }
      // Type names are collected first, because each import changes the project's type collection.
      List<String> wittodo = new List<string>();
      // must conserve names/don't reload project until sure we don't change its content
      Project prj = m_WIS.Projects[prjname];
      // Import events from this collection feed WorkItemType_ValidationEventHandler, which sets
      // WITValidateSucceed.
      prj.WorkItemTypes.ImportEventHandler += new ImportEventHandler(WorkItemType_ValidationEventHandler);
      foreach(WorkItemType wit in prj.WorkItemTypes) {
        wittodo.Add(wit.Name);
      }
      // then upgrade them one by one
      foreach(string witname in wittodo) {
        // The cache is refreshed before each type so the check and the upgrade see the latest
        // definitions from the server.
        m_WIS.RefreshCache();
        m_WIS.SyncToCache();
        Project prj2 = m_WIS.Projects[prjname];
        WorkItemType wit = prj2.WorkItemTypes[witname];
        try {
          FieldDefinition tmp;
          tmp = wit.FieldDefinitions["Calralio.ParentWI"];
          tmp = wit.FieldDefinitions["Calralio.FirstChildWI"];
          tmp = wit.FieldDefinitions["Calralio.NextWI"];
        } catch (System.Exception) {
          // The first type that fails to upgrade stops the loop and returns false.
          if (!UpgradeWIT(prj2, wit)) {
            return false;
          }
        }
      }
      // A final refresh makes the new fields visible to the rest of the session.
      m_WIS.RefreshCache();
      m_WIS.SyncToCache();
      return true;
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine UpgradeWIT, upgrades a given WIT (if required)                //
    //////////////////////////////////////////////////////////////////////////////
    private bool UpgradeWIT(Project prj, WorkItemType wit) {
      // Exports the type's definition, adds any of the three integer hierarchy fields that are
      // missing, validates the result and imports it.
      using (new Action
         (this, 
          string.Format("Modifying definition of '{0}'...", wit.Name), 
          string.Format("Work Item Type '{0}' now supports hierarchy.", wit.Name))
         ) {
        // create the field(s)
        XmlDocument doc = wit.Export(false);
        // The fields are added under WORKITEMTYPE/FIELDS of the exported document.
        XmlElement FIELDS = doc.SelectSingleNode("*/WORKITEMTYPE/FIELDS") as XmlElement;
        // create the "Calralio.ParentWI" Field (if none)
        {
          XmlElement FIELD = FIELDS.SelectSingleNode("FIELD[@refname=\"Calralio.ParentWI\"]") as XmlElement;
          if (FIELD == null) {
            FIELD = doc.CreateElement("FIELD");
            FIELD.SetAttribute("name",    "ParentWI");
            FIELD.SetAttribute("refname", "Calralio.ParentWI");
            FIELD.SetAttribute("type",    "Integer");
            // Each new field defaults to 0, which the hierarchy code reads as no parent, no child
            // or no next item.
            FIELD.InnerXml = "<HELPTEXT>The ID of the Parent Work Item</HELPTEXT><DEFAULT from=\"value\" value=\"0\" />";
            FIELDS.AppendChild(FIELD);
          }
        }
        // create the "Calralio.FirstChildWI" Field (if none)
        {
          XmlElement FIELD = FIELDS.SelectSingleNode("FIELD[@refname=\"Calralio.FirstChildWI\"]") as XmlElement;
          if (FIELD == null) {
            FIELD = doc.CreateElement("FIELD");
            FIELD.SetAttribute("name",    "FirstChildWI");
            FIELD.SetAttribute("refname", "Calralio.FirstChildWI");
            FIELD.SetAttribute("type",    "Integer");
            FIELD.InnerXml = "<HELPTEXT>The ID of the first children</HELPTEXT><DEFAULT from=\"value\" value=\"0\" />";
            FIELDS.AppendChild(FIELD);
          }
        }
        // create the "Calralio.NextWI" Field (if none)
        {
          XmlElement FIELD = FIELDS.SelectSingleNode("FIELD[@refname=\"Calralio.NextWI\"]") as XmlElement;
          if (FIELD == null) {
            FIELD = doc.CreateElement("FIELD");
            FIELD.SetAttribute("name",    "NextWI");
            FIELD.SetAttribute("refname", "Calralio.NextWI");
            FIELD.SetAttribute("type",    "Integer");
            FIELD.InnerXml = "<HELPTEXT>The ID of the next Work Item</HELPTEXT><DEFAULT from=\"value\" value=\"0\" />";
            FIELDS.AppendChild(FIELD);
          }
        }
        // call validate and call import
        try {
          // Reset before validating, because the event handler can only clear it.
          WITValidateSucceed = true;
          // try to validate
          WorkItemType.Validate(prj, doc.OuterXml);
          // A warning or error seen during validation aborts the upgrade before anything is
          // imported.
          if (!WITValidateSucceed) {
            MessageBox.Show("Work Item Type couldn't pass validation, something went wrong", "Work Item Creator", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
          }
          // try to import
          prj.WorkItemTypes.Import(doc.OuterXml);
        } catch (System.Exception exp) {
          // A failed validation call or import is shown in full, and the method returns false.
          MessageBox.Show(string.Format("Work Item Type couldn't be imported.\r\n{0}", exp.ToString()), "Work Item Creator", MessageBoxButtons.OK, MessageBoxIcon.Error);
          return false;
        }
      }
      return true;
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine WorkItemType_ValidationEventHandler                           //
    // Called when a WIT is import()ed and verified results.                    //
    //////////////////////////////////////////////////////////////////////////////
    private void WorkItemType_ValidationEventHandler(object sender, ImportEventArgs e) {
      // Any event more severe than Info clears the flag until UpgradeWIT resets it.
      WITValidateSucceed &= (e.Severity == ImportSeverity.Info);
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine UpdateWIGUI                                                   //
    //////////////////////////////////////////////////////////////////////////////
    private void UpdateWIGUI(WICObject wic) {
      // Redraws one node after its work item changed. Validating first makes IsValid reflect the
      // latest edits.
      try {
        TreeNode tn = wic.TN;
        WorkItem wi = wic.WI;
        // Update Work Item State
        if (wi.IsOpen) {
          wi.Validate();
        }
        if (tn != null) {
          // Closed items and valid open items are drawn black. Invalid open items are drawn red.
          if (!wi.IsOpen || wi.IsValid()) {
            tn.ForeColor = Color.Black;
          } else {
            tn.ForeColor = Color.Red;
          }
          tn.Text = GetTreeItemName(wic);
        }
        // The info bar is refreshed only when the node is the current selection.
        if (wic == m_SelWIC) {
          UpdateWIInfoBar(wic);
        }
      } catch (System.Exception e) {
        StatusException(e);
      }
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine UpdateWIInfoBar
    //////////////////////////////////////////////////////////////////////////////
    private void UpdateWIInfoBar(WICObject wic) {
      // Shows type, ID, a "(modified) " marker and the title for valid items. For invalid open
      // items it shows the first failing field from Validate.
      string str = "";
      if (wic != null) {
        WorkItem wi = wic.WI;
        // A modified Task 42 titled "Fix login" shows as "Task 42 (modified) : Fix login".
        if (!wi.IsOpen || wi.IsValid()) {
          str = string.Format("{0} {1} {2}: {3}"
                             , wi.Type.Name
                             , wi.Id
                             , wi.IsDirty ? "(modified) " : ""
                             , wi.Title.ToString());
        } else {
          // The item is open and not valid, so the first entry of the error list is taken as the
          // field to report.
          ArrayList errors = wi.Validate();
          Field field = errors[0] as Field;
          string fstatus;
          switch (field.Status) {
            // Only an empty required field gets a plain-language status. Other statuses show their
            // enum names.
            case FieldStatus.InvalidEmpty:
              fstatus = "can't be empty";
              break;
            default:
              fstatus = field.Status.ToString();
              break;
          }
          str = string.Format("{0} {1} {2}: The field \"{3}\" {4}"
                             , wi.Type.Name
                             , wi.Id
                             , wi.IsDirty ? "(modified) " : ""
                             , field.Name
                             , fstatus);
        }
      }
      m_WIInfoBar.Text = str;
      m_WIInfoBar.Update();
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine UpdateMoveBtn                                                 //
    //////////////////////////////////////////////////////////////////////////////
    private void UpdateMoveBtn() {
      // The reorder buttons are disabled while a filter is active. Filtered siblings have no tree
      // node, so the positions on screen are not their sibling positions.
      bool active   = !IsFiltering();
      m_WIPrevBtn.Enabled  = active;
      m_WIToTopBtn.Enabled = active;
      m_WIDownBtn.Enabled  = active;
      m_WIToBottom.Enabled = active;
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine LoadMRU                                                       //
    //////////////////////////////////////////////////////////////////////////////
    private void LoadMRU() {
      // verify that our collection exists
      if (ZenmeZa.Properties.Settings.Default.MRU != null) {
        // make a sorted dictionnary to display items in the good order
        SortedDictionary<int, int> lst = new SortedDictionary<int,int>();
        // Entries have the form "id;count". Malformed entries are skipped.
        foreach (string wiline in ZenmeZa.Properties.Settings.Default.MRU) {
          try {
            string[] wi = wiline.Split(';');
            if (wi.Length != 2) {
              continue;
            }
            // Count times 100 is the sort key, and ties move up by one. Items 42 and 17 both
            // opened 3 times get keys 300 and 301.
            int nbi = int.Parse(wi[1]) * 100;
            int wid = int.Parse(wi[0]);
            while(lst.ContainsKey(nbi)) {
              nbi++;
            }
            lst.Add(nbi, wid);
          } catch (System.Exception) {
          }
        }
        // if we have wis in the list verify their existence
        if (lst.Count > 0) {
          m_FavoritesMenu.DropDownItems.Clear();
          // A new store object for the same server is used to check that each saved item still
          // exists. Items that fail to load are left out.
          WorkItemStore wis = new WorkItemStore(m_TFS);
          foreach (KeyValuePair<int, int> vpair in lst) {
            try {
              WorkItem wi = wis.GetWorkItem(vpair.Value);
              ToolStripMenuItem tsmi = new ToolStripMenuItem(string.Format("[{0}] {1}", wi.Id, wi.Title));
              tsmi.Tag = wi.Id;
              // Keys are visited in ascending order and each item is inserted at the top, so the
              // most opened items appear first.
              m_FavoritesMenu.DropDownItems.Insert(0, tsmi);
            } catch (System.Exception) {
            }
          }
        }
      }      
    }
    //
    private void AddToMRU(int wiid) {
      // verify that our collection exists
      System.Collections.Specialized.StringCollection mru = ZenmeZa.Properties.Settings.Default.MRU;
      // The settings collection is created on first use.
      if (mru == null) {
        ZenmeZa.Properties.Settings.Default.MRU = new System.Collections.Specialized.StringCollection();
        mru = ZenmeZa.Properties.Settings.Default.MRU;
      }
      // verify if the id is already in the list
      for (int idx = 0 ; idx < mru.Count ; idx++) {
        string wiline = mru[idx];
        // Matching on "id;" keeps ID 4 from matching an entry for 42.
        if (wiline.StartsWith(wiid.ToString() + ";")) {
          // we've found the work item, increment its count and save
          string[] wi = wiline.Split(';');
          // An existing entry has its count raised by one, is saved, and the menu is rebuilt.
          int nbi = int.Parse(wi[1]) + 1;
          mru[idx] = wiid.ToString() + ";" + nbi.ToString();
          ZenmeZa.Properties.Settings.Default.Save();
          LoadMRU();
          return;
        }
      }
      // if the list is full (10 entries) then remove the less opened one
      if (mru.Count == 10) {
        // With 10 entries, the entry with the lowest count is replaced by the new ID with a count
        // of 1. On a tie, the first such entry is replaced.
        int mindex = 0;
        int mincount = Int32.MaxValue;
        for (int idx = 0 ; idx < mru.Count ; idx++) {
          string wiline = mru[idx];
          string[] wi = wiline.Split(';');
          int nbi = int.Parse(wi[1]);
          if (nbi < mincount) {
            mindex = idx;
            mincount = nbi;
          }
        }
        mru[mindex] = wiid.ToString() + ";1";
        ZenmeZa.Properties.Settings.Default.Save();
        LoadMRU();
        return;
      }
      // the item was not in the list, add it
      mru.Add(wiid.ToString() + ";1");
      // A new ID is appended with a count of 1 while fewer than 10 entries exist.
      ZenmeZa.Properties.Settings.Default.Save();
      LoadMRU();
    }


    //////////////////////////////////////////////////////////////////////////////
    // subroutine CmdSetAsRoot - executes "Set as Root" Command                 //
    //////////////////////////////////////////////////////////////////////////////
    private bool CmdSetAsRoot(System.Windows.Forms.TreeNode parent) {
      // Marks the item as a root by writing -1 into its parent field. The tree is not changed.
      WICObject wic     = parent.Tag as WICObject;
      WorkItem  wi      = wic.WI;
      if (wi == null) {
        return false;
      }
      using (new Action(this, "", string.Format("Set Work Item [{0}] as root.", wi.Id.ToString()))) {
        m_NetModel.SetFieldParentWI(wi, -1);
      }
      return true;
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine CmdUnlinkWI - executes "Unlink" Command                       //
    //////////////////////////////////////////////////////////////////////////////
    private bool CmdUnlinkWI(System.Windows.Forms.TreeNode parent) {
      // The result of the unlink is ignored, and the command always reports success.
      CmdUnlinkWorkItem(parent);
      return true;
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine CmdUnlinkWorkItem, removes the given work item from its parent//
    //////////////////////////////////////////////////////////////////////////////
    private bool CmdUnlinkWorkItem(System.Windows.Forms.TreeNode tn) {
      try {
        // Get the parent - if the parent is null then exits
        TreeNode parenttn = tn.Parent;
        // Top-level nodes have no parent node and cannot be unlinked.
        if (parenttn == null) {
          return false;
        }
        WICObject wic = tn.Tag as WICObject;
        if (wic.Type != WICObjType.DBObj) {
          return false;
        }
        // Returns false when the user cancels the warning about discarding changes.
        return RemoveWIC(wic);
      } catch (System.Exception e) {
        StatusException(e);
      }
      return false;
    }
    //
    private bool CmdLinkExistingWI(System.Windows.Forms.TreeNode parenttn) {
      // Asks for an item, checks with the network model that it may be linked under this node, and
      // appends it as the last child.
      WICObject parentwic     = parenttn.Tag as WICObject;
      WICObject wic           = null;
      WorkItem wiparent       = parentwic.WI;
      WorkItem wisel;
      if (m_WISelForm.ShowDialog() == DialogResult.OK) {
        wisel = m_NetModel.GetWorkItem(m_WISelForm.m_SelectedWorkItemID);
        using (new Action(this, string.Format("Linking {0} to {1}...", wisel.Title, wiparent.Title), "Linking done")) {
          try {
            wic = new WICObject(m_NetModel, WICObjType.DBObj, wisel);
            // The model reports a refusal by throwing. The message carries CWC0001 for an item
            // that already has a parent, or CWC0002 or CWC0003 for other refusals, which are shown
            // and stop the link.
            m_NetModel.CanLinkWorkItems(m_WIP.Name, parentwic, wic);
          } 
          catch (System.Exception e) {
            if (e.Message.Contains("CWC0001")) {
              DialogResult res = MessageBox.Show(string.Format("The Work Item {0} has already a parent.\r" +
                                                               "Do you want to move it?", wisel.Title),
                                                 "Calralio Work Item Creator", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
              if (res == DialogResult.No) {
                return false;
              } else {
                // When moving, an item present in the open tree is removed from its node.
                // Otherwise it is unlinked from its parent through the model.
                WICObject owner = FromWI(wisel);
                if (owner != null) {
                  owner.Remove();
                } else {
                  m_NetModel.UnlinkWorkItem(wisel, WINetworkModel.WMAction.UP_PARENT);
                }
              }
            } else if (e.Message.Contains("CWC0002")) {
              MessageBox.Show(e.Message, "Calralio Work Item Creator", MessageBoxButtons.OK, MessageBoxIcon.Error);
              return false;
            } else if (e.Message.Contains("CWC0003")) {
              MessageBox.Show(e.Message, "Calralio Work Item Creator", MessageBoxButtons.OK, MessageBoxIcon.Error);
              return false;
            } else {
              // Any other failure is shown, and the linking goes on.
              StatusException(e);
            }
          }
          // The linked subtree is counted as changed so the new links are saved.
          parentwic.AddChild(wic);
          UpdateDirty(wic, UpdateMode.UM_Add, true);
          // Updates tree
          UpdateWITree(parentwic, true, true);
          m_WITree.SelectedNode = wic.TN;
        }
      }
      return true;
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine CmdSendToRecycle, sends the selected object to the recycle bin//
    //////////////////////////////////////////////////////////////////////////////
    private bool CmdSendToRecycle(System.Windows.Forms.TreeNode parent) {
      WICObject wic     = parent.Tag as WICObject;
      WorkItem wi       = wic.WI;
      // The root of the open tree cannot be recycled.
      if (wi == null || wi.Id == m_Root.WI.Id) {
        return false;
      }
      if (MessageBox.Show(this, string.Format("Are you sure you want to send {0} and all its children to the Recycle Bin?", wi.Title)
                              , "Calralio Work Item Creator", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No) {
        return false;
      }
      using (new DisableWIField(this)) {
        // in order to fix the WIC tree properly
        WICObject previous = wic.Previous;
        // The neighbour whose next or first-child link changes is the previous sibling, or the
        // parent when the item is the first child. It is counted as a pending change.
        if (previous == null) {
          previous = wic.Parent;
        }
        UpdateDirty(previous, UpdateMode.UM_Add, false);
        // close the work item, set its area path to our designated recycle bin
        using (new Action(this, "Closing Work Items...", "Done...")) {
          // The whole subtree is closed and saved to the server right away, before it leaves the
          // tree.
          _SendToRecycle(wic);
        }
        // The node is removed from the tree, and the item is appended under the recycle bin in the
        // network model.
        using (new Action(this, "Sending to recycle bin...", string.Format("Work Item [{0}] {1} was sent to recycle bin", wi.Id, wi.Title))) {
          // remove work item from tree
          RemoveWIC(wic);
          // add the work item at the end of our recycle bin
          m_NetModel.AddChildWorkItem(m_RecycleBin, wi, false);
        } 
      }
      return true;
    }
    //
    private bool _SendToRecycle(WICObject wic) {
      // Discards local edits, moves the item to the recycle area, closes it and saves it, then
      // repeats this for every child.
      bool success = true;
      WorkItem wi = wic.WI;
      if (wi == null) {
        return false;
      }
      if (wi.IsDirty) {
        wi.Reset();
      }
      if (!wi.IsOpen) {
        wi.Open();
      }
      if (m_RecycleBinArea != null) {
        wi.AreaPath = m_RecycleBinArea;
      }
      // The state is written as the literal "Closed", so the item's type must allow that state.
      wi.State = "Closed";
      try {
        wi.Save();
      } catch (System.Exception) {
        // If the save fails, the edits are discarded and only the area change is saved again, and
        // only when the item is valid.
        wi.Reset();
        if (m_RecycleBinArea != null) {
          wi.AreaPath = m_RecycleBinArea;
        }
        if (wi.IsValid()) {
          wi.Save();
        }
      }
      // Load the content of the Node
      if (!wic.ChildrenLoaded) {
        // Children are loaded so unexpanded descendants are recycled too.
        wic.LoadChildren();
      }
      foreach(WICObject child in wic.Children) {
        success &= _SendToRecycle(child);
      }
      return success;
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine CmdDeleteWI - executes "Delete" Command                       //
    //////////////////////////////////////////////////////////////////////////////
    private bool CmdDeleteWI(System.Windows.Forms.TreeNode parent) {
      // Only unsaved database nodes can be deleted. Saved items have to be unlinked or recycled.
      WICObject wic = parent.Tag as WICObject;
      if (wic == null) {
        return false;
      }
      if (wic.Type != WICObjType.DBObj) {
        return false;
      }
      if (wic.WI.Id != 0) {
        return false;
      }
      return RemoveWIC(wic);
    }
    //
    private bool CmdCancelModifications(System.Windows.Forms.TreeNode node) {
      WICObject wic     = node.Tag as WICObject;
      WorkItem  wi      = wic.WI;
      if (wi == null) {
        return false;
      }

      string msg        = String.Format("Do you want to cancel the modifications made on the Work Item [{0}] {1} ?", wi.Id, wi.Title);
      if (MessageBox.Show(msg, "Work Item Creator", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) {
        return true;
      }      
      // Local edits are discarded and the item is reloaded from the server before the node is
      // redrawn.
      wi.Reset();
      wi.SyncToLatest();
      UpdateWIGUI(wic);
      return true;
    }
    //
    private bool CmdUpdateAreaPath(System.Windows.Forms.TreeNode node) {
      // Copies the node's own area path down its whole subtree.
      WICObject wic = node.Tag as WICObject;
      using (new Action(this, string.Format("Updating AreaPath of the children of {0}...", wic.WI.Title), "Done")) {
        UpdateAreaPath(wic, wic.WI.AreaPath);
      }
      return true;
    }
    private void UpdateAreaPath(WICObject wic, string newarea) {
      // Closed items keep their area. Children are loaded first, so unexpanded descendants are
      // updated as well.
      if (wic.WI.State != "Closed") {
        wic.WI.AreaPath = newarea;
      }
      if (!wic.ChildrenLoaded) {
        wic.LoadChildren();
      }
      foreach (WICObject child in wic.Children) {
        UpdateAreaPath(child, newarea);
      }
    }
    //
    private bool CmdUpdateIteration(System.Windows.Forms.TreeNode node) {
      // Copies the node's iteration path down its whole subtree.
      WICObject wic = node.Tag as WICObject;
      using (new Action(this, string.Format("Updating Iteration of the children of {0}...", wic.WI.Title), "Done")) {
        UpdateIteration(wic, wic.WI.IterationPath);
      }
      return true;
    }
    private void UpdateIteration(WICObject wic, string newiteration) {
      // Closed items keep their iteration, following the same rule as UpdateAreaPath.
      if (wic.WI.State != "Closed") {
        wic.WI.IterationPath = newiteration;
      }
      if (!wic.ChildrenLoaded) {
        wic.LoadChildren();
      }
      foreach (WICObject child in wic.Children) {
        UpdateIteration(child, newiteration);
      }
    }
    //
    public bool CmdSaveDatabase() {
      // Returns false when nothing needs saving, and also when the save itself fails.
      if (m_IsDirty == false || m_Root == null) {
        return false;
      }
      return _SaveWorkItems(m_Root, true, 0);
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine TBI_Save, executes "Save" command                             //
    //////////////////////////////////////////////////////////////////////////////
    private void TBI_Save(object sender, System.EventArgs e) {
      // The result is not used. Failures already show in the status bar and in red nodes.
      CmdSaveDatabase();
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine TBI_QuickWIDTextChanged, verifies if the given textbox         //
    // contains a valid WI ID for the current team project                      //
    //////////////////////////////////////////////////////////////////////////////
    private void TBI_QuickWIDTextChanged(object sender, System.EventArgs e) {
      try {
        // Go is enabled only when the text parses as an ID and the item belongs to the current
        // project. A parse or lookup failure disables it.
        int wiid = int.Parse(m_QuickOpenWID.Text);
        WorkItem wi = m_NetModel.GetWorkItem(wiid);
        m_GoQuickOpen.Enabled = wi != null && wi.Project == m_WIP;
      } catch (System.Exception) {
        m_GoQuickOpen.Enabled = false;
      }
    }
    //
    private void TBI_SelectGoQuickOpen(object sender, System.EventArgs e) {
      if (!CheckWIToSave(false, false)) {
        return;
      }
      // The open tree is discarded only after pending changes were handled.
      ClearWIDatabase();
      using (new Action(this, "Opening Work Item Database...", "Database opened")) {
        // make sure we can work on the current database
        int wiid = int.Parse(m_QuickOpenWID.Text);
        // The ID in the box was already checked against the project when the text changed.
        if (!DoHierarchyMigration(wiid)) {
          UpdateTopLevelAction("Migration cancel, databased opening aborted!");
          return;
        }
        BuildWIDatabase(m_NetModel.GetWorkItem(wiid));
        AddToMRU(wiid);
      }
    }
    //
    private void TBI_QuickWIDKeyPress(object sender, KeyPressEventArgs e) {
      // Enter (character 13) opens the item, but only when Go is enabled.
      if (m_GoQuickOpen.Enabled && e.KeyChar == (char)13) {
        TBI_SelectGoQuickOpen(sender, e);
      }
    }
    //
    private void TBI_RefreshDB(object sender, System.EventArgs e) {
      // Refresh requires pending changes to be saved first. Cancel leaves the tree as it is.
      if (!CheckWIToSave(true, false)) {
        StatusText.Text = "Refresh aborted";
        return;
      }
      using (new Action(this, "Refreshing Work Item database...", "Work Item database refreshed!")) {
        // Every top-level node and its drawn descendants are reloaded from the server.
        foreach (TreeNode node in m_WITree.Nodes) {
          RefreshWIs(node);
        }
      }
    }
    //
    private void TBI_WIToFirst(object sender, EventArgs e) {
      TreeNode tn = m_WITree.SelectedNode;
      if (tn == null) {
        return;
      }
      WICObject wic = tn.Tag as WICObject;
      // MoveToFirst returns false when the node cannot move, and then nothing changes.
      if (!wic.MoveToFirst()) {
        return;
      }
      // The old node is removed so _UpdateWITree sees no parent and inserts it at the new
      // position.
      wic.TN.Remove();
      // A move changes links that only a save writes, so the moved node counts as a pending
      // change.
      UpdateDirty(wic, UpdateMode.UM_Add, false);
      UpdateWITree(wic, false, false);
      m_WITree.SelectedNode = wic.TN;
    }
    //
    private void TBI_WIPrev(object sender, EventArgs e) {
      TreeNode tn = m_WITree.SelectedNode;
      if (tn == null) {
        return;
      }
      WICObject wic = tn.Tag as WICObject;
      // Same pattern as moving to the first position: move, remove the old node, count the change,
      // draw it again and select it.
      if (!wic.MoveToPrevious()) {
        return;
      }
      wic.TN.Remove();
      UpdateDirty(wic, UpdateMode.UM_Add, false);
      UpdateWITree(wic, false, false);
      m_WITree.SelectedNode = wic.TN;
    }
    //
    private void TBI_WINext(object sender, EventArgs e) {
      TreeNode tn = m_WITree.SelectedNode;
      if (tn == null) {
        return;
      }
      WICObject wic = tn.Tag as WICObject;
      // Same pattern for one step down.
      if (!wic.MoveToNext()) {
        return;
      }
      // kill the wansting treeview node
      wic.TN.Remove();
      UpdateDirty(wic, UpdateMode.UM_Add, false);
      UpdateWITree(wic, false, false);
      m_WITree.SelectedNode = wic.TN; 
    }
    //
    private void TBI_WIToLast(object sender, EventArgs e) {
      TreeNode tn = m_WITree.SelectedNode;
      if (tn == null) {
        return;
      }
      WICObject wic = tn.Tag as WICObject;
      // Same pattern for the last position.
      if (!wic.MoveToLast()) {
        return;
      }
      wic.TN.Remove();
      UpdateDirty(wic, UpdateMode.UM_Add, false);
      UpdateWITree(wic, false, false);
      m_WITree.SelectedNode = wic.TN; 
    }
    //
    private void TitleFilter_Enter(object sender, EventArgs e) {
      // Focusing the box clears the grey placeholder so the user types into an empty box.
      if (m_TitleFilter.Text == "<Title Filter>") {
        m_TitleFilter.Text = "";
        m_TitleFilter.ForeColor = Color.Black;
      }
      // disable move buttons
      UpdateMoveBtn();
    }
    //
    private void TitleFilter_Leave(object sender, EventArgs e) {
      // An empty box gets the grey placeholder back when focus leaves it.
      if (m_TitleFilter.Text == "") {
        m_TitleFilter.Text = "<Title Filter>";
        m_TitleFilter.ForeColor = Color.Gray;
      }
      // enable move buttons
      UpdateMoveBtn();
    }
    //
    private void TitleFilter_TextChanged(object sender, EventArgs e) {
      if (m_Root == null) {
        return;
      }
      // The placeholder counts as an empty filter. Each change refilters and redraws the whole
      // tree.
      _DoTextFilter(m_TitleFilter.Text == "<Title Filter>" ? "" : m_TitleFilter.Text, m_Root);
      UpdateWITree(m_Root, true, true);
      // disable or enable move buttons
      UpdateMoveBtn();
    }
    //
    private void _DoTextFilter(string filter, WICObject wic) {
      if (wic == null) {
        return;
      }
      if (wic.Type != WICObjType.DBObj) {
        return;
      }
      if (filter == "") {
        wic.TextFiltered = false;
      } else {
        // Matching is a case-insensitive substring test. Filter "log" keeps "Fix Login" and hides
        // "Add tests".
        wic.TextFiltered = !wic.WI.Title.ToLower().Contains(filter.ToLower());
      }
      // Children are loaded so the filter reaches items that were never expanded.
      if (!wic.ChildrenLoaded) {
        using (new Action(this, string.Format("Loading children of {0}", wic.WI.Title), "Done")) {
          wic.LoadChildren();
        }
      }
      foreach (WICObject child in wic.Children) {
        _DoTextFilter(filter, child);
      }
    }
    //
    private void FilterBtn_Click(object sender, EventArgs e) {
      if (m_Root == null) {
        return;
      }
      // init the filter with all the WI
      LoadAll(m_Root);
      // LoadAll runs just before this, so the dialog works on every item in the database.
      // Cancelling leaves the filter unchanged.
      if (m_WIFilter.ShowDialog(this) != DialogResult.OK) {
        return;
      }
      // apply the filter settings
      m_WIFilter.UpdateTree();
      // disable or enable move buttons
      UpdateMoveBtn();
      // update tree
      UpdateWITree(m_Root, true, true);
    }
    //
    private void WICHierarchyChanged(object sender, WICObjectHierarchyEventArgs e) {
      // The filter is updated for the changed node and for every loaded descendant.
      _WIHIUpdate(e.WIC, e.Insert);
    }
    //
    private void _WIHIUpdate(WICObject wic, bool insert) {
      m_WIFilter.Update(wic, insert);
      foreach (WICObject child in wic.Children) {
        _WIHIUpdate(child, insert);
      }
    }
    //
    private void m_FavoritesMenu_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e) {
      try {
        // The tag is the work item ID set in LoadMRU. Any failure while opening is swallowed.
        int wiid = (int)e.ClickedItem.Tag;
        // open the given work item database
        if (!CheckWIToSave(false, false)) {
          return;
        }
        ClearWIDatabase();
        using (new Action(this, "Opening Work Item Database...", "Database opened")) {
          // make sure we can work on the current database
          if (!DoHierarchyMigration(wiid)) {
            UpdateTopLevelAction("Migration cancel, databased opening aborted!");
            return;
          }
          BuildWIDatabase(m_NetModel.GetWorkItem(wiid));
          AddToMRU(wiid);
        }
      } catch (System.Exception) {
      }
    }
    #region Windows Form Designer generated code
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      // Designer components are disposed only on explicit disposal, not during finalization.
      if (disposing) {
        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
      this.StatusBar = new System.Windows.Forms.StatusStrip();
      this.SBServerName = new System.Windows.Forms.ToolStripStatusLabel();
      this.StatusText = new System.Windows.Forms.ToolStripStatusLabel();
      this.MainToolbar = new System.Windows.Forms.ToolStrip();
      this.m_RefreshBtn = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
      this.TBI_Settings = new System.Windows.Forms.ToolStripDropDownButton();
      this.tbi_ChangeServer = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
      this.m_FavoritesMenu = new System.Windows.Forms.ToolStripDropDownButton();
      this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
      this.m_ProjectSelection = new System.Windows.Forms.ToolStripComboBox();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.m_ActionsMenu = new System.Windows.Forms.ToolStripDropDownButton();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
      this.m_QuickOpenWID = new System.Windows.Forms.ToolStripTextBox();
      this.m_GoQuickOpen = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.m_SaveBtn = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
      this.m_WIToTopBtn = new System.Windows.Forms.ToolStripButton();
      this.m_WIPrevBtn = new System.Windows.Forms.ToolStripButton();
      this.m_WIDownBtn = new System.Windows.Forms.ToolStripButton();
      this.m_WIToBottom = new System.Windows.Forms.ToolStripButton();
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.m_FilterBtn = new System.Windows.Forms.Button();
      this.m_TitleFilter = new System.Windows.Forms.TextBox();
      this.m_WITree = new System.Windows.Forms.TreeView();
      this.WITreeCtxMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.TreeIL = new System.Windows.Forms.ImageList(this.components);
      this.m_WIInfoBar = new System.Windows.Forms.Label();
      this.m_WIForm = new Microsoft.TeamFoundation.WorkItemTracking.Controls.WorkItemFormControl();
      this.StatusBar.SuspendLayout();
      this.MainToolbar.SuspendLayout();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.SuspendLayout();
      // 
      // StatusBar
      // 
      this.StatusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SBServerName,
            this.StatusText});
      this.StatusBar.Location = new System.Drawing.Point(0, 626);
      this.StatusBar.Name = "StatusBar";
      this.StatusBar.Size = new System.Drawing.Size(895, 22);
      this.StatusBar.TabIndex = 0;
      this.StatusBar.Text = "statusStrip1";
      // 
      // SBServerName
      // 
      this.SBServerName.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right) 
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
      this.SBServerName.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
      this.SBServerName.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      this.SBServerName.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.SBServerName.Name = "SBServerName";
      this.SBServerName.Size = new System.Drawing.Size(4, 17);
      this.SBServerName.ToolTipText = "Team Foundation Server we\'re connected to";
      // 
      // StatusText
      // 
      this.StatusText.Name = "StatusText";
      this.StatusText.Size = new System.Drawing.Size(237, 17);
      this.StatusText.Text = "Waiting for a Work Item database to be opened";
      // 
      // MainToolbar
      // 
      this.MainToolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_RefreshBtn,
            this.toolStripSeparator4,
            this.TBI_Settings,
            this.toolStripSeparator5,
            this.m_FavoritesMenu,
            this.toolStripLabel1,
            this.m_ProjectSelection,
            this.toolStripSeparator1,
            this.m_ActionsMenu,
            this.toolStripSeparator2,
            this.toolStripLabel2,
            this.m_QuickOpenWID,
            this.m_GoQuickOpen,
            this.toolStripSeparator3,
            this.m_SaveBtn,
            this.toolStripSeparator6,
            this.m_WIToTopBtn,
            this.m_WIPrevBtn,
            this.m_WIDownBtn,
            this.m_WIToBottom});
      this.MainToolbar.Location = new System.Drawing.Point(0, 0);
      this.MainToolbar.Name = "MainToolbar";
      this.MainToolbar.Size = new System.Drawing.Size(895, 25);
      this.MainToolbar.TabIndex = 1;
      this.MainToolbar.Text = "toolStrip1";
      // 
      // m_RefreshBtn
      // 
      this.m_RefreshBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.m_RefreshBtn.Image = ((System.Drawing.Image)(resources.GetObject("m_RefreshBtn.Image")));
      this.m_RefreshBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.m_RefreshBtn.Name = "m_RefreshBtn";
      this.m_RefreshBtn.Size = new System.Drawing.Size(23, 22);
      this.m_RefreshBtn.Text = "Refresh the database tree";
      this.m_RefreshBtn.Click += new System.EventHandler(this.TBI_RefreshDB);
      // 
      // toolStripSeparator4
      // 
      this.toolStripSeparator4.Name = "toolStripSeparator4";
      this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
      // 
      // TBI_Settings
      // 
      this.TBI_Settings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      this.TBI_Settings.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbi_ChangeServer});
      this.TBI_Settings.Image = ((System.Drawing.Image)(resources.GetObject("TBI_Settings.Image")));
      this.TBI_Settings.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.TBI_Settings.Name = "TBI_Settings";
      this.TBI_Settings.Size = new System.Drawing.Size(59, 22);
      this.TBI_Settings.Text = "Settings";
      // 
      // tbi_ChangeServer
      // 
      this.tbi_ChangeServer.Name = "tbi_ChangeServer";
      this.tbi_ChangeServer.Size = new System.Drawing.Size(176, 22);
      this.tbi_ChangeServer.Text = "&Change the Server";
      this.tbi_ChangeServer.Click += new System.EventHandler(this.MI_ChangeServer);
      // 
      // toolStripSeparator5
      // 
      this.toolStripSeparator5.Name = "toolStripSeparator5";
      this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
      // 
      // m_FavoritesMenu
      // 
      this.m_FavoritesMenu.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.m_FavoritesMenu.Image = global::ZenmeZa.Properties.Resources.Favorites;
      this.m_FavoritesMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.m_FavoritesMenu.Name = "m_FavoritesMenu";
      this.m_FavoritesMenu.Size = new System.Drawing.Size(29, 22);
      this.m_FavoritesMenu.Text = "Favorites";
      this.m_FavoritesMenu.ToolTipText = "Favorites";
      this.m_FavoritesMenu.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.m_FavoritesMenu_DropDownItemClicked);
      // 
      // toolStripLabel1
      // 
      this.toolStripLabel1.Name = "toolStripLabel1";
      this.toolStripLabel1.Size = new System.Drawing.Size(70, 22);
      this.toolStripLabel1.Text = "Team Project";
      // 
      // m_ProjectSelection
      // 
      this.m_ProjectSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_ProjectSelection.Name = "m_ProjectSelection";
      this.m_ProjectSelection.Size = new System.Drawing.Size(150, 25);
      this.m_ProjectSelection.SelectedIndexChanged += new System.EventHandler(this.TeamProjectChanged);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
      // 
      // m_ActionsMenu
      // 
      this.m_ActionsMenu.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      this.m_ActionsMenu.Image = ((System.Drawing.Image)(resources.GetObject("m_ActionsMenu.Image")));
      this.m_ActionsMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.m_ActionsMenu.Name = "m_ActionsMenu";
      this.m_ActionsMenu.Size = new System.Drawing.Size(55, 22);
      this.m_ActionsMenu.Text = "Actions";
      this.m_ActionsMenu.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
      this.m_ActionsMenu.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.MIActionsMenuClicked);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
      // 
      // toolStripLabel2
      // 
      this.toolStripLabel2.Name = "toolStripLabel2";
      this.toolStripLabel2.Size = new System.Drawing.Size(101, 22);
      this.toolStripLabel2.Text = "Quick Open from ID";
      // 
      // m_QuickOpenWID
      // 
      this.m_QuickOpenWID.Name = "m_QuickOpenWID";
      this.m_QuickOpenWID.Size = new System.Drawing.Size(50, 25);
      this.m_QuickOpenWID.Control.MinimumSize = new System.Drawing.Size(50, 0);
      this.m_QuickOpenWID.ToolTipText = "Enter the ID of the Work Item of the database to open";
      this.m_QuickOpenWID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TBI_QuickWIDKeyPress);
      this.m_QuickOpenWID.TextChanged += new System.EventHandler(this.TBI_QuickWIDTextChanged);
      // 
      // m_GoQuickOpen
      // 
      this.m_GoQuickOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.m_GoQuickOpen.Image = ((System.Drawing.Image)(resources.GetObject("m_GoQuickOpen.Image")));
      this.m_GoQuickOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.m_GoQuickOpen.Name = "m_GoQuickOpen";
      this.m_GoQuickOpen.Size = new System.Drawing.Size(23, 22);
      this.m_GoQuickOpen.Text = "toolStripButton1";
      this.m_GoQuickOpen.ToolTipText = "Open the database of the given Work Item";
      this.m_GoQuickOpen.Click += new System.EventHandler(this.TBI_SelectGoQuickOpen);
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
      // 
      // m_SaveBtn
      // 
      this.m_SaveBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.m_SaveBtn.Image = ((System.Drawing.Image)(resources.GetObject("m_SaveBtn.Image")));
      this.m_SaveBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.m_SaveBtn.Name = "m_SaveBtn";
      this.m_SaveBtn.Size = new System.Drawing.Size(23, 22);
      this.m_SaveBtn.Text = "toolStripButton1";
      this.m_SaveBtn.ToolTipText = "Save the Work Item Database";
      this.m_SaveBtn.Click += new System.EventHandler(this.TBI_Save);
      // 
      // toolStripSeparator6
      // 
      this.toolStripSeparator6.Name = "toolStripSeparator6";
      this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
      // 
      // m_WIToTopBtn
      // 
      this.m_WIToTopBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.m_WIToTopBtn.Image = ((System.Drawing.Image)(resources.GetObject("m_WIToTopBtn.Image")));
      this.m_WIToTopBtn.ImageTransparentColor = System.Drawing.Color.Fuchsia;
      this.m_WIToTopBtn.Name = "m_WIToTopBtn";
      this.m_WIToTopBtn.Size = new System.Drawing.Size(23, 22);
      this.m_WIToTopBtn.Text = "toolStripButton1";
      this.m_WIToTopBtn.ToolTipText = "Move the Work Item to the first position";
      this.m_WIToTopBtn.Click += new System.EventHandler(this.TBI_WIToFirst);
      // 
      // m_WIPrevBtn
      // 
      this.m_WIPrevBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.m_WIPrevBtn.Image = ((System.Drawing.Image)(resources.GetObject("m_WIPrevBtn.Image")));
      this.m_WIPrevBtn.ImageTransparentColor = System.Drawing.Color.Transparent;
      this.m_WIPrevBtn.Name = "m_WIPrevBtn";
      this.m_WIPrevBtn.Size = new System.Drawing.Size(23, 22);
      this.m_WIPrevBtn.Text = "toolStripButton1";
      this.m_WIPrevBtn.ToolTipText = "Move the Work Item one position up.";
      this.m_WIPrevBtn.Click += new System.EventHandler(this.TBI_WIPrev);
      // 
      // m_WIDownBtn
      // 
      this.m_WIDownBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.m_WIDownBtn.Image = ((System.Drawing.Image)(resources.GetObject("m_WIDownBtn.Image")));
      this.m_WIDownBtn.ImageTransparentColor = System.Drawing.Color.Transparent;
      this.m_WIDownBtn.Name = "m_WIDownBtn";
      this.m_WIDownBtn.Size = new System.Drawing.Size(23, 22);
      this.m_WIDownBtn.Text = "toolStripButton1";
      this.m_WIDownBtn.ToolTipText = "Move the Work Item one position down.";
      this.m_WIDownBtn.Click += new System.EventHandler(this.TBI_WINext);
      // 
      // m_WIToBottom
      // 
      this.m_WIToBottom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.m_WIToBottom.Image = ((System.Drawing.Image)(resources.GetObject("m_WIToBottom.Image")));
      this.m_WIToBottom.ImageTransparentColor = System.Drawing.Color.Transparent;
      this.m_WIToBottom.Name = "m_WIToBottom";
      this.m_WIToBottom.Size = new System.Drawing.Size(23, 22);
      this.m_WIToBottom.Text = "toolStripButton1";
      this.m_WIToBottom.ToolTipText = "Move the Work Item to the latest position.";
      this.m_WIToBottom.Click += new System.EventHandler(this.TBI_WIToLast);
      // 
      // splitContainer1
      // 
      this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer1.Location = new System.Drawing.Point(0, 25);
      this.splitContainer1.Name = "splitContainer1";
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.m_FilterBtn);
      this.splitContainer1.Panel1.Controls.Add(this.m_TitleFilter);
      this.splitContainer1.Panel1.Controls.Add(this.m_WITree);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.m_WIInfoBar);
      this.splitContainer1.Panel2.Controls.Add(this.m_WIForm);
      this.splitContainer1.Size = new System.Drawing.Size(895, 601);
      this.splitContainer1.SplitterDistance = 275;
      this.splitContainer1.TabIndex = 2;
      // 
      // m_FilterBtn
      // 
      this.m_FilterBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.m_FilterBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.m_FilterBtn.Location = new System.Drawing.Point(237, 0);
      this.m_FilterBtn.Name = "m_FilterBtn";
      this.m_FilterBtn.Size = new System.Drawing.Size(38, 20);
      this.m_FilterBtn.TabIndex = 2;
      this.m_FilterBtn.Text = "Filter";
      this.m_FilterBtn.UseVisualStyleBackColor = true;
      this.m_FilterBtn.Click += new System.EventHandler(this.FilterBtn_Click);
      // 
      // m_TitleFilter
      // 
      this.m_TitleFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_TitleFilter.ForeColor = System.Drawing.SystemColors.ButtonShadow;
      this.m_TitleFilter.Location = new System.Drawing.Point(3, 0);
      this.m_TitleFilter.Name = "m_TitleFilter";
      this.m_TitleFilter.Size = new System.Drawing.Size(228, 20);
      this.m_TitleFilter.TabIndex = 1;
      this.m_TitleFilter.Text = "<Title Filter>";
      this.m_TitleFilter.TextChanged += new System.EventHandler(this.TitleFilter_TextChanged);
      this.m_TitleFilter.Leave += new System.EventHandler(this.TitleFilter_Leave);
      this.m_TitleFilter.Enter += new System.EventHandler(this.TitleFilter_Enter);
      // 
      // m_WITree
      // 
      this.m_WITree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_WITree.ContextMenuStrip = this.WITreeCtxMenu;
      this.m_WITree.ImageIndex = 0;
      this.m_WITree.ImageList = this.TreeIL;
      this.m_WITree.ItemHeight = 20;
      this.m_WITree.Location = new System.Drawing.Point(3, 26);
      this.m_WITree.Name = "m_WITree";
      this.m_WITree.PathSeparator = "/";
      this.m_WITree.SelectedImageIndex = 0;
      this.m_WITree.ShowNodeToolTips = true;
      this.m_WITree.Size = new System.Drawing.Size(272, 575);
      this.m_WITree.TabIndex = 0;
      this.m_WITree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.WITree_Expanding);
      this.m_WITree.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.WITree_Collapsing);
      this.m_WITree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.WITree_ItemSelected);
      this.m_WITree.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.WITree_NodeClick);
      // 
      // WITreeCtxMenu
      // 
      this.WITreeCtxMenu.Name = "WITreeCtxMenu";
      this.WITreeCtxMenu.Size = new System.Drawing.Size(61, 4);
      this.WITreeCtxMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.WITree_ItemClicked);
      // 
      // TreeIL
      // 
      this.TreeIL.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.TreeIL.ImageSize = new System.Drawing.Size(16, 16);
      this.TreeIL.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // m_WIInfoBar
      // 
      this.m_WIInfoBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_WIInfoBar.BackColor = System.Drawing.SystemColors.Info;
      this.m_WIInfoBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.m_WIInfoBar.Location = new System.Drawing.Point(0, 0);
      this.m_WIInfoBar.Name = "m_WIInfoBar";
      this.m_WIInfoBar.Size = new System.Drawing.Size(613, 20);
      this.m_WIInfoBar.TabIndex = 1;
      this.m_WIInfoBar.Text = "...";
      this.m_WIInfoBar.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_WIForm
      // 
      this.m_WIForm.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_WIForm.FormDefinition = null;
      this.m_WIForm.Item = null;
      this.m_WIForm.LayoutTargetName = "WinForms";
      this.m_WIForm.Location = new System.Drawing.Point(0, 25);
      this.m_WIForm.Name = "m_WIForm";
      this.m_WIForm.ReadOnly = false;
      this.m_WIForm.ServiceProvider = null;
      this.m_WIForm.Size = new System.Drawing.Size(616, 573);
      this.m_WIForm.TabIndex = 0;
      this.m_WIForm.UserActionRequiredBackColor = System.Drawing.SystemColors.Info;
      this.m_WIForm.UserActionRequiredForeColor = System.Drawing.SystemColors.InfoText;
      // 
      // MainForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(895, 648);
      this.Controls.Add(this.splitContainer1);
      this.Controls.Add(this.MainToolbar);
      this.Controls.Add(this.StatusBar);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "MainForm";
      this.Text = "Calralio Work Item Creator";
      this.Load += new System.EventHandler(this.MainForm_Load);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
      this.StatusBar.ResumeLayout(false);
      this.StatusBar.PerformLayout();
      this.MainToolbar.ResumeLayout(false);
      this.MainToolbar.PerformLayout();
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel1.PerformLayout();
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
    
     /// <summary>
     /// How UpdateDirty treats a node: Modify follows the item's dirty flag, Add counts a change
     /// made only to the tree, and Remove subtracts unsaved items being removed.
     /// </summary>
     private enum UpdateMode {
      UM_Modify = 1, UM_Add = 2, UM_Remove = 3
    }
    /////////////////////////////////////////////
    // Utility Class used by the State Actions //
    /////////////////////////////////////////////
    public class DisableWIField : IDisposable {
      /// <summary>
      /// Scope that mutes WIFieldChanged for as long as it lives. Use it in a using block so the
      /// flag is cleared again.
      /// </summary>
      private MainForm m_Owner;
      public DisableWIField(MainForm owner) {
        m_Owner = owner;
        // Nested scopes are not counted, so disposing an inner one turns notifications back on
        // early.
        m_Owner.m_DisableFieldChangedNotif = true;
      }
      public void Dispose() {
        m_Owner.m_DisableFieldChangedNotif = false;
      }
    }
    public class Action : IDisposable {
      private MainForm m_Owner;
      /// <summary>
      /// Text shown when the scope ends. StatusException and UpdateTopLevelAction can replace it,
      /// and null leaves the status text unchanged.
      /// </summary>
      public string m_EndMsg;
      public Action(MainForm owner, string beginmsg, string endmsg) {
        m_Owner = owner;
        // The scope becomes the top of the owner's stack, and UpdateTopLevelAction writes to it.
        m_Owner.m_Actions.Push(this);
        m_EndMsg = endmsg;
        m_Owner.StatusText.Text = beginmsg;
        m_Owner.StatusBar.Update();
        // The status bar is repainted and the wait cursor set at once, because the work that
        // follows runs on the UI thread.
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
      }
      public void Dispose() {
        // Pops the top of the stack, which is this scope as long as scopes are disposed in reverse
        // order, as using blocks do.
        m_Owner.m_Actions.Pop();
        if (m_EndMsg != null) {
          m_Owner.StatusText.Text = m_EndMsg;
          m_Owner.StatusBar.Update();
        }
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;  
      }
    }
  } // class MainForm
}
