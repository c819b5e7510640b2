/*
 * Drives the main configuration form end to end through a test harness. Each test prepares a fresh
 * server state and a fresh copy of the web folder, points the form's stored setting at that model
 * file, and queues answers for the dialogs the form will raise. It then shows the form and checks
 * controls, private fields and the saved XML. Harness.Answer must be called before the action that
 * raises dialogs, and it also starts a new record in Harness.Dialogs, which holds the texts shown
 * since then. Private handlers and fields are reached by name through Harness.Call and
 * Harness.Get, so renaming them in the form breaks these tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml;
using Microsoft.TeamFoundation.Server;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Xunit;

public class RenvaVelTests
{
    /// <summary>
    /// The account running the tests. The first run records it as the administrator, and files
    /// naming another account are refused, so several tests compare against it.
    /// </summary>
    static readonly string Account = WindowsIdentity.GetCurrent().Name;

    /// <summary>Starts RenvaVel on a copy of the web folder remembered in its settings.</summary>
    static RenvaVel.MainForm Start(string model, params System.Action<Form>[] answers)
    {
        // Must be set before the form is constructed and shown, because the form loads the file
        // named by this setting when it starts.
        Harness.Set(Harness.Settings(typeof(RenvaVel.MainForm)), "XMLConfigLocation", model);
        // Dialogs raised while the form starts are answered from this queue, in order.
        Harness.Answer(answers);
        RenvaVel.MainForm form = new RenvaVel.MainForm();
        form.Show();
        // Gives the start-up work set off by Show a chance to finish before callers inspect the
        // form.
        Harness.Pump();
        return form;
    }

    /// <summary>Starts on fresh copies of the state and of the web folder, the first run accepted.</summary>
    static RenvaVel.MainForm Loaded(out string model)
    {
        Harness.NewState();
        model = Harness.NewWeb();
        // The single OK answers the first-run notice. Recording the current account leaves the
        // configuration modified, so Save starts out enabled.
        return Start(model, Harness.Press("OK"));
    }

    /// <summary>A copy of the web folder whose model is edited first.</summary>
    static string NewWeb(Action<XmlElement> edit)
    {
        // Loads the copied model, hands its root element to edit, and saves it back to the same
        // path before any form reads it. This lets a test start from a variant of the sample
        // model.
        string model = Harness.NewWeb();
        XmlDocument doc = Read(model);
        edit(doc.DocumentElement);
        doc.Save(model);
        return model;
    }

    static XmlDocument Read(string path)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(path);
        return doc;
    }

    /// <summary>Answers a file dialog (Mono draws its own) by typing the path and pressing Open.</summary>
    static Action<Form> OpenFile(string path)
    {
        // The self-drawn dialog takes the file name in its editable drop-down combo box. The path
        // is typed there, then Open is pressed.
        return Harness.Do<Form>(f => Harness.Find<ComboBox>(f, c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path, "Open");
    }

    static string Text(RenvaVel.MainForm form, string control)
    {
        return Harness.Get<Control>(form, control).Text;
    }

    static void Pick(RenvaVel.MainForm form, string project)
    {
        // Selecting a project fills the project fields with that project's settings, which later
        // assertions read.
        Harness.Get<ComboBox>(form, "TeamProjectList").SelectedItem = project;
    }

    static void Click(RenvaVel.MainForm form, string handler)
    {
        // Runs a private handler by name, with a null sender and empty arguments, as a click would
        // but without going through the button.
        Harness.Call(form, handler, null, EventArgs.Empty);
    }

    static void Save(RenvaVel.MainForm form)
    {
        Harness.Get<ToolStripMenuItem>(form, "saveConfigurationToolStripMenuItem").PerformClick();
    }

    [Fact]
    public void StartLoadsTheSampleModelConnectsAndListsProjectsAndTypes()
    {
        Harness.NewState();
        string model = Harness.NewWeb();
        RenvaVel.MainForm form = Start(model, Harness.Press("OK"));
        // On a fresh state the first-run notice is the only dialog.
        Assert.Contains("first time", Harness.Dialogs.Single());
        Assert.Equal("Ok !", Harness.Get<Label>(form, "TFSCheckResult").Text);
        // Projects come from the server state prepared by NewState.
        Assert.Equal(new[] { "Alpha", "Beta" }, Harness.Get<ComboBox>(form, "TeamProjectList").Items.Cast<string>());
        DataGridViewComboBoxColumn types = (DataGridViewComboBoxColumn)Harness.Get<DataGridView>(form, "IconList").Columns[0];
        // The type column offers Default followed by the server's types. The grid rows instead
        // follow the model file's order (see CheckReportsAWrongURLAndConnectsToAGoodOne).
        Assert.Equal(new[] { "Default", "Bug", "Feature", "Task" }, types.Items.Cast<string>());
        form.Close();
    }

    [Fact]
    public void FileLoadOffersToSaveTheOpenFileThenLoadsTheChosenOne()
    {
        string first;
        using (RenvaVel.MainForm form = Loaded(out first))
        {
            // The second model already names the current account in WIAdmin, so loading it raises
            // no first-run notice. The two expected dialogs are therefore the save prompt and the
            // file dialog.
            string other = NewWeb(root => root.InnerXml = string.Format("<WIAdmin><AccountName>{0}</AccountName></WIAdmin>", Account) + root.InnerXml);
            // No declines saving the open file, then the file dialog selects the second model.
            Harness.Answer(Harness.Press("No"), OpenFile(other));
            Harness.Get<ToolStripMenuItem>(form, "loadConfigurationFileToolStripMenuItem").PerformClick();
            Assert.Equal(2, Harness.Dialogs.Count);
            Assert.Contains("Do you want to save", Harness.Dialogs[0]);
            Assert.Equal("Loaded the configuration: " + other, Harness.Get<ToolStripStatusLabel>(form, "StatusText").Text);
            // Loading a file also stores its path in the settings for the next start.
            Assert.Equal(other, Harness.Get<string>(Harness.Settings(typeof(RenvaVel.MainForm)), "XMLConfigLocation"));
            // Because the answer was No, the first model on disk never received the account
            // recorded on its first run.
            Assert.Null(Read(first).SelectSingleNode("WIModel/WIAdmin"));
        }
    }

    [Theory]
    [InlineData("OK", true)]
    [InlineData("Cancel", false)]
    public void AnOutdatedFileIsUpgradedAndSavedOnlyAfterTheQuestion(string answer, bool upgraded)
    {
        Harness.NewState();
        string model = NewWeb(root =>
        {
            // Without a version attribute and a Projects element, the sample is treated as
            // outdated.
            root.RemoveAttribute("version");
            root.RemoveChild(root.SelectSingleNode("Projects"));
        });
        // The first answer goes to the upgrade question and the OK after it to the next dialog.
        using (RenvaVel.MainForm form = Start(model, Harness.Press(answer), Harness.Press("OK")))
        {
            Assert.Contains("outdated", Harness.Dialogs[0]);
            XmlElement saved = Read(model).DocumentElement;
            // OK writes version 1.1 to disk with Projects as the first child. Cancel leaves the
            // file as edited, with no version and TFSSettings first.
            Assert.Equal(upgraded ? "1.1" : "", saved.GetAttribute("version"));
            Assert.Equal(upgraded ? "Projects" : "TFSSettings", saved.FirstChild.Name);
            // The server settings saved with the upgrade are the file's own.
            Assert.Equal("http://localhost:8080", saved.SelectSingleNode("TFSSettings/@url").Value);
            // Only the upgraded file counts as loaded. After Cancel the status line reports no
            // load.
            Assert.Equal(upgraded, Harness.Get<ToolStripStatusLabel>(form, "StatusText").Text.StartsWith("Loaded"));
        }
    }

    [Fact]
    public void TheFirstRunRecordsTheCurrentAccountAsAdministrator()
    {
        string model;
        using (RenvaVel.MainForm form = Loaded(out model))
        {
            // The first-run notice names the account, and the in-memory Config holds it under
            // WIAdmin.
            Assert.Contains(Account, Harness.Dialogs.Single());
            XmlDocument config = Harness.Get<XmlDocument>(form, "Config");
            Assert.Equal(Account, config.SelectSingleNode("WIModel/WIAdmin/AccountName").InnerText);
        }
    }

    [Theory]
    [InlineData("<configuration />", "not a valid configuration file")]
    [InlineData("<WIModel version=\"1.1\"><WIAdmin /></WIModel>", "not a valid configuration file")]
    [InlineData("<WIModel version=\"1.1\"><WIAdmin><AccountName>OTHER\\nobody</AccountName></WIAdmin></WIModel>", "not logged with the account")]
    public void AFileThatIsNoModelOrBelongsToAnotherAccountIsRefused(string xml, string message)
    {
        // Each case writes its own file into a new temporary folder, with no web folder copy
        // around it.
        string model = Path.Combine(Harness.TempDir(), "NetworkModels.xml");
        File.WriteAllText(model, xml);
        using (RenvaVel.MainForm form = Start(model, Harness.Press("OK")))
        {
            // The rows are a root other than WIModel, a WIAdmin without AccountName, and an
            // AccountName for another account. Each gives exactly one error dialog, leaves Config
            // null and keeps Close disabled.
            Assert.Contains(message, Harness.Dialogs.Single());
            Assert.Null(Harness.Get<XmlDocument>(form, "Config"));
            Assert.False(Harness.Get<ToolStripMenuItem>(form, "closeConfigurationToolStripMenuItem").Enabled);
        }
    }

    [Theory]
    [InlineData(null, "Couldn't get the configuration of the Work Item caching directory")]
    [InlineData("/nonexistent/wicache", "WARNING, you must create a directory '/nonexistent/wicache'")]
    public void AMissingWebConfigOrCacheFolderOnlyWarns(string cache, string warning)
    {
        Harness.NewState();
        string model = Harness.NewWeb();
        // web.config sits in the same folder as the model file.
        string web = Path.Combine(Path.GetDirectoryName(model), "web.config");
        // Null deletes web.config. Otherwise the cache folder value in it is replaced by a folder
        // that does not exist.
        if (cache == null)
            File.Delete(web);
        else
            File.WriteAllText(web, File.ReadAllText(web).Replace("\"/tmp\"", "\"" + cache + "\""));
        using (RenvaVel.MainForm form = Start(model, Harness.Press("OK"), Harness.Press("OK")))
        {
            // Dialogs[0] is the first-run notice and Dialogs[1] the warning. The configuration
            // still loads and the server check still succeeds.
            Assert.Equal(2, Harness.Dialogs.Count);
            Assert.Contains(warning, Harness.Dialogs[1]);
            Assert.Equal("Loaded the configuration: " + model, Harness.Get<ToolStripStatusLabel>(form, "StatusText").Text);
            Assert.Equal("Ok !", Text(form, "TFSCheckResult"));
        }
    }

    [Fact]
    public void SaveIsEnabledExactlyWhileModifiedAndClosingAsksToSave()
    {
        string model;
        RenvaVel.MainForm form = Loaded(out model);
        ToolStripMenuItem save = Harness.Get<ToolStripMenuItem>(form, "saveConfigurationToolStripMenuItem");
        Assert.True(save.Enabled);
        Save(form);
        Assert.False(save.Enabled);
        // That save wrote the first-run account record to the model on disk.
        Assert.Equal(Account, Read(model).SelectSingleNode("WIModel/WIAdmin/AccountName").InnerText);
        Harness.Get<TextBox>(form, "TFSLogin").Text = "bob";
        // Editing any settings field marks the configuration modified again.
        Assert.True(save.Enabled);

        // Cancel at the close prompt keeps the form open and undisposed.
        Harness.Answer(Harness.Press("Cancel"));
        form.Close();
        Assert.Contains("Do you want to save", Harness.Dialogs.Single());
        Assert.False(form.IsDisposed);
        // Yes saves the edited login and then lets the form close.
        Harness.Answer(Harness.Press("Yes"));
        form.Close();
        Assert.True(form.IsDisposed);
        Assert.Equal("bob", Read(model).SelectSingleNode("WIModel/TFSSettings/@login").Value);
    }

    [Fact]
    public void ClosingAConfigurationWithoutSavingLeavesNothingToSave()
    {
        string model;
        RenvaVel.MainForm form = Loaded(out model);
        // No at the prompt closes the configuration without writing it.
        Harness.Answer(Harness.Press("No"));
        Harness.Get<ToolStripMenuItem>(form, "closeConfigurationToolStripMenuItem").PerformClick();
        Assert.False(Harness.Get<ToolStripMenuItem>(form, "saveConfigurationToolStripMenuItem").Enabled);
        // With nothing left to save, closing the form raises no dialog at all, which the empty
        // record confirms.
        Harness.Answer();
        form.Close();
        Assert.Empty(Harness.Dialogs);
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public void TheTFSSettingsAreWrittenBackOnSave()
    {
        string model;
        using (RenvaVel.MainForm form = Loaded(out model))
        {
            // The URL is stored exactly as typed, trailing slash included.
            Harness.Get<TextBox>(form, "TFSURL").Text = "http://localhost:8080/";
            Harness.Get<TextBox>(form, "TFSLogin").Text = "bob";
            Harness.Get<TextBox>(form, "TFSLoginPassword").Text = "secret";
            Harness.Get<TextBox>(form, "TFSLoginDomain").Text = "CORP";
            // The password is masked on screen.
            Assert.Equal('*', Harness.Get<TextBox>(form, "TFSLoginPassword").PasswordChar);
            Save(form);
            XmlElement settings = (XmlElement)Read(model).SelectSingleNode("WIModel/TFSSettings");
            // Each expected value is matched, in order, to the attribute of the same position.
            Assert.Equal(new[] { "http://localhost:8080/", "bob", "secret", "CORP" },
                new[] { "url", "login", "password", "domain" }.Select(settings.GetAttribute));
        }
    }

    [Fact]
    public void CheckReportsAWrongURLAndConnectsToAGoodOne()
    {
        string model;
        using (RenvaVel.MainForm form = Loaded(out model))
        {
            // A port with no server behind it gives the wrong-URL text. A later check against the
            // right address reconnects and refills both lists.
            Harness.Get<TextBox>(form, "TFSURL").Text = "http://localhost:9999";
            Harness.Get<Button>(form, "TFSCheckButton").PerformClick();
            Assert.Equal("Wrong URL...", Text(form, "TFSCheckResult"));
            Harness.Get<TextBox>(form, "TFSURL").Text = "http://localhost:8080";
            Harness.Get<Button>(form, "TFSCheckButton").PerformClick();
            Assert.Equal("Ok !", Text(form, "TFSCheckResult"));
            Assert.Equal(new[] { "Alpha", "Beta" }, Harness.Get<ComboBox>(form, "TeamProjectList").Items.Cast<string>());
            DataGridView icons = Harness.Get<DataGridView>(form, "IconList");
            // The grid's placeholder new row is skipped. The remaining rows keep the model file's
            // order, which differs from the column's choices.
            Assert.Equal(new[] { "Default", "Feature", "Task", "Bug" }, icons.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => (string)r.Cells[0].Value));
        }
    }

    [Theory]
    [InlineData(true, "icons/Task.ico")]
    [InlineData(false, "icons/Bug.ico")]
    public void AnIconPickedUnderTheModelsFolderIsStoredRelativeAndSavedAndOneElsewhereRefused(bool under, string stored)
    {
        string model;
        using (RenvaVel.MainForm form = Loaded(out model))
        {
            DataGridView icons = Harness.Get<DataGridView>(form, "IconList");
            // Index of the Bug row, whose icon cell receives the picked file.
            int bug = icons.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == "Bug").Index;
            string picked = Path.Combine(Path.GetDirectoryName(model), "icons", "Task.ico");
            // For the outside case the icon is copied to an unrelated temporary folder and picked
            // from there.
            if (!under)
                File.Copy(picked, picked = Path.Combine(Harness.TempDir(), "Task.ico"));
            Harness.Answer(OpenFile(picked), Harness.Press("OK"));
            // Column 2 of the Bug row opens the file dialog. A file under the model's folder is
            // stored relative to it. A file elsewhere adds a refusal dialog, answered by OK, and
            // the row keeps icons/Bug.ico.
            Harness.Call(form, "IconList_CellContentClick", icons, new DataGridViewCellEventArgs(2, bug));
            Assert.Equal(under ? 1 : 2, Harness.Dialogs.Count);
            Assert.Equal(stored, icons.Rows[bug].Cells[1].Value);
            Save(form);
            Assert.Equal(stored, Read(model).SelectSingleNode("WIModel/WIIcons/WorkItem[@type='Bug']/@location").Value);
        }
    }

    [Fact]
    public void TheRecycleBinItemAndAreaAreChosenKeptPerProjectSavedAndRemoved()
    {
        string model;
        using (RenvaVel.MainForm form = Loaded(out model))
        {
            Pick(form, "Alpha");
            // The sample model stores recycle-bin item 8 for Alpha.
            Assert.Equal("8", Text(form, "RecycleWI"));
            // The selection dialog searches by ID 9, selects the first result row and confirms
            // with Ok.
            Harness.Answer(Harness.Do<SolraRix.WISelectionForm>(d =>
            {
                Harness.Get<TextBox>(d, "m_WIID").Text = "9";
                Harness.Get<Button>(d, "m_WIDGo").PerformClick();
                Harness.Get<DataGridView>(d, "m_WIResult").Rows[0].Selected = true;
            }, "Ok"));
            Click(form, "ChooseRecycleWIBtn_Click");
            Harness.Answer(Harness.Do<SolraRix.BrowseAreaIteration>(d =>
            {
                TreeView tree = Harness.Get<TreeView>(d, "m_Tree");
                // The last child of the Core node under the tree's root gives the area path
                // Alpha\Core\Data.
                tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Core").LastNode;
            }, "Ok"));
            Click(form, "ChooseRecycleAreaBtn_Click");
            Assert.Equal(new[] { "9", "Alpha\\Core\\Data" }, new[] { Text(form, "RecycleWI"), Text(form, "RecycleArea") });

            // Switching projects keeps Alpha's unsaved choices in memory. Beta shows none, and
            // returning to Alpha restores them before any save.
            Pick(form, "Beta");
            Assert.Equal("", Text(form, "RecycleWI"));
            Pick(form, "Alpha");
            Assert.Equal(new[] { "9", "Alpha\\Core\\Data" }, new[] { Text(form, "RecycleWI"), Text(form, "RecycleArea") });
            Save(form);
            XmlElement rb = (XmlElement)Read(model).SelectSingleNode("WIModel/Projects/Project[@name='Alpha']/RecycleBin");
            Assert.Equal(9, int.Parse(rb.GetAttribute("id")));
            Assert.Equal("Alpha\\Core\\Data", rb.GetAttribute("areapath"));

            // Remove clears the choice, so the next save drops the RecycleBin element.
            Click(form, "RemoveRecycleBtn_Click");
            Save(form);
            Assert.Null(Read(model).SelectSingleNode("WIModel/Projects/Project[@name='Alpha']/RecycleBin"));
        }
    }

    [Fact]
    public void RegisterSubscribesTheProjectsAlertAndUnregisterRemovesIt()
    {
        // Subscriptions are kept in the state file returned by NewState, which the test reads
        // directly.
        string state = Harness.NewState();
        using (RenvaVel.MainForm form = Start(Harness.NewWeb(), Harness.Press("OK")))
        {
            Pick(form, "Alpha");
            Assert.Equal("Not registered", Text(form, "AlertStatus"));
            // One click subscribes and relabels the button. The subscription holds the account,
            // the work item change event, a condition on the project name and a SOAP delivery to
            // the service under the server's address.
            Click(form, "ChangeAlertStatusBtn_Click");
            Assert.Equal(new[] { "Registered", "Unregister..." }, new[] { Text(form, "AlertStatus"), Text(form, "ChangeAlertStatusBtn") });
            XmlElement sub = (XmlElement)Read(state).SelectSingleNode("TFSState/Subscriptions/Subscription");
            Assert.Equal(new[] { Account, "WorkItemChangedEvent", "\"PortfolioProject\" = 'Alpha'", "Soap", "http://localhost:8080/WINetwork/Service.asmx" },
                new[] { "user", "eventType", "condition", "type", "address" }.Select(sub.GetAttribute));

            // A second click on the same button unsubscribes and removes the entry from the state
            // file.
            Click(form, "ChangeAlertStatusBtn_Click");
            Assert.Equal(new[] { "Not registered", "Register..." }, new[] { Text(form, "AlertStatus"), Text(form, "ChangeAlertStatusBtn") });
            Assert.Null(Read(state).SelectSingleNode("TFSState/Subscriptions/Subscription"));
        }
    }

    [Fact]
    public void TheIntegrationRoleIsChosenAmongServerAndProjectGroupsSavedAndRemoved()
    {
        string model;
        using (RenvaVel.MainForm form = Loaded(out model))
        {
            Pick(form, "Alpha");
            // The sample model stores this role for Alpha.
            Assert.Equal("[Alpha]\\Integrators", Text(form, "IntegrationRoleText"));
            string[] groups = null;
            // The dialog's list is captured before a group is selected.
            Harness.Answer(Harness.Do<SolraRix.SelectSecurityGroup>(d =>
            {
                ListBox list = Harness.Get<ListBox>(d, "GroupList");
                groups = list.Items.Cast<string>().ToArray();
                list.SelectedItem = "[Alpha]\\Contributors";
            }, "Ok"));
            Click(form, "ChangeIntegrationRoleBtn_Click");
            // Server-wide groups are listed ahead of the selected project's own groups.
            Assert.Equal(new[] { "[SERVER]\\Team Foundation Administrators", "[SERVER]\\Team Foundation Valid Users", "[Alpha]\\Contributors", "[Alpha]\\Integrators" }, groups);
            Save(form);
            Assert.Equal("[Alpha]\\Contributors", Read(model).SelectSingleNode("WIModel/Projects/Project[@name='Alpha']/Integration/@tfsrole").Value);

            Click(form, "RemoveIntegrationRoleBtn_Click");
            Save(form);
            Assert.Null(Read(model).SelectSingleNode("WIModel/Projects/Project[@name='Alpha']/Integration"));
        }
    }

    [Fact]
    public void TheHierarchyFieldsAreAddedToAndRemovedFromEveryTypeOfTheProject()
    {
        string model;
        using (RenvaVel.MainForm form = Loaded(out model))
        {
            Pick(form, "Alpha");
            // In the sample state Alpha already has the hierarchy fields and Beta does not.
            Assert.Equal("Included", Text(form, "HierarchyFieldsStatus"));
            Pick(form, "Beta");
            Assert.Equal(new[] { "No present", "Add them..." }, new[] { Text(form, "HierarchyFieldsStatus"), Text(form, "ChangeHierarchyFieldsBtn") });

            // Adding the fields is expected to raise no dialog, which the final empty check
            // confirms.
            Harness.Answer();
            Click(form, "ChangeHierarchyFieldsBtn_Click");
            Assert.Equal(new[] { "Included", "Remove them..." }, new[] { Text(form, "HierarchyFieldsStatus"), Text(form, "ChangeHierarchyFieldsBtn") });
            Project beta = Harness.Get<WorkItemStore>(form, "WIS").Projects["Beta"];
            // Every work item type of Beta, in the store the form holds, gains the field.
            Assert.All(beta.WorkItemTypes.Cast<WorkItemType>(), t => Assert.True(t.FieldDefinitions.Contains("Calralio.NextWI")));

            Click(form, "ChangeHierarchyFieldsBtn_Click");
            Assert.Equal("No present", Text(form, "HierarchyFieldsStatus"));
            // Adding is checked on NextWI and removal on ParentWI.
            Assert.All(beta.WorkItemTypes.Cast<WorkItemType>(), t => Assert.False(t.FieldDefinitions.Contains("Calralio.ParentWI")));
            Assert.Empty(Harness.Dialogs);
        }
    }

    [Fact]
    public void ATypeThatFailsValidationIsNotChanged()
    {
        string state = Harness.NewState();
        XmlDocument doc = Read(state);
        // Gives Beta's Bug type a String field with the NextWI reference name in advance, so
        // adding the hierarchy fields to Bug fails validation.
        XmlElement bug = (XmlElement)doc.SelectSingleNode("//Project[@name='Beta']//WORKITEMTYPE[@name='Bug']/FIELDS");
        bug.InnerXml += "<FIELD name=\"NextWI\" refname=\"Calralio.NextWI\" type=\"String\" />";
        doc.Save(state);
        using (RenvaVel.MainForm form = Start(Harness.NewWeb(), Harness.Press("OK")))
        {
            Pick(form, "Beta");
            Harness.Answer(Harness.Press("OK"));
            Click(form, "ChangeHierarchyFieldsBtn_Click");
            Assert.Contains("couldn't pass validation", Harness.Dialogs.Single());
            Assert.Equal("No present", Text(form, "HierarchyFieldsStatus"));
            // Task is checked too: after Bug fails, Task has no ParentWI field either.
            Assert.Null(Read(state).SelectSingleNode("//Project[@name='Beta']//WORKITEMTYPE[@name='Task']/FIELDS/FIELD[@refname='Calralio.ParentWI']"));
        }
    }

    [Theory]
    [InlineData("9", "Alpha\\Core", "[SERVER]\\Builders", "<RecycleBin id=\"9\" areapath=\"Alpha\\Core\" /><Integration tfsrole=\"[SERVER]\\Builders\" />")]
    [InlineData("9", "", "", "<RecycleBin id=\"9\" />")]
    [InlineData("", "Alpha\\Core", "[Alpha]\\Integrators", "<Integration tfsrole=\"[Alpha]\\Integrators\" />")]
    public void CommitProjectWritesTheProjectSettingsIntoItsElement(string item, string area, string role, string xml)
    {
        string model;
        using (RenvaVel.MainForm form = Loaded(out model))
        {
            Harness.Get<TextBox>(form, "RecycleWI").Text = item;
            Harness.Get<TextBox>(form, "RecycleArea").Text = area;
            Harness.Get<TextBox>(form, "IntegrationRoleText").Text = role;
            // The same field values are committed for both projects.
            Harness.Call(form, "CommitProject", "Alpha");
            Harness.Call(form, "CommitProject", "Beta");
            XmlElement projects = (XmlElement)Harness.Get<XmlDocument>(form, "Config").SelectSingleNode("WIModel/Projects");
            // Projects ends up holding only Alpha's element, so Beta gains none. Within it, an
            // empty field drops its attribute or element. With no recycle item, the area is not
            // written either (third row).
            Assert.Equal("<Project name=\"Alpha\">" + xml + "</Project>", projects.InnerXml);
        }
    }

    [Fact]
    public void CommitServerSettingsKeepsStoredValuesForEmptyFieldsAndAddsNewIconTypes()
    {
        Harness.NewState();
        string model = NewWeb(root =>
        {
            XmlElement settings = (XmlElement)root.SelectSingleNode("TFSSettings");
            settings.SetAttribute("login", "alice");
            settings.SetAttribute("domain", "CORP");
            root.SelectSingleNode("WIIcons").RemoveChild(root.SelectSingleNode("WIIcons/WorkItem[@type='Bug']"));
        });
        using (RenvaVel.MainForm form = Start(model, Harness.Press("OK")))
        {
            // An empty login keeps the stored value, while a non-empty domain replaces it.
            Harness.Get<TextBox>(form, "TFSLogin").Text = "";
            Harness.Get<TextBox>(form, "TFSLoginDomain").Text = "EAST";
            // A Bug row added to the grid is appended after the types already listed in WIIcons.
            Harness.Get<DataGridView>(form, "IconList").Rows.Add("Bug", "icons/Bug.ico");
            Harness.Call(form, "CommitServerSettings");
            XmlDocument config = Harness.Get<XmlDocument>(form, "Config");
            Assert.Equal("alice", config.SelectSingleNode("WIModel/TFSSettings/@login").Value);
            Assert.Equal("EAST", config.SelectSingleNode("WIModel/TFSSettings/@domain").Value);
            Assert.Equal(new[] { "Default", "Feature", "Task", "Bug" },
                config.SelectNodes("WIModel/WIIcons/WorkItem/@type").Cast<XmlNode>().Select(a => a.Value));
        }
    }

    [Theory]
    [InlineData("WorkItemChangedEvent", DeliveryType.Soap, "Alpha", "http://web/WINetwork/Service.asmx", true)]
    [InlineData("CheckinEvent", DeliveryType.Soap, "Alpha", "http://web/WINetwork/Service.asmx", false)]
    [InlineData("WorkItemChangedEvent", DeliveryType.EmailHtml, "Alpha", "http://web/WINetwork/Service.asmx", false)]
    [InlineData("WorkItemChangedEvent", DeliveryType.Soap, "Alphabet", "http://web/WINetwork/Service.asmx", false)]
    [InlineData("WorkItemChangedEvent", DeliveryType.Soap, "Alpha", "http://web/Other/Service.asmx", false)]
    public void AnAlertIsTheProjectsSoapWorkItemSubscriptionToTheService(string eventType, DeliveryType type, string project, string address, bool matched)
    {
        string model;
        using (RenvaVel.MainForm form = Loaded(out model))
        {
            // Subscribes directly through the form's event service, without the form's register
            // button.
            IEventService events = Harness.Get<IEventService>(form, "EventSvc");
            DeliveryPreference delivery = new DeliveryPreference { Type = type, Address = address, Schedule = DeliverySchedule.Immediate };
            events.SubscribeEvent(Account, eventType, string.Format("\"PortfolioProject\" = '{0}'", project), delivery);
            Project alpha = Harness.Get<WorkItemStore>(form, "WIS").Projects["Alpha"];
            // Only the first row matches. Changing the event type, the delivery type, the project
            // name (even to a longer name starting with Alpha) or the service path makes
            // GetAlertForProject return null.
            Assert.Equal(matched, Harness.Call(form, "GetAlertForProject", alpha, events.EventSubscriptions(Account)) != null);
        }
    }
}
