using System;
using System.Windows.Forms;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;
using SolraRix;

namespace ZenmeZa
{
    /// <summary>
    /// Collects the branches to compare (at least two) and the date range of their changesets.
    /// The caller reads BranchesList, FromDate and ToDate after OK.
    /// </summary>
    public partial class BranchesComparisonSettingsForm : Form
    {
        MainForm m_Owner;
        TeamFoundationServer m_TFS;
        VersionControlServer m_SC;

        public BranchesComparisonSettingsForm(MainForm owner, TeamFoundationServer tfs)
        {
            InitializeComponent();
            m_Owner = owner;
            m_TFS = tfs;
            m_SC = (VersionControlServer)m_TFS.GetService(typeof(VersionControlServer));
            // Defaults to the last month.
            ToDate.Value = DateTime.Today;
            FromDate.Value = DateTime.Today.AddMonths(-1);
        }

        void UpdateButtons()
        {
            m_RemoveBtn.Enabled = BranchesList.SelectedIndex >= 0;
            m_OkBtn.Enabled = BranchesList.Items.Count >= 2;
        }

        private void m_AddBtn_Click(object sender, EventArgs e)
        {
            BrowseSCItem browser = new BrowseSCItem(m_SC);
            if (browser.ShowDialog(this) != DialogResult.OK)
                return;
            // A branch is listed once; an empty choice adds nothing.
            if (browser.m_SelectedPath != "" && !BranchesList.Items.Contains(browser.m_SelectedPath))
                BranchesList.Items.Add(browser.m_SelectedPath);
            UpdateButtons();
        }

        private void m_RemoveBtn_Click(object sender, EventArgs e)
        {
            BranchesList.Items.RemoveAt(BranchesList.SelectedIndex);
            UpdateButtons();
        }

        private void BranchesList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }
    }
}
