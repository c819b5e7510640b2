/*
 * Keeps a hierarchy of TFS work items linked through three integer fields, ParentWI, FirstChildWI
 * and NextWI, which form a parent pointer plus a singly linked list of siblings, and runs rules
 * read from an XML model document over that hierarchy. The navigation helpers read these fields
 * and resolve the ids through m_WIPool. UnlinkWorkItem and AddChildWorkItem rewrite the fields,
 * and either save each changed item at once or collect it in m_ToRecycle. The model document also
 * supplies templates to instantiate, per-type creation rules for GetCreableWITs, and hierarchy
 * workers that aggregate or copy field values once a timestamp threshold has passed. ProcessModels
 * runs the network models: each state's field checks and rules are tested against the changed
 * item, its parent or its children, and actions are written into m_WINetToSave, which is saved in
 * one call before a text log is returned.
 */
using WIManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using System.Collections.Specialized;

namespace WIManager
{
    /// <summary>
    /// Callers can replace the four delegates through SetDelegates, so that the tree operations run
    /// on their own node objects; the default delegates treat each node object as the WorkItem
    /// itself.
    /// </summary>
    public class WINetworkModel
    {
        /// <summary>
        /// The four delegates convert between caller node objects and work items: finding a node's
        /// parent, getting its work item, listing its children, and creating a node for a new work
        /// item under a parent node.
        /// </summary>
        public delegate object DelGetParent(object obj);
        public delegate WorkItem DelFromObject(object obj);
        public delegate IEnumerable DelGetChildren(object obj);
        public delegate object DelCreateFromWI(WorkItem wi, object parent);

        /// <summary>
        /// Chooses what UnlinkWorkItem does with each item it changes: WMA_NOTHING only edits
        /// fields in memory, WMA_SAVE saves each changed item at once, and WMA_TORECYCLE queues
        /// each changed item in m_ToRecycle.
        /// </summary>
        public enum WMAction
        {
            WMA_NOTHING = 1,
            WMA_SAVE = 2,
            WMA_TORECYCLE = 3,
            /// <summary>
            /// UP_PARENT has the same value, 3, as WMA_TORECYCLE, so any comparison against one
            /// also matches the other.
            /// </summary>
            UP_PARENT = WMA_TORECYCLE, // a move: the old parent and sibling are saved with the database
        }

        /// <summary>
        /// The constructor sets these to the WorkItem-based defaults. CanLinkWorkItems,
        /// CheckLinkRules, HasSubWorkItemOfType, GetCountOfWorkItemOfType, GetCreableWITs and
        /// ProcessTemplate all go through them rather than calling the WI methods directly.
        /// </summary>
        public DelGetParent GetParent;
        public DelGetChildren GetChildren;
        public DelFromObject FromObject;
        public DelCreateFromWI CreateFromWI;

        private WorkItemStore m_WIS;
        private Project m_WIP;
        /// <summary>
        /// The model document. Templates, creation rules, hierarchy workers and network models are
        /// all read from it under a WIModel root element.
        /// </summary>
        private XmlDocument m_Doc;
        /// <summary>
        /// ExecuteActions and SetField write to the items this cache returns for an id, and
        /// ProcessModels saves them together at the end of a run.
        /// </summary>
        private WICache m_WINetToSave;
        /// <summary>
        /// The id lookup used by every navigation helper; GetWorkItem returns null while it is
        /// unset.
        /// </summary>
        public WICache m_WIPool;
        /// <summary>
        /// The change-event XML read by GetStringField and GetIntField; it is set only while
        /// UpdateHierarchyWorkers runs and is reset to null afterwards.
        /// </summary>
        private XmlDocument m_DocWI;

        /// <summary>
        /// Items changed under WMAction.WMA_TORECYCLE wait here for the caller to save them.
        /// </summary>
        public List<WorkItem> m_ToRecycle = new List<WorkItem>();
        /// <summary>
        /// Keyed by template name. InitTemplates fills it from the model, and an entry whose Add
        /// throws, such as a repeated name, is dropped.
        /// </summary>
        public Dictionary<string, WITemplate> m_WITemplates = new Dictionary<string, WITemplate>();

    /// <summary>
    /// Adding an item that Contains already finds does nothing, so several unlinks that touch the
    /// same parent queue it only once.
    /// </summary>
    public void AddToRecycle(WorkItem wi)
        {
            if (m_ToRecycle.Contains(wi)) return;
            m_ToRecycle.Add(wi);
        }

    /// <summary>
    /// Returns null when no pool is set; otherwise returns whatever the pool's Get gives for the
    /// id.
    /// </summary>
    public WorkItem GetWorkItem(int id)
        {
            if (m_WIPool == null) return null;
            return m_WIPool.Get(id);
        }
      
    /// <summary>
    /// The default GetParent delegate: a node that is not a WorkItem becomes null through the
    /// as-cast, and WIGetParent then returns null.
    /// </summary>
    public object GetParentUsingWI(object obj)
        {
            return WIGetParent(obj as WorkItem);
        }

    /// <summary>
    /// The default FromObject delegate: returns the node when it is a WorkItem, and null otherwise.
    /// </summary>
    public WorkItem FromObjectUsingWI(object obj)
        {
            if (obj == null) return null;
            return obj as WorkItem;
        }

    /// <summary>
    /// The default CreateFromWI delegate: the work item is its own node, and the parent node is
    /// ignored.
    /// </summary>
    public object CreateFromWIUsingWI(WorkItem wi, object parent)
        {
            return wi;
        }

    /// <summary>
    /// The default GetChildren delegate; a null node or one that is not a WorkItem gives null, not
    /// an empty list.
    /// </summary>
    public IEnumerable GetChildrenUsingWI(object obj)
        {
            return WIGetChildren(obj as WorkItem);
        }

    /// <summary>
    /// Treats a ParentWI of 0 or -1 as no parent, the same root markers that IsRootWorkItem uses. A
    /// missing field, a value that is not an int, or a failed lookup all give null instead of
    /// throwing.
    /// </summary>
    public WorkItem WIGetParent(WorkItem wi)
        {
            if (wi == null) return null;

            int id;
            try
            {
                // The unboxing cast throws unless the field holds a boxed int, and the catch turns
                // that into null.
                id = (int)wi.Fields["ParentWI"].Value;
            }
            catch (Exception)
            {
                return null;
            }
            // No lookup is attempted for the two root markers.
            if ((id == 0) || (id == -1)) return null;

            WorkItem res = null;
            try
            {
                res = GetWorkItem(id);
            }
            catch (Exception)
            {
                return null;
            }
            return res;
        }
        
