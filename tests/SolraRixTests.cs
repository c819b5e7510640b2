/*
 * Exercises the SolraRix dialogs against the sample state: the work item selection dialog, the
 * area and iteration browser, the source control browser and the security group picker. Each test
 * builds its dialog from helpers that reset the state, then shows it. It drives the dialog's
 * private controls, fetched by name through Harness.Get, and checks the public fields the dialog
 * exposes. Ids, Texts and Child flatten grids and trees into strings, so the expectations read as
 * arrays.
 */
using System.Linq;
using System.Windows.Forms;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using SolraRix;
using Xunit;

public class SolraRixTests
{
    /// <summary>The stand-in's server on a fresh copy of the sample state.</summary>
    static TeamFoundationServer Server()
    {
        Harness.NewState();
        return TeamFoundationServerFactory.GetServer("http://localhost:8080");
    }

    /// <summary>The selection dialog on project Alpha, as the programs set it up.</summary>
    static WISelectionForm Selection()
    {
        TeamFoundationServer tfs = Server();
        WorkItemStore wis = (WorkItemStore)tfs.GetService(typeof(WorkItemStore));
        WISelectionForm dlg = new WISelectionForm(tfs, wis);
        dlg.SetTeamProject(wis.Projects["Alpha"]);
        // Show raises the form's Load event, so whatever the dialog sets up on load is in place
        // before a test reads its controls.
        dlg.Show();
        return dlg;
    }

    static TeamProject Project(TeamFoundationServer tfs, string name)
    {
        return ((VersionControlServer)tfs.GetService(typeof(VersionControlServer))).GetTeamProject(name);
    }

    static string[] Ids(DataGridView grid)
    {
        // Column 0 holds the work item ID. A row whose first cell is empty would throw here, so
        // the helper also asserts that every row has an ID.
        return Enumerable.Range(0, grid.RowCount).Select(r => grid[0, r].Value.ToString()).ToArray();
    }

    static string[] Texts(TreeNodeCollection nodes)
    {
        return nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
    }

    static TreeNode Child(TreeNode node, string text)
    {
        // Single throws unless exactly one child bears the text, so a missing or doubled node
        // fails the test at this point.
        return node.Nodes.Cast<TreeNode>().Single(n => n.Text == text);
    }

    [Fact]
    public void AStoredQueryListsItsRowsAndSelectingOneEnablesOk()
    {
        using (WISelectionForm dlg = Selection())
        {
            Button ok = Harness.Get<Button>(dlg, "m_OK");
            Assert.False(ok.Enabled);
            ComboBox queries = Harness.Get<ComboBox>(dlg, "m_QueryList");
            Assert.Equal(new[] { "All Work Items", "Active Tasks", "Resolved in Release 1" }, queries.Items.Cast<string>());
            queries.SelectedItem = "Resolved in Release 1";
            DataGridView grid = Harness.Get<DataGridView>(dlg, "m_WIResult");
            Assert.Equal(new[] { "3", "4", "7" }, Ids(grid));
            // Row 1 of the rows 3, 4 and 7 is item 4. Selecting that row is what enables OK and
            // sets the chosen ID.
            grid.Rows[1].Selected = true;
            Assert.True(ok.Enabled);
            Assert.Equal(4, dlg.m_SelectedWorkItemID);
        }
    }

    /// <summary>
    /// Of these IDs only 9 enables Go on Alpha. An empty box and 99 must not enable it, and neither
    /// must 14, even though it begins with the accepted 1.
    /// </summary>
    [Theory]
    [InlineData("9", true)]
    [InlineData("", false)]
    [InlineData("99", false)]
    [InlineData("14", false)]
    public void GoIsEnabledOnlyForTheIDOfAnItemOfTheProject(string id, bool enabled)
    {
        using (WISelectionForm dlg = Selection())
        {
            TextBox box = Harness.Get<TextBox>(dlg, "m_WIID");
            // Typed over an ID that was accepted, as retyping (or typing "14" after "1") does.
            box.Text = "1";
            box.Text = id;
            Assert.Equal(enabled, Harness.Get<Button>(dlg, "m_WIDGo").Enabled);
        }
    }

