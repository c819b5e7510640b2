using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

/// <summary>
/// ZenmeZa's repairs of a hierarchy on the server: the integrity check of the Actions menu, and
/// the migration of an old-style hierarchy when it is opened.
/// </summary>
public class CheckDBTests
{
    static XmlDocument Read(string state)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(state);
        return doc;
    }

    /// <summary>A hierarchy field of an item's last revision.</summary>
    static XmlElement Field(XmlDocument doc, int id, string name)
    {
        return (XmlElement)doc.SelectSingleNode(string.Format("//WorkItem[@id='{0}']/Revision[last()]/Field[@ref='Calralio.{1}']", id, name));
    }

    /// <summary>The children of an item on the server, by FirstChildWI and NextWI (ten at most).</summary>
    static string Chain(string state, int parent)
    {
        XmlDocument doc = Read(state);
        List<string> ids = new List<string>();
        for (string id = Field(doc, parent, "FirstChildWI").InnerText; id != "0" && ids.Count < 10; id = Field(doc, int.Parse(id), "NextWI").InnerText)
            ids.Add(id);
        return string.Join(" ", ids);
    }

    /// <summary>The old-style hierarchy links left on the server.</summary>
    static int OldLinks(string state)
    {
        return Read(state).SelectNodes("//WorkItem/Links/Related[@comment='<WIManager>']").Count;
    }

    /// <summary>
    /// Alpha with a cycle under 2 (3 -> 4 -> 3), an orphan (9 names 2 as parent, which does not
    /// list it) and a child under the wrong parent (5 lists 12, whose parent is 10).
    /// </summary>
    static void Broken(string state, string model)
    {
        XmlDocument doc = Read(state);
        Field(doc, 4, "NextWI").InnerText = "3";
        Field(doc, 9, "ParentWI").InnerText = "2";
        Field(doc, 7, "NextWI").InnerText = "12";
        doc.Save(state);
    }

    [Theory]
    [InlineData(false, "3 4", "6 7 12", "Work Item [9] is not linked into its parent\r\n", "Work Item [12] was got from [5] but has [10] as parent.\r\n")]
    [InlineData(true, "3 4 9", "6 7", "Work Item [9] is not linked into its parent...Fixed!\r\n", "Work Item [12] was got from [5] but has [10] as parent. Fixing... Done.\r\n")]
    public void CheckDBBreaksTheCycleAndWithAutoFixAlsoLinksTheOrphanAndUnlinksTheStrayChild(bool autofix, string under2, string under5, string orphan, string stray)
    {
        string state = null;
        ZenmeZa.MainForm form = Harness.StartZenmeZa("Alpha", (s, m) => { state = s; Broken(s, m); });
        string output = null;
        Harness.Answer(f =>
        {
            Harness.Get<CheckBox>(f, "m_AutoFix").Checked = autofix;
            Button go = Harness.Get<Button>(f, "m_Go");
            TextBox box = Harness.Get<TextBox>(f, "m_Output");
            // Go clicked again once the check has started runs no second check inside it.
            System.EventHandler again = null;
            again = (s, e) => { box.TextChanged -= again; go.PerformClick(); };
            box.TextChanged += again;
            go.PerformClick();
            output = box.Text;
            f.Close();
        });
        ToolStripDropDownButton actions = Harness.Get<ToolStripDropDownButton>(form, "m_ActionsMenu");
        Harness.Call(form, "MIActionsMenuClicked", actions, new ToolStripItemClickedEventArgs(actions.DropDownItems["CheckDB"]));
        Assert.Single(Harness.Dialogs);
        Assert.StartsWith("Checking Work Item database integrity of Alpha", Harness.Dialogs[0]);
        Assert.Equal(output.IndexOf("9 found.\r\n"), output.LastIndexOf("9 found.\r\n"));
        Assert.Contains("9 found.\r\n", output);
        Assert.Contains("Cyclic link in the Work Item [2], fixing...Done!\r\n", output);
        Assert.Contains(orphan, output);
        Assert.Contains(stray, output);
        Assert.Equal(under2, Chain(state, 2));
        Assert.Equal(under5, Chain(state, 5));
        form.Dispose();
    }

    /// <summary>Types an ID in the quick-open box and presses Enter.</summary>
    static void QuickOpen(ZenmeZa.MainForm form, string id)
    {
        ToolStripTextBox box = Harness.Get<ToolStripTextBox>(form, "m_QuickOpenWID");
        box.Text = id;
        Harness.Call(form, "TBI_QuickWIDKeyPress", box, new KeyPressEventArgs('\r'));
    }

    [Fact]
    public void OpeningAnOldStyleHierarchyMigratesItsLinksIntoTheFieldsSavesAndOpensTheTree()
    {
        string state = null;
        ZenmeZa.MainForm form = Harness.StartZenmeZa("Alpha", (s, m) => state = s);
        Harness.Answer(Harness.Press("OK"));
        QuickOpen(form, "11");
        Assert.Single(Harness.Dialogs);
        Assert.Contains("The database needs to migrate to the new hierarchy format", Harness.Dialogs[0]);
        Assert.Equal("11 12", Chain(state, 10));
        Assert.Equal("0", Field(Read(state), 12, "NextWI").InnerText);
        Assert.Equal(0, OldLinks(state));
        ZenmeZa.WICObject root = Harness.Get<ZenmeZa.WICObject>(form, "m_Root");
        Assert.Equal(10, root.WI.Id);
        Assert.Equal(new[] { 11, 12 }, root.Children.Select(c => c.WI.Id));
        Assert.Same(root.Children[0].TN, Harness.Get<TreeView>(form, "m_WITree").SelectedNode);
        Assert.Equal("Database opened", form.StatusText.Text);
        form.Dispose();
    }

    [Fact]
    public void CancellingTheMigrationAbortsTheOpeningAndLeavesTheServerAsItWas()
    {
        string state = null;
        ZenmeZa.MainForm form = Harness.StartZenmeZa("Alpha", (s, m) => state = s);
        Harness.Answer(Harness.Press("Cancel"));
        QuickOpen(form, "10");
        Assert.Single(Harness.Dialogs);
        Assert.Equal("Migration cancel, databased opening aborted!", form.StatusText.Text);
        Assert.Null(Harness.Get<ZenmeZa.WICObject>(form, "m_Root"));
        Assert.Equal("", Chain(state, 10));
        Assert.Equal(4, OldLinks(state));
        form.Dispose();
    }
}