    /// <summary>
    /// Builds an ArrayList of the children. It follows the FirstChildWI/NextWI chain when the item
    /// has a first child; otherwise it looks at related links whose comment is "&lt;WIManager&gt;".
    /// The list is empty when neither source gives a child.
    /// </summary>
    public IEnumerable WIGetChildren(WorkItem wi)
        {
            if (wi == null) return null;

            ArrayList col = new ArrayList();

            // A nonzero FirstChildWI means the chain fields are in use for this item, and its
            // links are then not consulted at all.
            if (GetFieldFirstChildWI(wi) != 0)
            {
                // Walks NextWI from the first child until GetNextWorkItem returns null.
                for (WorkItem wic=GetFirstChildWorkItem(wi); wic!=null; wic=GetNextWorkItem(wic))
                {
                    col.Add(wic);
                }
            }
            else
            {
                foreach (Microsoft.TeamFoundation.WorkItemTracking.Client.Link link in wi.Links)
                {
                    // Only links with this comment belong to the hierarchy; all other related
                    // links are ignored.
                    if (link.Comment == "<WIManager>")
                    {
                        Microsoft.TeamFoundation.WorkItemTracking.Client.RelatedLink rlink = link as RelatedLink;
                        if (rlink != null)
                        {
                            WorkItem linked = GetWorkItem(rlink.RelatedWorkItemId);
                            // The link alone is not enough: the linked item must also name this
                            // item in its ParentWI, so a link back to this item's own parent is
                            // not taken as a child.
                            if ((linked != null) && (IsFatherAndSon(wi, linked)))
                            {
                                col.Add(linked);
                            }
                        }
                    }
                }
            }
            return col;
        }

    /// <summary>
    /// Opens the item for editing before writing, as the setters for FirstChildWI and NextWI also
    /// do. Nothing is saved here.
    /// </summary>
    public void SetFieldParentWI(WorkItem wi, int parentid)
        {
            if (!wi.IsOpen)
            {
                wi.Open();
            }
            wi.Fields["ParentWI"].Value = parentid;
        }

    /// <summary>
    /// Returns 0 when the field is missing or is not an int, so callers read an unreadable parent
    /// the same way as no parent.
    /// </summary>
    public int GetFieldParentWI(WorkItem wi)
        {
            try
            {
                return (int)wi.Fields["ParentWI"].Value;
            }
            catch (Exception)
            {
                return 0;
            }
        }

    public void SetFieldFirstChildWI(WorkItem wi, int firstchildwi)
        {
            if (!wi.IsOpen)
            {
                wi.Open();
            }
            wi.Fields["FirstChildWI"].Value = firstchildwi;
        }

    /// <summary>
    /// 0 means the item has no children in the linked chain; a missing or non-int value also reads
    /// as 0.
    /// </summary>
    public int GetFieldFirstChildWI(WorkItem wi)
        {
            try
            {
                return (int)wi.Fields["FirstChildWI"].Value;
            }
            catch (Exception)
            {
                return 0;
            }
        }

    public void SetFieldNextWI(WorkItem wi, int nextid)
        {
            if (!wi.IsOpen)
            {
                wi.Open();
            }
            wi.Fields["NextWI"].Value = nextid;
        }

    /// <summary>
    /// 0 marks the last sibling, which IsLastChild and GetLastWorkItem rely on.
    /// </summary>
    public int GetFieldNextWI(WorkItem wi)
        {
            try
            {
                return (int)wi.Fields["NextWI"].Value;
            }
            catch (Exception)
            {
                return 0;
            }
        }

    /// <summary>
    /// True when son's ParentWI equals father's id. A null father throws inside the try and gives
    /// false.
    /// </summary>
    public bool IsFatherAndSon(WorkItem father, WorkItem son)
        {
            try
            {
                int parentid = GetFieldParentWI(son);
                return father.Id == parentid;
            }
            catch (Exception)
            {
                return false;
            }
        }

    /// <summary>
    /// Names of the model and state being processed, kept for the messages that ProcessModel and
    /// ProcessState add to the log.
    /// </summary>
    public string m_CurModelName;
    public string m_CurStateName;


        /// <summary>
        /// Backing state for m_CurWI: the parent is computed as soon as the current item changes,
        /// while the children are computed only on first use.
        /// </summary>
        WorkItem _CurWI = null;
        WorkItem _CurParentWI = null;
        IEnumerable _CurChildrenWI = null;
        bool _CurChildrenEval = false;

        WorkItem m_CurWI
        {
            get {return _CurWI;}
            set {
                    // Assigning an item with the same id again keeps the cached parent and
                    // children, so repeated ProcessState calls on one item don't read them again.
                    if ((_CurWI != null) && (value != null) && (_CurWI.Id == value.Id)) return;
                    _CurWI = value;
                    if (_CurWI != null)
                        _CurParentWI = WIGetParent(_CurWI);
                    else
                        _CurParentWI = null;
                    // Clearing the evaluated flag makes m_CurChildrenWI call WIGetChildren again
                    // for the new item.
                    _CurChildrenWI = null;
                    _CurChildrenEval = false;
                }
        }
        
        WorkItem m_CurParentWI
        {
            get { return _CurParentWI; }
        }

        /// <summary>
        /// Evaluated at most once per current item; a null result, given when there is no current
        /// item, is cached as well.
        /// </summary>
        IEnumerable m_CurChildrenWI
        {
            get
            {
                if (_CurChildrenEval) return _CurChildrenWI;
                _CurChildrenWI = WIGetChildren(m_CurWI);
                _CurChildrenEval = true;
                return _CurChildrenWI;
            }
        }

    /// <summary>
    /// Installs the WorkItem-based delegates, builds the save cache and the lookup pool over the
    /// same store, and reads the templates from xmodel. A null model leaves the template dictionary
    /// empty.
    /// </summary>
    public WINetworkModel(WorkItemStore wis, XmlDocument xmodel)
        {
            m_Doc = xmodel;
            m_WIS = wis;
            GetParent = new DelGetParent(GetParentUsingWI);
            GetChildren = new DelGetChildren(GetChildrenUsingWI);
            FromObject = new DelFromObject(FromObjectUsingWI);
            CreateFromWI = new DelCreateFromWI(CreateFromWIUsingWI);
            m_WINetToSave = new WICache(wis, true, false);
            m_WIPool = new WICache(wis, false, true);
            InitTemplates();
        }

    /// <summary>
    /// Wraps each given delegate in a new delegate of the same type; all four are replaced
    /// together.
    /// </summary>
    public void SetDelegates(DelGetParent p1, DelGetChildren p2, DelFromObject p3, DelCreateFromWI p4)
        {
            GetParent = new DelGetParent(p1);
            GetChildren = new DelGetChildren(p2);
            FromObject = new DelFromObject(p3);
            CreateFromWI = new DelCreateFromWI(p4);
        }

    /// <summary>
    /// Sets the project whose WorkItemTypes are used by template creation, GetCreableWITs and the
    /// type checks in ProcessModel. UpdateHierarchyWorkers and ProcessModels set it from the work
    /// item they are given.
    /// </summary>
    public void SetWIProject(Project wip)
        {
            m_WIP = wip;
        }

