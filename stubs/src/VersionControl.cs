// Stand-in for the Team Foundation version control client (see TeamFoundationServer.cs).
// State: VersionControl holds
// - Changesets/Changeset (id, owner, date, comment), each with its Change elements (item, change =
//   add, edit, branch or merge; folder="true" for a folder; from and version for a branch or a
//   merge: the source item and the source changeset; a file's content as text). An item's content
//   at a version is that of its last change up to that changeset; nothing is ever deleted. The
//   branch and merge changes are the merge history.
// - Workspaces/Workspace (name, owner, computer) with Mapping (item), Have (item, version: what
//   Get last brought), PendingChange (item, change, folder, from, version, content) and Conflict
//   (id, item, from, version). A workspace with no computer attribute is on whichever machine
//   reads the state, so a shipped state works anywhere.
// - Labels/Label (name, owner, scope, comment, date) with Item (item, version).
// A merge takes each change of the source changesets not yet in the target's history. It
// conflicts when the target changed on its own: its content is neither the source's content
// before that changeset nor the merged one. Check-in refuses unresolved conflicts. The stand-in
// has no local files and no check-in policies or notes: Get only records the versions it brings,
// and the evaluation of a check-in reports its conflicts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public enum RecursionType { None, OneLevel, Full }
    public enum DeletedState { NonDeleted }
    public enum ItemType { Any, Folder, File }
    public enum GetOptions { None, Overwrite }
    public enum LockLevel { None }
    [Flags] public enum MergeOptions { None = 0, ForceMerge = 1, Baseless = 2 }
    public enum SeverityType { Error, Warning }
    public enum LabelChildOption { Fail, Replace }
    public enum WorkItemCheckinAction { Associate, Resolve }
    public enum CheckinEvaluationOptions { Policies }
    /// <summary>In a merge, yours is the target's content and theirs the source's.</summary>
    public enum Resolution { None, AcceptYours, AcceptTheirs }

    public class VersionControlServer
    {
        private readonly TeamFoundationServer m_TFS;

        internal VersionControlServer(TeamFoundationServer tfs)
        {
            m_TFS = tfs;
            // Connecting fails here for a server this machine doesn't hold.
            ServerState st = tfs.State;
        }

        internal ServerState State { get { return m_TFS.State; } }
        internal XmlElement Root { get { return State.Section(State.Root, "VersionControl"); } }
        internal string UserName { get { return m_TFS.AuthenticatedUserName; } }
        internal WorkItemStore Store { get { return (WorkItemStore)m_TFS.GetService(typeof(WorkItemStore)); } }

        public TeamProject[] GetAllTeamProjects(bool refresh)
        {
            List<TeamProject> res = new List<TeamProject>();
            foreach (XmlElement el in State.Root.SelectNodes("Projects/Project"))
                res.Add(new TeamProject(el));
            return res.ToArray();
        }

        public TeamProject GetTeamProject(string name)
        {
            XmlElement el = State.FindProject(name);
            if (el == null)
                throw new ArgumentException(string.Format("The team project {0} does not exist.", name));
            return new TeamProject(el);
        }

        /// <summary>The project named by the path's first segment: "$/Proj/Main" gives Proj.</summary>
        public TeamProject GetTeamProjectForServerPath(string serverPath)
        {
            string[] parts = serverPath.Split('/');
            if (parts.Length < 2 || parts[0] != "$")
                throw new ArgumentException(string.Format("{0} is not a server path.", serverPath));
            return GetTeamProject(parts[1]);
        }

        /// <summary>The item at the path, or the items just under it for a path ending in "/*".</summary>
        public ItemSet GetItems(string path)
        {
            if (path.EndsWith("/*"))
            {
                string folder = path.Substring(0, path.Length - 2);
                List<Item> res = new List<Item>();
                foreach (Item item in GetItems(folder, VersionSpec.Latest, RecursionType.OneLevel, DeletedState.NonDeleted, ItemType.Any).Items)
                    if (!string.Equals(item.ServerItem, folder, StringComparison.OrdinalIgnoreCase))
                        res.Add(item);
                return new ItemSet(res.ToArray());
            }
            return GetItems(path, VersionSpec.Latest, RecursionType.None, DeletedState.NonDeleted, ItemType.Any);
        }

        /// <summary>The path's item first, then those under it in path order.</summary>
        public ItemSet GetItems(string path, VersionSpec version, RecursionType recursion, DeletedState deletedState, ItemType itemType)
        {
            List<Item> res = new List<Item>();
            foreach (KeyValuePair<string, XmlElement> it in ItemsAt(version.ToChangeset(this, false)))
                if (Under(it.Key, path, recursion))
                {
                    Item item = new Item(it.Value);
                    if (itemType == ItemType.Any || item.ItemType == itemType)
                        res.Add(item);
                }
            res.Sort(delegate(Item a, Item b) { return string.CompareOrdinal(a.ServerItem, b.ServerItem); });
            return new ItemSet(res.ToArray());
        }

        public Item GetItem(string path)
        {
            Item[] items = GetItems(path).Items;
            if (items.Length == 0)
                throw new ArgumentException(string.Format("The item {0} does not exist at the specified version.", path));
            return items[0];
        }

        /// <summary>
        /// Changesets touching the path, newest first. Both ends of the range are optional and
        /// inclusive; user, when given, keeps only that owner's changesets.
        /// </summary>
        public IEnumerable QueryHistory(string path, VersionSpec version, int deletionId, RecursionType recursion, string user, VersionSpec versionFrom, VersionSpec versionTo, int maxCount, bool includeChanges, bool slotMode)
        {
            int last = version.ToChangeset(this, false);
            if (versionTo != null)
                last = Math.Min(last, versionTo.ToChangeset(this, false));
            int first = versionFrom == null ? 1 : versionFrom.ToChangeset(this, true);
            List<Changeset> res = new List<Changeset>();
            XmlNodeList all = Root.SelectNodes("Changesets/Changeset");
            for (int i = all.Count - 1; i >= 0 && res.Count < maxCount; i--)
            {
                XmlElement cs = (XmlElement)all[i];
                int id = int.Parse(cs.GetAttribute("id"));
                if (id < first || id > last)
                    continue;
                if (user != null && !string.Equals(cs.GetAttribute("owner"), user, StringComparison.OrdinalIgnoreCase))
                    continue;
                foreach (XmlElement ch in cs.SelectNodes("Change"))
                    if (Under(ch.GetAttribute("item"), path, recursion))
                    {
                        res.Add(new Changeset(this, cs));
                        break;
                    }
            }
            return res.ToArray();
        }

        /// <summary>
        /// Changesets of the source with a change that the target's history does not hold yet,
        /// oldest first.
        /// </summary>
        public MergeCandidate[] GetMergeCandidates(string sourcePath, string targetPath, RecursionType recursion)
        {
            List<MergeCandidate> res = new List<MergeCandidate>();
            foreach (XmlElement cs in Root.SelectNodes("Changesets/Changeset"))
            {
                int id = int.Parse(cs.GetAttribute("id"));
                foreach (XmlElement ch in cs.SelectNodes("Change"))
                {
                    string item = ch.GetAttribute("item");
                    if (Under(item, sourcePath, recursion) && !InHistory(ch, id, targetPath + item.Substring(sourcePath.Length)))
                    {
                        res.Add(new MergeCandidate(new Changeset(this, cs)));
                        break;
                    }
                }
            }
            return res.ToArray();
        }

        public Changeset GetChangeset(int changesetId)
        {
            XmlElement cs = FindChangeset(changesetId);
            if (cs == null)
                throw new ArgumentException(string.Format("The changeset {0} does not exist.", changesetId));
            return new Changeset(this, cs);
        }

        /// <summary>A null argument matches every workspace.</summary>
        public Workspace[] QueryWorkspaces(string workspaceName, string workspaceOwner, string computer)
        {
            List<Workspace> res = new List<Workspace>();
            foreach (XmlElement el in Root.SelectNodes("Workspaces/Workspace"))
                if ((workspaceName == null || string.Equals(el.GetAttribute("name"), workspaceName, StringComparison.OrdinalIgnoreCase))
                    && (workspaceOwner == null || string.Equals(el.GetAttribute("owner"), workspaceOwner, StringComparison.OrdinalIgnoreCase))
                    && (computer == null || !el.HasAttribute("computer") || string.Equals(el.GetAttribute("computer"), computer, StringComparison.OrdinalIgnoreCase)))
                    res.Add(new Workspace(this, el.GetAttribute("name"), el.GetAttribute("owner")));
            return res.ToArray();
        }

        public Workspace GetWorkspace(string workspaceName, string workspaceOwner)
        {
            Workspace[] ws = QueryWorkspaces(workspaceName, workspaceOwner, null);
            if (ws.Length == 0)
                throw new ArgumentException(string.Format("The workspace {0};{1} does not exist.", workspaceName, workspaceOwner));
            return ws[0];
        }

        /// <summary>
        /// Labels the items of the specs at their versions; an excluding spec takes its items out.
        /// A label of that name and scope is refused with Fail, and with Replace keeps its other
        /// items while those of the specs take their new versions.
        /// </summary>
        public void CreateLabel(VersionControlLabel label, LabelItemSpec[] items, LabelChildOption options)
        {
            ServerState st = State;
            XmlElement labels = st.Section(Root, "Labels");
            XmlElement el = null;
            foreach (XmlElement l in labels.SelectNodes("Label"))
                if (string.Equals(l.GetAttribute("name"), label.Name, StringComparison.OrdinalIgnoreCase) && l.GetAttribute("scope") == label.Scope)
                    el = l;
            if (el != null && options == LabelChildOption.Fail)
                throw new InvalidOperationException(string.Format("The label {0} already exists in {1}.", label.Name, label.Scope));
            if (el == null)
            {
                el = st.Doc.CreateElement("Label");
                el.SetAttribute("name", label.Name);
                el.SetAttribute("scope", label.Scope);
                labels.AppendChild(el);
            }
            el.SetAttribute("owner", label.OwnerName);
            el.SetAttribute("comment", label.Comment);
            el.SetAttribute("date", DateTime.Now.ToString("s"));
            foreach (LabelItemSpec spec in items)
            {
                int version = spec.Version.ToChangeset(this, false);
                foreach (KeyValuePair<string, XmlElement> it in ItemsAt(version))
                {
                    if (!Under(it.Key, spec.ItemSpec.Item, spec.ItemSpec.RecursionType))
                        continue;
                    foreach (XmlElement li in el.SelectNodes("Item"))
                        if (li.GetAttribute("item") == it.Key)
                        {
                            el.RemoveChild(li);
                            break;
                        }
                    if (spec.Exclude)
                        continue;
                    XmlElement ne = st.Doc.CreateElement("Item");
                    ne.SetAttribute("item", it.Key);
                    ne.SetAttribute("version", ((XmlElement)it.Value.ParentNode).GetAttribute("id"));
                    el.AppendChild(ne);
                }
            }
            st.Save();
        }

        internal static bool Under(string item, string path, RecursionType recursion)
        {
            if (string.Equals(item, path, StringComparison.OrdinalIgnoreCase))
                return true;
            if (recursion == RecursionType.None || !item.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase))
                return false;
            return recursion == RecursionType.Full || item.IndexOf('/', path.Length + 1) < 0;
        }

        internal int LatestChangeset
        {
            get
            {
                XmlElement cs = Root.SelectSingleNode("Changesets/Changeset[last()]") as XmlElement;
                return cs == null ? 0 : int.Parse(cs.GetAttribute("id"));
            }
        }

        internal XmlElement FindChangeset(int id)
        {
            return Root.SelectSingleNode(string.Format("Changesets/Changeset[@id='{0}']", id)) as XmlElement;
        }

        /// <summary>Every item that exists at the version, with its last change up to it.</summary>
        internal SortedDictionary<string, XmlElement> ItemsAt(int version)
        {
            SortedDictionary<string, XmlElement> res = new SortedDictionary<string, XmlElement>(StringComparer.OrdinalIgnoreCase);
            foreach (XmlElement cs in Root.SelectNodes("Changesets/Changeset"))
            {
                if (int.Parse(cs.GetAttribute("id")) > version)
                    break;
                foreach (XmlElement ch in cs.SelectNodes("Change"))
                    res[ch.GetAttribute("item")] = ch;
            }
            return res;
        }

        /// <summary>The item's last change up to the version, or null when it did not exist then.</summary>
        internal XmlElement ChangeAt(string item, int version)
        {
            XmlElement res;
            return ItemsAt(version).TryGetValue(item, out res) ? res : null;
        }

        /// <summary>
        /// Whether the change (of changeset id) already stands in the target item's history: the
        /// change came from the target, or the target was branched or merged from the item at
        /// that changeset or a later one.
        /// </summary>
        internal bool InHistory(XmlElement change, int id, string target)
        {
            string item = change.GetAttribute("item");
            if (string.Equals(change.GetAttribute("from"), target, StringComparison.OrdinalIgnoreCase))
                return true;
            foreach (XmlElement ch in Root.SelectNodes("Changesets/Changeset/Change[@from]"))
                if (string.Equals(ch.GetAttribute("item"), target, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(ch.GetAttribute("from"), item, StringComparison.OrdinalIgnoreCase)
                    && int.Parse(ch.GetAttribute("version")) >= id)
                    return true;
            return false;
        }

        /// <summary>
        /// Whether one path was branched from the other, or their parents were with the same name
        /// below: branching $/P/Main to $/P/Dev relates $/P/Main/a.cs and $/P/Dev/a.cs.
        /// </summary>
        internal bool Related(string source, string target)
        {
            while (true)
            {
                foreach (XmlElement ch in Root.SelectNodes("Changesets/Changeset/Change[@change='branch']"))
                {
                    string item = ch.GetAttribute("item"), from = ch.GetAttribute("from");
                    if ((string.Equals(item, target, StringComparison.OrdinalIgnoreCase) && string.Equals(from, source, StringComparison.OrdinalIgnoreCase))
                        || (string.Equals(item, source, StringComparison.OrdinalIgnoreCase) && string.Equals(from, target, StringComparison.OrdinalIgnoreCase)))
                        return true;
                }
                int s = source.LastIndexOf('/'), t = target.LastIndexOf('/');
                if (s < 0 || t < 0 || !string.Equals(source.Substring(s), target.Substring(t), StringComparison.OrdinalIgnoreCase))
                    return false;
                source = source.Substring(0, s);
                target = target.Substring(0, t);
            }
        }
    }

    public class TeamProject
    {
        private readonly XmlElement m_Element;
        internal TeamProject(XmlElement el) { m_Element = el; }
        public string Name { get { return m_Element.GetAttribute("name"); } }
        public Uri ArtifactUri { get { return new Uri(m_Element.GetAttribute("uri")); } }
        public string ServerItem { get { return "$/" + Name; } }
    }

    public class Item
    {
        internal Item(XmlElement change)
        {
            ServerItem = change.GetAttribute("item");
            ItemType = change.GetAttribute("folder") == "true" ? ItemType.Folder : ItemType.File;
        }
        public string ServerItem { get; private set; }
        public ItemType ItemType { get; private set; }
    }

    public class ItemSet
    {
        internal ItemSet(Item[] items) { Items = items; }
        public Item[] Items { get; private set; }
    }

    /// <summary>A version: turned into a changeset ID against the server's history.</summary>
    public abstract class VersionSpec
    {
        public static readonly VersionSpec Latest = new LatestVersionSpec();

        /// <summary>
        /// The changeset the version stands for; as the start of a range (from) a date gives the
        /// first changeset made at or after it, otherwise the last one made up to it.
        /// </summary>
        internal abstract int ToChangeset(VersionControlServer vc, bool from);

        private class LatestVersionSpec : VersionSpec
        {
            internal override int ToChangeset(VersionControlServer vc, bool from) { return vc.LatestChangeset; }
        }
    }

    public class ChangesetVersionSpec : VersionSpec
    {
        public ChangesetVersionSpec(int changeset) { ChangesetId = changeset; }
        internal int ChangesetId { get; private set; }
        internal override int ToChangeset(VersionControlServer vc, bool from) { return ChangesetId; }
    }

    public class DateVersionSpec : VersionSpec
    {
        public DateVersionSpec(DateTime date) { Date = date; }
        internal DateTime Date { get; private set; }
        internal override int ToChangeset(VersionControlServer vc, bool from)
        {
            int res = from ? int.MaxValue : 0;
            foreach (XmlElement cs in vc.Root.SelectNodes("Changesets/Changeset"))
            {
                DateTime date = DateTime.Parse(cs.GetAttribute("date"), CultureInfo.InvariantCulture);
                int id = int.Parse(cs.GetAttribute("id"));
                if (from && date >= Date)
                    return id;
                if (!from && date <= Date)
                    res = id;
            }
            return res;
        }
    }

    public class Changeset
    {
        private readonly VersionControlServer m_VC;
        private WorkItem[] m_WorkItems;

        internal Changeset(VersionControlServer vc, XmlElement el)
        {
            m_VC = vc;
            ChangesetId = int.Parse(el.GetAttribute("id"));
            Comment = el.GetAttribute("comment");
            Owner = el.GetAttribute("owner");
            CreationDate = DateTime.Parse(el.GetAttribute("date"), CultureInfo.InvariantCulture);
        }

        public int ChangesetId { get; private set; }
        public string Comment { get; private set; }
        public string Owner { get; private set; }
        public DateTime CreationDate { get; private set; }

        /// <summary>The work items holding a "Fixed in Changeset" link to this changeset.</summary>
        public WorkItem[] WorkItems
        {
            get
            {
                if (m_WorkItems == null)
                {
                    List<WorkItem> res = new List<WorkItem>();
                    string uri = Workspace.ChangesetUri(ChangesetId);
                    foreach (XmlElement el in m_VC.State.Root.SelectNodes("WorkItems/WorkItem"))
                        foreach (XmlElement l in el.SelectNodes("Links/External"))
                            if (l.GetAttribute("type") == Workspace.FixedInChangeset && l.GetAttribute("uri") == uri)
                            {
                                res.Add(m_VC.Store.GetWorkItem(int.Parse(el.GetAttribute("id"))));
                                break;
                            }
                    m_WorkItems = res.ToArray();
                }
                return m_WorkItems;
            }
        }
    }

    public class MergeCandidate
    {
        internal MergeCandidate(Changeset cs) { Changeset = cs; }
        public Changeset Changeset { get; private set; }
    }

    public class Workspace
    {
        internal const string FixedInChangeset = "Fixed in Changeset";
        private readonly VersionControlServer m_VC;
        private readonly string m_Owner;

        internal Workspace(VersionControlServer vc, string name, string owner)
        {
            m_VC = vc;
            Name = name;
            m_Owner = owner;
        }

        public string Name { get; private set; }

        internal static string ChangesetUri(int id) { return "vstfs:///VersionControl/Changeset/" + id; }

        /// <summary>Found again on each call, so a reloaded state is seen.</summary>
        private XmlElement Element
        {
            get
            {
                foreach (XmlElement el in m_VC.Root.SelectNodes("Workspaces/Workspace"))
                    if (string.Equals(el.GetAttribute("name"), Name, StringComparison.OrdinalIgnoreCase)
                        && string.Equals(el.GetAttribute("owner"), m_Owner, StringComparison.OrdinalIgnoreCase))
                        return el;
                throw new InvalidOperationException(string.Format("The workspace {0};{1} does not exist.", Name, m_Owner));
            }
        }

        private bool IsMapped(XmlElement ws, string path)
        {
            foreach (XmlElement m in ws.SelectNodes("Mapping"))
                if (VersionControlServer.Under(path, m.GetAttribute("item"), RecursionType.Full))
                    return true;
            return false;
        }

        private static XmlElement Find(XmlElement ws, string name, string item)
        {
            foreach (XmlElement el in ws.SelectNodes(name))
                if (string.Equals(el.GetAttribute("item"), item, StringComparison.OrdinalIgnoreCase))
                    return el;
            return null;
        }

        /// <summary>
        /// Brings the items under the paths to the version, counting those whose version changes;
        /// an item with a pending change is left as it is, and a path outside the mappings fails.
        /// </summary>
        public GetStatus Get(string[] items, VersionSpec version, RecursionType recursion, GetOptions options)
        {
            ServerState st = m_VC.State;
            XmlElement ws = Element;
            GetStatus res = new GetStatus();
            SortedDictionary<string, XmlElement> all = m_VC.ItemsAt(version.ToChangeset(m_VC, false));
            foreach (string path in items)
            {
                if (!IsMapped(ws, path))
                {
                    res.Failures.Add(new Failure(SeverityType.Error, string.Format("{0} is not mapped in the workspace {1}.", path, Name)));
                    continue;
                }
                foreach (KeyValuePair<string, XmlElement> it in all)
                {
                    if (!VersionControlServer.Under(it.Key, path, recursion) || Find(ws, "PendingChange", it.Key) != null)
                        continue;
                    string have = ((XmlElement)it.Value.ParentNode).GetAttribute("id");
                    XmlElement h = Find(ws, "Have", it.Key);
                    if (h != null && h.GetAttribute("version") == have)
                        continue;
                    if (h == null)
                    {
                        h = st.Doc.CreateElement("Have");
                        h.SetAttribute("item", it.Key);
                        ws.AppendChild(h);
                    }
                    h.SetAttribute("version", have);
                    res.NumOperations++;
                }
            }
            st.Save();
            return res;
        }

        /// <summary>
        /// Pends the changes of the source changesets in the range onto the target: each change
        /// not yet in the target's history (ForceMerge takes it again unless the target already
        /// holds that content), between branches related by a branch unless Baseless. Yours is
        /// the target's content (pending or latest), theirs the source's at the changeset and the
        /// base the source's before it: theirs is taken when yours is the base, and otherwise
        /// yours stays and the item conflicts.
        /// </summary>
        public GetStatus Merge(string sourcePath, string targetPath, VersionSpec versionFrom, VersionSpec versionTo, LockLevel lockLevel, RecursionType recursion, MergeOptions mergeOptions)
        {
            ServerState st = m_VC.State;
            XmlElement ws = Element;
            GetStatus res = new GetStatus();
            if (!IsMapped(ws, targetPath))
                res.Failures.Add(new Failure(SeverityType.Error, string.Format("{0} is not mapped in the workspace {1}.", targetPath, Name)));
            else if (m_VC.ChangeAt(sourcePath, m_VC.LatestChangeset) == null)
                res.Failures.Add(new Failure(SeverityType.Error, string.Format("The item {0} does not exist.", sourcePath)));
            else if ((mergeOptions & MergeOptions.Baseless) == 0 && !m_VC.Related(sourcePath, targetPath))
                res.Failures.Add(new Failure(SeverityType.Error, string.Format("There is no branch relationship between {0} and {1}.", sourcePath, targetPath)));
            if (res.NumFailures > 0)
                return res;
            int first = versionFrom == null ? 1 : versionFrom.ToChangeset(m_VC, true);
            int last = versionTo == null ? m_VC.LatestChangeset : versionTo.ToChangeset(m_VC, false);
            foreach (XmlElement cs in m_VC.Root.SelectNodes("Changesets/Changeset"))
            {
                int id = int.Parse(cs.GetAttribute("id"));
                if (id < first || id > last)
                    continue;
                foreach (XmlElement ch in cs.SelectNodes("Change"))
                {
                    string item = ch.GetAttribute("item");
                    if (!VersionControlServer.Under(item, sourcePath, recursion))
                        continue;
                    string target = targetPath + item.Substring(sourcePath.Length);
                    bool folder = ch.GetAttribute("folder") == "true";
                    XmlElement pending = Find(ws, "PendingChange", target);
                    XmlElement latest = m_VC.ChangeAt(target, m_VC.LatestChangeset);
                    string yours = pending != null ? pending.InnerText : (latest != null ? latest.InnerText : null);
                    string theirs = ch.InnerText;
                    if (m_VC.InHistory(ch, id, target) && ((mergeOptions & MergeOptions.ForceMerge) == 0 || yours == theirs))
                        continue;
                    if (folder && (latest != null || pending != null))
                        continue;
                    XmlElement before = m_VC.ChangeAt(item, id - 1);
                    string baseText = before == null ? null : before.InnerText;
                    bool conflict = yours != null && yours != theirs && yours != baseText;
                    if (pending == null)
                    {
                        pending = st.Doc.CreateElement("PendingChange");
                        pending.SetAttribute("item", target);
                        ws.AppendChild(pending);
                    }
                    pending.SetAttribute("change", "merge");
                    if (folder)
                        pending.SetAttribute("folder", "true");
                    pending.SetAttribute("from", item);
                    pending.SetAttribute("version", id.ToString());
                    pending.InnerText = conflict ? yours : theirs;
                    if (conflict)
                    {
                        XmlElement c = Find(ws, "Conflict", target);
                        if (c == null)
                        {
                            c = st.Doc.CreateElement("Conflict");
                            c.SetAttribute("id", st.NextId(ws).ToString());
                            c.SetAttribute("item", target);
                            ws.AppendChild(c);
                        }
                        c.SetAttribute("from", item);
                        c.SetAttribute("version", id.ToString());
                        res.NumConflicts++;
                    }
                    else
                        res.NumOperations++;
                }
            }
            st.Save();
            return res;
        }

        public PendingChange[] GetPendingChanges()
        {
            List<PendingChange> res = new List<PendingChange>();
            foreach (XmlElement el in Element.SelectNodes("PendingChange"))
                res.Add(new PendingChange(el.GetAttribute("item")));
            return res.ToArray();
        }

        /// <summary>The unresolved conflicts on the paths (and under them when recursive).</summary>
        public Conflict[] QueryConflicts(string[] pathFilters, bool recursive)
        {
            List<Conflict> res = new List<Conflict>();
            foreach (XmlElement el in Element.SelectNodes("Conflict"))
                foreach (string path in pathFilters)
                    if (VersionControlServer.Under(el.GetAttribute("item"), path, recursive ? RecursionType.Full : RecursionType.None))
                    {
                        res.Add(new Conflict(el));
                        break;
                    }
            return res.ToArray();
        }

        /// <summary>
        /// Resolves the conflict as its Resolution says: AcceptYours keeps the target's content,
        /// AcceptTheirs takes the source's. The pending merge stays, to be checked in.
        /// </summary>
        public void ResolveConflict(Conflict conflict)
        {
            if (conflict.Resolution == Resolution.None)
                throw new InvalidOperationException(string.Format("No resolution is chosen for the conflict on {0}.", conflict.ServerItem));
            ServerState st = m_VC.State;
            XmlElement ws = Element;
            XmlElement c = ws.SelectSingleNode(string.Format("Conflict[@id='{0}']", conflict.ConflictId)) as XmlElement;
            if (c == null)
                throw new InvalidOperationException(string.Format("The conflict on {0} no longer exists.", conflict.ServerItem));
            if (conflict.Resolution == Resolution.AcceptTheirs)
                Find(ws, "PendingChange", conflict.ServerItem).InnerText = m_VC.ChangeAt(conflict.SourceServerItem, conflict.SourceVersion).InnerText;
            ws.RemoveChild(c);
            st.Save();
            conflict.IsResolved = true;
        }

        /// <summary>Drops the pending changes under the items, and their conflicts; returns how many.</summary>
        public int Undo(string[] items, RecursionType recursion, bool updateDisk)
        {
            ServerState st = m_VC.State;
            XmlElement ws = Element;
            int res = 0;
            List<XmlElement> all = new List<XmlElement>();
            foreach (XmlElement el in ws.SelectNodes("PendingChange|Conflict"))
                all.Add(el);
            foreach (XmlElement el in all)
                foreach (string path in items)
                    if (VersionControlServer.Under(el.GetAttribute("item"), path, recursion))
                    {
                        ws.RemoveChild(el);
                        if (el.Name == "PendingChange")
                            res++;
                        break;
                    }
            st.Save();
            return res;
        }

        public CheckinEvaluationResult EvaluateCheckin(CheckinEvaluationOptions options, PendingChange[] allChanges, PendingChange[] changes, string comment, CheckinNote checkinNote, WorkItemCheckinInfo[] workItemChanges)
        {
            List<Conflict> res = new List<Conflict>();
            foreach (PendingChange pc in changes)
                res.AddRange(QueryConflicts(new string[] { pc.ServerItem }, false));
            return new CheckinEvaluationResult(res.ToArray());
        }

        /// <summary>
        /// Makes a changeset of the pending changes (refused while one of them conflicts), then
        /// links each work item to it by "Fixed in Changeset" and resolves those asked.
        /// </summary>
        public int CheckIn(PendingChange[] changes, string comment, CheckinNote checkinNote, WorkItemCheckinInfo[] workItemChanges, PolicyOverrideInfo policyOverride)
        {
            if (changes.Length == 0)
                throw new InvalidOperationException("There are no pending changes to check in.");
            if (EvaluateCheckin(CheckinEvaluationOptions.Policies, changes, changes, comment, checkinNote, workItemChanges).Conflicts.Length > 0)
                throw new InvalidOperationException("The check-in has unresolved conflicts.");
            ServerState st = m_VC.State;
            XmlElement ws = Element;
            XmlElement sets = st.Section(m_VC.Root, "Changesets");
            int id = m_VC.LatestChangeset + 1;
            XmlElement cs = st.Doc.CreateElement("Changeset");
            cs.SetAttribute("id", id.ToString());
            cs.SetAttribute("owner", m_VC.UserName);
            cs.SetAttribute("date", DateTime.Now.ToString("s"));
            cs.SetAttribute("comment", comment);
            sets.AppendChild(cs);
            foreach (PendingChange pc in changes)
            {
                XmlElement pending = Find(ws, "PendingChange", pc.ServerItem);
                XmlElement ch = st.Doc.CreateElement("Change");
                foreach (XmlAttribute a in pending.Attributes)
                    ch.SetAttribute(a.Name, a.Value);
                if (pending.GetAttribute("folder") != "true")
                    ch.InnerText = pending.InnerText;
                cs.AppendChild(ch);
                ws.RemoveChild(pending);
                XmlElement h = Find(ws, "Have", pc.ServerItem);
                if (h == null)
                {
                    h = st.Doc.CreateElement("Have");
                    h.SetAttribute("item", pc.ServerItem);
                    ws.AppendChild(h);
                }
                h.SetAttribute("version", id.ToString());
            }
            st.Save();
            if (workItemChanges != null)
                foreach (WorkItemCheckinInfo info in workItemChanges)
                {
                    WorkItem wi = m_VC.Store.GetWorkItem(info.WorkItem.Id);
                    wi.Open();
                    wi.Links.Add(new ExternalLink(new RegisteredLinkType(FixedInChangeset), ChangesetUri(id)));
                    if (info.CheckinAction == WorkItemCheckinAction.Resolve)
                        wi.State = "Resolved";
                    wi.Save();
                }
            return id;
        }
    }

    public class PendingChange
    {
        internal PendingChange(string item) { ServerItem = item; }
        public string ServerItem { get; private set; }
    }

    /// <summary>A merge conflict: the target item, and the source item and changeset merged into it.</summary>
    public class Conflict
    {
        internal Conflict(XmlElement el)
        {
            ConflictId = int.Parse(el.GetAttribute("id"));
            ServerItem = el.GetAttribute("item");
            SourceServerItem = el.GetAttribute("from");
            SourceVersion = int.Parse(el.GetAttribute("version"));
        }
        internal int ConflictId { get; private set; }
        public string ServerItem { get; private set; }
        public string SourceServerItem { get; private set; }
        public int SourceVersion { get; private set; }
        public Resolution Resolution { get; set; }
        public bool IsResolved { get; internal set; }
    }

    public class GetStatus
    {
        internal readonly List<Failure> Failures = new List<Failure>();
        public int NumOperations { get; internal set; }
        public int NumConflicts { get; internal set; }
        public int NumFailures { get { return Failures.Count; } }
        public bool NoActionNeeded { get { return NumOperations == 0 && NumConflicts == 0 && NumFailures == 0; } }
        public Failure[] GetFailures() { return Failures.ToArray(); }
    }

    public class Failure
    {
        internal Failure(SeverityType severity, string message) { Severity = severity; Message = message; }
        public SeverityType Severity { get; private set; }
        public string Message { get; private set; }
        public override string ToString() { return Severity + ": " + Message; }
    }

    public class WorkItemCheckinInfo
    {
        public WorkItemCheckinInfo(WorkItem workItem, WorkItemCheckinAction action) { WorkItem = workItem; CheckinAction = action; }
        internal WorkItem WorkItem { get; private set; }
        internal WorkItemCheckinAction CheckinAction { get; private set; }
    }

    /// <summary>Taken and not kept: the stand-in has no check-in notes.</summary>
    public class CheckinNoteFieldValue
    {
        public CheckinNoteFieldValue(string name, string value) { }
    }

    public class CheckinNote
    {
        public CheckinNote(CheckinNoteFieldValue[] values) { }
    }

    public class CheckinEvaluationResult
    {
        internal CheckinEvaluationResult(Conflict[] conflicts) { Conflicts = conflicts; }
        public Conflict[] Conflicts { get; private set; }
    }

    public class PolicyOverrideInfo
    {
    }

    public class VersionControlLabel
    {
        public VersionControlLabel(VersionControlServer server, string name, string owner, string scope, string comment)
        {
            Name = name;
            OwnerName = owner;
            Scope = scope;
            Comment = comment;
        }
        internal string Name { get; private set; }
        internal string OwnerName { get; private set; }
        internal string Scope { get; private set; }
        internal string Comment { get; private set; }
    }

    public class ItemSpec
    {
        public ItemSpec(string item, RecursionType recursionType) { Item = item; RecursionType = recursionType; }
        internal string Item { get; private set; }
        internal RecursionType RecursionType { get; private set; }
    }

    public class LabelItemSpec
    {
        public LabelItemSpec(ItemSpec itemSpec, VersionSpec version, bool exclude) { ItemSpec = itemSpec; Version = version; Exclude = exclude; }
        internal ItemSpec ItemSpec { get; private set; }
        internal VersionSpec Version { get; private set; }
        internal bool Exclude { get; private set; }
    }
}
