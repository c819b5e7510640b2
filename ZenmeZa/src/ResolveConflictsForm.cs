/*
 * Fills the list with one row per conflict when the form loads, keeping each Conflict in its row's
 * Tag so that a selected row leads back to the object to resolve. Load, every selection change and
 * every resolve attempt end in UpdateButtons, which recomputes Ok from all the conflicts and
 * allows a resolve only for a selected, still unresolved one. The caller's array is held as given,
 * so the caller sees the resolutions on the same Conflict objects.
 */
using System;
using System.Windows.Forms;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace ZenmeZa
{
    /// <summary>
    /// Lists the merge conflicts and resolves the selected one through the workspace, keeping
    /// either the target's content or the source's. Ok is enabled only once every conflict is
    /// resolved.
    /// </summary>
    public partial class ResolveConflictsForm : Form
    {
        Conflict[] m_Conflicts;
        Workspace m_Workspace;

        public ResolveConflictsForm(ref Conflict[] conflicts, Workspace ws)
        {
            InitializeComponent();
            m_Conflicts = conflicts;
            m_Workspace = ws;
        }

        private void ResolveConflictsForm_Load(object sender, EventArgs e)
        {
            foreach (Conflict cf in m_Conflicts)
            {
                ListViewItem lvi = new ListViewItem(cf.ServerItem);
                // For a source "$/P/Dev/a.cs" at SourceVersion 42, this column reads "$/P/Dev/a.cs
                // (CS 42)".
                lvi.SubItems.Add(String.Format("{0} (CS {1})", cf.SourceServerItem, cf.SourceVersion));
                lvi.SubItems.Add(cf.IsResolved ? cf.Resolution.ToString() : "Not resolved");
                lvi.Tag = cf;
                m_ConflictList.Items.Add(lvi);
            }
            UpdateButtons();
        }

        void UpdateButtons()
        {
            bool allresolved = true;
            // With no conflicts the loop never runs, so Ok starts enabled.
            foreach (Conflict cf in m_Conflicts)
                allresolved &= cf.IsResolved;
            m_OkBtn.Enabled = allresolved;
            bool cansolve = m_ConflictList.SelectedItems.Count > 0 && !((Conflict)m_ConflictList.SelectedItems[0].Tag).IsResolved;
            m_KeepTargetBtn.Enabled = cansolve;
            m_TakeSourceBtn.Enabled = cansolve;
        }

        void Resolve(Resolution res)
        {
            ListViewItem lvi = m_ConflictList.SelectedItems[0];
            Conflict cf = (Conflict)lvi.Tag;
            // ResolveConflict takes the choice from the conflict, so it is set first; the row text
            // changes only when the call returns without throwing.
            cf.Resolution = res;
            try
            {
                m_Workspace.ResolveConflict(cf);
                lvi.SubItems[2].Text = res.ToString();
            }
            catch (Exception exc)
            {
                MessageBox.Show(String.Format("The conflict on {0} could not be resolved: {1}", cf.ServerItem, exc.Message),
                    "Work Item Creator", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            UpdateButtons();
        }

        private void m_ConflictList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void m_KeepTargetBtn_Click(object sender, EventArgs e)
        {
            Resolve(Resolution.AcceptYours);
        }

        private void m_TakeSourceBtn_Click(object sender, EventArgs e)
        {
            Resolve(Resolution.AcceptTheirs);
        }
    }
}