    /// <summary>
    /// Each WITemplate element contributes its name, info and projects attributes, plus the element
    /// itself, to a new WITemplate.
    /// </summary>
    protected void InitTemplates()
        {
            if (m_Doc == null) return;

            // This is an absolute path, so templates must sit under a WIModel root element.
            XmlNodeList tpls = m_Doc.SelectNodes("/WIModel/WITemplates/WITemplate");

            foreach (XmlElement tpl in tpls)
            {
                try
                {
                    m_WITemplates.Add(tpl.GetAttribute("name"), new WITemplate(tpl.GetAttribute("name"), tpl.GetAttribute("info"), tpl.GetAttribute("projects"), tpl));
                }
                catch (Exception)
                {
                }
            }
        }

    /// <summary>
    /// Creates work items from the XML element that the template holds in Description, under the
    /// given parent node. Returns the node of the first top-level item created, or null if the
    /// template lists none.
    /// </summary>
    public object ApplyTemplate(WITemplate tpl, object parent)
        {
            return ProcessTemplate(parent, tpl.Description);
        }

    /// <summary>
    /// Recursive. Each WorkItem element becomes a new item of the named type in the current
    /// project; it takes its iteration and area from the parent node's work item and its field
    /// values from its Fields/Field elements. Its nested WorkItem elements are then processed under
    /// the node that CreateFromWI returns. Only the first node created at this level is returned,
    /// and the results of nested calls are dropped.
    /// </summary>
    private object ProcessTemplate(object parent, XmlElement elem)
        {
            object res = null;
            WorkItem wpar = FromObject(parent);

            XmlNodeList xwis = elem.SelectNodes("WorkItem");

            foreach (XmlElement xwi in xwis)
            {
                // The project must already be set through SetWIProject for this type lookup.
                WorkItemType wit = m_WIP.WorkItemTypes[xwi.GetAttribute("type")];

                WorkItem wi = m_WIPool.Create(wit);
                wi.IterationPath = wpar.IterationPath;
                wi.IterationId = wpar.IterationId;
                wi.AreaPath = wpar.AreaPath;
                wi.AreaId = wpar.AreaId;
                XmlNodeList fields = xwi.SelectNodes("Fields/Field");
                foreach (XmlElement field in fields)
                {
                    // The attribute strings are assigned as they are; any conversion is left to
                    // the field.
                    wi.Fields[field.GetAttribute("name")].Value = field.GetAttribute("value");
                }
                // CreateFromWI decides how the new item joins the parent node; the default
                // delegate returns the item without linking it.
                object work = CreateFromWI(wi, parent);
                if (res == null) res = work;
                ProcessTemplate(work, xwi);
            }
            return res;
        }


    /// <summary>
    /// Both 0 and -1 mark a root, and an unreadable ParentWI reads as 0, so it is also a root.
    /// </summary>
    public bool IsRootWorkItem(WorkItem wi)
        {
            return ((GetFieldParentWI(wi) == 0) || (GetFieldParentWI(wi) == -1));
        }

    /// <summary>
    /// True only when the parent exists and its FirstChildWI points at this item.
    /// </summary>
    public bool IsFirstChild(WorkItem wi)
        {
            WorkItem parent = GetParentWorkItem(wi);
            if (parent == null) return false;
            return GetFieldFirstChildWI(parent) == wi.Id;
        }

    /// <summary>
    /// Judged from the item's own NextWI alone, so a root or an unreadable item also counts as
    /// last.
    /// </summary>
    public bool IsLastChild(WorkItem wi)
        {
            return GetFieldNextWI(wi) == 0;
        }

    public WorkItem GetParentWorkItem(WorkItem wi)
        {
            return GetWorkItem(GetFieldParentWI(wi));
        }

    public WorkItem GetFirstChildWorkItem(WorkItem wi)
        {
            return GetWorkItem(GetFieldFirstChildWI(wi));
        }

    public WorkItem GetNextWorkItem(WorkItem wi)
        {
            return GetWorkItem(GetFieldNextWI(wi));
        }

    /// <summary>
    /// Walks the parent's sibling chain from the first child until it reaches the item whose NextWI
    /// is this item's id. Example: with the chain 5 -&gt; 8 -&gt; 12, asking for 12 stops on 8.
    /// Asking for 5 never finds a match, because no NextWI holds 5, so the walk ends in null once
    /// GetNextWorkItem returns null.
    /// </summary>
    public WorkItem GetPrevWorkItem(WorkItem wi)
        {
            if (wi == null) return null;
            WorkItem parent = GetParentWorkItem(wi);
            if (parent == null) return null;
            WorkItem prev = GetFirstChildWorkItem(parent);
            while (GetFieldNextWI(prev) != wi.Id)
            {
                prev = GetNextWorkItem(prev);
                if (prev == null) return null;
            }
            return prev;
        }

    /// <summary>
    /// Follows NextWI from the first child to the sibling whose NextWI is 0. Example: in the chain
    /// 5 -&gt; 8 -&gt; 12, where 12 has NextWI 0, it returns 12. A break in the chain gives null.
    /// </summary>
    public WorkItem GetLastWorkItem(WorkItem wi)
        {
            if (wi == null) return null;
            WorkItem last = GetFirstChildWorkItem(wi);
            while (GetFieldNextWI(last) != 0)
            {
                last = GetNextWorkItem(last);
                if (last == null) return null;
            }
            return last;
        }

    /// <summary>
    /// Takes sonwi out of its parent's sibling chain. When sonwi is the first child, the parent's
    /// FirstChildWI moves on to sonwi's next sibling; otherwise the previous sibling's NextWI does.
    /// sonwi's own ParentWI and NextWI are then cleared. Example: in the chain 5 -&gt; 8 -&gt; 12,
    /// unlinking 8 sets 5's NextWI to 12.
    /// </summary>
    public void UnlinkWorkItem(WorkItem sonwi, WMAction action)
        {
            // A root (parent 0 or -1, as IsRootWorkItem reads it) is not linked.
            if (IsRootWorkItem(sonwi)) return;
            try
            {
                // The neighbour is rewired before sonwi's own fields are cleared, because
                // IsFirstChild, GetPrevWorkItem and the NextWI copy all read sonwi's current
                // fields.
                if (IsFirstChild(sonwi))
                {
                    WorkItem parent = GetParentWorkItem(sonwi);
                    SetFieldFirstChildWI(parent, GetFieldNextWI(sonwi));
                    if (action == WMAction.WMA_SAVE)
                    {
                        parent.Save();
                    }
                    else if (action == WMAction.WMA_TORECYCLE)
                    {
                        AddToRecycle(parent);
                    }
                }
                else
                {
                    WorkItem prev = GetPrevWorkItem(sonwi);
                    SetFieldNextWI(prev, GetFieldNextWI(sonwi));
                    if (action == WMAction.WMA_SAVE)
                    {
                        prev.Save();
                    }
                    else if (action == WMAction.WMA_TORECYCLE)
                    {
                        AddToRecycle(prev);
                    }
                }

            }
            catch (Exception)
            {
                // On any failure, sonwi is detached from its parent and saved at once whatever the
                // action, and the error is raised with code CWC0004. Its NextWI is left as it was.
                SetFieldParentWI(sonwi, 0);
                sonwi.Save();
                throw (new Exception(String.Format("CWC0004: Work Item {0} has a hierarchy problem, so it can't be unlinked", sonwi.Title)));
            }

            SetFieldParentWI(sonwi, 0);
            SetFieldNextWI(sonwi, 0);
            // With WMA_NOTHING, neither sonwi nor the neighbour is saved or queued, so the caller
            // must save them.
            if (action == WMAction.WMA_SAVE)
            {
                sonwi.Save();
            }
            else if (action == WMAction.WMA_TORECYCLE)
            {
                AddToRecycle(sonwi);
            }
        }

