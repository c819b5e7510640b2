/*
 * Merges changesets from a source branch into a destination branch in Team Foundation version
 * control, choosing them through the work items linked to them. On load, the form fills the
 * workspace list and restores saved settings. ExecWIQuery reads the merge candidates (cached by
 * m_MergeCandidates) and runs the work item query. It pairs each "Fixed in Changeset" link with
 * its work item, keeps pairs whose changeset is a candidate, and draws those work items with their
 * parents as a checkable tree. MakeRelease drops changesets of unchecked nodes, lets
 * ChangesetsToMerge edit the list, then merges and checks in one changeset at a time, and can
 * afterwards label the branch and move unchecked work items to a new iteration. Progress goes to
 * m_Output through Action scopes, and closing the form writes the settings back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Microsoft.TeamFoundation;
using Microsoft.TeamFoundation.VersionControl.Client;
using WIManager;
using Microsoft.TeamFoundation.Client;
using SolraRix;
using Microsoft;


namespace ZenmeZa
{
    public partial class MakeReleaseForm : Form
    {
        #region INSTANCE_VARIABLES
        /// <summary>
        /// Open Action scopes: each Action pushes itself in its constructor and pops in Dispose, so
        /// nested using blocks unwind in reverse order. Apart from that push and pop, the stack is
        /// not read.
        /// </summary>
        Stack<Action> m_Actions = new Stack<Action>();
        /// <summary>
        /// The only thing read from the owner is its TreeIL image list, which Load assigns to the
        /// tree.
        /// </summary>
        MainForm m_Owner;
        TeamFoundationServer m_TFS;
        WorkItemStore m_WIS;
        VersionControlServer m_SC;
        /// <summary>
        /// Used by AddWIToTree to fetch a work item by ID and to walk up its parent chain.
        /// </summary>
        WINetworkModel m_NetModel;

        /// <summary>
        /// Keyed by changeset ID; the value is the first work item whose "Fixed in Changeset" link
        /// names that changeset. ExecWIQuery fills it only with IDs that are merge candidates (or
        /// history entries). MakeRelease copies it before filtering, so a second release run starts
        /// from the same query result.
        /// </summary>
        SortedDictionary<int, WorkItem> m_MergeableWIList;
        /// <summary>
        /// Working copy for one MakeRelease run: FilterChangesets removes entries,
        /// ChangesetsToMerge receives it by ref, and every remaining key is merged in ascending
        /// order.
        /// </summary>
        SortedDictionary<int, WorkItem> m_MergeList;

        /// <summary>
        /// Starts true. When false, ExecWIQuery and m_FindOrphanCSsBtn_Click use up to 10000
        /// changesets of the source branch history instead of the merge candidates.
        /// </summary>
        bool m_UsedMergeCandidates = true;

        /// <summary>
        /// Lazily computed cache of the changesets that can be merged from m_SrcBranch to
        /// m_DstBranch, in ascending changeset ID order because it is copied out of a
        /// SortedDictionary. It is recomputed only while m_DoMergeCandidates is true. The browse
        /// handlers, MakeRelease and m_PromoteBtn_Click set that flag; typing into the branch text
        /// boxes does not, so the cached array is kept after such an edit.
        /// </summary>
        Changeset[] m_MergeCandidates
        {
            get
            {
                if (!m_DoMergeCandidates)
                    return m_CandidatesArray;

                // Full recursion asks the server for candidates under every item of the source
                // branch, not only its root.
                MergeCandidate[] mergecas = m_SC.GetMergeCandidates(m_SrcBranch.Text, m_DstBranch.Text, RecursionType.Full);
                m_CandidatesDict.Clear();
                foreach (MergeCandidate mergecand in mergecas)
                {
                    try
                    {
                        // Add throws on an ID already in m_CandidatesDict, and the empty catch
                        // keeps the Changeset stored first for that ID. The dictionary is cleared
                        // first, so only this calculation's IDs are in the result.
                        m_CandidatesDict.Add(mergecand.Changeset.ChangesetId, mergecand.Changeset);
                    }
                    catch (Exception) { }
                }
                // The flag is cleared before the array is built so later reads return it without a
                // server call. For example, candidates 12, 7, 12 give the dictionary {7, 12} and
                // the array [7, 12].
                m_DoMergeCandidates = false;
                m_CandidatesArray = new Changeset[m_CandidatesDict.Values.Count];
                m_CandidatesDict.Values.CopyTo(m_CandidatesArray, 0);
                return m_CandidatesArray;
            }
        }
        /// <summary>
        /// Result of the last computation; read directly while m_DoMergeCandidates is false.
        /// </summary>
        Changeset[] m_CandidatesArray;
        /// <summary>
        /// Holds one entry per changeset ID. The getter clears it before each computation, while
        /// ProcessItemSet adds to it without clearing and without rebuilding m_CandidatesArray.
        /// </summary>
        SortedDictionary<int, Changeset> m_CandidatesDict = new SortedDictionary<int, Changeset>();
        bool m_DoMergeCandidates = true;

        TeamProject m_TP { get { return m_SC.GetTeamProjectForServerPath(m_SrcBranch.Text); } }

        #endregion

        #region ACTIONCLASS
        /// <summary>
        /// Scope for one long step, meant for a using block: the constructor appends beginmsg to
        /// m_Output and shows the wait cursor; Dispose appends m_EndMsg and restores the default
        /// cursor. Because Dispose runs even when an exception leaves the block, the end message
        /// and the cursor reset happen either way.
        /// </summary>
        public class Action : IDisposable
        {
            public Action(MakeReleaseForm owner, string beginmsg, string endmsg)
            {
                m_Owner = owner;
                m_Owner.m_Actions.Push(this);
                m_EndMsg = endmsg;
                // Selecting an empty range at the end and pasting appends the text wherever the
                // caret was. Progress code relies on the last three characters, so a begin message
                // ending in " 0%" leaves room for later "{0,2}%" replacements.
                owner.m_Output.Select(owner.m_Output.TextLength, 0);
                owner.m_Output.Paste(beginmsg);
                Cursor.Current = Cursors.WaitCursor;
            }
            public void Dispose()
            {
                m_Owner.m_Actions.Pop();
                if (m_EndMsg != null)
                {
                    m_Owner.m_Output.Select(m_Owner.m_Output.TextLength, 0);
                    m_Owner.m_Output.Paste(m_EndMsg);
                }
                Cursor.Current = Cursors.Default;
            }

            /// <summary>
            /// Public, so a caller can change or clear the message before disposal; a null value
            /// skips the output but still pops and resets the cursor.
            /// </summary>
            public string m_EndMsg;
            MakeReleaseForm m_Owner;
        }
        #endregion
          
        #region CONSTRUCTION
        /// <summary>
        /// The version control and work item services are fetched before InitializeComponent, so
        /// every handler can use m_SC and m_WIS. m_NetModel is built over the same work item store.
        /// </summary>
        public MakeReleaseForm(MainForm owner, TeamFoundationServer tfs)
        {
            m_Owner = owner;
            m_TFS = tfs;
            m_SC = (VersionControlServer)m_TFS.GetService(typeof(VersionControlServer));
            m_WIS = (WorkItemStore)m_TFS.GetService(typeof(Microsoft.TeamFoundation.WorkItemTracking.Client.WorkItemStore));
            m_NetModel = new WINetworkModel(m_WIS, null);
            InitializeComponent();
        }
        /// <summary>
        /// Appends str at the very end of m_Output using the same select-then-paste step as Action.
        /// </summary>
        private void AddOutput(string str)
        {
            m_Output.Select(m_Output.TextLength, 0);
            m_Output.Paste(str);
        }
        private void UpdateBuggedMergeCandidates()
        {
            ProcessItemSet(m_SrcBranch.Text, m_SrcBranch.Text.Length);
        }
        /// <summary>
        /// Walks the items under path and maps each to the destination by replacing its first
        /// branchlength characters with m_DstBranch.Text; for example, source "$/P/Main" (length 8)
        /// and item "$/P/Main/a.cs" map to "$/P/Rel/a.cs" when the destination is "$/P/Rel". If
        /// GetItem throws for the mapped path, up to 10000 history changesets of the source item
        /// are added to m_CandidatesDict, skipping IDs already present, and the item is not
        /// descended into.
        /// </summary>
        private void ProcessItemSet(string path, int branchlength)
        {
            ItemSet items = m_SC.GetItems(path);
            foreach (Item item in items.Items)
            {
                string dst = m_DstBranch.Text + item.ServerItem.Substring(branchlength);
                try
                {
                    m_SC.GetItem(dst);
                }
                catch (Exception)
                {
                    IEnumerable hist = m_SC.QueryHistory(item.ServerItem, VersionSpec.Latest, 0,
                        RecursionType.Full, null, null, null, 10000, false, true);
                    foreach (Changeset cs in hist)
                    {
                        try
                        {
                            m_CandidatesDict.Add(cs.ChangesetId, cs);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    continue;
                }
                if (item.ItemType == ItemType.Folder)
                {
                    ProcessItemSet(item.ServerItem + "/*", branchlength);
                }
            }
        }
        #endregion

        #region EVENTS_HANDLERS
        /// <summary>
        /// Lists the workspaces owned by the authenticated user on this machine, then restores
        /// every saved setting into its control.
        /// </summary>
        private void MakeReleaseForm_Load(object sender, EventArgs e)
        {
            Workspace[] ws = m_SC.QueryWorkspaces(null, m_TFS.AuthenticatedUserName, Environment.MachineName);
            foreach (Workspace w in ws)
            {
                m_WkspSel.Items.Add(w.Name);
            }
            // If the saved name is not in the list, SelectedItem stays null, and the next line
            // falls back to the first workspace when there is one.
            m_WkspSel.SelectedItem = Properties.Settings.Default.MR_Workspace;
            if (m_WkspSel.SelectedItem == null && m_WkspSel.Items.Count > 0)
                m_WkspSel.SelectedIndex = 0;

            m_SrcBranch.Text = Properties.Settings.Default.MR_SrcBranch;
            m_DstBranch.Text = Properties.Settings.Default.MR_DstBranch;
            m_Iteration.Text = Properties.Settings.Default.MR_Iteration;

            string wiquery;
            // Default query. The @project and @iteration macros are filled from the Hashtable
            // built in ExecWIQuery. It is used only when the saved query is an empty string.
            wiquery = String.Format("SELECT System.ID from WorkItems where\r\n" +
"[System.TeamProject]=@project AND\r\n" +
"[System.State]='Resolved' AND \r\n" +
"[System.IterationPath] under @iteration");

            m_WIQuery.Text = (Properties.Settings.Default.MR_WIQuery == "") ? wiquery : Properties.Settings.Default.MR_WIQuery;
            m_AutoCloseWI.Checked = Properties.Settings.Default.MR_AutoClose;
            m_ChangeIteration.Checked = Properties.Settings.Default.MR_ChangeIteration;
            // Assigning Checked raises CheckedChanged only when the value changes, so when the
            // saved value is false no event fires; the enabled state is therefore set here
            // directly.
            m_NewTargetIteration.Enabled = m_ChangeIteration.Checked;
            m_SelectNewIterationBtn.Enabled = m_ChangeIteration.Checked;
            m_NewTargetIteration.Text = Properties.Settings.Default.MR_NewTargetIteration;
            // Must be set before any node is built, because CreateTreeNode reads image indexes
            // from m_WITree.ImageList.
            m_WITree.ImageList = m_Owner.TreeIL;
        }
        /// <summary>
        /// Looks the workspace up by the selected name on every read. Any exception, for example a
        /// null SelectedItem making ToString throw, yields null, and callers that dereference it
        /// then fail inside their own try block.
        /// </summary>
        Workspace m_Workspace
        {
            get
            {
                try
                {
                    return m_SC.GetWorkspace(m_WkspSel.SelectedItem.ToString(), m_TFS.AuthenticatedUserName);
                }
                catch (Exception) { return null; }
            }
        }
        /// <summary>
        /// On OK, the chosen path replaces the source branch, and the merge candidate cache is
        /// marked for recomputation.
        /// </summary>
        private void BrowseForSourceBranch(object sender, EventArgs e)
        {
            BrowseSCItem browser = new BrowseSCItem(m_SC);
            if (browser.ShowDialog(this) != DialogResult.OK)
                return;
            m_SrcBranch.Text = browser.m_SelectedPath;
            m_DoMergeCandidates = true;
        }
        private void BrowseForDstBranch(object sender, EventArgs e)
        {
            BrowseSCItem browser = new BrowseSCItem(m_SC);
            if (browser.ShowDialog(this) != DialogResult.OK)
                return;
            m_DstBranch.Text = browser.m_SelectedPath;
            m_DoMergeCandidates = true;
        }
        /// <summary>
        /// Any exception from building or showing the browser is ignored, and m_Iteration keeps its
        /// previous text.
        /// </summary>
        private void SelectIteration(object sender, EventArgs e)
        {
            try
            {
                BrowseAreaIteration browser = new BrowseAreaIteration(m_TFS, m_TP, false);
                if (browser.ShowDialog(this) != DialogResult.OK)
                    return;
                m_Iteration.Text = browser.m_SelItem.Text;
            }
            catch (Exception){}
        }
        /// <summary>
        /// Example: WI 100 links changesets 7 and 9 and WI 101 links 9, so fulllist becomes {7:100,
        /// 9:100} and a warning names 101. With candidates [9, 12], m_MergeableWIList becomes
        /// {9:100}, and the tree shows WI 100 with its parents.
        /// </summary>
        private void ExecWIQuery(object sender, EventArgs e)
        {
            try
            {
                // The keys have no "@", and they match the @iteration and @project macros used in
                // the query text.
                System.Collections.Hashtable varlist =  new System.Collections.Hashtable();
                varlist.Add("iteration", m_Iteration.Text);
                varlist.Add("project", m_TP.Name);

                List<int> mergcands = new List<int>();

                if (m_UsedMergeCandidates)
                {
                    using (var actions = new Action(this, "Get merge candidates, can take a while...", "Done\r\n"))
                    {
                        foreach (Changeset mc in m_MergeCandidates)
                        {
                            mergcands.Add(mc.ChangesetId);
                        }
                    }
                }
                else
                {
                    // Alternative source of IDs: up to 10000 changesets from the latest history of
                    // the source branch, with full recursion.
                    IEnumerable merges = m_SC.QueryHistory(m_SrcBranch.Text, VersionSpec.Latest, 0,
                        RecursionType.Full, null, null, null, 10000, false, true);
                    foreach (Changeset cs in merges)
                    {
                        mergcands.Add(cs.ChangesetId);
                    }

                }
                WorkItemCollection res;
                using (new Action(this, "Making the Work Item Query...", "Done\r\n"))
                {
                    res = m_WIS.Query(m_WIQuery.Text, varlist);
                }
                m_MergeableWIList = new SortedDictionary<int, WorkItem>();
                using (new Action(this, "Computing the list of merge-able Work Items...\r\n", "Done\r\n"))
                {
                    SortedDictionary<int, WorkItem> fulllist = new SortedDictionary<int, WorkItem>();
                    // Any exception inside this block stops the scan of the remaining work items
                    // without a message; the pairs already collected are still intersected below.
                    try
                    {
                        foreach (WorkItem wi in res)
                        {
                            foreach (Link link in wi.Links)
                            {
                                ExternalLink elink = link as ExternalLink;
                                if (Object.ReferenceEquals(elink, null))
                                    continue;
                                if (elink.ArtifactLinkType.Name == "Fixed in Changeset")
                                {
                                    // The changeset ID is the text after the last '/' of the
                                    // linked artifact URI, and int.Parse throws if that text is
                                    // not a number.
                                    int lasts = elink.LinkedArtifactUri.LastIndexOf('/');
                                    int csid = int.Parse(elink.LinkedArtifactUri.Substring(lasts + 1));
                                    try
                                    {
                                        // The first work item in query order that claims a
                                        // changeset keeps it. A later one makes Add throw, and the
                                        // catch only prints a warning naming both work items.
                                        fulllist.Add(csid, wi);
                                    }
                                    catch (Exception)
                                    {
                                        WorkItem wi2 = fulllist[csid];
                                        AddOutput(String.Format("WARNING: Work Item {0} is ignored because the changeset {1} is already referenced in the Work Item {2}\r\n", wi.Id, csid, wi2.Id));
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exc){ exc.ToString(); }

                    // Iterating the candidate IDs keeps only work item pairs whose changeset can
                    // actually be merged. The result stays sorted by changeset ID.
                    foreach(int id in mergcands)
                    {
                        WorkItem wi;
                        if(fulllist.TryGetValue(id, out wi))
                            m_MergeableWIList.Add(id, wi);
                    }
                }

                using (var actions = new Action(this, "Building Tree... 0%", "Done\r\n"))
                {
                    // Clearing first means a second query replaces the tree rather than adding to
                    // it.
                    m_WITree.Nodes.Clear();
                    m_WITree.BeginUpdate();
                    int i = 0;
                    int total = m_MergeableWIList.Count;
                    // i always stays below total, so the percentage runs from 0 to at most 99 and
                    // always fits the three replaced characters; for 3 items it shows " 0%",
                    // "33%", "66%". With 0 items the loop never divides.
                    foreach (WorkItem wi in m_MergeableWIList.Values)
                    {
                        m_Output.Select(m_Output.Text.Length - 3, 3);
                        m_Output.Paste(String.Format("{0,2}%", ((i * 100) / total)));
                        AddWIToTree(wi.Id);
                        ++i;
                    }
                    // Replacing the last three characters with "" removes the percentage, so
                    // "Done" follows "Building Tree..." directly.
                    m_Output.Select(m_Output.Text.Length - 3, 3);
                    m_Output.Paste("");
                    m_WITree.EndUpdate();
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(String.Format("The Work Item query failed: {0}", exc.ToString()),
                    "Work Item Creator", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Runs even after a failed query. A node with no children gets true from the empty
            // collection, so every leaf, and hence every parent, ends up checked after this call.
            UpdateTreeCheckState(m_WITree.Nodes);
        }
        /// <summary>
        /// Post-order pass: sets each node's Checked to the AND of its children's results and
        /// returns the AND for the whole collection; an empty collection returns true.
        /// </summary>
        bool UpdateTreeCheckState(TreeNodeCollection nodecol)
        {
            bool v = true;
            foreach (TreeNode tn in nodecol)
            {
                tn.Checked = UpdateTreeCheckState(tn.Nodes);
                v &= tn.Checked;
            }
            return v;
        }
        /// <summary>
        /// Adds the work item and its ancestors as a path from a root node, reusing nodes already
        /// present. The last node, which is the work item itself, turns black and is checked, while
        /// ancestors created here stay gray. If m_NetModel returns null, nothing is added.
        /// </summary>
        void AddWIToTree(int wiid)
        {
            WorkItem wi = m_NetModel.GetWorkItem(wiid);
            if (wi == null)
                return;
            List<WorkItem> wilist = new List<WorkItem>();
            WorkItem curwi = wi;
            while (curwi != null)
            {
                // Inserting at the front orders the list root first; for example, WI 300 with
                // parent 200 and grandparent 100 gives [100, 200, 300].
                wilist.Insert(0, curwi);
                curwi = m_NetModel.WIGetParent(curwi);
            }

            TreeNode parentnode = null;
            TreeNodeCollection curnodes = m_WITree.Nodes;
            foreach (WorkItem curel in wilist)
            {
                parentnode = GetTreeNode(curnodes, curel, true);
                curnodes = parentnode.Nodes;
            }
            if (parentnode != null)
            {
                parentnode.ForeColor = Color.Black;
                parentnode.Checked = true;
            }
        }

        /// <summary>
        /// Searches only the direct children of owner and compares work item Ids. If no node
        /// matches, it returns null when create is false, or appends a new node and returns it.
        /// </summary>
        TreeNode GetTreeNode(TreeNodeCollection owner, WorkItem wi, bool create)
        {
            foreach (TreeNode tn in owner)
            {
                WorkItem wi2 = tn.Tag as WorkItem;
                if(!Object.ReferenceEquals(wi2, null))
                    if (wi2.Id == wi.Id)
                        return tn;
            }
            if (!create)
                return null; //Not found
            TreeNode newTN = CreateTreeNode(wi);
            if (newTN != null)
                owner.Add(newTN);
            return newTN;
        }
        /// <summary>
        /// Builds a node with text such as "[42] Title-Active" and the work item in Tag. The image
        /// is chosen by work item type name, falling back to the "Default" key; if neither key
        /// exists, the index is -1.
        /// </summary>
        TreeNode CreateTreeNode(WorkItem wi)
        {
            string txt = String.Format("[{0}] {1}-{2}", wi.Id.ToString(), wi.Title, wi.State);
            TreeNode n = new TreeNode(txt);
            n.Tag = wi;
            int index = m_WITree.ImageList.Images.IndexOfKey(wi.Type.Name);
            if (index == -1) index = m_WITree.ImageList.Images.IndexOfKey("Default");
            n.ImageIndex = n.SelectedImageIndex = index;
            // Gray marks nodes that exist only as ancestors; AddWIToTree recolors the merge-able
            // ones black.
            n.ForeColor = Color.Gray;

            return n;
        }

        /// <summary>
        /// A null status (Merge threw) counts as failed. Otherwise the merge fails only if at least
        /// one failure has Error severity, and all failure texts are then printed; for example, one
        /// Warning and one Error print both lines and return true, while warnings alone return
        /// false and print nothing.
        /// </summary>
        bool HasFailed(GetStatus st)
        {
            if (st == null)
                return true;
            if (st.NumFailures > 0)
            {
                string err = "";
                Failure[] fs = st.GetFailures();
                bool s_fail = false;
                foreach(Failure f in fs)
                {
                    err += "\t" + f.ToString() + "\r\n";
                    if (f.Severity == SeverityType.Error)
                        s_fail = true;
                }

                if (!s_fail)
                    return false;

                AddOutput(String.Format("\r\nFailure during the merge:\r\n{0}", err));
                return true;
            }
            return false;
        }
        /// <summary>
        /// Runs one release: requires an empty workspace, optionally forces a get, builds and edits
        /// the changeset list, then merges and checks in each changeset separately. It ends with
        /// the optional label and iteration update and marks the candidate cache stale.
        /// </summary>
        private void MakeRelease(object sender, EventArgs e)
        {

            try
            {
                // Each check-in below takes every pending change in the workspace, so leftovers
                // would end up in the first merged changeset.
                if (m_Workspace.GetPendingChanges().Length > 0)
                {
                    MessageBox.Show("The selected Workspace is not empty, you must clean it up before making a release!",
                        "Work Item Creator", MessageBoxButtons.OK);
                    return;
                }
                int lasts = m_DstBranch.Text.LastIndexOf('/');
                string dstbranch = m_DstBranch.Text.Substring(lasts + 1);


                // Yes forces a get of both branches, No skips it, and Cancel ends the release.
                DialogResult dr = MessageBox.Show("Do you want to make a get of the branches before making the release ?",
                    "Work Item Creator", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk);
                if (dr == DialogResult.Cancel)
                    return;
                if (dr == DialogResult.Yes)
                {
                    AddOutput(String.Format("Get files (forced) of branches {0} and {1}, can take a while...\r\n",
                        m_SrcBranch.Text, m_DstBranch.Text));
                    string[] folders = new string[] { m_SrcBranch.Text, m_DstBranch.Text };
                    // GetOptions.Overwrite replaces local files even when they are writable; both
                    // branches are fetched in one call.
                    GetStatus st = m_Workspace.Get(folders, VersionSpec.Latest, RecursionType.Full, GetOptions.Overwrite);
                    AddOutput("Done!\r\n");
                    // Any get failure stops the release. Conflicts are queried under the
                    // destination branch only and must be resolved through the conflict form to go
                    // on.
                    if (!st.NoActionNeeded)
                    {
                        if (st.NumFailures > 0)
                        {
                            string err = "";
                            foreach (Failure f in st.GetFailures())
                            {
                                err += f.Message + "\r\n";
                            }
                            MessageBox.Show(String.Format("There were {0} failures, can't go further...\r\n{1}", st.NumFailures, err),
                                "Work Item Creator", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        if (st.NumConflicts > 0)
                        {
                            AddOutput(String.Format("\r\nThere are {0} conflicts for this merge, manual action must be done...\r\n",
                                st.NumConflicts));
                            Conflict[] conflicts = m_Workspace.QueryConflicts(new String[] { m_DstBranch.Text }, true);
                            ResolveConflictsForm cfForm = new ResolveConflictsForm(ref conflicts, m_Workspace);
                            if (cfForm.ShowDialog() != DialogResult.OK)
                            {
                                AddOutput("\r\nConflict not resolved, operation aborted!");
                                return;
                            }
                        }
                    }
                }

                // The copy keeps m_MergeableWIList intact for later runs. If no query has run yet,
                // the field is null, and this constructor throws ArgumentNullException, which
                // lands in the outer catch.
                m_MergeList = new SortedDictionary<int, WorkItem>(m_MergeableWIList);
                using(new Action(this, "Computing changesets of selected Work Items...", "Done\r\n"))
                {
                    // Removes the changesets linked from every unchecked node, so only the checked
                    // work items' changesets remain.
                    FilterChangesets(m_WITree.Nodes, m_MergeList);
                }

                // Passed by ref; after OK, the loop merges whatever the dialog left in
                // m_MergeList.
                ChangesetsToMerge csform = new ChangesetsToMerge(m_SC, ref m_MergeList);
                if (csform.ShowDialog() != DialogResult.OK)
                    return;

                // SortedDictionary enumerates keys in ascending order, so changesets are merged
                // lowest ID first.
                foreach (KeyValuePair<int, WorkItem> entry in m_MergeList)
                {
                    // Checked before every merge. Answering No continues, and the leftover changes
                    // are then checked in together with this changeset.
                    if (m_Workspace.GetPendingChanges().Length > 0)
                        if (MessageBox.Show("For some reason I don't fully understand, your workspace is not empty, and that is an unexpected behavior.\r\nDo you want to stop the process ?",
                            "Work Item Creator", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                            return;
                    int cs = entry.Key;
                    AddOutput(String.Format("Merge the changeset {0}...", cs));
                    ChangesetVersionSpec cs_vspec = new ChangesetVersionSpec(cs);
                    GetStatus st = null;
                    try
                    {
                        // From and to versions are the same changeset, so exactly one changeset is
                        // merged per pass; ForceMerge merges it even if history records it as
                        // already merged.
                        st = m_Workspace.Merge(m_SrcBranch.Text, m_DstBranch.Text, cs_vspec, cs_vspec,
                            LockLevel.None, RecursionType.Full, MergeOptions.ForceMerge);
                    }
                    catch (Exception e_st)
                    {
                        AddOutput(e_st.ToString());
                    }

                    if (HasFailed(st))
                    {
                        AddOutput("Process next changeset...\r\n");
                        continue;
                    }

                    // A merge with no operations and no conflicts produces nothing to check in.
                    if (st.NumOperations == 0 && st.NumConflicts == 0)
                    {
                        AddOutput("Nothing to merge on this changeset...\r\n");
                        continue;
                    }
                    // Conflict handling and the check-in happen only when the status reports that
                    // action is needed; otherwise the loop goes on to the next changeset.
                    if (!st.NoActionNeeded)
                    {
                        if (st.NumConflicts > 0)
                        {
                            AddOutput(String.Format("\r\nThere are {0} conflicts for this merge, manual action must be done...\r\n",
                                st.NumConflicts));
                            Conflict[] conflicts = m_Workspace.QueryConflicts(new String[] { m_DstBranch.Text }, true);
                            ResolveConflictsForm cfForm = new ResolveConflictsForm(ref conflicts, m_Workspace);
                            if (cfForm.ShowDialog() != DialogResult.OK)
                            {
                                AddOutput("Conflict resolution failed, the merge is aborted, but the operation continues!\r\n");
                                // Undoing everything under the destination branch drops the
                                // partial merge, so the next changeset starts from an empty
                                // workspace.
                                m_Workspace.Undo(new String[] { m_DstBranch.Text }, RecursionType.Full, true);
                                continue;
                            }
                        }

                        // Holds one entry: the work item paired with this changeset, which the
                        // check-in marks resolved.
                        WorkItemCheckinInfo[] wci_ar = new WorkItemCheckinInfo[1];
                        Changeset chset = m_SC.GetChangeset(cs);

                        // Keeps only the last path segment; for example, "$/P/Main" gives "Main",
                        // so the comment reads "Report of CS 57 from Main to Rel" followed by the
                        // original changeset comment.
                        string src_branch = m_SrcBranch.Text.Substring(m_SrcBranch.Text.LastIndexOf('/') + 1);
                        string dst_branch = m_DstBranch.Text.Substring(m_DstBranch.Text.LastIndexOf('/') + 1);

                        //création de l'entête du commentaire
                        string comment = String.Format("Report of CS {0} from {1} to {2}\r\n{3}",
                            cs, src_branch, dst_branch, chset.Comment);
                        wci_ar[0] = new WorkItemCheckinInfo(entry.Value, WorkItemCheckinAction.Resolve);

                        CheckinNoteFieldValue[] cnfva = new CheckinNoteFieldValue[1];
                        // A single check-in note field named "Code Reviewer" with an empty value.
                        cnfva[0] = new CheckinNoteFieldValue("Code Reviewer", "");
                        CheckinNote cn_ = new CheckinNote(cnfva);

                        CheckinEvaluationOptions cEO_ = CheckinEvaluationOptions.Policies;

                        //checkin and comments
                        CheckinEvaluationResult cer_ = m_Workspace.EvaluateCheckin(cEO_, m_Workspace.GetPendingChanges(), m_Workspace.GetPendingChanges(), comment, cn_, wci_ar);

                        // Conflicts reported by the evaluation go through the same resolve-or-undo
                        // step as the merge conflicts above.
                        if (cer_.Conflicts.Length > 0)
                        {
                            AddOutput(String.Format("\r\nThere are {0} conflicts for this merge, manual action must be done...\r\n",
                                cer_.Conflicts.Length));
                            Conflict[] conflicts = m_Workspace.QueryConflicts(new String[] { m_DstBranch.Text }, true);
                            ResolveConflictsForm cfForm = new ResolveConflictsForm(ref conflicts, m_Workspace);
                            if (cfForm.ShowDialog() != DialogResult.OK)
                            {
                                AddOutput("Conflict resolution failed, the merge is aborted, but the operation continues!\r\n");
                                m_Workspace.Undo(new String[] { m_DstBranch.Text }, RecursionType.Full, true);
                                continue;
                            }
                        }

                        try
                        {
                            // Checks in every pending change of the workspace. A failure only
                            // shows a message; the changes stay pending, so the next pass's
                            // empty-workspace check asks whether to stop.
                            int res_cs = m_Workspace.CheckIn(m_Workspace.GetPendingChanges(), comment, null, wci_ar, null);
                            AddOutput(String.Format("Changeset {0} created.\r\n", res_cs));
                        }
                        catch (Exception exc)
                        {
                            MessageBox.Show(String.Format("The check-in failed: {0}", exc.ToString()),
                                    "Work Item Creator", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                }//Foreach changeset

                // Make the Label
                if (m_CreateLabelCheck.Checked && m_NewLabelName.Text.Length > 0)
                {
                    // The label covers the latest version of the whole destination branch. It is
                    // owned by the authenticated user, and LabelChildOption.Replace is passed when
                    // it is created.
                    using (new Action(this, String.Format("\r\nCreate the label {0} for {1}", m_NewLabelName.Text, m_DstBranch.Text), "Done\r\n"))
                    {
                        VersionControlLabel vcLabel = new VersionControlLabel(m_SC, m_NewLabelName.Text, m_TFS.AuthenticatedUserName,
                            m_DstBranch.Text, "Label Created with the WICreator");
                        LabelItemSpec[] lbspec = new LabelItemSpec[1];
                        ItemSpec itemspec = new ItemSpec(m_DstBranch.Text, RecursionType.Full);
                        lbspec[0] = new LabelItemSpec(itemspec, VersionSpec.Latest, false);
                        m_SC.CreateLabel(vcLabel, lbspec, LabelChildOption.Replace);
                    }
                }

                if (m_ChangeIteration.Checked && m_NewTargetIteration.Text.Length > 0)
                {
                    using (new Action(this, "\r\nUpdate iteration of unmerged Work Items", "Done\r\n"))
                    {
                        // Only unchecked nodes are moved, meaning the work items that were left
                        // out of this release.
                        UpdateWIsIteration(m_WITree.Nodes, m_NewTargetIteration.Text);
                    }
                }
                // The merges change what is left to merge, so the next read of m_MergeCandidates
                // asks the server again.
                m_DoMergeCandidates = true;
            }
            catch (Exception exc)
            {
                MessageBox.Show(String.Format("An unexpected error occurred during the Release process: {0}", exc.ToString()),
                    "Work Item Creator", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        /// <summary>
        /// Depth-first over the whole tree: every unchecked node carrying a WorkItem is opened,
        /// given the new iteration path and a history note, and saved. Children are visited whether
        /// or not their parent is checked. An exception from Save stops the walk and reaches
        /// MakeRelease's catch.
        /// </summary>
        void UpdateWIsIteration(TreeNodeCollection tnc, string newiteration)
        {
            WorkItem wi;
            foreach (TreeNode tn in tnc)
            {
                if (!tn.Checked)
                {
                    wi = tn.Tag as WorkItem;
                    if (!Object.ReferenceEquals(wi, null))
                    {
                        wi.Open();
                        wi.IterationPath = newiteration;
                        wi.History = String.Format("Iteration requalified by the release process of WICreator.\r\nNew Iteration {0}", newiteration);
                        wi.Save();
                    }
                }
                UpdateWIsIteration(tn.Nodes, newiteration);
            }
        }

        /// <summary>
        /// Depth-first over the whole tree: for every unchecked node's work item, removes each
        /// changeset ID named by its "Fixed in Changeset" links. Removal is by ID alone; for
        /// example, unchecked WI 100 linking 7 and 9 removes both, even if 9 was paired with WI
        /// 101. Remove on a missing key returns false rather than throwing.
        /// </summary>
        void FilterChangesets(TreeNodeCollection tnc, SortedDictionary<int, WorkItem> mergelist)
        {
            foreach (TreeNode tn in tnc)
            {
                if (!tn.Checked)
                {
                    WorkItem wi = tn.Tag as WorkItem;
                    if (!Object.ReferenceEquals(wi, null))
                    {
                        foreach (Link link in wi.Links)
                        {
                            ExternalLink elink = link as ExternalLink;
                            if (Object.ReferenceEquals(elink, null))
                                continue;
                            if (elink.ArtifactLinkType.Name == "Fixed in Changeset")
                            {
                                int lasts = elink.LinkedArtifactUri.LastIndexOf('/');
                                int csid = int.Parse(elink.LinkedArtifactUri.Substring(lasts + 1));
                                try
                                {
                                    mergelist.Remove(csid);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
                FilterChangesets(tn.Nodes, mergelist);
            }
        }

        private void WorkspaceSelChanged(object sender, EventArgs e)
        {
            
        }

        private void MakeReleaseForm_Closed(object sender, FormClosedEventArgs e)
        {
            // Convert.ToString turns a null selection into an empty string, which Load later fails
            // to match, so it falls back to the first workspace.
            Properties.Settings.Default.MR_Workspace = Convert.ToString(m_WkspSel.SelectedItem);
            Properties.Settings.Default.MR_SrcBranch = m_SrcBranch.Text;
            Properties.Settings.Default.MR_DstBranch = m_DstBranch.Text;
            Properties.Settings.Default.MR_Iteration = m_Iteration.Text;
            Properties.Settings.Default.MR_WIQuery = m_WIQuery.Text;
            Properties.Settings.Default.MR_AutoClose = m_AutoCloseWI.Checked;
            Properties.Settings.Default.MR_ChangeIteration = m_ChangeIteration.Checked;
            Properties.Settings.Default.MR_NewTargetIteration = m_NewTargetIteration.Text;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Shows the selected node's work item in the read-only form control; nodes without a
        /// WorkItem tag leave the form unchanged.
        /// </summary>
        private void SelectedTreeItemChanged(object sender, TreeViewEventArgs e)
        {
            WorkItem wi =  e.Node.Tag as WorkItem;
            if (!Object.ReferenceEquals(wi, null))
                m_WIForm.Item = wi;
        }

        private void SelectNewTargetIteration(object sender, EventArgs e)
        {
            try
            {
                BrowseAreaIteration browser = new BrowseAreaIteration(m_TFS, m_TP, false);
                if (browser.ShowDialog(this) != DialogResult.OK)
                    return;
                m_NewTargetIteration.Text = browser.m_SelItem.Text;
            }
            catch (Exception) { }
        }

        private void ChangeIterationCheckChanged(object sender, EventArgs e)
        {
            m_NewTargetIteration.Enabled = m_ChangeIteration.Checked;
            m_SelectNewIterationBtn.Enabled = m_ChangeIteration.Checked;
            m_NewTargetIteration.Update();
        }

        /// <summary>
        /// Lists changesets with no associated work items, tab-separated after a heading. It uses
        /// source history when m_UsedMergeCandidates is false and merge candidates otherwise.
        /// </summary>
        private void m_FindOrphanCSsBtn_Click(object sender, EventArgs e)
        {
            if (m_UsedMergeCandidates == false)
            {
                IEnumerable merges = m_SC.QueryHistory(m_SrcBranch.Text, VersionSpec.Latest, 0,
                    RecursionType.Full, null, null, null, 10000, false, true);
                string str = "Orphan Changesets: ";

                foreach (Changeset cs in merges)
                {
                    if(cs.WorkItems.Length == 0)
                        str += String.Format("\t {0}", cs.ChangesetId);
                }
                AddOutput(str);
                return;
            }
            // The first read computes or returns the cached candidates inside its own scope, so
            // the later Length and foreach reads reuse the same array.
            using (new Action(this, "Compute Merge Candidates", "\r\n"))
            {
                if (m_MergeCandidates == null)
                {
                    AddOutput("Please select a source and destination branch before calling this function");
                    return;
                }
            }
            using (Action actions = new Action(this, "Finding orphan changesets... 0%", "Done\r\n"))
            {
                string str = "Orphan Changesets: ";

                int i = 0;
                int total = m_MergeCandidates.Length;
                foreach (Changeset mc in m_MergeCandidates)
                {
                    // Same three-character progress replacement as the tree build. The last
                    // percentage is not removed before the result list is appended.
                    m_Output.Select(m_Output.Text.Length - 3, 3);
                    m_Output.Paste(String.Format("{0,2}%", ((i * 100) / total)));
                    if (mc.WorkItems.Length == 0)
                        str += String.Format("\t {0}", mc.ChangesetId);
                    ++i;
                }
                AddOutput(str);
            }
        }

        /// <summary>
        /// Prints every merge candidate ID on its own line, computing the cache first if it is
        /// stale.
        /// </summary>
        private void m_MergeCandidatesBtn_Click(object sender, EventArgs e)
        {
            foreach (Changeset cs in m_MergeCandidates)
            {
                AddOutput(String.Format("\r\nChange Set : {0}", cs.ChangesetId));
            }
        }

        /// <summary>
        /// Sets itc on tn and, recursively, on every descendant.
        /// </summary>
        private void ApplyCheckToChildren(TreeNode tn, bool itc)
        {
            tn.Checked = itc;
            foreach (TreeNode ctn in tn.Nodes)
            {
                ApplyCheckToChildren(ctn, itc);
            }
        }
        private void m_WITree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Start by toggling the state of the current node...
            bool itc = e.Node.Checked;
            // TreeNode.Toggle switches the node between expanded and collapsed; the check state
            // copied to the subtree is the one read before it.
            e.Node.Toggle();

            // ...then check/uncheck all of its childen based on its state.
            ApplyCheckToChildren(e.Node, itc);
        }

        /// <summary>
        /// Offers every merge candidate for merging without any work item query or tree. Unlike
        /// MakeRelease, it merges with MergeOptions.Baseless, resolves all work items attached to
        /// each changeset on check-in, and has no surrounding try.
        /// </summary>
        private void m_PromoteBtn_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(String.Format("All merges will be made from {0} to {1}, do it ?", m_SrcBranch.Text, m_DstBranch.Text),
                "WI Creator", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;
            SortedDictionary<int, WorkItem> csidlist = new SortedDictionary<int, WorkItem>();
            foreach (Changeset cs in m_MergeCandidates)
            {
                // Candidate IDs are already unique, so Add does not collide. The value is the
                // first associated work item, or null when the changeset has none.
                csidlist.Add(cs.ChangesetId, (cs.WorkItems.Length > 0) ? cs.WorkItems[0] : null);
            }
            if (csidlist.Count == 0)
            {
                MessageBox.Show("There are no merge candidates, nothing to merge then!");
                return;
            }
            ChangesetsToMerge csform = new ChangesetsToMerge(m_SC, ref csidlist);
            if (csform.ShowDialog() != DialogResult.OK)
                return;

            // Checked again because the dialog may have removed every entry.
            if (csidlist.Count == 0)
            {
                MessageBox.Show("There are no merge candidates, nothing to merge then!");
                return;
            }
            // Same per-changeset merge, conflict, evaluation and check-in sequence as MakeRelease,
            // in ascending ID order.
            foreach (KeyValuePair<int, WorkItem> entry in csidlist)
            {
                if (m_Workspace.GetPendingChanges().Length > 0)
                    if (MessageBox.Show("For some reason I don't fully understand, your workspace is not empty, and that is an unexpected behavior.\r\nDo you want to stop the process ?",
                        "Work Item Creator", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                        return;
                int cs = entry.Key;
                Changeset chset = m_SC.GetChangeset(cs);
                AddOutput(String.Format("Merge the changeset {0}...", cs));
                ChangesetVersionSpec cs_vspec = new ChangesetVersionSpec(cs);
                GetStatus st = null;
                try
                {
                    st = m_Workspace.Merge(m_SrcBranch.Text, m_DstBranch.Text, cs_vspec, cs_vspec,
                        LockLevel.None, RecursionType.Full, MergeOptions.Baseless);
                }
                catch (Exception e_st)
                {
                    AddOutput(e_st.ToString());
                }

                if (HasFailed(st))
                {
                    AddOutput("Process next changeset...\r\n");
                    continue;
                }

                if (st.NumOperations == 0 && st.NumConflicts == 0)
                {
                    AddOutput("Nothing to merge on this changeset...\r\n");
                    continue;
                }
                if (!st.NoActionNeeded)
                {
                    if (st.NumConflicts > 0)
                    {
                        AddOutput(String.Format("\r\nThere are {0} conflicts for this merge, manual action must be done...\r\n",
                            st.NumConflicts));
                        Conflict[] conflicts = m_Workspace.QueryConflicts(new String[] { m_DstBranch.Text }, true);
                        ResolveConflictsForm cfForm = new ResolveConflictsForm(ref conflicts, m_Workspace);
                        if (cfForm.ShowDialog() != DialogResult.OK)
                        {
                            AddOutput("Conflict resolution failed, the merge is aborted, but the operation continues!\r\n");
                            m_Workspace.Undo(new String[] { m_DstBranch.Text }, RecursionType.Full, true);
                            continue;
                        }
                    }

                    // One entry per work item of the changeset; a changeset without work items
                    // checks in with an empty array.
                    WorkItemCheckinInfo[] wci_ar = new WorkItemCheckinInfo[chset.WorkItems.Length];

                    string src_branch = m_SrcBranch.Text.Substring(m_SrcBranch.Text.LastIndexOf('/') + 1);
                    string dst_branch = m_DstBranch.Text.Substring(m_DstBranch.Text.LastIndexOf('/') + 1);

                    //création de l'entête du commentaire
                    string comment = String.Format("Report of CS {0} from {1} to {2}\r\n{3}",
                        cs, src_branch, dst_branch, chset.Comment);
                    int index = 0;
                    foreach (WorkItem wi in chset.WorkItems)
                    {
                        wci_ar[index++] = new WorkItemCheckinInfo(wi, WorkItemCheckinAction.Resolve);
                    }

                    CheckinNoteFieldValue[] cnfva = new CheckinNoteFieldValue[1];
                    cnfva[0] = new CheckinNoteFieldValue("Code Reviewer", "");
                    CheckinNote cn_ = new CheckinNote(cnfva);

                    CheckinEvaluationOptions cEO_ = CheckinEvaluationOptions.Policies;

                    //checkin and comments
                    CheckinEvaluationResult cer_ = m_Workspace.EvaluateCheckin(cEO_, m_Workspace.GetPendingChanges(), m_Workspace.GetPendingChanges(), comment, cn_, wci_ar);

                    if (cer_.Conflicts.Length > 0)
                    {
                        AddOutput(String.Format("\r\nThere are {0} conflicts for this merge, manual action must be done...\r\n",
                            cer_.Conflicts.Length));
                        Conflict[] conflicts = m_Workspace.QueryConflicts(new String[] { m_DstBranch.Text }, true);
                        ResolveConflictsForm cfForm = new ResolveConflictsForm(ref conflicts, m_Workspace);
                        if (cfForm.ShowDialog() != DialogResult.OK)
                        {
                            AddOutput("Conflict resolution failed, the merge is aborted, but the operation continues!\r\n");
                            m_Workspace.Undo(new String[] { m_DstBranch.Text }, RecursionType.Full, true);
                            continue;
                        }
                    }

                    try
                    {
                        int res_cs = m_Workspace.CheckIn(m_Workspace.GetPendingChanges(), comment, null, wci_ar, null);
                        AddOutput(String.Format("Changeset {0} created.\r\n", res_cs));
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show(String.Format("The check-in failed: {0}", exc.ToString()),
                                "Work Item Creator", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            // Reached after the loop finishes normally; the early returns above leave the cache
            // flag unchanged.
            m_DoMergeCandidates = true;
        }
        /// <summary>
        /// Disposes the designer components only on an explicit dispose, then lets the base form
        /// release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
