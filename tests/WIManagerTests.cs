/*
 * Checks the WIManager library against the sample work items. It covers the notification handler,
 * which applies network-model states to the item named in a work item changed event, and the
 * hierarchy workers the handler runs through a timestamps file. It also covers the network model's
 * rules for linking, unlinking, creating under a parent and applying templates, plus the work item
 * cache. Tests assemble small models with Model, Rules, Effort, Hierarchy and Templates, and feed
 * events made by Event. Results are read back through a newly made store and the Application event
 * log. Every test resets the sample state first, so ids 1 to 9 mean the same items in each test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using WIManager;
using Xunit;

public class WIManagerTests
{
    /// <summary>
    /// The handler as the example starts it, its log kept in a folder of its own: under Mono the
    /// event log is read from the folder this variable names when the EventLog is made.
    /// </summary>
    static WINotifyHandler Handler(XmlDocument model)
    {
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Harness.TempDir());
        return new WINotifyHandler(model);
    }

    static EventLogEntry[] Entries()
    {
        // The log is opened anew on each call on the local machine, so it reflects every entry
        // written so far. Tests read the first entry as the oldest.
        return new EventLog("Application", ".").Entries.Cast<EventLogEntry>().ToArray();
    }

    static XmlDocument Load(string path)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(path);
        return doc;
    }

    static string Example(string file)
    {
        return Path.Combine(Harness.Root, "WIManager/example", file);
    }

    /// <summary>A small model on the stand-in's server.</summary>
    static XmlDocument Model(string xml)
    {
        XmlDocument doc = new XmlDocument();
        // The given xml lands after TFSSettings inside WIModel, so a section such as NetworkModels
        // or HierarchyWorkers is a sibling of the connection settings. Those settings point at
        // port 8080 with empty credentials.
        doc.LoadXml("<WIModel version=\"1.1\"><TFSSettings url=\"http://localhost:8080\" login=\"\" password=\"\" domain=\"\" />" + xml + "</WIModel>");
        return doc;
    }

    /// <summary>A work item changed event of one string field.</summary>
    static string Event(int id, string field = "System.State", string oldValue = "Active", string newValue = "Resolved")
    {
        // The ID is both the old and the new value of System.Id, so it only names the item. For
        // example, Event(3) reports item 3 going from Active to Resolved.
        return string.Format("<WorkItemChangedEvent><CoreFields><IntegerFields><Field><ReferenceName>System.Id</ReferenceName><OldValue>{0}</OldValue><NewValue>{0}</NewValue></Field></IntegerFields>"
            + "<StringFields><Field><ReferenceName>{1}</ReferenceName><OldValue>{2}</OldValue><NewValue>{3}</NewValue></Field></StringFields></CoreFields></WorkItemChangedEvent>", id, field, oldValue, newValue);
    }

    static WorkItemStore Store()
    {
        return new TeamFoundationServer("http://localhost:8080").GetService(typeof(WorkItemStore)) as WorkItemStore;
    }

    static object Value(int id, string field)
    {
        // Reads through Store, which makes a new server object on every call, so the value is the
        // one saved on the server rather than one held by an object the test already has.
        return Store().GetWorkItem(id).Fields[field].Value;
    }

    /// <summary>The history entry of the item's latest revision.</summary>
    static string History(int id)
    {
        WorkItem wi = Store().GetWorkItem(id);
        // Revision counts from 1 while Revisions is indexed from 0, hence the minus one.
        return wi.Revisions[wi.Revision - 1].Fields["History"].Value as string;
    }

    static void Edit(int id, string field, object value)
    {
        WorkItem wi = Store().GetWorkItem(id);
        wi.Fields[field].Value = value;
        // Each call saves one revision. The Previous tests build a history of states this way.
        wi.Save();
    }

    /// <summary>The model in project Alpha, as ZenmeZa sets it.</summary>
    static WINetworkModel Net(string xml)
    {
        WorkItemStore wis = Store();
        WINetworkModel net = new WINetworkModel(wis, Model(xml));
        net.SetWIProject(wis.Projects["Alpha"]);
        return net;
    }

    /// <summary>Runs one state of one network model on an item; returns the log text.</summary>
    static string Solve(int id, string state)
    {
        // Types and projects in a model are lists joined by '$'. The state markup goes straight
        // into States.
        WINetworkModel net = Net("<NetworkModels><NetworkModel name=\"M\" projects=\"Alpha\"><WorkItem type=\"Feature$Task$Bug\"><States>" + state + "</States></WorkItem></NetworkModel></NetworkModels>");
        return net.ProcessModels(Store().GetWorkItem(id));
    }

    /// <summary>Rules from a short form: "Parent:Active OneChild" is a Parent rule whose item must be Active, then a OneChild rule on any child.</summary>
    static string Rules(string logop, string rules)
    {
        string xml = "";
        foreach (string r in rules.Split(' '))
        {
            string[] p = r.Split(':');
            // A part without a colon gives an empty State, which is a rule with no condition on
            // the item's state. A value such as Active$Resolved passes through as a list of
            // allowed states.
            string check = p.Length > 1 ? "<Field name=\"State\" current=\"" + p[1] + "\" />" : "";
            xml += string.Format("<Rule name=\"{0}\"><WorkItem type=\"Feature$Task$Bug\"><State>{1}</State></WorkItem></Rule>", p[0], check);
        }
        return string.Format("<Rules logop=\"{0}\">{1}</Rules>", logop, xml);
    }

    /// <summary>Runs the hierarchy workers through the handler on a timestamps file; returns the file as saved.</summary>
    static XmlDocument Workers(string workers, string stamps, string evt)
    {
        string path = Path.Combine(Harness.TempDir(), "TimeStamps.xml");
        // The handler gets both the loaded document and the path. The test reloads from the path
        // afterwards, so only what the handler saved back counts.
        File.WriteAllText(path, stamps);
        Assert.True(Handler(Model("<HiearchyWorkers>" + workers + "</HiearchyWorkers>")).ProcessHierarchyWorkers(evt, Load(path), path));
        return Load(path);
    }

    [Fact]
    public void TheSampleEventResolvesTheFeatureAndTheTaskSavedTogether()
    {
        Harness.NewState();
        WINotifyHandler handler = Handler(Load(Path.Combine(Harness.Root, "web/NetworkModels.xml")));
        Assert.True(handler.ProcessWIChangedAlert(File.ReadAllText(Example("WorkItemChangedEvent.xml"))));
        // Both children of Login are resolved, so Login is; the resolved task has no work left.
        Assert.Equal("Resolved", Value(2, "State"));
        Assert.Equal("WorkItem Network solver: Feature resolved", History(2));
        Assert.Equal(0.0, Value(3, "Remaining Work"));
        Assert.Equal("WorkItem Network solver: No remaining work", History(3));
        // Revision 2 on both items means one save each after the sample's first revision, with the
        // change and its history written together.
        Assert.Equal(new[] { 2, 3 }, new[] { Store().GetWorkItem(2).Revision, Store().GetWorkItem(3).Revision });
        EventLogEntry[] log = Entries();
        // One entry announces the item being solved. The second entry, of type Information, lists
        // each executed model and state on its own line.
        Assert.Equal(2, log.Length);
        Assert.Contains("solving Work Items Workflow on WorkItem [3] - Login form", log[0].Message);
        Assert.Equal(EventLogEntryType.Information, log[1].EntryType);
        Assert.Contains("Executing Workflow/Resolve the feature on Work Item [2] - Login\r\nExecuting Workflow/Resolved work on Work Item [3] - Login form\r\n", log[1].Message);
    }

    [Fact]
    public void TheSampleEventArmsTheEffortWorkerThatRunsAtOnce()
    {
        Harness.NewState();
        string stamps = Path.Combine(Harness.TempDir(), "TimeStamps.xml");
        // A copy is used, so the example file keeps its content for the other tests.
        File.Copy(Example("TimeStamps.xml"), stamps);
        WINotifyHandler handler = Handler(Load(Path.Combine(Harness.Root, "web/NetworkModels.xml")));
        Assert.True(handler.ProcessHierarchyWorkers(File.ReadAllText(Example("WorkItemChangedEvent.xml")), Load(stamps), stamps));
        // Threshold 0: armed by the state change and due at once, so the stamp is gone again;
        // the owner worker's trigger did not change.
        Assert.False(Load(stamps).DocumentElement.HasChildNodes);
        // 3 + 5 + 8 + 2 is the sum of the four leaf estimates under item 1.
        Assert.Equal(3 + 5 + 8 + 2, Value(1, "Estimate"));
        Assert.Equal(6.0, Value(1, "Remaining Work"));
        Assert.Equal("alice", Value(3, "Assigned To"));
        Assert.Contains("process Hierarchy Workers on WorkItem [3] - Login form", Entries()[0].Message);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AnUnknownWorkItemGivesFalseAndAnErrorEntry(bool workers)
    {
        Harness.NewState();
        WINotifyHandler handler = Handler(Model(""));
        string path = Path.Combine(Harness.TempDir(), "TimeStamps.xml");
        // Item 99 is not in the sample. Both entry points must report failure rather than throw,
        // and the single Error entry must name the id.
        Assert.False(workers ? handler.ProcessHierarchyWorkers(Event(99), Model(""), path) : handler.ProcessWIChangedAlert(Event(99)));
        EventLogEntry entry = Entries().Single();
        Assert.Equal(EventLogEntryType.Error, entry.EntryType);
        Assert.Contains("Exception occurred", entry.Message);
        Assert.Contains("99", entry.Message);
    }

    [Theory]
    [InlineData("", "1")]
    [InlineData("Children", "1")]
    [InlineData("Current", "2")]
    [InlineData("Parent", "3,4")]
    public void TheTriggerPicksTheParentTheItemOrItsChildren(string trigger, string changed)
    {
        // The trigger names the changed item's relation to the items acted on. With Parent, the
        // action hits 2's children 3 and 4. With Children, or with no trigger, it hits 2's parent
        // 1. With Current, it hits 2 itself.
        Harness.NewState();
        // Login (2) changed: its parent is 1, its children 3 and 4.
        string res = Solve(2, string.Format("<State name=\"S\" trigger=\"{0}\">{1}<Actions><Action name=\"Hit\"><Field name=\"Assigned To\" newvalue=\"carol\" /></Action></Actions></State>",
            trigger, Rules("OR", "OneChild Parent")));
        Assert.DoesNotContain("ERROR", res);
        // Items 1 to 7 make up the Alpha hierarchy. The list keeps the ids whose Assigned To
        // became carol.
        Assert.Equal(changed, string.Join(",", Enumerable.Range(1, 7).Where(id => (string)Value(id, "Assigned To") == "carol")));
    }

    /// <summary>
    /// On Reports: AND fails once AllChildren:Active meets the Resolved 7. OR passes through
    /// OneChild:Resolved even though the parent is not Closed. XOR passes with one true rule and
    /// one false rule, but fails when both Parent:Active and OneChild:Resolved hold.
    /// </summary>
    [Theory]
    [InlineData("AND", "AllChildren:Active$Resolved Parent:Active", true)]
    [InlineData("AND", "Parent:Active AllChildren:Active", false)]
    [InlineData("OR", "Parent:Closed OneChild:Resolved", true)]
    [InlineData("OR", "Parent:Closed OneChild:Closed", false)]
    [InlineData("XOR", "Parent:Active AllChildren:Active", true)]
    [InlineData("XOR", "Parent:Active OneChild:Resolved", false)]
    public void RulesCombineUnderTheirOperator(string logop, string rules, bool runs)
    {
        Harness.NewState();
        // Reports (5): its parent is Active, its children 6 Active and 7 Resolved.
        string res = Solve(5, "<State name=\"S\" trigger=\"Current\">" + Rules(logop, rules) + "</State>");
        // The state runs only when its rules hold, so the log either contains this line for
        // Reports or it does not.
        Assert.Equal(runs, res.Contains("Executing M/S on Work Item [5] - Reports"));
    }

    /// <summary>
    /// Resolved after Active runs. A title-only revision after Resolved still leaves Active as the
    /// previous value, so that case runs too. Closed then Resolved makes Closed the previous value,
    /// so it does not run. A title edit alone keeps the current state Active, so it does not run
    /// either.
    /// </summary>
    [Theory]
    [InlineData("Resolved", "Resolved", "Active", true)]
    [InlineData("Resolved", "Resolved", "Closed", false)]
    [InlineData("Resolved Title", "Resolved", "Active", true)]
    [InlineData("Closed Resolved", "Resolved", "Active", false)]
    [InlineData("Title", "Active", "Resolved", false)]
    public void PreviousIsTheNearestOlderRevisionWithAnotherValue(string edits, string current, string previous, bool runs)
    {
        Harness.NewState();
        // Task 6 has one revision, Active; each edit saves a state, or the title alone.
        foreach (string e in edits.Split(' '))
            Edit(6, e == "Title" ? "Title" : "State", e == "Title" ? "Renamed" : e);
        string res = Solve(6, string.Format("<State name=\"S\" trigger=\"Current\"><Fields><Field name=\"State\" current=\"{0}\" previous=\"{1}\" /></Fields>{2}</State>",
            current, previous, Rules("AND", "Parent")));
        Assert.Equal(runs, res.Contains("Executing M/S"));
    }

    [Fact]
    public void ActionsSetFieldsByTypeAndAnErrorMarksTheEntry()
    {
        Harness.NewState();
        // The six assignments cover a valid string, a valid integer and a valid double, a field
        // missing from the type, a field that can't be edited, and a value of the wrong type for
        // Estimate.
        string state = "<State name=\"S\" trigger=\"Current\">" + Rules("AND", "Parent") + "<Actions><Action name=\"Set\">"
            + "<Field name=\"Title\" newvalue=\"Renamed\" /><Field name=\"Estimate\" newvalue=\"13\" /><Field name=\"Remaining Work\" newvalue=\"4.5\" />"
            + "<Field name=\"Nope\" newvalue=\"1\" /><Field name=\"Created By\" newvalue=\"bob\" /><Field name=\"Estimate\" newvalue=\"many\" />"
            + "</Action></Actions></State>";
        // The Epic entry is reported as an unknown type, while the Task entry still runs.
        WINotifyHandler handler = Handler(Model("<NetworkModels><NetworkModel name=\"M\"><WorkItem type=\"Epic\" /><WorkItem type=\"Task\"><States>" + state + "</States></WorkItem></NetworkModel></NetworkModels>"));
        Assert.True(handler.ProcessWIChangedAlert(Event(6)));
        Assert.Equal("Renamed", Value(6, "Title"));
        // Estimate stays 13: the later value "many" is refused and does not undo the earlier
        // value.
        Assert.Equal(13, Value(6, "Estimate"));
        Assert.Equal(4.5, Value(6, "Remaining Work"));
        // Created By keeps the sample's value, root, because that edit was refused.
        Assert.Equal("root", Value(6, "Created By"));
        // The history names the action, Set, after the solver's prefix.
        Assert.Equal("WorkItem Network solver: Set", History(6));
        // All errors of the run land in the last entry, which then has the type Error.
        EventLogEntry entry = Entries().Last();
        Assert.Equal(EventLogEntryType.Error, entry.EntryType);
        Assert.Contains("ERROR: Unknown Work Item Type Epic for the model M", entry.Message);
        Assert.Contains("ERROR The field Nope in Work Item of type Task doesn't exist", entry.Message);
        Assert.Contains("ERROR The field Created By in Work Item of type Task can't be edited in the current state", entry.Message);
        Assert.Contains("ERROR The value many is of a wrong type for the field Estimate in Work Item of type Task", entry.Message);
    }

    /// <summary>
    /// Threshold 5 means five minutes between arming and running. The worker is triggered by a
    /// change of System.State and sums Estimate.
    /// </summary>
    const string Effort = "<HierarchyWorker name=\"Effort\" threshold=\"5\" projects=\"Alpha\"><Triggers><Field name=\"System.State\" /></Triggers><Fields><Field name=\"Estimate\" operation=\"sum\" /></Fields></HierarchyWorker>";

    [Theory]
    [InlineData(-1)]
    [InlineData(2)]
    [InlineData(10)]
    public void AStampIsArmedOnceAndTheWorkerRunsWhenItsThresholdPassed(int minutesAgo)
    {
        Harness.NewState();
        long tick = DateTime.Now.AddMinutes(-minutesAgo).Ticks;
        // A value of -1 starts without a stamp. The values 2 and 10 start with a stamp armed that
        // many minutes ago, its tick given in DateTime ticks.
        string stamps = minutesAgo < 0 ? "<TimeStamps />" : string.Format("<TimeStamps><Effort tick=\"{0}\" /></TimeStamps>", tick);
        XmlElement stamp = Workers(Effort, stamps, Event(3)).SelectSingleNode("TimeStamps/Effort") as XmlElement;
        // Threshold 5 minutes: a new stamp is armed, a pending one keeps its time until due.
        Assert.Equal(minutesAgo < 10, stamp != null);
        if (minutesAgo == 2)
            Assert.Equal(tick.ToString(), stamp.GetAttribute("tick"));
        // Only the 10-minute case runs the worker, which writes Login's 8. Otherwise Estimate on 2
        // stays empty.
        Assert.Equal(minutesAgo < 10 ? null : (object)8, Value(2, "Estimate"));
    }

    /// <summary>
    /// Threshold 0 makes the worker run on the same event that arms it. The leaf estimates give
    /// Login 8, Reports 10 and 18 above them. The average over the four leaves is 18 / 4 = 4.5,
    /// which the integer Estimate holds as 4. For Remaining Work the average is 10.0 / 4 = 2.5.
    /// </summary>
    [Theory]
    [InlineData("sum", "Estimate", 8, 10, 18)]
    [InlineData("avg", "Estimate", 4, 5, 4)]
    [InlineData("min", "Estimate", 3, 2, 2)]
    [InlineData("max", "Estimate", 5, 8, 8)]
    [InlineData("sum", "Remaining Work", 3.5, 6.5, 10.0)]
    [InlineData("avg", "Remaining Work", 1.75, 3.25, 2.5)]
    [InlineData("min", "Remaining Work", 1.0, 0.5, 0.5)]
    [InlineData("max", "Remaining Work", 2.5, 6.0, 6.0)]
    public void AggregatesAreRecomputedFromTheLeavesOnEveryInnerNode(string op, string field, object login, object reports, object top)
    {
        Harness.NewState();
        // Leaves: Login (2) has 3 and 4, Reports (5) has 6 and 7; both are under 1.
        Workers(string.Format("<HierarchyWorker name=\"W\" threshold=\"0\"><Triggers><Field name=\"System.State\" /></Triggers><Fields><Field name=\"{0}\" operation=\"{1}\" /></Fields></HierarchyWorker>", field, op),
            "<TimeStamps />", Event(3));
        Assert.Equal(new[] { login, reports, top }, new[] { Value(2, field), Value(5, field), Value(1, field) });
    }

    [Theory]
    [InlineData("up", "1,2")]
    [InlineData("siblings", "2,5")]
    [InlineData("down", "2,3,4")]
    public void CopyReplicatesTheFieldInItsDirection(string direction, string changed)
    {
        Harness.NewState();
        Edit(2, "Assigned To", "carol");
        Workers(string.Format("<HierarchyWorker name=\"W\" threshold=\"0\"><Triggers><Field name=\"System.AssignedTo\" /></Triggers><Fields><Field name=\"Assigned To\" operation=\"copy\" direction=\"{0}\" /></Fields></HierarchyWorker>", direction),
            "<TimeStamps />", Event(2, "System.AssignedTo", "alice", "carol"));
        // up reaches Login's parent 1, siblings reaches its sibling 5, and down reaches its
        // children 3 and 4. Item 2 itself already holds carol.
        Assert.Equal(changed, string.Join(",", Enumerable.Range(1, 7).Where(id => (string)Value(id, "Assigned To") == "carol")));
    }

    // Login (2) has a Task and a Bug, Reports (5) two Tasks.
    const string Hierarchy = "<WIHierarchy>"
        + "<WorkItem type=\"\"><Allowed><WorkItem type=\"Feature\" max=\"9\" /></Allowed></WorkItem>"
        + "<WorkItem type=\"Feature\" projects=\"Beta\"><Allowed><WorkItem type=\"Feature\" /></Allowed></WorkItem>"
        + "<WorkItem type=\"Feature\" projects=\"Alpha$Gamma\"><Allowed><WorkItem type=\"Task\" max=\"2\" />"
        + "<WorkItem type=\"Bug\"><Exceptions><WorkItem type=\"Task\" min=\"2\" /></Exceptions></WorkItem><WorkItem type=\"Epic\" /></Allowed></WorkItem>"
        + "</WIHierarchy>";

    /// <summary>
    /// An empty parent (id 0) uses the untyped entry, which allows Features. On Alpha, Login gets
    /// Task, whose max of 2 is not reached, and Bug. Reports already holds two Tasks, which both
    /// fills the Task max and triggers the Bug exception, so it gets nothing. Epic is not an Alpha
    /// type. Beta reads its own Feature entry.
    /// </summary>
    [Theory]
    [InlineData("Alpha", 0, "Feature")]
    [InlineData("Alpha", 2, "Task,Bug")]
    [InlineData("Alpha", 5, "")]
    [InlineData("Beta", 2, "Feature")]
    public void CreatableTypesFollowMaxExceptionsAndProjects(string project, int parent, string types)
    {
        Harness.NewState();
        WINetworkModel net = Net(Hierarchy);
        ArrayList wits = net.GetCreableWITs(project, net.GetWorkItem(parent));
        Assert.Equal(types, string.Join(",", wits.Cast<WorkItemType>().Select(t => t.Name)));
    }

    [Theory]
    [InlineData(2, 9, null)]
    [InlineData(3, 2, "CWC0002")]
    [InlineData(5, 6, "CWC0003")]
    [InlineData(2, 7, "CWC0001")]
    public void LinkingRefusesACycleThenTheRulesThenAnItemWithAParent(int parent, int son, string code)
    {
        Harness.NewState();
        WINetworkModel net = Net(Hierarchy);
        // Cycle, rules and parent are checked in that order. 3 is under 2, so 2 under 3 gives
        // CWC0002. 6 is under 5, yet the full Task list of 5 is refused first with CWC0003. 7
        // already has parent 5, so it gives CWC0001.
        Exception x = Record.Exception(() => net.CanLinkWorkItems("Alpha", net.GetWorkItem(parent), net.GetWorkItem(son)));
        // Substring keeps the seven-character code at the start of the message.
        Assert.Equal(code, x == null ? null : x.Message.Substring(0, 7));
    }

    [Fact]
    public void AnItemSetAsRootIsLinkedAndUnlinkedAsARoot()
    {
        Harness.NewState();
        // ParentWI -1 marks an item as a root, the value SetAsRoot saves in the ZenmeZa tests.
        Edit(9, "ParentWI", -1);
        WINetworkModel net = Net(Hierarchy);
        WorkItem son = net.GetWorkItem(9);
        net.CanLinkWorkItems("Alpha", net.GetWorkItem(2), son);
        // Not linked, so there is nothing to unlink: no CWC0004, and the item is left as it is.
        net.UnlinkWorkItem(son, WINetworkModel.WMAction.WMA_SAVE);
        Assert.Equal(-1, Value(9, "ParentWI"));
    }

    [Theory]
    [InlineData(8, true, true)]
    [InlineData(2, false, true)]
    [InlineData(8, true, false)]
    public void AChildIsAppendedToTheSiblingChain(int parent, bool save, bool valid)
    {
        Harness.NewState();
        WINetworkModel net = Net("");
        WorkItem par = net.GetWorkItem(parent), son = net.GetWorkItem(9);
        // An empty title makes the son invalid.
        if (!valid)
            son.Title = "";
        // An invalid son is refused before anything is saved.
        Assert.Equal(valid, net.AddChildWorkItem(par, son, save));
        // The recycle bin (8) is empty, so 9 becomes its first child; Login's last child is 4.
        Assert.Equal(9, parent == 8 ? net.GetFieldFirstChildWI(par) : net.GetFieldNextWI(net.GetWorkItem(4)));
        Assert.Equal(parent, net.GetFieldParentWI(son));
        // Server fields change only for a valid son with save set. 8's FirstChildWI also stays 0
        // when the parent is Login.
        Assert.Equal(save && valid ? parent : 0, Value(9, "ParentWI"));
        Assert.Equal(save && valid ? 9 : 0, Value(8, "FirstChildWI"));
    }

    [Theory]
    [InlineData(3, WINetworkModel.WMAction.WMA_SAVE, "")]
    [InlineData(4, WINetworkModel.WMAction.WMA_TORECYCLE, "3,4")] // also UP_PARENT, the same value
    [InlineData(4, WINetworkModel.WMAction.WMA_NOTHING, "")]
    public void UnlinkClosesTheChainThenSavesQueuesOrLeavesTheItems(int son, WINetworkModel.WMAction action, string queued)
    {
        Harness.NewState();
        WINetworkModel net = Net("");
        WorkItem parent = net.GetWorkItem(2), first = net.GetWorkItem(3);
        // Unlinking 3 moves Login's FirstChildWI to 4. Unlinking 4 sets 3's NextWI to 0. The
        // unlinked item's ParentWI becomes 0 in memory for every action.
        net.UnlinkWorkItem(net.GetWorkItem(son), action);
        // 3 is Login's first child, followed by 4: the parent or the previous sibling skips the item.
        Assert.Equal(son == 3 ? 4 : 0, son == 3 ? net.GetFieldFirstChildWI(parent) : net.GetFieldNextWI(first));
        Assert.Equal(0, net.GetFieldParentWI(net.GetWorkItem(son)));
        // With WMA_TORECYCLE, both changed items, the previous sibling 3 and the unlinked 4, are
        // queued in m_ToRecycle. The other actions queue nothing.
        Assert.Equal(queued, string.Join(",", net.m_ToRecycle.Select(wi => wi.Id)));
        bool saved = action == WINetworkModel.WMAction.WMA_SAVE;
        // Saving writes 4 as 2's first child, and 0 as both 3's next link and the son's parent.
        // Otherwise the server keeps 3, 4 and 2.
        Assert.Equal(saved ? new object[] { 4, 0, 0 } : new object[] { 3, 4, 2 }, new[] { Value(2, "FirstChildWI"), Value(3, "NextWI"), Value(son, "ParentWI") });
    }

    /// <summary>
    /// T applies to Alpha and Gamma and is a Feature holding two Tasks. Any has an empty project
    /// list and applies to every project.
    /// </summary>
    const string Templates = "<WITemplates>"
        + "<WITemplate name=\"T\" info=\"i\" projects=\"Alpha$Gamma\"><WorkItem type=\"Feature\"><Fields><Field name=\"Title\" value=\"New feature\" /></Fields>"
        + "<WorkItem type=\"Task\"><Fields><Field name=\"Title\" value=\"Design\" /><Field name=\"Estimate\" value=\"2\" /></Fields></WorkItem>"
        + "<WorkItem type=\"Task\"><Fields><Field name=\"Title\" value=\"Test\" /></Fields></WorkItem></WorkItem></WITemplate>"
        + "<WITemplate name=\"Any\" projects=\"\"><WorkItem type=\"Task\" /></WITemplate>"
        + "</WITemplates>";

    [Fact]
    public void TemplatesAreOfferedByProjectAndRootType()
    {
        Harness.NewState();
        WINetworkModel net = Net(Templates);
        WITemplate t = net.m_WITemplates["T"];
        // Project names match only as whole names, so Alph does not match Alpha.
        Assert.Equal(new[] { true, true, false, false }, new[] { "Alpha", "Gamma", "Alph", "Beta" }.Select(t.IsForProject));
        Assert.True(net.m_WITemplates["Any"].IsForProject("Beta"));
        WorkItemTypeCollection types = Store().Projects["Alpha"].WorkItemTypes;
        // A type list qualifies when it holds the template's root type, Feature.
        Assert.True(t.IsRootOfType(new ArrayList { types["Task"], types["Feature"] }));
        Assert.False(t.IsRootOfType(new ArrayList { types["Task"], types["Bug"] }));
    }

    [Fact]
    public void ApplyTemplateCreatesItsItemsUnderTheParent()
    {
        Harness.NewState();
        WINetworkModel net = Net(Templates);
        List<string> made = new List<string>();
        net.CreateFromWI = (wi, parent) =>
        {
            // Records each item with its parent's title. The test returns the item unchanged.
            made.Add(string.Format("{0} {1} {2} {3} under {4}", wi.Type.Name, wi.Title, wi.Fields["Estimate"].Value, wi.AreaPath, ((WorkItem)parent).Title));
            return wi;
        };
        WorkItem root = net.ApplyTemplate(net.m_WITemplates["T"], net.GetWorkItem(2)) as WorkItem;
        Assert.Equal("New feature", root.Title);
        // Every item takes Login's area path and only Design has an Estimate. The tasks are made
        // under the new Feature, not under Login.
        Assert.Equal(new[] { "Feature New feature  Alpha\\Core\\UI under Login", "Task Design 2 Alpha\\Core\\UI under New feature", "Task Test  Alpha\\Core\\UI under New feature" }, made);
        // The three new items sit in m_WIPool with Id 0, still unsaved.
        Assert.Equal(3, net.m_WIPool.Count(wi => wi.Id == 0));
    }

    [Fact]
    public void TheCacheKeepsItemsAndSaveGathersTheErrors()
    {
        Harness.NewState();
        WorkItemStore wis = Store();
        WICache cache = new WICache(wis, true, false);
        WorkItem edited = cache.Get(6);
        // The cache hands back the same object for an id it holds, and null for an id the server
        // lacks.
        Assert.Same(edited, cache.Get(6));
        Assert.Null(cache.Get(99));
        edited.Title = "Changed";
        cache.Get(7).Title = "Stale";
        Edit(7, "Title", "Changed elsewhere");
        cache.Create(wis.Projects["Alpha"].WorkItemTypes["Task"]);
        string res = "";
        // Save carries on past failures and appends a message for each one to res. Item 6's change
        // still reaches the server.
        cache.Save(ref res);
        // The new task has no title; item 7 changed on the server since it was read.
        Assert.Contains("Can't Save Work Item 0 because it's not valid", res);
        Assert.Contains("TF26201", res);
        Assert.Equal("Changed", Value(6, "Title"));
        // Item 7's edit from the cache does not overwrite the change saved elsewhere.
        Assert.Equal("Changed elsewhere", Value(7, "Title"));
    }
}