    /// <summary>
    /// Reports problems by throwing rather than returning: CWC0002 when son is the parent or one of
    /// its ancestors, CWC0003 when the model's creation rules for the parent don't allow son's
    /// type, and CWC0001 when son already has a parent. The checks run in that order, so a cycle is
    /// reported before a rule or parent problem.
    /// </summary>
    public void CanLinkWorkItems(String project, object parent, object son)
        {
            WorkItem wipar = FromObject(parent);
            WorkItem wison = FromObject(son);

            object cur = parent;
            // Climbs from the parent upward with the GetParent delegate; finding son's id on the
            // way means that linking would close a cycle.
            while (cur != null)
            {
                WorkItem curwi = FromObject(cur);
                if (curwi.Id == wison.Id)
                {
                    throw (new Exception(String.Format("CWC0002: Cyclic linking attempt detected between {0} and {1}", wipar.Title, wison.Title)));
                }
                cur = GetParent(cur);
            }

            if (!CheckLinkRules(project, parent, son))
            {
                throw (new Exception(String.Format("CWC0003: The relationship rules don't allow you to link {0} to {1}", wison.Title, wipar.Title)));
            }
            if (!IsRootWorkItem(wison))
            {
                throw (new Exception(String.Format("CWC0001: Work Item {0} has already a parent", wison.Title)));
            }
        }

    /// <summary>
    /// Son's type must appear among GetCreableWITs for the parent, so the same max counts and
    /// exceptions that limit creation also limit linking.
    /// </summary>
    public bool CheckLinkRules(String project, object parent, object son)
        {
            ArrayList creables = GetCreableWITs(project, parent);
            WorkItem xson = FromObject(son);
            foreach (WorkItemType wit in creables) 
            {
                if (xson.Type.Name == wit.Name)
                    return true;
            }
            return false;
        }


    /// <summary>
    /// Appends son as the last child. A parent with no children gets son as its FirstChildWI;
    /// otherwise the current last sibling's NextWI points to son. son's ParentWI is set and its
    /// NextWI cleared. Example: a parent with the chain 5 -&gt; 8 gets son 12 as 8's NextWI.
    /// </summary>
    public bool AddChildWorkItem(WorkItem parent, WorkItem son, bool save)
        {
            if (GetFieldFirstChildWI(parent) == 0)
            {
                SetFieldFirstChildWI(parent, son.Id);
                SetFieldParentWI(son, parent.Id);
                SetFieldNextWI(son, 0);
            }
            else
            {
                WorkItem last = GetLastWorkItem(parent);
                // When the end of the chain can't be found, this returns false before son is
                // changed.
                if (last == null) return false;
                SetFieldNextWI(last, son.Id);
                SetFieldParentWI(son, parent.Id);
                SetFieldNextWI(son, 0);
            }
            if (save)
            {
                // Both are validated before either is saved, so an invalid son can't leave the
                // parent pointing to an unsaved child.
                if (!parent.IsValid() || !son.IsValid()) return false;
                parent.Save();
                son.Save();
            }
            return true;
        }

    /// <summary>
    /// Goes through the GetChildren delegate, so it checks caller node objects, each mapped back to
    /// a work item by FromObject.
    /// </summary>
    public bool HasSubWorkItemOfType(object obj, string type)
        {
            IEnumerable subs = GetChildren(obj);
            foreach (object sub in subs)
            {
                WorkItem wi = FromObject(sub);
                if (wi.Type.Name == type) return true;
            }
            return false;
        }

    /// <summary>
    /// Counts children whose type name equals type exactly.
    /// </summary>
    public int GetCountOfWorkItemOfType(object obj, string type)
        {
            int c = 0;
            IEnumerable subs = GetChildren(obj);
            // The top level (a null object) has no children to count.
            if (subs == null) return c;
            foreach (object sub in subs)
            {
                WorkItem wi = FromObject(sub);
                if (wi.Type.Name == type) c++;
            }
            return c;
        }

    /// <summary>
    /// Finds the first WIHierarchy entry for obj's type whose projects list is empty or names
    /// project. It then offers each Allowed type unless that type's max count is reached or one of
    /// its exceptions is present in at least its min count. Only types that the current project
    /// defines are returned.
    /// </summary>
    public ArrayList GetCreableWITs(string project, object obj)
        {
            WorkItem wi = obj == null ? null : FromObject(obj);
            IEnumerable subs = GetChildren(obj);

            ArrayList creables = new ArrayList();

            // With a null obj, the XPath asks for type="", so the top-level rules are written as a
            // WorkItem entry with an empty type.
            string xpathmodels = String.Format("/WIModel/WIHierarchy/WorkItem[@type=\"{0}\"]", wi == null ? "" : wi.Type.Name);
            XmlNodeList models = m_Doc.SelectNodes(xpathmodels);

            XmlElement model = null;
            for (int i = 0; i < models.Count; i += 1)
            {
                XmlElement el = models[i] as XmlElement;
                // Projects are separated by '$', and wrapping the list in '$' lets Contains match
                // whole names. Example: "A$B" becomes "$A$B$", which contains "$B$" but not
                // "$AB$". An empty attribute gives "$$", which matches every project.
                string prjs = "$" + el.GetAttribute("projects") + "$";
                if (prjs == "$$" || prjs.Contains("$" + project + "$"))
                {
                    model = el;
                    break;
                }
            }
            
            if (model != null)
            {
                XmlNodeList structs = model.SelectNodes("Allowed/WorkItem");
                foreach (XmlNode wimaster in structs)
                {
                    XmlElement elwimaster = wimaster as XmlElement;

                    if (elwimaster == null) continue;

                    string type = elwimaster.GetAttribute("type");
                    if (type.Length == 0) continue;

                    // A missing max means no limit. Example: with max 2 and two children of that
                    // type already present, the type is skipped.
                    int max = -1;
                    string sMax = elwimaster.GetAttribute("max");
                    if (sMax.Length > 0) max = int.Parse(sMax);
                    if (max != -1)
                    {
                        if (GetCountOfWorkItemOfType(obj, type) >= max) continue;
                    }

                    // Exceptions name types whose presence rules this type out. min defaults to 1,
                    // so one child of a listed type is enough to exclude it. Example: min 3 with
                    // two such children keeps the type.
                    XmlNodeList exceptions = elwimaster.SelectNodes("Exceptions/WorkItem");
                    bool excludetype = false;
                    foreach (XmlElement elex in exceptions)
                    {
                        string subtype = elex.GetAttribute("type");
                        int subfor = 1;
                        string sSubFor = elex.GetAttribute("min");
                        if (sSubFor.Length > 0) subfor = int.Parse(sSubFor);
                        int actualfor = GetCountOfWorkItemOfType(obj, subtype);
                        if (actualfor >= subfor)
                        {
                            excludetype = true;
                            break;
                        }
                    }
                    if (!excludetype)
                    {
                        // Types named in the model but not defined in the project are left out
                        // instead of raising an error.
                        if (m_WIP.WorkItemTypes.Contains(type))
                        {
                            WorkItemType wit = m_WIP.WorkItemTypes[type];
                            if (wit != null)
                            {
                                creables.Add(wit);
                            }
                        }
                    }
                }
            }
            return creables;
        }

