/*
 * Drives the ZenmeZa main form through its toolbar, context menus and dialogs on the sample Alpha
 * project. It checks both the tree shown and the server's state file. Tests start the form,
 * usually opening an item by quick open, then call the form's handlers through Harness.Call. Any
 * dialog answers are set up first through Harness.Answer, and Harness.Dialogs records each message
 * shown. The server is read straight from its XML state file under TFS_STATE_DIR, and Prepare
 * edits that file's latest revisions through the start's prepare step. ServerTree rebuilds the
 * hierarchy from the ParentWI, FirstChildWI and NextWI fields, so that AssertServerHoldsTheTree
 * can compare it with the tree the user sees.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using SolraRix;
using ZenmeZa;
using Xunit;

public class ZenmeZaTests
{
    // The sample's Alpha hierarchy: 1 -> (2 -> 3, 4), (5 -> 6, 7); 8 is the recycle bin.
    const string Sample = "1(2(3,4),5(6,7))";

    /// <summary>Starts ZenmeZa on Alpha and opens the database of an item by quick open (Go).</summary>
    static MainForm Open(int id, Action<string, string> prepare = null)
    {
        // The prepare step, if any, is handed on to the start, which gives it the paths of the
        // state and model files. The item is then opened by typing its id and pressing Go.
        MainForm form = Harness.StartZenmeZa("Alpha", prepare);
        Harness.Get<ToolStripTextBox>(form, "m_QuickOpenWID").Text = id.ToString();
        Press(form, "m_GoQuickOpen");
        return form;
    }

    /// <summary>A prepare step that sets fields of the items' latest revisions: "4/Calralio.NextWI=9".</summary>
    static Action<string, string> Prepare(params string[] changes)
    {
        return (state, model) =>
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(state);
            foreach (string change in changes)
            {
                // "4/Calralio.NextWI=9" splits into id 4, the field's reference name and the value
                // 9. Only the latest revision changes, so it is what the server reports.
                string[] p = change.Split('/', '=');
                Latest(doc, int.Parse(p[0])).SelectSingleNode(string.Format("Field[@ref='{0}']", p[1])).InnerText = p[2];
            }
            doc.Save(state);
        };
    }

    // Makes 2 -> 3, 4, 9 by chaining the loose task after 4.
    static readonly Action<string, string> ThreeChildren = Prepare("4/Calralio.NextWI=9", "9/Calralio.ParentWI=2");

    static XmlElement Latest(XmlDocument doc, int id)
    {
        // last() picks the newest revision, the one the server's current fields come from.
        return (XmlElement)doc.SelectSingleNode(string.Format("/TFSState/WorkItems/WorkItem[@id='{0}']/Revision[last()]", id));
    }

    static string Field(XmlDocument doc, int id, string refname)
    {
        XmlNode f = Latest(doc, id).SelectSingleNode(string.Format("Field[@ref='{0}']", refname));
        // A field absent from the latest revision reads as null.
        return f == null ? null : f.InnerText;
    }

    /// <summary>The server's state file as it is now.</summary>
    static XmlDocument Server()
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(Path.Combine(Environment.GetEnvironmentVariable("TFS_STATE_DIR"), "localhost_8080.xml"));
        return doc;
    }

    static string OnServer(int id, string refname)
    {
        return Field(Server(), id, refname);
    }

    /// <summary>
    /// The hierarchy below an item as the server holds it, by FirstChildWI and NextWI: "1(2(3,4),5)";
    /// an item whose ParentWI is not its parent is marked with "!".
    /// </summary>
    static string ServerTree(XmlDocument doc, int id, string parent = null)
    {
        List<string> children = new List<string>();
        // Follows FirstChildWI, then each NextWI, until a missing or 0 link. The cap of 20 ends
        // the walk on a chain that loops back.
        for (string c = Field(doc, id, "Calralio.FirstChildWI"); c != null && c != "0" && children.Count < 20; c = Field(doc, int.Parse(c), "Calralio.NextWI"))
            children.Add(ServerTree(doc, int.Parse(c), id.ToString()));
        // The root has no parent to check. A child is marked when its own ParentWI names another
        // item: for example, 9 chained after 4 with ParentWI still 0 reads "9!".
        string s = id + (parent == null || Field(doc, id, "Calralio.ParentWI") == parent ? "" : "!");
        return children.Count == 0 ? s : s + "(" + string.Join(",", children) + ")";
    }

    static TreeView Tree(MainForm form)
    {
        return Harness.Get<TreeView>(form, "m_WITree");
    }

    static WorkItem WI(TreeNode node)
    {
        return ((WICObject)node.Tag).WI;
    }

    /// <summary>The tree as the user sees it, by ids: "1(2(3,4),5)".</summary>
    static string Shown(TreeNodeCollection nodes)
    {
        List<string> res = new List<string>();
        foreach (TreeNode n in nodes)
        {
            // DummyNode entries hold the place of children not yet loaded, so the shown tree lists
            // only loaded items.
            if (n.Name == "DummyNode")
                continue;
            string children = Shown(n.Nodes);
            res.Add(WI(n).Id + (children == "" ? "" : "(" + children + ")"));
        }
        return string.Join(",", res);
    }

    /// <summary>The save leaves on the server exactly the tree the user sees, unfolded as they would.</summary>
    static void AssertServerHoldsTheTree(MainForm form)
    {
        TreeView tree = Tree(form);
        // ToList takes the nodes before expanding, because expanding changes the collections that
        // the lazy Nodes walk reads. Only nodes whose sole child is a dummy are expanded, which
        // loads their children as a user would.
        foreach (TreeNode n in Nodes(tree.Nodes).ToList())
            if (n.Nodes.Count == 1 && n.Nodes[0].Name == "DummyNode")
                n.Expand();
        // The expanded tree must match the server's chain from the same root, with no item marked
        // "!".
        Assert.Equal(Shown(tree.Nodes), ServerTree(Server(), WI(tree.Nodes[0]).Id));
    }

    static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
    {
        foreach (TreeNode n in nodes)
        {
            if (n.Name == "DummyNode")
                continue;
            yield return n;
            // The walk is depth-first, each parent before its children.
            foreach (TreeNode k in Nodes(n.Nodes))
                yield return k;
        }
    }

    static TreeNode Node(MainForm form, int id)
    {
        // Single requires the id to appear exactly once among the loaded nodes.
        return Nodes(Tree(form).Nodes).Single(n => WI(n).Id == id);
    }

    static string Children(TreeNode node)
    {
        return string.Join(",", node.Nodes.Cast<TreeNode>().Select(n => WI(n).Id));
    }

    static int Counter(MainForm form)
    {
        // Reads the form's private _DirtyCounter. The tests below expect it to follow the changed
        // items and to reach 0 after a save.
        return Harness.Get<int>(form, "_DirtyCounter");
    }

    static string Status(MainForm form)
    {
        return form.StatusText.Text;
    }

    /// <summary>Clicks a toolbar button, which must be enabled.</summary>
    static void Press(MainForm form, string button)
    {
        ToolStripItem b = Harness.Get<ToolStripItem>(form, button);
        // Checked first, so a disabled button fails the test instead of the click doing nothing.
        Assert.True(b.Enabled, button + " is enabled");
        b.PerformClick();
    }

    /// <summary>Right-clicks a node, which selects it and builds its context menu.</summary>
    static ContextMenuStrip Menu(MainForm form, TreeNode node)
    {
        // Goes through the form's own handler rather than a real mouse event. The menu it builds
        // is read back from the tree.
        Harness.Call(form, "WITree_NodeClick", Tree(form), new TreeNodeMouseClickEventArgs(node, MouseButtons.Right, 1, 0, 0));
        return Tree(form).ContextMenuStrip;
    }

    /// <summary>The entries of the node's "Create Sub Work Item" menu, or null when it has none.</summary>
    static ToolStripMenuItem SubMenu(MainForm form, TreeNode node)
    {
        return Menu(form, node).Items.OfType<ToolStripMenuItem>().SingleOrDefault(i => i.Text == "Create Sub Work Item");
    }

    /// <summary>Picks an entry of a node's context menu, or of its Create Sub Work Item menu.</summary>
    static void Choose(MainForm form, TreeNode node, string name, params Action<Form>[] answers)
    {
        ContextMenuStrip menu = Menu(form, node);
        // Answers are set before the click, since the chosen entry may open dialogs while it runs.
        Harness.Answer(answers);
        // Top-level entries are found by Name. When none matches, the name must belong to an entry
        // of the Create Sub Work Item drop-down, which is also looked up by Name.
        ToolStripItem item = menu.Items[name];
        if (item != null)
        {
            Harness.Call(menu, "OnItemClicked", new ToolStripItemClickedEventArgs(item));
            return;
        }
        ToolStripMenuItem sub = menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Create Sub Work Item");
        Harness.Call(sub, "OnDropDownItemClicked", new ToolStripItemClickedEventArgs(sub.DropDownItems[name]));
    }

    /// <summary>Picks an entry of the Actions menu.</summary>
    static void Actions(MainForm form, string name, params Action<Form>[] answers)
    {
        ToolStripDropDownButton actions = Harness.Get<ToolStripDropDownButton>(form, "m_ActionsMenu");
        Harness.Answer(answers);
        Harness.Call(actions, "OnDropDownItemClicked", new ToolStripItemClickedEventArgs(actions.DropDownItems[name]));
    }

    /// <summary>Types a value into a field of the selected item in the right pane.</summary>
    static void Edit(MainForm form, string field, object value)
    {
        // Uses the right pane's first grid; the predicate accepts any grid. The row is found by
        // the field name in column 0.
        DataGridView grid = Harness.Find<DataGridView>(Harness.Get<Control>(form, "m_WIForm"), g => true);
        grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == field).Cells[1].Value = value;
    }

    /// <summary>Answers the selection dialog: the ID typed, Go, the row selected, OK.</summary>
    static Action<Form> Pick(int id)
    {
        return Harness.Do<WISelectionForm>(f =>
        {
            Harness.Get<TextBox>(f, "m_WIID").Text = id.ToString();
            Harness.Get<Button>(f, "m_WIDGo").PerformClick();
            // Go leaves a single row, so row 0 is the typed item.
            Harness.Get<DataGridView>(f, "m_WIResult").Rows[0].Selected = true;
        }, "OK");
    }

    [Theory]
    [InlineData(0)]
    [InlineData(3)]
    public void StartAsksForTheServerLoadsTheModelConnectsAndListsTheProjects(int broken)
    {
        // broken is how many of the Default, Feature and Task icons are overwritten. With 0 the
        // list holds four images and with 3 it holds one, which shows that icons after an
        // unreadable one still load.
        Harness.NewState();
        string web = System.IO.Path.GetDirectoryName(Harness.NewWeb());
        // Icons that don't decode are skipped, and the ones after them still load.
        foreach (string icon in new[] { "Default", "Feature", "Task" }.Take(broken))
            File.WriteAllText(Path.Combine(web, "icons", icon + ".ico"), "not an icon");
        string url = Harness.Serve(web);
        object settings = Harness.Settings(typeof(ZenmeZa.MainForm));
        // With XmlConfig cleared, the test expects exactly one dialog, the server choice, which is
        // answered with the served folder's URL. The URL must then be stored in the setting.
        Harness.Set(settings, "XmlConfig", "");
        Harness.Set(settings, "LastTeamProject", "");
        Harness.Answer(Harness.Do<ZenmeZa.SelectServer>(f => f.m_URL.Text = url, "Ok"));
        ZenmeZa.MainForm form = new ZenmeZa.MainForm();
        form.Show();
        Harness.Pump();
        Assert.Single(Harness.Dialogs);
        Assert.Equal(url, Harness.Get<string>(settings, "XmlConfig"));
        Assert.Equal("localhost", Harness.Get<ToolStripStatusLabel>(form, "SBServerName").Text);
        Assert.Equal(new[] { "Alpha", "Beta" }, Harness.Get<ToolStripComboBox>(form, "m_ProjectSelection").Items.Cast<string>());
        Assert.Equal(4 - broken, form.TreeIL.Images.Count);
        form.Dispose();
    }

    [Fact]
    public void PickingAProjectOpensItWithItsRecycleBinAndTheReleaseItemsForAnIntegrator()
    {
        ZenmeZa.MainForm form = Harness.StartZenmeZa("Alpha");
        Assert.Empty(Harness.Dialogs);
        Assert.Equal("Alpha", Harness.Get<Project>(form, "m_WIP").Name);
        Assert.Equal(8, Harness.Get<WorkItem>(form, "m_RecycleBin").Id);
        ToolStripDropDownButton actions = Harness.Get<ToolStripDropDownButton>(form, "m_ActionsMenu");
        // The unnamed entry sits between the type entries and the commands. MakeRelease and the
        // entries after it are what an integrator on Alpha gets.
        Assert.Equal(new[] { "OpenDB", "Feature", "Bug", "", "MakeRelease", "BranchesComparison", "CheckDB" }, actions.DropDownItems.Cast<ToolStripItem>().Select(i => i.Name));
        form.Dispose();
    }

    [Fact]
    public void PickingAProjectWithoutTheHierarchyFieldsUpgradesItsTypesOnYesAndOpensIt()
    {
        using (MainForm form = Harness.StartZenmeZa("Beta", null, Harness.Press("Yes")))
        {
            Assert.Single(Harness.Dialogs);
            Assert.Contains("don't have the fields required to handle hierarchy", Harness.Dialogs[0]);
            Assert.Equal("Beta", Harness.Get<Project>(form, "m_WIP").Name);
            Assert.Equal(new[] { "OpenDB", "Bug" }, Harness.Get<ToolStripDropDownButton>(form, "m_ActionsMenu").DropDownItems.Cast<ToolStripItem>().Select(i => i.Name));
            XmlElement beta = (XmlElement)Server().SelectSingleNode("//Project[@name='Beta']");
            // Each of the three fields must be added as an Integer field to two of Beta's types.
            foreach (string field in new[] { "Calralio.ParentWI", "Calralio.FirstChildWI", "Calralio.NextWI" })
                Assert.Equal(2, beta.SelectNodes(string.Format("WorkItemTypes/WITD/WORKITEMTYPE/FIELDS/FIELD[@refname='{0}' and @type='Integer']", field)).Count);
        }
    }

    [Fact]
    public void AnUpgradeThatValidationRefusesShowsTheMessageAndLeavesTheProjectClosed()
    {
        // Beta's Bug already holds Calralio.ParentWI under another name and type: the Task's new
        // field conflicts with it.
        Action<string, string> conflict = (state, model) =>
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(state);
            XmlElement fields = (XmlElement)doc.SelectSingleNode("//Project[@name='Beta']//WORKITEMTYPE[@name='Bug']/FIELDS");
            XmlElement f = doc.CreateElement("FIELD");
            f.SetAttribute("name", "Parent");
            f.SetAttribute("refname", "Calralio.ParentWI");
            f.SetAttribute("type", "String");
            fields.AppendChild(f);
            doc.Save(state);
        };
        // Yes agrees to the upgrade and OK closes the validation message. The refused upgrade
        // leaves no project open and adds no field to Task.
        using (MainForm form = Harness.StartZenmeZa("Beta", conflict, Harness.Press("Yes"), Harness.Press("OK")))
        {
            Assert.Equal(2, Harness.Dialogs.Count);
            Assert.Contains("couldn't pass validation", Harness.Dialogs[1]);
            Assert.Null(Harness.Get<Project>(form, "m_WIP"));
            Assert.False(Harness.Get<ToolStripDropDownButton>(form, "m_ActionsMenu").Enabled);
            Assert.Null(Server().SelectSingleNode("//Project[@name='Beta']//WORKITEMTYPE[@name='Task']/FIELDS/FIELD[@refname='Calralio.ParentWI']"));
        }
    }

    [Fact]
    public void EditingAFieldInTheRightPaneMarksTheItemAndTheInfoBarFollows()
    {
        using (MainForm form = Open(3))
        {
            Label info = Harness.Get<Label>(form, "m_WIInfoBar");
            Assert.Equal("Task 3 : Login form", info.Text);
            Edit(form, "Title", "Login page");
            // The text shows "*" for a change not yet saved, then the id in brackets, then the
            // title and the state.
            Assert.Equal("* [3] Login page-Resolved", Node(form, 3).Text);
            Assert.True(Harness.Get<ToolStripButton>(form, "m_SaveBtn").Enabled);
            Assert.Equal("Task 3 (modified) : Login page", info.Text);
            // An empty title is reported in the info bar and turns the node red, with no dialog.
            Edit(form, "Title", "");
            Assert.Equal("Task 3 (modified) : The field \"Title\" can't be empty", info.Text);
            Assert.Equal(System.Drawing.Color.Red, Node(form, 3).ForeColor);
            Assert.Empty(Harness.Dialogs);
        }
    }

    [Fact]
    public void OpenDatabaseFromTheActionsMenuShowsThePathToTheChosenItemAndKeepsItInTheFavourites()
    {
        using (MainForm form = Harness.StartZenmeZa("Alpha"))
        {
            // Pick answers the selection dialog with item 6. The tree opens at root 1 with only
            // the path to 6 loaded, which is why 2 shows no children.
            Actions(form, "OpenDB", Pick(6));
            Assert.Single(Harness.Dialogs);
            Assert.Equal("1(2,5(6,7))", Shown(Tree(form).Nodes));
            Assert.Equal(6, WI(Tree(form).SelectedNode).Id);
            Assert.Equal("Database opened", Status(form));
            // Each favourite is stored as "id;count", here item 6 opened once.
            Assert.Equal(new[] { "6;1" }, Harness.Get<StringCollection>(Harness.Settings(typeof(MainForm)), "MRU").Cast<string>());
            Assert.Equal(new[] { "[6] Monthly report" }, Harness.Get<ToolStripDropDownButton>(form, "m_FavoritesMenu").DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
        }
    }

    [Theory]
    [InlineData("3", true)]
    [InlineData("14", false)]
    [InlineData("99", false)]
    [InlineData("x", false)]
    public void QuickOpenIsOfferedOnlyForAnItemOfTheProjectAndEnterOpensIt(string id, bool opens)
    {
        // "14" and "99" are not Alpha items and "x" is not a number, so Go stays disabled and
        // Enter opens nothing. Opening 3 loads only the path to it, so 5's children stay unloaded.
        using (MainForm form = Harness.StartZenmeZa("Alpha"))
        {
            ToolStripTextBox box = Harness.Get<ToolStripTextBox>(form, "m_QuickOpenWID");
            box.Text = id;
            Assert.Equal(opens, Harness.Get<ToolStripButton>(form, "m_GoQuickOpen").Enabled);
            Harness.Call(form, "TBI_QuickWIDKeyPress", box, new KeyPressEventArgs('\r'));
            Assert.Equal(opens ? "1(2(3,4),5)" : "", Shown(Tree(form).Nodes));
            Assert.Empty(Harness.Dialogs);
        }
    }

    [Fact]
    public void TheFavouritesCountOpeningsKeepTenAndOpenTheirDatabase()
    {
        using (MainForm form = Harness.StartZenmeZa("Alpha"))
        {
            // Ten favourites already: 13 is not 3, and 50 (gone from the server) is the least opened.
            StringCollection mru = new StringCollection();
            // With ten favourites already stored, opening 3 replaces the least opened entry, 50
            // with a count of 1, in its own place with "3;1". The entry 13 is a different item and
            // keeps its count.
            mru.AddRange(new[] { "13;2", "1;4", "2;2", "4;2", "5;3", "6;2", "7;2", "8;2", "9;2", "50;1" });
            Harness.Set(Harness.Settings(typeof(MainForm)), "MRU", mru);
            Harness.Get<ToolStripTextBox>(form, "m_QuickOpenWID").Text = "3";
            Press(form, "m_GoQuickOpen");
            Assert.Equal(new[] { "13;2", "1;4", "2;2", "4;2", "5;3", "6;2", "7;2", "8;2", "9;2", "3;1" }, mru.Cast<string>());
            ToolStripDropDownButton favourites = Harness.Get<ToolStripDropDownButton>(form, "m_FavoritesMenu");
            List<ToolStripItem> items = favourites.DropDownItems.Cast<ToolStripItem>().ToList();
            // The menu is ordered by count, highest first, with the later entry first among equal
            // counts: the count-2 items come out as 9, 8, 7, 6, 4, 2, 13.
            Assert.Equal(new object[] { 1, 5, 9, 8, 7, 6, 4, 2, 13, 3 }, items.Select(i => i.Tag));
            Harness.Answer();
            Harness.Call(favourites, "OnDropDownItemClicked", new ToolStripItemClickedEventArgs(items[1]));
            Assert.Equal(5, WI(Tree(form).SelectedNode).Id);
            // Opening 5 from the menu raises its count in place from 3 to 4. It then ties with 1,
            // and as the later entry it is listed first.
            Assert.Equal("5;4", mru[4]);
            Assert.Equal(5, favourites.DropDownItems[0].Tag);
            Assert.Empty(Harness.Dialogs);
        }
    }

    [Fact]
    public void CreatingATopLevelItemOfEachAllowedTypeStartsANewDatabaseThatTheSaveCreates()
    {
        using (MainForm form = Harness.StartZenmeZa("Alpha"))
        {
            // A top-level Feature opens a new database holding one unsaved item.
            Actions(form, "Feature");
            Assert.Matches(@"^\* \[New\] Feature #\d+-Active$", Tree(form).Nodes[0].Text);
            Assert.Equal(1, Counter(form));
            // The unsaved Feature is dropped when the user doesn't save it.
            Actions(form, "Bug", Harness.Press("No"));
            Assert.Contains("Do you want to save the Work Item database ?", Harness.Dialogs.Single());
            TreeNode root = Tree(form).Nodes.Cast<TreeNode>().Single();
            Assert.Matches(@"^\* \[New\] Bug #\d+-Active$", root.Text);
            Assert.Same(root, Tree(form).SelectedNode);
            Assert.Equal(1, Counter(form));
            Press(form, "m_SaveBtn");
            // The sample's next id is 16: the dropped Feature took none.
            Assert.Equal(16, WI(root).Id);
            Assert.Equal("[16] " + WI(root).Title + "-Active", root.Text);
            Assert.Equal("Bug", Server().SelectSingleNode("//WorkItem[@id='16']/@type").Value);
            Assert.Equal(WI(root).Title, OnServer(16, "System.Title"));
            // A top-level item is saved with ParentWI 0, not with the -1 of an item explicitly set
            // as a root.
            Assert.Equal("0", OnServer(16, "Calralio.ParentWI"));
            Assert.Null(Server().SelectSingleNode("//WorkItem[@id='17']"));
            Assert.False(Harness.Get<ToolStripButton>(form, "m_SaveBtn").Enabled);
        }
    }

    [Theory]
    [InlineData(1, "Feature,Task,Feature with tasks")]
    [InlineData(2, "Feature,Task,Bug,Feature with tasks")]
    [InlineData(3, "Task")]
    [InlineData(4, null)]
    public void TheSubItemMenuOffersTheTypesTheHierarchyAllowsAndTheirTemplates(int id, string offered)
    {
        // 1 holds two Features, which bars Bugs; 2 holds one Bug of two; a Task holds Tasks; a Bug nothing.
        using (MainForm form = Open(3))
        {
            // The sub menu is null for item 4. Otherwise it lists the allowed types and the
            // template; entries with an empty Name are left out.
            ToolStripMenuItem sub = SubMenu(form, Node(form, id));
            Assert.Equal(offered, sub == null ? null : string.Join(",", sub.DropDownItems.Cast<ToolStripItem>().Where(i => i.Name != "").Select(i => i.Name)));
        }
    }

    [Fact]
    public void CreatingASubItemAppendsItUnderItsParentUpToTheMaxAndTheSaveLinksIt()
    {
        using (MainForm form = Open(3))
        {
            // The new Bug has id 0 until saved, hence "3,4,0". It takes its area and iteration
            // from Login.
            Choose(form, Node(form, 2), "Bug");
            TreeNode bug = Tree(form).SelectedNode;
            Assert.Equal(2, WI(bug.Parent).Id);
            Assert.Equal("3,4,0", Children(bug.Parent));
            Assert.Equal("Alpha\\Core\\UI", WI(bug).AreaPath);
            Assert.Equal("Alpha\\Release 1", WI(bug).IterationPath);
            // After this Bug, Login's menu no longer offers Bug.
            Assert.DoesNotContain("Bug", SubMenu(form, Node(form, 2)).DropDownItems.Cast<ToolStripItem>().Select(i => i.Name));
            Press(form, "m_SaveBtn");
            AssertServerHoldsTheTree(form);
            // The save gives the Bug its id and links it after 4.
            Assert.Equal("1(2(3,4," + WI(bug).Id + "),5(6,7))", ServerTree(Server(), 1));
            Assert.Empty(Harness.Dialogs);
        }
    }

    [Fact]
    public void ATemplateAddsItsItemsAndTheSaveGivesThemIdsBeforeWritingTheLinks()
    {
        using (MainForm form = Open(3))
        {
            Choose(form, Node(form, 2), "Feature with tasks");
            TreeNode feature = Tree(form).SelectedNode;
            // The template's root shows as new, with the template's title, and both tasks are
            // placed under it.
            Assert.Equal("* [New] New feature-Active", feature.Text);
            Assert.Equal(new[] { "Design", "Test" }, feature.Nodes.Cast<TreeNode>().Select(n => WI(n).Title));
            Assert.Equal("Alpha\\Core\\UI", WI(feature.Nodes[1]).AreaPath);
            Press(form, "m_SaveBtn");
            int f = WI(feature).Id, design = WI(feature.Nodes[0]).Id, test = WI(feature.Nodes[1]).Id;
            // Every new item must have its real id before a link field names it, so the chain
            // holds ids and not 0.
            Assert.Equal(string.Format("1(2(3,4,{0}({1},{2})),5(6,7))", f, design, test), ServerTree(Server(), 1));
            Assert.Equal("2", OnServer(design, "Calralio.Estimate"));
            Assert.Equal("1", OnServer(test, "Calralio.Estimate"));
            // Node texts take the new id once saved.
            Assert.Equal("[" + test + "] Test-Active", feature.Nodes[1].Text);
            Assert.Empty(Harness.Dialogs);
        }
    }

    [Theory]
    [InlineData(2, 1, "CWC0002")]
    public void LinkingAnItemThatWouldMakeACycleOrBreakTheRulesIsRefused(int parent, int linked, string code)
    {
        // 1 is above 2.
        using (MainForm form = Open(3))
        {
            // Pick chooses item 1 to link under 2, and OK closes the refusal, which is the second
            // dialog. The tree and the counter stay untouched.
            Choose(form, Node(form, parent), "LinkWI", Pick(linked), Harness.Press("OK"));
            Assert.Equal(2, Harness.Dialogs.Count);
            Assert.Contains(code, Harness.Dialogs[1]);
            Assert.Equal("1(2(3,4),5)", Shown(Tree(form).Nodes));
            Assert.Equal(0, Counter(form));
        }
    }

    [Theory]
    [InlineData(3, 9, false)]
    [InlineData(3, 6, true)]
    [InlineData(7, 6, true)]
    public void LinkingAnItemAppendsItAndOneWithAParentMovesAfterTheQuestion(int open, int linked, bool moved)
    {
        // 9 is loose; 6 is under 5, whose children are not loaded when 3 is opened, and are when 7 is.
        Action<Form>[] answers = moved ? new[] { Pick(linked), Harness.Press("Yes") } : new[] { Pick(linked) };
        // Moving an item that has a parent needs a Yes. Item 9 has no parent, so only the
        // selection dialog is shown.
        using (MainForm form = Open(open))
        {
            Choose(form, Node(form, 2), "LinkWI", answers);
            Assert.Equal(answers.Length, Harness.Dialogs.Count);
            if (moved)
                Assert.Contains("has already a parent", Harness.Dialogs[1]);
            Assert.Equal(linked, WI(Tree(form).SelectedNode).Id);
            Assert.Equal("3,4," + linked, Children(Node(form, 2)));
            Press(form, "m_SaveBtn");
            AssertServerHoldsTheTree(form);
            // 6 leaves 5's chain and is appended after 4, the linked item going last.
            Assert.Equal(moved ? "1(2(3,4,6),5(7))" : "1(2(3,4,9),5(6,7))", ServerTree(Server(), 1));
        }
    }

    [Theory]
    [InlineData(3, "4,9")]
    [InlineData(4, "3,9")]
    public void UnlinkingClosesTheSiblingChainAndTheItemBecomesARoot(int id, string left)
    {
        using (MainForm form = Open(3, ThreeChildren))
        {
            Choose(form, Node(form, id), "Unlink");
            // Unlinking 3 makes 4 Login's first child. Unlinking 4 makes 3 point to 9.
            Assert.Equal(left, Children(Node(form, 2)));
            Assert.Equal(1, Counter(form));
            Press(form, "m_SaveBtn");
            AssertServerHoldsTheTree(form);
            Assert.Equal("1(2(" + left + "),5(6,7))", ServerTree(Server(), 1));
            // On the server, the unlinked item keeps neither a parent nor a next link.
            Assert.Equal("0", OnServer(id, "Calralio.ParentWI"));
            Assert.Equal("0", OnServer(id, "Calralio.NextWI"));
            Assert.Empty(Harness.Dialogs);
        }
    }

    [Theory]
    [InlineData(9, "m_WIToTopBtn", "9,3,4")]
    [InlineData(9, "m_WIPrevBtn", "3,9,4")]
    [InlineData(3, "m_WIDownBtn", "4,3,9")]
    [InlineData(3, "m_WIToBottom", "4,9,3")]
    [InlineData(3, "m_WIPrevBtn", "3,4,9")]
    public void MovingAnItemReordersItsSiblingsAndTheSaveRewritesTheChain(int id, string button, string order)
    {
        // With Login's children 3, 4 and 9: top moves 9 to the front, up swaps 9 with 4, down
        // swaps 3 with 4, and bottom sends 3 to the end. Up on the first item leaves the order as
        // it was.
        using (MainForm form = Open(3, ThreeChildren))
        {
            Tree(form).SelectedNode = Node(form, id);
            Press(form, button);
            Assert.Equal(order, Children(Node(form, 2)));
            Assert.Equal(id, WI(Tree(form).SelectedNode).Id);
            // The first item can't move up: nothing to save.
            bool moved = order != "3,4,9";
            Assert.Equal(moved, Harness.Get<ToolStripButton>(form, "m_SaveBtn").Enabled);
            if (moved)
                Press(form, "m_SaveBtn");
            AssertServerHoldsTheTree(form);
            Assert.Empty(Harness.Dialogs);
        }
    }

    [Fact]
    public void SetAsRootMarksAParentlessItemAsARoot()
    {
        using (MainForm form = Open(9))
        {
            TreeNode node = Node(form, 9);
            // A parentless item has no Unlink entry.
            Assert.Null(Menu(form, node).Items["Unlink"]);
            Choose(form, node, "SetAsRoot");
            Assert.Equal("* [9] Loose task-Active", node.Text);
            Press(form, "m_SaveBtn");
            // SetAsRoot is saved as ParentWI -1.
            Assert.Equal("-1", OnServer(9, "Calralio.ParentWI"));
            Assert.Empty(Harness.Dialogs);
        }
    }

    [Fact]
    public void DeletingANewItemDropsItAfterTheWarning()
    {
        using (MainForm form = Open(3))
        {
            Choose(form, Node(form, 3), "Task");
            TreeNode task = Tree(form).SelectedNode;
            // Delete is offered for the unsaved task but not for the saved item 3.
            Assert.Null(Menu(form, Node(form, 3)).Items["DeleteWI"]);
            Choose(form, task, "DeleteWI", Harness.Press("OK"));
            Assert.Contains("discard the changes", Harness.Dialogs.Single());
            Assert.Equal("", Children(Node(form, 3)));
            // The node leaves the tree and the change count returns to 0.
            Assert.Null(task.TreeView);
            Assert.Equal(0, Counter(form));
            Assert.False(Harness.Get<ToolStripButton>(form, "m_SaveBtn").Enabled);
        }
    }

    [Fact]
    public void CancelModificationsRestoresTheItemAsOnTheServer()
    {
        using (MainForm form = Open(3))
        {
            // Cancel is offered only once the item has changes.
            Assert.Null(Menu(form, Node(form, 4)).Items["CancelModifications"]);
            Tree(form).SelectedNode = Node(form, 4);
            Edit(form, "Title", "Password rules");
            Choose(form, Node(form, 4), "CancelModifications", Harness.Press("Yes"));
            Assert.Contains("cancel the modifications", Harness.Dialogs.Single());
            Assert.Equal("Password check", WI(Node(form, 4)).Title);
            Assert.Equal("[4] Password check-Resolved", Node(form, 4).Text);
            // Nothing was saved, so the server still holds the original title.
            Assert.Equal("Password check", OnServer(4, "System.Title"));
        }
    }

    [Fact]
    public void SendingToTheRecycleBinClosesTheSubtreeMovesItsAreaAndAppendsItToTheBin()
    {
        // The bin already holds 9.
        using (MainForm form = Open(3, Prepare("8/Calralio.FirstChildWI=9", "9/Calralio.ParentWI=8")))
        {
            Choose(form, Node(form, 2), "SendToRecycle", Harness.Press("Yes"));
            Assert.Contains("send Login and all its children to the Recycle Bin", Harness.Dialogs.Single());
            Assert.Equal("1(5)", Shown(Tree(form).Nodes));
            Press(form, "m_SaveBtn");
            AssertServerHoldsTheTree(form);
            // Login and its subtree are appended after 9 in the bin's chain, keeping their own
            // structure.
            Assert.Equal("8(9,2(3,4))", ServerTree(Server(), 8));
            foreach (int id in new[] { 2, 3, 4 })
            {
                Assert.Equal("Closed", OnServer(id, "System.State"));
                // Each item sent to the bin is closed and moved to the Trash area.
                Assert.Equal("Alpha\\Trash", OnServer(id, "System.AreaPath"));
            }
        }
    }

    [Theory]
    [InlineData("UpdateAreaPath", "System.AreaPath", "Alpha\\Core\\Data", "Alpha\\Core\\UI")]
    [InlineData("UpdateIteration", "System.IterationPath", "Alpha\\Release 2", "Alpha\\Release 1\\Sprint 1")]
    public void UpdatingTheChildrenGivesThemTheParentsPathButClosedOnesKeepTheirs(string command, string field, string path, string kept)
    {
        // 4 is closed.
        using (MainForm form = Open(3, Prepare("4/System.State=Closed")))
        {
            // Login's own path is changed directly on its work item before the command copies it
            // down.
            WI(Node(form, 2)).Fields[field].Value = path;
            Choose(form, Node(form, 2), command);
            Press(form, "m_SaveBtn");
            Assert.Equal(path, OnServer(2, field));
            Assert.Equal(path, OnServer(3, field));
            // The closed item 4 keeps its path, while 3 follows Login.
            Assert.Equal(kept, OnServer(4, field));
            Assert.Empty(Harness.Dialogs);
        }
    }

    [Fact]
    public void SavingWritesTheChangedItemsAndZeroesTheCounter()
    {
        using (MainForm form = Open(3))
        {
            // Setting titles directly on the work items still counts each changed item, two in
            // this case.
            WI(Node(form, 3)).Title = "Login page";
            WI(Node(form, 5)).Title = "Reporting";
            Assert.Equal(2, Counter(form));
            Press(form, "m_SaveBtn");
            Assert.Equal(0, Counter(form));
            Assert.False(Harness.Get<ToolStripButton>(form, "m_SaveBtn").Enabled);
            Assert.Equal("[3] Login page-Resolved", Node(form, 3).Text);
            Assert.Equal("Login page", OnServer(3, "System.Title"));
            Assert.Equal("Reporting", OnServer(5, "System.Title"));
            Assert.Empty(Harness.Dialogs);
        }
    }

    [Theory]
    [InlineData(false, "it is invalid")]
    [InlineData(true, "there's a more recent version on the server")]
    public void AnItemThatCantBeSavedTurnsRedAndTheOthersAreSaved(bool stale, string reason)
    {
        using (MainForm form = Open(3))
        {
            if (stale)
            {
                WorkItemStore other = new WorkItemStore(TeamFoundationServerFactory.GetServer("http://localhost:8080"));
                WorkItem wi = other.GetWorkItem(3);
                wi.History = "Changed elsewhere";
                wi.Save();
            }
            // Item 3 fails either because of an empty title or because of the edit saved elsewhere
            // first. Item 4's change is saved in both cases.
            WI(Node(form, 3)).Title = stale ? "Login page" : "";
            WI(Node(form, 4)).Title = "Password rules";
            Press(form, "m_SaveBtn");
            Assert.Equal(System.Drawing.Color.Red, Node(form, 3).ForeColor);
            Assert.EndsWith("because " + reason + ".", Status(form));
            Assert.Equal("Login form", OnServer(3, "System.Title"));
            Assert.Equal("Password rules", OnServer(4, "System.Title"));
            Assert.Empty(Harness.Dialogs);
        }
    }

    [Fact]
    public void ASaveThatFailsAtTheQuestionKeepsTheDatabaseOpen()
    {
        using (MainForm form = Open(3))
        {
            // With item 3 invalid, the Yes to saving before opening 6 ends in a failed save. The
            // form then stays on the current database and keeps the edit.
            WI(Node(form, 3)).Title = "";
            Harness.Get<ToolStripTextBox>(form, "m_QuickOpenWID").Text = "6";
            Harness.Answer(Harness.Press("Yes"));
            Press(form, "m_GoQuickOpen");
            Assert.Single(Harness.Dialogs);
            Assert.Equal("1(2(3,4),5)", Shown(Tree(form).Nodes));
            Assert.Equal("", WI(Node(form, 3)).Title);
        }
    }

    [Fact]
    public void RefreshShowsTheItemsAsTheServerNowHoldsThem()
    {
        using (MainForm form = Open(3))
        {
            WorkItemStore other = new WorkItemStore(TeamFoundationServerFactory.GetServer("http://localhost:8080"));
            WorkItem wi = other.GetWorkItem(4);
            wi.Title = "Password rules";
            wi.Save();
            // Refresh picks up the save made through the other store for item 4.
            Press(form, "m_RefreshBtn");
            Assert.Equal("[4] Password rules-Resolved", Node(form, 4).Text);
            Assert.Equal("Work Item database refreshed!", Status(form));
            Assert.Empty(Harness.Dialogs);
        }
    }

    [Fact]
    public void TheTitleFilterShowsTheMatchesUnderTheirParentsAndStopsTheMoves()
    {
        using (MainForm form = Open(3))
        {
            TextBox filter = Harness.Get<TextBox>(form, "m_TitleFilter");
            // Matching ignores case. Only 7 matches here, and its ancestors are shown grey. Moves
            // are disabled while the filter is on.
            filter.Text = "EXPORT";
            Assert.Equal("1(5(7))", Shown(Tree(form).Nodes));
            Assert.Equal(System.Drawing.Color.Gray, Node(form, 5).ForeColor);
            Assert.Equal(System.Drawing.Color.Black, Node(form, 7).ForeColor);
            Assert.False(Harness.Get<ToolStripButton>(form, "m_WIPrevBtn").Enabled);
            Assert.False(Harness.Get<ToolStripButton>(form, "m_WIToBottom").Enabled);
            filter.Text = "";
            // Clearing the filter shows the whole sample, now with 5's children loaded.
            Assert.Equal(Sample, Shown(Tree(form).Nodes));
            Assert.True(Harness.Get<ToolStripButton>(form, "m_WIPrevBtn").Enabled);
            Assert.Empty(Harness.Dialogs);
        }
    }

    [Theory]
    [InlineData("State", "Resolved", "1(2,5(6))")]
    [InlineData("Type", "Task", "1(2(4),5)")]
    [InlineData("CreatedBy", "root", "")]
    [InlineData("AssignedTo", "bob", "1(2(3),5(6))")]
    public void TheFilterDialogHidesTheItemsWithAnUncheckedValue(string category, string value, string shown)
    {
        using (MainForm form = Open(3))
        {
            Harness.Answer(Harness.Do<TreeFilterForm>(f =>
            {
                TreeNode root = Harness.Get<TreeView>(f, "m_Tree").Nodes.Cast<TreeNode>().Single(n => n.Text == category);
                root.Nodes.Cast<TreeNode>().Single(n => n.Text == value).Checked = false;
            }, "OK"));
            Harness.Call(form, "FilterBtn_Click", null, EventArgs.Empty);
            Assert.Single(Harness.Dialogs);
            // Unchecking a value hides the items that hold it; for CreatedBy, unchecking root
            // hides every item. Moves stay disabled while filtered.
            Assert.Equal(shown, Shown(Tree(form).Nodes));
            Assert.False(Harness.Get<ToolStripButton>(form, "m_WIToTopBtn").Enabled);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ChangingTheServerReloadsTheModelAndTheProjectsFromTheNewOne(bool modified)
    {
        using (MainForm form = Open(3))
        {
            // A modified database is offered for saving first.
            if (modified)
                WI(Node(form, 3)).Title = "Login page";
            // A second server, Gamma in place of Beta, named by a second web folder.
            string dir = Environment.GetEnvironmentVariable("TFS_STATE_DIR");
            // The current state is copied as the state of the server on port 8081, with Beta
            // renamed Gamma, and a fresh model file is made to point there.
            XmlDocument state = Server();
            ((XmlElement)state.SelectSingleNode("//Project[@name='Beta']")).SetAttribute("name", "Gamma");
            state.Save(Path.Combine(dir, "localhost_8081.xml"));
            string model = Harness.NewWeb();
            File.WriteAllText(model, File.ReadAllText(model).Replace("http://localhost:8080", "http://localhost:8081"));
            string url = Harness.Serve(Path.GetDirectoryName(model));
            // The SelectServer answer gives the new URL. Yes answers the save question, which
            // comes only when the database is modified.
            Harness.Answer(Harness.Do<SelectServer>(f => f.m_URL.Text = url, "Ok"), Harness.Press("Yes"));
            Harness.Get<ToolStripMenuItem>(form, "tbi_ChangeServer").PerformClick();
            Assert.Equal(modified ? 2 : 1, Harness.Dialogs.Count);
            // The title is saved only when there was a change to offer for saving.
            Assert.Equal(modified ? "Login page" : "Login form", OnServer(3, "System.Title"));
            Assert.Equal(url, Harness.Get<string>(Harness.Settings(typeof(MainForm)), "XmlConfig"));
            Assert.Equal(8081, Harness.Get<TeamFoundationServer>(form, "_TFS").Uri.Port);
            Assert.Equal(new[] { "Alpha", "Gamma" }, Harness.Get<ToolStripComboBox>(form, "m_ProjectSelection").Items.Cast<string>());
            Assert.Equal("Alpha", Harness.Get<Project>(form, "m_WIP").Name);
            // Alpha stays selected on the new server, but no database is open.
            Assert.Empty(Tree(form).Nodes);
        }
    }
}
