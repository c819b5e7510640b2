/*
 * Builds a read-only report of merge work between the listed branches. The constructor stores the
 * branch paths and widens the chosen dates to whole days. Load then runs once per source branch.
 * It asks version control for merge candidates into every other branch and keys their targets by
 * changeset ID. It then walks the source history within the dates and adds a list row only for
 * changesets found among those candidates. Each row shows the changeset's date, owner, targets,
 * linked work items and a one-line comment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace ZenmeZa
{
    /// <summary>
    /// For each listed branch, shows its changesets of the date range that are still merge
    /// candidates into one or more of the other listed branches, with their work items. A
    /// changeset merged everywhere is not shown.
    /// </summary>
    public partial class BranchesComparisonForm : Form
    {
        MainForm m_Owner;
        TeamFoundationServer m_TFS;
        VersionControlServer m_SC;
        List<string> m_Branches = new List<string>();
        DateTime m_FromDate;
        DateTime m_ToDate;

        public BranchesComparisonForm(MainForm owner, TeamFoundationServer tfs, ListBox.ObjectCollection branches, DateTime fromdate, DateTime todate)
        {
            InitializeComponent();
            m_Owner = owner;
            m_TFS = tfs;
            // Every server query in Load goes through this version control service.
            m_SC = (VersionControlServer)m_TFS.GetService(typeof(VersionControlServer));
            foreach (object branch in branches)
                m_Branches.Add(branch.ToString());
            // Whole days: from the start of the first to the end of the last.
            m_FromDate = fromdate.Date;
            // For example, a to-date of 5 March becomes 5 March 23:59:59, so changesets from all
            // of that day are included.
            m_ToDate = todate.Date.AddDays(1).AddSeconds(-1);
        }

        private void BranchesComparisonForm_Load(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            // Repainting stops until EndUpdate, so all rows added in the loops are drawn once.
            m_CSList.BeginUpdate();
            foreach (string src in m_Branches)
            {
                // Candidate changeset IDs into each other branch, and for each ID those branches.
                SortedDictionary<int, List<string>> missing = new SortedDictionary<int, List<string>>();
                foreach (string dst in m_Branches)
                {
                    // A branch is never compared with itself.
                    if (dst == src)
                        continue;
                    foreach (MergeCandidate mc in m_SC.GetMergeCandidates(src, dst, RecursionType.Full))
                    {
                        List<string> dsts;
                        // A changeset that is a candidate for several targets gets one entry
                        // listing each of them. For example, ID 120 pending into B and C gives [B,
                        // C].
                        if (!missing.TryGetValue(mc.Changeset.ChangesetId, out dsts))
                            missing.Add(mc.Changeset.ChangesetId, dsts = new List<string>());
                        dsts.Add(dst);
                    }
                }
                // Covers the whole source tree between the two dates, with no user filter and no
                // count limit (int.MaxValue), and without fetching file changes.
                IEnumerable hist = m_SC.QueryHistory(src, VersionSpec.Latest, 0, RecursionType.Full, null,
                    new DateVersionSpec(m_FromDate), new DateVersionSpec(m_ToDate), int.MaxValue, false, false);
                foreach (Changeset cs in hist)
                {
                    List<string> dsts;
                    // Changesets in the date range that are no longer candidates for any other
                    // branch get no row.
                    if (!missing.TryGetValue(cs.ChangesetId, out dsts))
                        continue;
                    List<string> wis = new List<string>();
                    foreach (WorkItem wi in cs.WorkItems)
                        wis.Add(String.Format("[{0}] {1}", wi.Id, wi.Title));
                    ListViewItem lvi = new ListViewItem(cs.ChangesetId.ToString());
                    lvi.SubItems.Add(cs.CreationDate.ToShortDateString());
                    lvi.SubItems.Add(cs.Owner);
                    lvi.SubItems.Add(src);
                    // Targets appear in m_Branches order, the order in which the inner loop added
                    // them.
                    lvi.SubItems.Add(String.Join(", ", dsts.ToArray()));
                    lvi.SubItems.Add(String.Join(", ", wis.ToArray()));
                    // Multi-line comments are flattened onto one row.
                    lvi.SubItems.Add(cs.Comment.Replace("\r\n", " "));
                    m_CSList.Items.Add(lvi);
                }
            }
            m_CSList.EndUpdate();
            Cursor.Current = Cursors.Default;
        }
    }
}