    /// <summary>
    /// Works in two passes over the hierarchy workers. The first pass stamps a TimeStamps child,
    /// named after the worker, for each worker that has no pending stamp, applies to the item's
    /// project, and has a trigger field whose old and new values differ in docwi. The second pass
    /// runs each worker whose stamp is at least threshold minutes old and removes the stamp. xmlts
    /// is saved to tsunc after each pass that changed it, and the returned string is always empty.
    /// </summary>
    public string UpdateHierarchyWorkers(XmlDocument docwi, WorkItem wi, XmlDocument xmlts, string tsunc)
        {
            m_DocWI = docwi;
            string res = "";

            SetWIProject(wi.Project);

            // The path has no leading slash and is evaluated from the document node, so it still
            // needs WIModel as the root element.
            XmlNodeList hiearchyworkers = m_Doc.SelectNodes("WIModel/HiearchyWorkers/HierarchyWorker");

            bool resave = false;

            foreach (XmlElement hw in hiearchyworkers)
            {
                string name = hw.GetAttribute("name");

                // A pending stamp means the worker is already scheduled, so its triggers are not
                // checked again and the first stamp time is kept.
                XmlElement ts = xmlts.SelectSingleNode(String.Format("TimeStamps/{0}", name)) as XmlElement;
                if (ts != null) continue;

                if (hw.HasAttribute("projects"))
                {
                    string prjs = "$" + hw.GetAttribute("projects") + "$";
                    if (!prjs.Contains(String.Format("${0}$", wi.Project.Name))) continue;
                    // don't update this group
                }

                XmlNodeList triggers = hw.SelectNodes("Triggers/Field");
                foreach (XmlElement trigger in triggers)
                {
                    string field = trigger.GetAttribute("name");
                    // Old and new values come from the event's StringFields section.
                    // GetStringField gives an empty string when the field is absent, so a field
                    // missing from both sides reads as unchanged.
                    string oldval = GetStringField(field, false);
                    string newval = GetStringField(field, true);
                    if ((oldval != null) || (newval != null))
                    {
                        if ((oldval == null) || (newval == null) || (oldval != newval))
                        {
                            // The stamp is appended to xmlts's root element, which the TimeStamps/
                            // lookups need to be named TimeStamps.
                            XmlElement tship = xmlts.CreateElement(name);
                            xmlts.DocumentElement.AppendChild(tship);
                            DateTime dt = DateTime.Now;
                            tship.SetAttribute("datetime", dt.ToString());
                            // The second pass reads only tick; datetime is written for
                            // readability.
                            tship.SetAttribute("tick", dt.Ticks.ToString());
                            resave = true;
                            // One changed trigger is enough, so this worker's remaining triggers
                            // are skipped.
                            break;
                        }
                    }
                }
            }

            if (resave)
            {
                xmlts.Save(tsunc);
                resave = false;
            }

            foreach (XmlElement hw in hiearchyworkers)
            {
                string name = hw.GetAttribute("name");
                XmlElement ts = xmlts.SelectSingleNode(String.Format("TimeStamps/{0}", name)) as XmlElement;
                if (ts == null) continue;

                // threshold is in minutes. Example: for a stamp made at 10:00 with threshold 30,
                // the worker runs on the first call at or after 10:30.
                int threshold = int.Parse(hw.GetAttribute("threshold"));
                Int64 tick = Int64.Parse(ts.GetAttribute("tick"));
                DateTime dt = new DateTime(tick);
                dt = dt.AddMinutes(threshold);
                if (dt <= DateTime.Now)
                {
                    // time to update the hierarchy

                    ProcessHierarchyWorker(hw, wi);

                    // Removing the stamp re-arms the worker, so the next trigger change starts a
                    // new wait.
                    ts.ParentNode.RemoveChild(ts);
                    resave = true;
                }
            }

            if (resave)
            {
                xmlts.Save(tsunc);
                resave = false;
            }

            m_DocWI = null;
            return res;
        }

    /// <summary>
    /// Each Fields/Field element either aggregates a numeric field over the tree above wi, for any
    /// operation other than "copy", or copies wi's value of the field up, to siblings or down,
    /// following the comma-separated direction list. m_WIPool is cleared once all fields are done.
    /// </summary>
    private void ProcessHierarchyWorker(XmlElement el, WorkItem wi)
        {
            XmlNodeList fields = el.SelectNodes("Fields/Field");
            foreach (XmlElement field in fields)
            {
                string name = field.GetAttribute("name");
                string op = field.GetAttribute("operation");
                if (op != "copy")
                {
                    // Climbs from wi's parent to the topmost ancestor it can reach, and the
                    // aggregation starts from there.
                    WorkItem tmpwi = GetParentWorkItem(wi);
                    while (true)
                    {
                        WorkItem mywi = GetParentWorkItem(tmpwi);
                        if (mywi == null) break;
                        tmpwi = mywi;
                    }

                    UpdateWorkItemTree(tmpwi, op, name);
                }
                else if (op=="copy")
                {
                    // Commas are added on both sides so that each direction matches as a whole
                    // word; "up,down" runs both ReplicateUp and ReplicateChildren.
                    string direction = "," + field.GetAttribute("direction") + ",";
                    object valtorep;
                    // When wi doesn't have the field, this entry is skipped.
                    try
                    {
                        Field f = wi.Fields[name];
                        valtorep = f.Value;
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                        continue;
                    }
                    if (direction.Contains(",up,"))
                    {
                        ReplicateUp(wi, name, valtorep);
                    }
                    if (direction.Contains(",siblings,"))
                    {
                        ReplicateSibling(wi, name, valtorep);
                    }
                    if (direction.Contains(",down,"))
                    {
                        ReplicateChildren(wi, name, valtorep);
                    }
                }
            }
            m_WIPool.Clear();
        }

    /// <summary>
    /// Writes the value into each ancestor up to the root and saves those that became dirty.
    /// Ancestors that lack the field or can't edit it are passed over, but the climb goes on.
    /// </summary>
    private void ReplicateUp(WorkItem wi, string field, object valtorep)
        {
            WorkItem mywi = wi;
            while (true)
            {
                WorkItem parent = GetParentWorkItem(mywi);
                if (parent == null) break;
                if (parent.Fields.Contains(field) && (parent.Fields[field].IsEditable))
                {
                    if (!parent.IsOpen)
                    {
                        parent.Open();
                    }
                    Field f = parent.Fields[field];
                    f.Value = valtorep;
                    if (parent.IsDirty)
                    {
                        parent.Save();
                    }
                }
                mywi = parent;
            }
        }

