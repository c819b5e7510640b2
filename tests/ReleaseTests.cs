/*
 * Drives the release form of the main program through reflection and queued dialog answers, then
 * checks what the server holds through a connection of its own and through the state file. Each
 * test starts the main form on a fresh copy of the sample with the release settings blanked.
 * Release opens the form from the Actions menu, with the form's own steps as the first queued
 * answer and the dialogs those steps open answered after it, in order. The steps run on a later
 * message; a failure in them is captured and rethrown once the menu call returns, and Answered
 * then checks the dialog count. The assertions afterwards read merge candidates, Main's history,
 * the work items of changesets, pending changes and the raw state XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Xml;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Xunit;

/// <summary>
/// ZenmeZa's release tools on the sample state: Dev ($/Alpha/Dev) still holds the changesets 3,
/// 6, 7 and 10 for Main, 3 conflicts with Main's own change 9, 10 has no work item; the work
/// items 3 (changeset 3) and 7 (6 and 7) are Resolved under Alpha\Release 1.
/// </summary>
public class ReleaseTests
{
    const string Url = "http://localhost:8080";

    /// <summary>ZenmeZa on a fresh copy of the sample, with no release settings remembered.</summary>
    static ZenmeZa.MainForm Start(Action<string, string> prepare = null)
    {
        // Blanking every remembered release field makes the form open empty, so the second Release
        // in the first test can prove that the values it finds were saved by the first.
        object settings = Harness.Settings(typeof(ZenmeZa.MainForm));
        foreach (string s in new[] { "MR_Workspace", "MR_SrcBranch", "MR_DstBranch", "MR_Iteration", "MR_WIQuery", "MR_NewTargetIteration" })
            Harness.Set(settings, s, "");
        // This setting is a bool, so it is reset apart from the string ones; a value left by an
        // earlier test would pre-check m_ChangeIteration.
        Harness.Set(settings, "MR_ChangeIteration", false);
        return Harness.StartZenmeZa("Alpha", prepare);
    }

    /// <summary>A service of a connection of its own, to see what the server holds.</summary>
    static T Service<T>()
    {
        // A new TeamFoundationServer per call keeps these reads apart from any object the form
        // holds.
        return (T)new TeamFoundationServer(Url).GetService(typeof(T));
    }

    static XmlDocument State()
    {
        XmlDocument doc = new XmlDocument();
        // The folder comes from TFS_STATE_DIR, which Harness.NewState sets, so this must run after
        // Start has made the copy.
        doc.Load(Path.Combine(Environment.GetEnvironmentVariable("TFS_STATE_DIR"), "localhost_8080.xml"));
        return doc;
    }

    static void Edit(int id, Action<WorkItem> change)
    {
        // The item is opened for editing before the change and saved after it, so each Edit is one
        // save on the server.
        WorkItem item = Service<WorkItemStore>().GetWorkItem(id);
        item.Open();
        change(item);
        item.Save();
    }

    /// <summary>Gives the work item a "Fixed in Changeset" link to the changeset, and the state Resolved.</summary>
    static void Fix(int id, int cs)
    {
        Edit(id, item =>
        {
            item.State = "Resolved";
            // The artifact URI ends in the changeset number, so Fix(6, 10) makes task 6 claim
            // changeset 10.
            item.Links.Add(new ExternalLink(new RegisteredLinkType("Fixed in Changeset"), "vstfs:///VersionControl/Changeset/" + cs));
        });
    }

    static void Menu(ZenmeZa.MainForm main, string item)
    {
        // Raising the handler with the named drop-down item stands in for a click; Release relies
        // on this call returning only after the release form has closed.
        ToolStripDropDownButton actions = Harness.Get<ToolStripDropDownButton>(main, "m_ActionsMenu");
        Harness.Call(main, "MIActionsMenuClicked", actions, new ToolStripItemClickedEventArgs(actions.DropDownItems[item]));
    }

    /// <summary>
    /// Opens the release form from the Actions menu, runs the steps on it and closes it; the
    /// answers go to the dialogs the steps open. A failed step fails the test once the form is closed.
    /// </summary>
    static void Release(ZenmeZa.MainForm main, Action<ZenmeZa.MakeReleaseForm> steps, params Action<Form>[] answers)
    {
        // Carries an exception out of the deferred steps back to the test, keeping its stack
        // trace.
        ExceptionDispatchInfo error = null;
        // The steps open dialogs of their own, so they must run outside the answering timer's
        // tick.
        Action<Form> run = Later(f =>
        {
            try { steps((ZenmeZa.MakeReleaseForm)f); }
            catch (Exception x) { error = ExceptionDispatchInfo.Capture(x); }
            // Closing in every case ends the form's modal loop, so Menu returns even when a step
            // threw.
            f.Close();
        });
        // The release form is the first modal dialog, so its answer goes first; Harness.Answer
        // also clears Dialogs, so the counts start at zero.
        Harness.Answer(new[] { run }.Concat(answers).ToArray());
        Menu(main, "MakeRelease");
        // Thrown before Answered, so a step's own failure is reported instead of a count mismatch.
        if (error != null)
            error.Throw();
        // The +1 is the release form itself, recorded like any answered dialog; with five answers,
        // six entries are expected.
        Answered(answers.Length + 1);
    }

    /// <summary>That many dialogs came, each as expected.</summary>
    static void Answered(int count)
    {
        // A dialog with no answer left is marked UNEXPECTED and a Do answer whose steps threw is
        // marked FAILED; either one means the flow went off course even if the count matches.
        Assert.DoesNotContain(Harness.Dialogs, d => d.StartsWith("UNEXPECTED") || d.StartsWith("FAILED"));
        Assert.Equal(count, Harness.Dialogs.Count);
    }

    /// <summary>
    /// An answer run once the answering timer's tick is over: under Mono the timer does not tick
    /// within its own tick, so a dialog that the answer opens would wait there for ever.
    /// </summary>
    static Action<Form> Later(Action<Form> answer)
    {
        // BeginInvoke posts the answer to the form's message queue, so the current tick ends first
        // and the timer can then answer whatever the answer opens.
        return f => f.BeginInvoke((MethodInvoker)(() => answer(f)));
    }

    /// <summary>Harness.Do, later.</summary>
    static Action<Form> Do<T>(Action<T> steps, string button) where T : Form
    {
        // Harness.Do still catches and cancels; only its timing changes.
        return Later(Harness.Do(steps, button));
    }

    static Action<Form> Press(string button)
    {
        // If the dialog has no button with that text, Find returns null, the click throws, and
        // Harness.Do records FAILED and cancels the dialog.
        return Do<Form>(f => { }, button);
    }

    /// <summary>Answers the source control browser with a path.</summary>
    static Action<Form> Browse(string path)
    {
        // Types the path into the browser's selection box, then clicks Ok.
        return Do<SolraRix.BrowseSCItem>(b => Harness.Get<TextBox>(b, "m_SelItemURL").Text = path, "Ok");
    }

    /// <summary>Answers the conflicts dialog, each conflict resolved by the button.</summary>
    static Action<Form> Resolve(string button)
    {
        // Each conflict row is selected in turn before the button is clicked, so the button acts
        // on that row.
        return Do<ZenmeZa.ResolveConflictsForm>(d =>
        {
            foreach (ListViewItem conflict in Harness.Get<ListView>(d, "m_ConflictList").Items)
            {
                conflict.Selected = true;
                Harness.Get<Button>(d, button).PerformClick();
            }
        }, "Ok");
    }

    static void Click(Form f, string handler)
    {
        // Handlers are invoked by reflection with the form as sender and empty event arguments.
        Harness.Call(f, handler, f, EventArgs.Empty);
    }

    static void Set(Form f, string control, string text)
    {
        // Typed as Control, so text boxes and combo boxes alike take the text.
        Harness.Get<Control>(f, control).Text = text;
    }

    static string Output(Form f)
    {
        // The release form's log; the tests match pieces of it.
        return Harness.Get<TextBox>(f, "m_Output").Text;
    }

    /// <summary>Dev to Main for the items Resolved under Release 1, queried into the tree.</summary>
    static void Query(ZenmeZa.MakeReleaseForm f)
    {
        Set(f, "m_SrcBranch", "$/Alpha/Dev");
        Set(f, "m_DstBranch", "$/Alpha/Main");
        Set(f, "m_Iteration", "Alpha\\Release 1");
        // Fills m_WITree and m_MergeableWIList from the three fields above.
        Click(f, "ExecWIQuery");
    }

    /// <summary>The tree as "id(children)", a node left unchecked marked with '-'.</summary>
    static string Tree(TreeNodeCollection nodes)
    {
        // Example: "1(2(3) 5(7 6))" is 1 with children 2 and 5, 2 holding 3 and 5 holding 7 then
        // 6, all checked; unchecking 6 gives "5(7 -6)". Every Tag must be a WorkItem or the cast
        // throws.
        return string.Join(" ", nodes.Cast<TreeNode>().Select(n => (n.Checked ? "" : "-") + ((WorkItem)n.Tag).Id
            + (n.Nodes.Count > 0 ? "(" + Tree(n.Nodes) + ")" : "")));
    }

    static TreeNode Node(TreeNodeCollection nodes, int id)
    {
        foreach (TreeNode n in nodes)
        {
            // Depth-first: a node is checked before its subtree, and the first match is returned,
            // or null.
            TreeNode found = ((WorkItem)n.Tag).Id == id ? n : Node(n.Nodes, id);
            if (found != null) return found;
        }
        return null;
    }

    static IEnumerable<string> Rows(ListView list)
    {
        // The first sub-item is the item's own text, so a row reads like "3|Login form with user
        // name and password boxes|[3] Login form".
        return list.Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text)));
    }

    static IEnumerable<int> Candidates(VersionControlServer vc)
    {
        // Ids of Dev's changesets not yet merged into Main, in the order the server gives them.
        return vc.GetMergeCandidates("$/Alpha/Dev", "$/Alpha/Main", RecursionType.Full).Select(m => m.Changeset.ChangesetId);
    }

    static IEnumerable<string> MainComments(VersionControlServer vc, int count)
    {
        // Main's latest history, newest first, at most count changesets, each as "id comment".
        return vc.QueryHistory("$/Alpha/Main", VersionSpec.Latest, 0, RecursionType.Full, null, null, null, count, false, false)
            .Cast<Changeset>().Select(c => c.ChangesetId + " " + c.Comment);
    }

    /// <summary>The content that a change of the state file gives its item holds the text.</summary>
    static void ContentHas(XmlDocument state, string xpath, string text)
    {
        // The change element's inner text includes the content, so text is a fragment that must
        // occur in it.
        Assert.Contains(text, state.SelectSingleNode(xpath).InnerText);
    }

    [Fact]
    public void AReleaseMergesTheChosenChangesetsOneCheckInEachThenLabelsMainAndMovesTheItemsLeftOut()
    {
        ZenmeZa.MainForm main = Start();
        // Task 6 (under 5) resolved by changeset 10: the integrator leaves it for the next release.
        Fix(6, 10);
        // Answers after the form's steps: the source and target browsers, Yes, the changeset
        // choice, then the conflicts dialog.
        Release(main, f =>
        {
            // The sample offers only the one workspace.
            Assert.Equal(new[] { "Alpha-root" }, Harness.Get<ComboBox>(f, "m_WkspSel").Items.Cast<string>());
            Click(f, "BrowseForSourceBranch");
            Click(f, "BrowseForDstBranch");
            Set(f, "m_Iteration", "Alpha\\Release 1");
            Click(f, "ExecWIQuery");
            TreeView tree = Harness.Get<TreeView>(f, "m_WITree");
            // The parents come along, checked as all their children are.
            Assert.Equal("1(2(3) 5(7 6))", Tree(tree.Nodes));
            // Task 6 is unchecked, so its changeset 10 stays out of the release.
            Node(tree.Nodes, 6).Checked = false;
            Harness.Get<CheckBox>(f, "m_CreateLabelCheck").Checked = true;
            Set(f, "m_NewLabelName", "Release 1");
            Harness.Get<CheckBox>(f, "m_ChangeIteration").Checked = true;
            Set(f, "m_NewTargetIteration", "Alpha\\Release 2");
            Click(f, "MakeRelease");
            // Changesets 3 and 6 are merged and checked in one at a time, as 11 and 12.
            Assert.Contains("Changeset 11 created.\r\nMerge the changeset 6...Changeset 12 created.", Output(f));
            // Computed again in the same form, the candidates are the server's present ones.
            string before = Output(f);
            Click(f, "m_MergeCandidatesBtn_Click");
            Assert.Equal("\r\nChange Set : 7\r\nChange Set : 10", Output(f).Substring(before.Length));
        },
            Browse("$/Alpha/Dev"), Browse("$/Alpha/Main"),
            Press("Yes"),
            Do<ZenmeZa.ChangesetsToMerge>(d =>
            {
                ListView list = Harness.Get<ListView>(d, "m_CSList");
                Assert.Equal(new[] { "3", "6", "7" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
                // Items[2] is changeset 7, so only 3 and 6 remain chosen.
                list.Items[2].Checked = false;
            }, "Ok"),
            Resolve("m_TakeSourceBtn"));

        VersionControlServer vc = Service<VersionControlServer>();
        // Newest first; each comment names the source changeset and repeats its comment.
        Assert.Equal(new[] { "12 Report of CS 6 from Dev to Main\r\nExport the report as CSV",
            "11 Report of CS 3 from Dev to Main\r\nLogin form with user name and password boxes" }, MainComments(vc, 2));
        // 7 was unchecked and 10 left out with task 6, so both are still candidates.
        Assert.Equal(new[] { 7, 10 }, Candidates(vc));
        // Each check-in is linked to the work item of the changeset it merged.
        Assert.Equal(new[] { 3 }, vc.GetChangeset(11).WorkItems.Select(w => w.Id));
        Assert.Equal(new[] { 7 }, vc.GetChangeset(12).WorkItems.Select(w => w.Id));
        Assert.Empty(vc.GetWorkspace("Alpha-root", Environment.UserName).GetPendingChanges());
        WorkItemStore store = Service<WorkItemStore>();
        // Items 2, 3, 5 and 7 keep their Release 1 paths; only 6, unchecked, moved to Release 2
        // because m_ChangeIteration was on.
        Assert.Equal(new[] { "Alpha\\Release 1", "Alpha\\Release 1\\Sprint 1", "Alpha\\Release 1", "Alpha\\Release 1\\Sprint 2", "Alpha\\Release 2" },
            new[] { 2, 3, 5, 7, 6 }.Select(id => store.GetWorkItem(id).IterationPath));
        XmlDocument state = State();
        // The source's side of the conflict was taken.
        ContentHas(state, "//Changeset[@id='11']/Change[@item='$/Alpha/Main/src/Login.cs']", "m_User.Focus()");
        // The label is scoped to Main and holds Login.cs at changeset 11, the merge of 3.
        XmlElement label = (XmlElement)state.SelectSingleNode("//Labels/Label[@name='Release 1']");
        Assert.Equal("$/Alpha/Main", label.GetAttribute("scope"));
        Assert.Equal("11", ((XmlElement)label.SelectSingleNode("Item[@item='$/Alpha/Main/src/Login.cs']")).GetAttribute("version"));

        // A second opening shows that the form restored the fields and the checkbox from the
        // first.
        Release(main, f =>
        {
            Assert.Equal("Alpha-root", Harness.Get<ComboBox>(f, "m_WkspSel").SelectedItem);
            Assert.Equal(new[] { "$/Alpha/Dev", "$/Alpha/Main", "Alpha\\Release 1", "Alpha\\Release 2" },
                new[] { "m_SrcBranch", "m_DstBranch", "m_Iteration", "m_NewTargetIteration" }.Select(c => Harness.Get<Control>(f, c).Text));
            Assert.True(Harness.Get<CheckBox>(f, "m_ChangeIteration").Checked);
        });
        main.Dispose();
    }

    [Fact]
    public void ARefusedConflictResolutionUndoesThatMergeAndTheReleaseGoesOn()
    {
        ZenmeZa.MainForm main = Start();
        // No cancels the prompt, the empty changeset step takes the defaults, and Cancel refuses
        // the conflicts of changeset 3.
        Release(main, f =>
        {
            Query(f);
            Click(f, "MakeRelease");
            Assert.Contains("Conflict resolution failed, the merge is aborted, but the operation continues!", Output(f));
        }, Press("No"), Do<ZenmeZa.ChangesetsToMerge>(d => { }, "Ok"), Press("Cancel"));

        VersionControlServer vc = Service<VersionControlServer>();
        Assert.Empty(vc.GetWorkspace("Alpha-root", Environment.UserName).GetPendingChanges());
        // 3 is left unmerged after its merge was undone, and 10 has no work item, so neither was
        // released.
        Assert.Equal(new[] { 3, 10 }, Candidates(vc));
        // 6 and 7 were merged after 3 was given up, so they became 11 and 12, while 9 is Main's
        // own change.
        Assert.Equal(new[] { "12 Report of CS 7 from Dev to Main\r\nCSV writer and its documentation",
            "11 Report of CS 6 from Dev to Main\r\nExport the report as CSV", "9 Hotfix: login time-out in Main" }, MainComments(vc, 3));
        main.Dispose();
    }

    [Theory]
    [InlineData("m_FindOrphanCSsBtn_Click", "Orphan Changesets: \t 10Done\r\n")]
    [InlineData("m_MergeCandidatesBtn_Click", "\r\nChange Set : 3\r\nChange Set : 6\r\nChange Set : 7\r\nChange Set : 10")]
    public void TheToolsListTheOrphanChangesetsOrTheMergeCandidates(string handler, string listed)
    {
        ZenmeZa.MainForm main = Start();
        // Only the two branches are set; neither tool needs an iteration.
        Release(main, f =>
        {
            Set(f, "m_SrcBranch", "$/Alpha/Dev");
            Set(f, "m_DstBranch", "$/Alpha/Main");
            Click(f, handler);
            // Changeset 10 is the orphan, having no work item.
            Assert.EndsWith(listed, Output(f));
        });
        main.Dispose();
    }

    [Fact]
    public void PromoteAllMergesEveryCandidateWithItsWorkItems()
    {
        ZenmeZa.MainForm main = Start();
        // Item 3 is set Active; Promote All brings it back to Resolved.
        Edit(3, item => item.State = "Active");
        IEnumerable<string> listed = null;
        Release(main, f =>
        {
            Set(f, "m_SrcBranch", "$/Alpha/Dev");
            Set(f, "m_DstBranch", "$/Alpha/Main");
            Click(f, "m_PromoteBtn_Click");
        },
            Press("Yes"),
            Do<ZenmeZa.ChangesetsToMerge>(d => listed = Rows(Harness.Get<ListView>(d, "m_CSList")).ToList(), "Ok"),
            Resolve("m_KeepTargetBtn"));

        // Changeset 10 has no work item, so its last cell is empty.
        Assert.Equal(new[] { "3|Login form with user name and password boxes|[3] Login form", "6|Export the report as CSV|[7] Export to CSV",
            "7|CSV writer and its documentation|[7] Export to CSV", "10|Tidy the readme|" }, listed);
        VersionControlServer vc = Service<VersionControlServer>();
        // Every candidate was merged, 10 included, which the release form leaves out.
        Assert.Empty(Candidates(vc));
        // Four check-ins, 11 to 14, one per candidate, newest first; each comment is cut at "
        // from".
        Assert.Equal(new[] { "14 Report of CS 10", "13 Report of CS 7", "12 Report of CS 6", "11 Report of CS 3" },
            MainComments(vc, 4).Select(c => c.Substring(0, c.IndexOf(" from"))));
        Assert.Equal(new[] { 3 }, vc.GetChangeset(11).WorkItems.Select(w => w.Id));
        Assert.Equal(new[] { 7 }, vc.GetChangeset(13).WorkItems.Select(w => w.Id));
        Assert.Equal("Resolved", Service<WorkItemStore>().GetWorkItem(3).State);
        // The merges brought doc/export.txt into Main.
        Assert.Equal("$/Alpha/Main/doc/export.txt", vc.GetItem("$/Alpha/Main/doc/export.txt").ServerItem);
        // Main's side of the conflict was kept.
        ContentHas(State(), "//Changeset[@id='11']/Change[@item='$/Alpha/Main/src/Login.cs']", "StartTimeout(30)");
        main.Dispose();
    }

    [Fact]
    public void PromoteAllUndoesAMergeWhoseConflictsAreLeftReportsAFailedCheckInAndGoesOn()
    {
        // Work item 7 has lost its title, so it can't be resolved by the check-ins of 6 and 7.
        ZenmeZa.MainForm main = Start((state, model) =>
        {
            // The raw state is changed before the program starts, so the server reads the emptied
            // title.
            XmlDocument doc = new XmlDocument();
            doc.Load(state);
            doc.SelectSingleNode("//WorkItem[@id='7']/Revision[last()]/Field[@ref='System.Title']").InnerText = "";
            doc.Save(state);
        });
        // After the changeset list, Cancel refuses the conflicts of changeset 3, and two OK boxes
        // follow.
        Release(main, f =>
        {
            Set(f, "m_SrcBranch", "$/Alpha/Dev");
            Set(f, "m_DstBranch", "$/Alpha/Main");
            Click(f, "m_PromoteBtn_Click");
        }, Press("Yes"), Do<ZenmeZa.ChangesetsToMerge>(d => { }, "Ok"), Press("Cancel"), Press("OK"), Press("OK"));

        // Index 4 is the first OK box: 0 is the release form, 1 Yes, 2 the list, 3 the conflicts
        // dialog.
        Assert.Contains("The check-in failed", Harness.Dialogs[4]);
        VersionControlServer vc = Service<VersionControlServer>();
        Assert.Empty(vc.GetWorkspace("Alpha-root", Environment.UserName).GetPendingChanges());
        // Only changeset 3, whose conflicts were left, remains a candidate.
        Assert.Equal(new[] { 3 }, Candidates(vc));
        main.Dispose();
    }

    [Fact]
    public void TheBranchesComparisonShowsEachBranchsChangesetsOfTheDatesStillToMergeIntoTheOthers()
    {
        ZenmeZa.MainForm main = Start();
        IEnumerable<string> rows = null;
        // Queued directly: this menu item opens its settings dialog, two browsers and the
        // comparison form, with no release form.
        Harness.Answer(
            Do<ZenmeZa.BranchesComparisonSettingsForm>(s =>
            {
                // The two adds come before the two browser answers in the queue.
                Click(s, "m_AddBtn_Click");
                Click(s, "m_AddBtn_Click");
                // Changeset 3 (2 November) and 10 (20 November) fall outside.
                s.FromDate.Value = new DateTime(2026, 11, 3);
                s.ToDate.Value = new DateTime(2026, 11, 16);
            }, "Ok"),
            Browse("$/Alpha/Dev"), Browse("$/Alpha/Main"),
            Do<ZenmeZa.BranchesComparisonForm>(c => rows = Rows(Harness.Get<ListView>(c, "m_CSList"))
                .Select(r => string.Join("|", r.Split('|').Where((t, i) => i != 1))).ToList(), "Close"));
        Menu(main, "BranchesComparison");

        // Settings, two browsers and the comparison form: four dialogs.
        Answered(4);
        // Dev's changesets 6 and 7 still to go to Main, and Main's own 9 still to go to Dev.
        Assert.Equal(new[] {
            "7|alice|$/Alpha/Dev|$/Alpha/Main|[7] Export to CSV|CSV writer and its documentation",
            "6|alice|$/Alpha/Dev|$/Alpha/Main|[7] Export to CSV|Export the report as CSV",
            "9|root|$/Alpha/Main|$/Alpha/Dev||Hotfix: login time-out in Main" }, rows);
        main.Dispose();
    }

    [Fact]
    public void AChangesetClaimedByTwoWorkItemsStaysWithTheFirstAndTheOtherIsReported()
    {
        ZenmeZa.MainForm main = Start();
        // Item 4 now claims changeset 3 as well.
        Fix(4, 3);
        Release(main, f =>
        {
            Query(f);
            // The map goes from changeset id to work item: 3 stays with item 3, while 6 and 7 both
            // belong to 7.
            Assert.Equal(new[] { "3:3", "6:7", "7:7" }, Harness.Get<SortedDictionary<int, WorkItem>>(f, "m_MergeableWIList").Select(e => e.Key + ":" + e.Value.Id));
            Assert.Contains("WARNING: Work Item 4 is ignored because the changeset 3 is already referenced in the Work Item 3\r\n", Output(f));
        });
        main.Dispose();
    }

    [Theory]
    [InlineData(7, false, "3")]
    [InlineData(5, false, "3,6,7")]
    [InlineData(5, true, "3")]
    [InlineData(1, true, "")]
    public void AnUncheckedWorkItemLeavesItsChangesetsOutAndADoubleClickCarriesItsCheckToTheChildren(int id, bool doubleClick, string kept)
    {
        ZenmeZa.MainForm main = Start();
        Release(main, f =>
        {
            Query(f);
            TreeView tree = Harness.Get<TreeView>(f, "m_WITree");
            TreeNode node = Node(tree.Nodes, id);
            // Unchecking alone leaves the children checked: unchecking 5 keeps 3, 6 and 7, while
            // unchecking 7 drops 6 and 7.
            node.Checked = false;
            if (doubleClick)
                Harness.Call(f, "m_WITree_NodeMouseDoubleClick", tree, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 0, 0));
            // A copy, so FilterChangesets prunes it and leaves the form's own list as it was.
            SortedDictionary<int, WorkItem> list = new SortedDictionary<int, WorkItem>(Harness.Get<SortedDictionary<int, WorkItem>>(f, "m_MergeableWIList"));
            Harness.Call(f, "FilterChangesets", tree.Nodes, list);
            Assert.Equal(kept, string.Join(",", list.Keys));
        });
        main.Dispose();
    }

    [Theory]
    [InlineData(null, true, "")]
    [InlineData("", false, "")]
    [InlineData("Warning", false, "")]
    [InlineData("Warning,Error", true, "\r\nFailure during the merge:\r\n\tWarning: warning\r\n\tError: error\r\n")]
    public void AMergeHasFailedWithoutAStatusOrWithAnErrorButNotWithWarningsAlone(string severities, bool failed, string output)
    {
        // Only sets TFS_STATE_DIR for the connection; no main form is started.
        Harness.NewState();
        ZenmeZa.MakeReleaseForm f = new ZenmeZa.MakeReleaseForm(null, new TeamFoundationServer(Url));
        // A null status counts as failed, as the first case shows.
        GetStatus st = severities == null ? null : new GetStatus();
        // Failure has no public constructor, so each one is built by reflection with its severity
        // and the lower-cased name as message; "Warning,Error" gives warning and error.
        foreach (string s in (severities ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            Harness.Get<List<Failure>>(st, "Failures").Add((Failure)Activator.CreateInstance(typeof(Failure), BindingFlags.Instance | BindingFlags.NonPublic,
                null, new object[] { Enum.Parse(typeof(SeverityType), s), s.ToLower() }, null));
        // Warnings alone neither fail nor write anything; an Error fails and lists every failure
        // in the log.
        Assert.Equal(failed, Harness.Call(f, "HasFailed", st));
        Assert.Equal(output, Output(f));
        f.Dispose();
    }
}