    [Fact]
    public void GoShowsTheItemAndADoubleClickClosesWithOk()
    {
        // No using block here: the double click must close and dispose the dialog itself, and the
        // test checks this afterwards.
        WISelectionForm dlg = Selection();
        Harness.Get<ComboBox>(dlg, "m_QueryList").SelectedItem = "Resolved in Release 1";
        DataGridView grid = Harness.Get<DataGridView>(dlg, "m_WIResult");
        // The current cell is put on row 2, which is item 7, before the lookup. This lets the test
        // show that the earlier pick does not become the result.
        grid.CurrentCell = grid[0, 2];
        Harness.Get<TextBox>(dlg, "m_WIID").Text = "9";
        Harness.Get<Button>(dlg, "m_WIDGo").PerformClick();
        Assert.Equal(new[] { "9" }, Ids(grid));
        // The lookup's item is the choice, not the query's row picked before it.
        Harness.Call(grid, "OnCellMouseDoubleClick", new DataGridViewCellMouseEventArgs(0, 0, 5, 5, new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0)));
        Assert.Equal(DialogResult.OK, dlg.DialogResult);
        Assert.True(dlg.IsDisposed);
        Assert.Equal(9, dlg.m_SelectedWorkItemID);
    }

    [Theory]
    [InlineData(true, "Browse for Area", "Core,Trash", "Core", "Alpha\\Core\\UI")]
    [InlineData(false, "Browse for Iteration", "Release 1,Release 2", "Release 1", "Alpha\\Release 1\\Sprint 1")]
    public void TheAreaOrIterationTreeOfTheProjectGivesTheChosenPath(bool area, string title, string tops, string top, string path)
    {
        TeamFoundationServer tfs = Server();
        using (BrowseAreaIteration dlg = new BrowseAreaIteration(tfs, Project(tfs, "Alpha"), area))
        {
            dlg.Show();
            Assert.Equal(title, dlg.Text);
            TreeView tree = Harness.Get<TreeView>(dlg, "m_Tree");
            Assert.Equal(new[] { "Alpha" }, Texts(tree.Nodes));
            Assert.Equal(tops.Split(','), Texts(tree.Nodes[0].Nodes));
            // FirstNode goes one level below the top node, to UI under Core or to Sprint 1 under
            // Release 1. The path therefore has three parts, joined with backslashes from the
            // project name.
            tree.SelectedNode = Child(tree.Nodes[0], top).FirstNode;
            Assert.Equal(path, dlg.m_SelItem.Text);
        }
    }

    [Fact]
    public void TheSourceControlTreeListsProjectsAndFoldersOnExpand()
    {
        TeamFoundationServer tfs = Server();
        using (BrowseSCItem dlg = new BrowseSCItem((VersionControlServer)tfs.GetService(typeof(VersionControlServer))))
        {
            dlg.Show();
            Harness.Pump();
            TreeView tree = Harness.Get<TreeView>(dlg, "m_Tree");
            Assert.Equal(new[] { "$" }, Texts(tree.Nodes));
            Assert.Equal(new[] { "Alpha", "Beta" }, Texts(tree.Nodes[0].Nodes));
            TreeNode alpha = Child(tree.Nodes[0], "Alpha");
            // A folder's children are checked only after it is expanded: Alpha then lists Dev and
            // Main, and Main lists src. The selected path joins the names with slashes under "$".
            alpha.Expand();
            Assert.Equal(new[] { "Dev", "Main" }, Texts(alpha.Nodes));
            TreeNode main = Child(alpha, "Main");
            main.Expand();
            Assert.Equal(new[] { "src" }, Texts(main.Nodes));
            tree.SelectedNode = main;
            Assert.Equal("$/Alpha/Main", dlg.m_SelectedPath);
        }
    }

    [Theory]
    [InlineData("Alpha", true, "[SERVER]\\Team Foundation Administrators|[SERVER]\\Team Foundation Valid Users|[Alpha]\\Contributors|[Alpha]\\Integrators")]
    [InlineData("Beta", false, "[Beta]\\Contributors")]
    [InlineData(null, true, "[SERVER]\\Team Foundation Administrators|[SERVER]\\Team Foundation Valid Users")]
    public void TheSecurityGroupsListedAreTheServersAndTheProjects(string project, bool global, string groups)
    {
        TeamFoundationServer tfs = Server();
        // With the global flag, the two server groups come first. A null project with the flag
        // gives only those two, and Beta without the flag gives only its own Contributors.
        using (SelectSecurityGroup dlg = new SelectSecurityGroup(tfs, project == null ? null : Project(tfs, project), global))
        {
            dlg.Show();
            ListBox list = Harness.Get<ListBox>(dlg, "GroupList");
            Assert.Equal(groups.Split('|'), list.Items.Cast<string>());
            Assert.Null(dlg.SelectedGroup);
            // Nothing is selected after Show, so SelectedGroup starts as null. Picking the last
            // entry must make it that group's full name.
            list.SelectedIndex = list.Items.Count - 1;
            Assert.Equal(groups.Split('|').Last(), dlg.SelectedGroup);
        }
    }
}