    /// <summary>
    /// Walks every child of wi's parent, wi itself included, and saves those that became dirty.
    /// </summary>
    private void ReplicateSibling(WorkItem wi, string field, object valtorep)
        {
            WorkItem parent = GetParentWorkItem(wi);
            for (WorkItem child = GetFirstChildWorkItem(parent); child!=null; child=GetNextWorkItem(child))
            {
                if (child.Fields.Contains(field) && (child.Fields[field].IsEditable))
                {
                    if (!child.IsOpen)
                    {
                        child.Open();
                    }
                    Field f = child.Fields[field];
                    f.Value = valtorep;
                    if (child.IsDirty)
                    {
                        child.Save();
                    }
                }
            }
        }

    /// <summary>
    /// Depth first over all descendants: each child is updated, then its own children, before the
    /// walk moves to the next sibling. A child whose field can't be written still has its
    /// descendants visited.
    /// </summary>
    private void ReplicateChildren(WorkItem wi, string field, object valtorep)
        {
            for (WorkItem child = GetFirstChildWorkItem(wi); child != null; child = GetNextWorkItem(child))
            {
                if (child.Fields.Contains(field) && (child.Fields[field].IsEditable))
                {
                    if (!child.IsOpen)
                    {
                        child.Open();
                    }
                    Field f = child.Fields[field];
                    f.Value = valtorep;
                    if (child.IsDirty)
                    {
                        child.Save();
                    }
                }
                ReplicateChildren(child, field, valtorep);
            }
        }

    /// <summary>
    /// Only Integer and Double fields are aggregated. For other types, or when the root lacks the
    /// field or can't edit it, this returns false and changes nothing. GetChildValues computes and
    /// saves the inner values, and the result is written to the root again here.
    /// </summary>
    private bool UpdateWorkItemTree(WorkItem wi, String op, string field)
        {
            try
            {
                if (!wi.Fields.Contains(field) || !wi.Fields[field].IsEditable) return false;
                Field f = wi.Fields[field];
                if ((f.FieldDefinition.FieldType != Microsoft.TeamFoundation.WorkItemTracking.Client.FieldType.Integer) &&
                    (f.FieldDefinition.FieldType != Microsoft.TeamFoundation.WorkItemTracking.Client.FieldType.Double)) return false;
                object newobj = GetChildValues(wi, op, field);
                if (newobj != null)
                {
                    if (!wi.IsOpen)
                    {
                        wi.Open();
                    }
                    wi.Fields[field].Value = newobj;
                    if (wi.IsDirty)
                    {
                        wi.Save();
                    }
                }
            }
            catch (Exception)
            {
                // The handler logs the failure, and the worker's timestamp stays pending.
                throw;
            }
            return true;
        }

    /// <summary>
    /// Post-order recursion: a leaf returns its own field value, or null if it lacks the field,
    /// while an inner node combines its children's values with op. Children that return null are
    /// skipped. Example: leaf children holding 2, 4 and 9 give a sum of 15, a min of 2, a max of 9
    /// and an avg of 5, which is 15 divided by 3 in integer arithmetic.
    /// </summary>
    private object GetChildValues(WorkItem wi, string op, string field)
        {
            WorkItem child = GetFirstChildWorkItem(wi);
            if (child == null)
            {
                if (!wi.Fields.Contains(field)) return null;
                return wi.Fields[field].Value;
            }

            object res = GetChildValues(child, op, field);
            int count = 1; // we already have one item as value
            while (true)
            {
                child = GetNextWorkItem(child);
                if (child == null) break;

                object vals = GetChildValues(child, op, field);
                if (vals == null) continue;
                // When the first child gives null, the first non-null value takes its place
                // without raising count, so count equals the number of values combined.
                if(res == null)
                {
                    res = vals;
                    continue;
                }

                // An unknown operation leaves res as the first non-null child value.
                switch (op)
                {
                    case "avg":
                    case "sum":
                        // Sum and avg add only matching types; an int aggregate casts each value
                        // to int, so a mixed int/double set throws to the alert handler.
                        if (res is int)
                        {
                            res = (int)res + ((int)vals);
                            break;
                        }
                        else if (res is Double)
                        {
                            res = (Double)res + ((Double)vals);
                            break;
                        }
                        break;
                    case "min":
                        // min and max compare both values converted to Double, for Integer and
                        // Double fields alike.
                        if (Convert.ToDouble(vals) < Convert.ToDouble(res))
                        {
                            res = vals;
                            break;
                        }
                        break;
                    case "max":
                        if (Convert.ToDouble(vals) > Convert.ToDouble(res))
                        {
                            res = vals;
                            break;
                        }
                        break;
                    default:
                        break;
                }
                count += 1;
            }

            switch (op)
            {
                case "avg":
                    // avg uses each child's own stored result, so an upper level averages
                    // averages. Example: a child averaging 2 and 4 gives 3, and combined with a
                    // leaf 9 that gives (3+9)/2 = 6. Integer division truncates, so 7 over 2 gives
                    // 3.
                    if (res is int)
                    {
                        res = (int)res / count;
                    }
                    else if (res is Double)
                    {
                        res = (Double)res / count;
                    }
                    break;
                default:
                    break;
            }

            // Every inner node on the way is written and saved with its own aggregate, so the
            // whole subtree is updated, not only the root. A node whose type lacks the field, or
            // can't edit it, passes its children's aggregate up unchanged.
            if (!wi.Fields.Contains(field) || !wi.Fields[field].IsEditable) return res;
            if (!wi.IsOpen)
            {
                wi.Open();
            }
            wi.Fields[field].Value = res;
            if (wi.IsDirty)
            {
                wi.Save();
            }
            return res;
        }

    /// <summary>
    /// Reads the OldValue or NewValue of the field whose ReferenceName matches, from the
    /// StringFields section under any child of the event root. A missing node makes
    /// SelectSingleNode return null, and the resulting exception becomes an empty string.
    /// </summary>
    private string GetStringField(string name, bool newversion)
        {
            try
            {
                string path = string.Format("WorkItemChangedEvent/*/StringFields/Field[ReferenceName='{0}']/{1}", name, (newversion ? "NewValue" : "OldValue"));
                return m_DocWI.SelectSingleNode(path).InnerText;
            }
            catch (System.Exception)
            {
                return string.Empty;
            }
        }

    /// <summary>
    /// The same lookup over IntegerFields; gives 0 when the node is missing or is not an integer.
    /// </summary>
    private int GetIntField(string name, bool newversion)
        {
            try
            {
                string path = string.Format("WorkItemChangedEvent/*/IntegerFields/Field[ReferenceName='{0}']/{1}", name, (newversion ? "NewValue" : "OldValue"));
                string value = m_DocWI.SelectSingleNode(path).InnerText;
                return int.Parse(value);
            }
            catch (System.Exception)
            {
                return 0;
            }
        }

