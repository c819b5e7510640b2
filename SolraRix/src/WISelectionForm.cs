/*
 * Lets the user pick one work item from a team project, either by running a stored query chosen
 * from a list or by typing an ID. SetTeamProject fills the query list and sets the project whose
 * name each query receives. Both lookups load the result grid, and selecting a row sets the
 * current work item. That item enables OK, appears in the detail form, and supplies
 * m_SelectedWorkItemID.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Controls;
using Microsoft.TeamFoundation.Client;

namespace SolraRix
{
    public partial class WISelectionForm : Form
    {
        /// <summary>
        /// Returns 0 when no work item is selected.
        /// </summary>
        public int m_SelectedWorkItemID
        {
            get
            {
                if (m_WI != null)
                    return m_WI.Id;
                return 0;
            }
        }

        #region Data
        TeamFoundationServer m_TFS;
        WorkItemStore m_WIS;
        Project m_WIP;

        WorkItem _WI;
        /// <summary>
        /// Setting this enables OK only while an item is selected and shows the item in the detail
        /// form; the null checks let it run before the controls exist.
        /// </summary>
        WorkItem m_WI
        {
            get
            {
                return _WI;
            }
            set
            {
                _WI = value;
                if (m_OK != null)
                {
                    m_OK.Enabled = (value != null);
                    m_OK.Update();
                }
                if(m_WIForm != null)
                    try {
                        // Errors from the form control while it displays the item are discarded,
                        // so the selection still changes.
                        m_WIForm.Item = value;
                    } catch(Exception ex) { ex.ToString(); }
                
            }
        }
        /// <summary>
        /// Matches the list's selected text against stored query names, so with duplicate names the
        /// first match wins; returns null when no project is set or nothing matches.
        /// </summary>
        StoredQuery m_Query
        {
            get
            {
                if (m_WIP == null)
                    return null;
                string SelectedQuery = (string)m_QueryList.SelectedItem;
                foreach (StoredQuery SQ in m_WIP.StoredQueries)
                    if (SQ.Name == SelectedQuery)
                        return m_WIP.StoredQueries[SQ.QueryGuid];
                return null;
            }
        }
        #endregion
        #region
        public WISelectionForm(TeamFoundationServer tfs, WorkItemStore wis)
        {
            m_TFS = tfs;
            m_WIS = wis;
            // Both Go buttons start disabled until a query is chosen or a valid ID is typed.
            InitializeComponent();
            m_QueryGo.Enabled = false;
            m_WIDGo.Enabled = false;

            DisplayFieldCollection dfc = new DisplayFieldCollection();
            dfc.Clear();
            dfc.Add(new DisplayField("ID", 50));
            dfc.Add(new DisplayField("Work Item Type", 200));
            dfc.Add(new DisplayField("Assigned To", 200));
            dfc.Add(new DisplayField("Title", 200));
            // The grid shows these four fixed columns, with no sort order.
            m_WIResult.ResultOptions = new ResultOptions(dfc, new SortFieldCollection());
            m_WIResult.SelectionChanged += WIResult_SelectionChanged;
        }
        #endregion
        #region Misc stuff
        /// <summary>
        /// Clears the current selection, then reloads the query names for the new project; passing
        /// null leaves the list empty.
        /// </summary>
        public void SetTeamProject(Project tp)
        {
            m_WIP = tp;
            m_WI = null;
            UpdateQueries();
        }
        void UpdateQueries()
        {
            m_QueryList.Items.Clear();
            if (m_WIP != null)
            {
                StoredQueryCollection sqc = m_WIP.StoredQueries;
                foreach (StoredQuery sq in sqc)
                    m_QueryList.Items.Add(sq.Name);
            }
        }
        void WIResult_SelectionChanged(object sender, EventArgs e)
        {
            if (m_WIResult.SelectedRows.Count == 0)
                return;
            // MultiSelect is off, so the first selected row is the only one; its index maps into
            // the grid's current result collection.
            m_WI = m_WIResult.WorkItemCollection[m_WIResult.SelectedRows[0].Index];
        }
        private void QuerySelectionChanged(object sender, EventArgs e)
        {
            // Requires the selected name to match one of the project's stored queries, because
            // m_Query is read without a null check; choosing a query also runs it at once.
            m_QueryGo.Enabled = m_Query.QueryText != "";
            m_WI = null;
            RefreshQuery(sender, e);
        }
        private void RefreshQuery(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            Hashtable vars = new Hashtable();
            // The project variable passes the current team project's name to the query text.
            vars.Add("project", m_WIP.Name);
            m_WIResult.WorkItemCollection = m_WIS.Query(m_Query.QueryText, vars);
            Cursor.Current = Cursors.Default;
        }
        #endregion
        #region Selection by ID handling
        /// <summary>
        /// Runs on each edit: parses the text and fetches the item, enabling Go only when the item
        /// exists and belongs to the current project. Text such as "12a" or an empty box fails to
        /// parse and disables Go.
        /// </summary>
        private void WIIDChanged(object sender, EventArgs e)
        {
            try
            {
                int workItemId = Int32.Parse(m_WIID.Text);
                WorkItem wi = m_WIS.GetWorkItem(workItemId);
                m_WIDGo.Enabled = (wi != null) && (wi.Project == m_WIP);
                m_WIDGo.Update();
            }
            catch (Exception)
            {
                m_WIDGo.Enabled = false;
                m_WIDGo.Update();
            }
        }
        private void RefreshWIID(object sender, EventArgs e)
        {
            try
            {
                int workItemId = Int32.Parse(m_WIID.Text);
                // The parsed integer, not the raw text, goes into the query, so text 42 gives
                // [System.ID]=42.
                string query = String.Format("SELECT System.ID from WorkItems where [System.ID]={0}", workItemId);
                m_WIResult.WorkItemCollection = m_WIS.Query(query);
            }
            catch (Exception)
            {
                m_WIDGo.Enabled = false;
                m_WIDGo.Update();
            }
        }
        /// <summary>
        /// Enter runs the ID lookup only while Go is enabled, so it obeys the same validation.
        /// </summary>
        private void SelIDKeyPress(object sender, KeyPressEventArgs e)
        {
            if (m_WIDGo.Enabled && e.KeyChar == '\r')
                RefreshWIID(sender, e);
        }
        #endregion

        /// <summary>
        /// Accepts the dialog with whichever item the row selection already set.
        /// </summary>
        private void m_WIResult_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
