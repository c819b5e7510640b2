using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace ZenmeZa
{
    /// <summary>
    /// Lists the changesets about to be merged, all checked. OK removes the unchecked ones from
    /// the caller's dictionary, so the caller's merge loop sees only those kept.
    /// </summary>
    public partial class ChangesetsToMerge : Form
    {
        VersionControlServer m_SC;
        SortedDictionary<int, WorkItem> m_MergeList;

        public ChangesetsToMerge(VersionControlServer sc, ref SortedDictionary<int, WorkItem> mergelist)
        {
            InitializeComponent();
            m_SC = sc;
            m_MergeList = mergelist;
        }

        private void ChangesetsToMerge_Load(object sender, EventArgs e)
        {
            foreach (KeyValuePair<int, WorkItem> entry in m_MergeList)
            {
                Changeset cs = m_SC.GetChangeset(entry.Key);
                // A comment may hold several lines; the list shows them on one.
                ListViewItem lvi = new ListViewItem(entry.Key.ToString());
                lvi.SubItems.Add(cs.Comment.Replace("\r\n", " "));
                // Promote all maps a changeset without work item to null.
                lvi.SubItems.Add((entry.Value == null) ? "" : String.Format("[{0}] {1}", entry.Value.Id, entry.Value.Title));
                lvi.Tag = entry.Key;
                lvi.Checked = true;
                m_CSList.Items.Add(lvi);
            }
        }

        private void m_OkBtn_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lvi in m_CSList.Items)
            {
                if (!lvi.Checked)
                    m_MergeList.Remove((int)lvi.Tag);
            }
            DialogResult = DialogResult.OK;
        }
    }
}