    /// <summary>
    /// Runs every NetworkModel whose projects list is empty or names wi's project, then saves the
    /// changed items in one m_WINetToSave.Save call. Returns the collected log. An exception stops
    /// the run and its text is appended, and the Save call is then not reached.
    /// </summary>
    public string ProcessModels(WorkItem wi)
        {
            string res = "";

            SetWIProject(wi.Project);

            try
            {
                XmlNodeList models = m_Doc.SelectNodes("WIModel/NetworkModels/NetworkModel");

                foreach (XmlElement model in models)
                {
                    string prjs = "$" + model.GetAttribute("projects") + "$";
                    if (prjs == "$$" || prjs.Contains("$" + wi.Project.Name + "$"))
                    {
                        ProcessModel(model, wi, ref res);
                    }
                }

                m_WINetToSave.Save(ref res);
            }
            catch (System.Exception ex)
            {
                res += ex.ToString();
            }

            return res;
        }


    /// <summary>
    /// A WorkItem element's type attribute may list several types separated by '$'; each name is
    /// checked against the project first, and an unknown name logs an error and drops the whole
    /// element. Each state's trigger chooses the item it is evaluated on: empty or "Children" means
    /// wi's parent, "Current" means wi, and "Parent" means each child of wi.
    /// </summary>
    private void ProcessModel(XmlElement model, WorkItem wi, ref string res)
        {
            m_CurModelName = model.GetAttribute("name");
            XmlNodeList xwits = model.SelectNodes("WorkItem");

            foreach (XmlElement xwit in xwits)
            {
                StringCollection wits = new StringCollection();

                string sType = "";
                try
                {
                    sType = xwit.GetAttribute("type");
                    wits.AddRange(sType.Split('$'));
                    foreach (String t in wits)
                    {
                        sType = t;
                        // The indexer is called only so that it throws for an unknown type; sType
                        // holds the name being checked, so the error message names it.
                        WorkItemType wit = m_WIP.WorkItemTypes[t];
                    }
                }
                catch (System.Exception ex)
                {
                    res += String.Format("ERROR: Unknown Work Item Type {0} for the model {1}\r\n", sType, m_CurModelName);
                    ex.ToString();
                    continue;
                }
                XmlNodeList states = xwit.SelectNodes("States/State");

                foreach (XmlElement state in states)
                {
                    m_CurStateName = state.GetAttribute("name");
                    string trigger = state.GetAttribute("trigger");
                    if ((trigger == "") || (trigger=="Children"))
                    {
                        WorkItem parent = WIGetParent(wi);
                        ProcessState(parent, state, wits, ref res);
                    }
                    else if (trigger == "Current")
                    {
                        ProcessState(wi, state, wits, ref res);
                    }
                    else if (trigger == "Parent")
                    {
                        IEnumerable  children = WIGetChildren(wi);
                        // The foreach casts each element of the returned ArrayList to WorkItem.
                        foreach (WorkItem child in children)
                        {
                            ProcessState(child, state, wits, ref res);
                        }
                    }
                    else
                    {
                        res += String.Format("ERROR: Unknown trigger {0} for the model {1}/{2}\r\n", trigger, m_CurModelName, m_CurStateName);
                    }
                }

            }

        }


    /// <summary>
    /// Skips items whose type the model element doesn't list, then requires both the state's field
    /// checks and its Rules to pass before logging and running the actions. Assigning m_CurWI here
    /// feeds m_CurParentWI and m_CurChildrenWI, which the Parent, OneChild and AllChildren rules
    /// read, so it must happen before ProcessRules.
    /// </summary>
    private void ProcessState(WorkItem wi, XmlElement xstate, StringCollection wits, ref string res)
        {
            if (wi == null) return;

            // Type names are compared exactly against the split list.
            if (!wits.Contains(wi.Type.Name)) return;

            m_CurWI = wi;

            if (!CheckFields(wi, xstate.SelectNodes("Fields/Field"), ref res)) return;

            if (!(xstate.SelectSingleNode("Rules") is XmlElement xrules))
            {
                res += String.Format("Missing the 'Rules' in {0}/{1}\r\n", m_CurModelName, m_CurStateName);
                return;
            }
            
            // A missing logop means AND; ProcessRules also handles "OR" and "XOR".
            string logop = xrules.GetAttribute("logop");
            if (logop == "") logop = "AND";

            if (!ProcessRules(wi, xstate.SelectNodes("Rules/Rule"), logop, ref res)) return;

            res += String.Format("Executing {0}/{1} on Work Item [{2}] - {3}\r\n", m_CurModelName, m_CurStateName, wi.Id.ToString(), wi.Title);

            ExecuteActions(wi, xstate.SelectNodes("Actions/Action"), ref res);
        }


    /// <summary>
    /// Every listed field must pass. An unknown name logs an error and fails, a null value fails,
    /// "current" must equal one of its '$'-separated values, and "previous" must match the last
    /// value the field held before its current one. Example: with current value B, earlier
    /// revisions B then A (newest first) and previous "A$C", the B is skipped and A differs and is
    /// in the list, so the check passes.
    /// </summary>
    private bool CheckFields(WorkItem wi, XmlNodeList xfields, ref string res)
        {
            foreach (XmlElement xfield in xfields)
            {
                Field field = null;
                string name = "";
                try
                {
                    name = xfield.GetAttribute("name");
                    field = wi.Fields[name];
                }
                catch (System.Exception)
                {
                    res += String.Format("Unknown field '{0}' in Work Item {1} of type {2}\r\n", name, wi.Title, wi.Type.Name);
                    return false;
                }


                // A field with no value fails the check without adding a log line.
                if (field.Value == null) return false;

                if (xfield.HasAttribute("current"))
                {
                    string fieldval = xfield.GetAttribute("current");
                    if (!CompareFieldValues(field.Value.ToString(), fieldval)) return false;
                }

                if (xfield.HasAttribute("previous"))
                {
                    string fieldold = xfield.GetAttribute("previous");
                    string fieldolddone = field.Value.ToString();
                    // Walks the revisions from newest to oldest, skipping those equal to the
                    // current value; the first differing value must match "previous". If every
                    // older revision equals the current value, the loop ends at 0 and the check
                    // fails, since the field never held another value.
                    int i;
                    for (i = wi.Revision-1; i > 0; i--)
                    {
                        Field rfield = wi.Revisions[i-1].Fields[name];
                        if (rfield.Value == null) return false;
                        string rval = rfield.Value.ToString();
                        if (rval != fieldolddone)
                        {
                            if (CompareFieldValues(rval, fieldold)) break;
                            return false;
                        }
                    }
                    if (i == 0) return false;
                }
            }
            return true;
        }

    /// <summary>
    /// The model value is a '$'-separated list of allowed strings, and the field's text must equal
    /// one of them exactly. "Active$New" accepts "New" but not "new", and an empty model value
    /// accepts only an empty string.
    /// </summary>
    private bool CompareFieldValues(string wifield, string modelfield)
        {
            string[] vals = modelfield.Split('$');
            foreach (string val in vals)
            {
                if (val == wifield) return true;
            }
            return false;
        }


    /// <summary>
    /// Returns the first WorkItem child of parent whose '$'-separated type list names wi's type;
    /// the '$' padding stops "Bug" from matching inside "BugFix". A null wi gives null.
    /// </summary>
    private XmlElement GetWorkItemElem(WorkItem wi, XmlElement parent)
        {
            if (wi == null) return null;

            string type = "$" + wi.Type.Name + "$";
            XmlNodeList xwis = parent.SelectNodes("WorkItem");
            foreach (XmlElement el in xwis)
            {
                string modeltype = "$" + el.GetAttribute("type") + "$";
                if (modeltype.Contains(type))
                {
                    return el;
                }
            }
            return null;
        }


    /// <summary>
    /// Each rule sets premisses. OneChild and AllChildren test m_CurChildrenWI against the child
    /// patterns in the rule, Parent tests m_CurParentWI, and any other name leaves premisses as the
    /// previous rule set it. AND fails on the first false rule and XOR on a second true one, and
    /// every operator needs at least one true rule, so an empty rule list fails.
    /// </summary>
    private bool ProcessRules(WorkItem wi, XmlNodeList xrules, string logop, ref string res)
        {
            int counttrue = 0;
            int countevaluated = 0;
            bool premisses = false;

            foreach (XmlElement xrule in xrules)
            {
                string name = xrule.GetAttribute("name");
                if ((name == "OneChild") || (name == "AllChildren"))
                {
                    bool onechild = name == "OneChild";
                    premisses = !onechild;
                    // iterate the children to see if any of them fits the rules of a child workitem
                    int itemsfound = 0;
                    // Children come from the cached list for the current item. Children whose type
                    // has no pattern in the rule are ignored and do not count toward itemsfound.
                    foreach (WorkItem child in m_CurChildrenWI)
                    {
                        XmlElement xel = GetWorkItemElem(child, xrule);
                        if (xel != null)
                        {
                            itemsfound += 1;
                            // A child counts as decisive when its field check equals the onechild
                            // flag: for "OneChild" the first matching child makes the rule true,
                            // for "AllChildren" the first failing child makes it false; otherwise
                            // premisses keeps its initial value.
                            if (CheckFields(child, xel.SelectNodes("State/Field"), ref res) == onechild)
                            {
                                premisses = onechild;
                                break;
                            }
                        }
                    }
                    if (itemsfound == 0) premisses = false; // there no children, so can't evaluare
                }
                else if (name == "Parent")
                {
                    // Fails when the current item has no parent or when the parent's type has no
                    // pattern in the rule.
                    XmlElement xel = GetWorkItemElem(m_CurParentWI, xrule);
                    if (xel == null)
                    {
                        premisses = false;
                    }
                    else
                    {
                        premisses = CheckFields(m_CurParentWI, xel.SelectNodes("State/Field"), ref res);
                    }
                }

                if ((logop == "AND") && (!premisses)) return false;
                // Under "XOR" a second true rule fails, whether or not a false one came between.
                if ((logop == "XOR") && (countevaluated>0))
                {
                    if (counttrue > 0)
                    {
                        if (premisses==true) return false;
                    }
                }
                countevaluated += 1;

                if (premisses) counttrue += 1;
            }

            // This point is reached under AND only if every rule held, and under XOR only if
            // exactly one did; OR needs at least one.
            if (counttrue == 0) return false;
            if (logop == "OR") return counttrue > 0;

            return true;
        }

    /// <summary>
    /// A named action adds a line to the History of the item that m_WINetToSave returns for wi's
    /// id, and the action's Field children are then written through SetField to that same cached
    /// item. ProcessModels saves these changes.
    /// </summary>
    private void ExecuteActions(WorkItem wi, XmlNodeList xactions, ref string res)
        {
            foreach (XmlElement xaction in xactions)
            {
                string name = xaction.GetAttribute("name");
                if (name!="")
                {
                    WorkItem wiret = m_WINetToSave.Get(wi.Id);
                    // Each action name gets its own line; when History is null, the first name is
                    // written without a leading line break.
                    if (wiret.History == null)
                    {
                        wiret.History = "WorkItem Network solver: " + name;
                    }
                    else
                    {
                        wiret.History += "\r\nWorkItem Network solver: " + name;
                    }
                }
                foreach (XmlNode xch in xaction.ChildNodes)
                {
                    XmlElement xfield = xch as XmlElement;
                    if (xfield == null) continue;
                    if (xfield.Name != "Field") continue;

                    string sfield = xfield.GetAttribute("name");
                    string sval = xfield.GetAttribute("newvalue");

                    // A failed field is logged by SetField, and the remaining fields still run.
                    if (!SetField(wi, sfield, sval, ref res)) continue;
                }
            }
        }

    /// <summary>
    /// Converts the text to the field's type. String and PlainText take it as it is, Integer and
    /// Double are parsed, and DateTime or any other type is left unchanged but still counts as
    /// success. Each failure appends an ERROR line to res and returns false.
    /// </summary>
    private bool SetField(WorkItem wi, string name, string value, ref string res)
        {
            WorkItem wiret = m_WINetToSave.Get(wi.Id);

            Field field = null;
            try
            {
                field = wiret.Fields[name];
            }
            catch (Exception)
            {
                res += string.Format("ERROR The field {0} in Work Item of type {1} doesn't exist\r\n", name, wiret.Type.Name);
                return false;
            }

            if (!field.IsEditable)
            {
                res += string.Format("ERROR The field {0} in Work Item of type {1} can't be edited in the current state\r\n", name, wiret.Type.Name);
                return false;
            }


            try
            {
                switch (field.FieldDefinition.FieldType)
                {
                    case Microsoft.TeamFoundation.WorkItemTracking.Client.FieldType.String:
                        field.Value = value;
                        break;
                    case Microsoft.TeamFoundation.WorkItemTracking.Client.FieldType.PlainText:
                        field.Value = value;
                        break;
                    case Microsoft.TeamFoundation.WorkItemTracking.Client.FieldType.Integer:
                        // int.Parse and Double.Parse use the current culture, so whether "1,5" or
                        // "1.5" parses depends on the machine's settings.
                        int ival = int.Parse(value);
                        field.Value = ival;
                        break;
                    case Microsoft.TeamFoundation.WorkItemTracking.Client.FieldType.Double:
                        Double dval = Double.Parse(value);
                        field.Value = dval;
                        break;
                    case Microsoft.TeamFoundation.WorkItemTracking.Client.FieldType.DateTime:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                res += string.Format("ERROR The value {0} is of a wrong type for the field {1} in Work Item of type {2}\r\n", value, name, wiret.Type.Name);
                return false;
            }

            return true;
        }
    }
}
