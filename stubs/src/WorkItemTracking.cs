// Stand-in for the Team Foundation work item tracking client (see TeamFoundationServer.cs).
// State: Projects/Project (name, uri) with WorkItemTypes/WITD/WORKITEMTYPE (FIELDS/FIELD with
// name, refname, type and optional REQUIRED, READONLY, DEFAULT), Areas and Iterations (nested
// Node elements with name and id) and StoredQueries/StoredQuery (name, guid, WIQL text);
// WorkItems/WorkItem (id, project, type) with one Revision a save, each holding every field
// value as Field (ref), and Links holding Related (id, comment) and External (type, uri).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Common;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public enum FieldType { String, Integer, DateTime, PlainText, Html, TreePath, History, Double }
    public enum FieldStatus { Valid, InvalidEmpty, InvalidType, InvalidNotEditable }
    public enum ImportSeverity { Info, Warning, Error }

    public delegate void WorkItemFieldChangeEventHandler(object sender, WorkItemEventArgs e);
    public delegate void ImportEventHandler(object sender, ImportEventArgs e);

    public class WorkItemEventArgs : EventArgs
    {
        public WorkItemEventArgs(Field field) { Field = field; }
        public Field Field { get; private set; }
    }

    public class ImportEventArgs : EventArgs
    {
        public ImportEventArgs(ImportSeverity severity, string message) { Severity = severity; Message = message; }
        public ImportSeverity Severity { get; private set; }
        public string Message { get; private set; }
    }

    public class ValidationException : Exception
    {
        public ValidationException(string message) : base(message) { }
    }

    public class WorkItemStore
    {
        private readonly TeamFoundationServer m_TFS;

        public WorkItemStore(TeamFoundationServer tfs)
        {
            m_TFS = tfs;
            // Connecting fails here for a server this machine doesn't hold.
            ServerState st = tfs.State;
        }

        internal ServerState State { get { return m_TFS.State; } }
        internal string UserName { get { return m_TFS.AuthenticatedUserName; } }
        public TeamFoundationServer TeamFoundationServer { get { return m_TFS; } }

        public ProjectCollection Projects
        {
            get
            {
                List<Project> res = new List<Project>();
                foreach (XmlElement el in State.Root.SelectNodes("Projects/Project"))
                    res.Add(GetProject(el.GetAttribute("name")));
                return new ProjectCollection(res);
            }
        }

        internal Project GetProject(string name)
        {
            ServerState st = State;
            Project prj;
            if (!st.Projects.TryGetValue(name, out prj))
            {
                XmlElement el = st.FindProject(name);
                if (el == null)
                    throw new ArgumentException(string.Format("TF26006: Unknown team project {0}.", name));
                prj = new Project(this, el.GetAttribute("name"));
                st.Projects.Add(prj.Name, prj);
            }
            return prj;
        }

        internal XmlElement FindWorkItem(int id)
        {
            return State.Root.SelectSingleNode(string.Format("WorkItems/WorkItem[@id='{0}']", id)) as XmlElement;
        }

        public WorkItem GetWorkItem(int id)
        {
            XmlElement el = FindWorkItem(id);
            if (el == null)
                throw new ArgumentException(string.Format("TF26198: The work item {0} does not exist, or you do not have permission to access it.", id));
            return new WorkItem(this, el);
        }

        public WorkItemCollection Query(string wiql)
        {
            return Query(wiql, new Hashtable());
        }

        public WorkItemCollection Query(string wiql, Hashtable context)
        {
            WiqlQuery q = new WiqlQuery(wiql, context);
            List<WorkItem> res = new List<WorkItem>();
            foreach (XmlElement el in State.Root.SelectNodes("WorkItems/WorkItem"))
            {
                WorkItem wi = new WorkItem(this, el);
                if (q.Matches(wi))
                    res.Add(wi);
            }
            q.Sort(res);
            return new WorkItemCollection(res);
        }

        /// <summary>Rereads the state, as a refreshed metadata cache would.</summary>
        public void RefreshCache()
        {
            State.Reload();
        }

        public void SyncToCache()
        {
            State.Reload();
        }
    }

    public class ProjectCollection : IEnumerable
    {
        private readonly List<Project> m_List;
        internal ProjectCollection(List<Project> list) { m_List = list; }
        public int Count { get { return m_List.Count; } }
        public Project this[string name]
        {
            get
            {
                foreach (Project p in m_List)
                    if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
                        return p;
                throw new ArgumentException(string.Format("TF26006: Unknown team project {0}.", name));
            }
        }
        public IEnumerator GetEnumerator() { return m_List.GetEnumerator(); }
    }

    public class Project
    {
        private readonly WorkItemStore m_Store;

        internal Project(WorkItemStore store, string name)
        {
            m_Store = store;
            Name = name;
            WorkItemTypes = new WorkItemTypeCollection(this);
        }

        public string Name { get; private set; }
        public WorkItemStore Store { get { return m_Store; } }
        public WorkItemTypeCollection WorkItemTypes { get; private set; }
        internal XmlElement Element { get { return m_Store.State.FindProject(Name); } }
        public Uri Uri { get { return new Uri(Element.GetAttribute("uri")); } }

        public StoredQueryCollection StoredQueries
        {
            get
            {
                List<StoredQuery> res = new List<StoredQuery>();
                foreach (XmlElement el in Element.SelectNodes("StoredQueries/StoredQuery"))
                    res.Add(new StoredQuery(el.GetAttribute("name"), el.InnerText, new Guid(el.GetAttribute("guid"))));
                return new StoredQueryCollection(res);
            }
        }

        public NodeCollection AreaRootNodes { get { return new NodeCollection(Element.SelectSingleNode("Areas") as XmlElement, Name); } }
        public NodeCollection IterationRootNodes { get { return new NodeCollection(Element.SelectSingleNode("Iterations") as XmlElement, Name); } }

        /// <summary>The id of the area or iteration node at a path such as "Proj\Area1\Sub".</summary>
        internal int NodeId(string section, string path)
        {
            if (path == null) return 0;
            XmlElement cur = Element.SelectSingleNode(section) as XmlElement;
            string[] parts = path.Split('\\');
            if (cur == null || !string.Equals(parts[0], Name, StringComparison.OrdinalIgnoreCase)) return 0;
            for (int i = 1; i < parts.Length && cur != null; i++)
            {
                XmlElement next = null;
                foreach (XmlElement n in cur.SelectNodes("Node"))
                    if (string.Equals(n.GetAttribute("name"), parts[i], StringComparison.OrdinalIgnoreCase))
                        next = n;
                cur = next;
            }
            if (cur == null) return 0;
            string id = cur.GetAttribute("id");
            return id == "" ? 0 : int.Parse(id);
        }
    }

    public class StoredQuery
    {
        internal StoredQuery(string name, string text, Guid guid) { Name = name; QueryText = text; QueryGuid = guid; }
        public string Name { get; private set; }
        public string QueryText { get; private set; }
        public Guid QueryGuid { get; private set; }
    }

    public class StoredQueryCollection : IEnumerable
    {
        private readonly List<StoredQuery> m_List;
        internal StoredQueryCollection(List<StoredQuery> list) { m_List = list; }
        public int Count { get { return m_List.Count; } }
        public StoredQuery this[Guid guid]
        {
            get
            {
                foreach (StoredQuery q in m_List)
                    if (q.QueryGuid == guid)
                        return q;
                throw new ArgumentException(string.Format("TF26015: Unknown stored query {0}.", guid));
            }
        }
        public IEnumerator GetEnumerator() { return m_List.GetEnumerator(); }
    }

    public class Node
    {
        internal Node(XmlElement el, string parentPath)
        {
            Name = el.GetAttribute("name");
            Path = parentPath + "\\" + Name;
            string id = el.GetAttribute("id");
            Id = id == "" ? 0 : int.Parse(id);
            ChildNodes = new NodeCollection(el, Path);
        }
        public string Name { get; private set; }
        public string Path { get; private set; }
        public int Id { get; private set; }
        public NodeCollection ChildNodes { get; private set; }
    }

    public class NodeCollection : ReadOnlyList
    {
        internal NodeCollection(XmlElement owner, string path)
        {
            if (owner != null)
                foreach (XmlElement el in owner.SelectNodes("Node"))
                    m_List.Add(new Node(el, path));
        }
        public Node this[int index] { get { return (Node)m_List[index]; } }
    }

    public class WorkItemTypeCollection : IEnumerable
    {
        private readonly Project m_Project;
        private List<WorkItemType> m_Types;
        private int m_Generation = -1;

        internal WorkItemTypeCollection(Project project) { m_Project = project; }

        public event ImportEventHandler ImportEventHandler;

        internal void RaiseImportEvent(ImportSeverity severity, string message)
        {
            if (ImportEventHandler != null)
                ImportEventHandler(this, new ImportEventArgs(severity, message));
        }

        private List<WorkItemType> Types
        {
            get
            {
                ServerState st = m_Project.Store.State;
                if (m_Types == null || m_Generation != st.Generation)
                {
                    m_Types = new List<WorkItemType>();
                    foreach (XmlElement el in m_Project.Element.SelectNodes("WorkItemTypes/WITD"))
                        m_Types.Add(new WorkItemType(m_Project, el));
                    m_Generation = st.Generation;
                }
                return m_Types;
            }
        }

        public int Count { get { return Types.Count; } }

        public bool Contains(string name)
        {
            foreach (WorkItemType t in Types)
                if (string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        public WorkItemType this[string name]
        {
            get
            {
                foreach (WorkItemType t in Types)
                    if (string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase))
                        return t;
                throw new ArgumentException(string.Format("TF26007: Unknown work item type {0} in {1}.", name, m_Project.Name));
            }
        }

        public IEnumerator GetEnumerator() { return Types.GetEnumerator(); }

        /// <summary>Stores the definition in place of the type of the same name, or adds it.</summary>
        public void Import(string xml)
        {
            List<string> errors = WorkItemType.Check(m_Project, xml);
            if (errors.Count > 0)
                throw new ValidationException(string.Join("\r\n", errors.ToArray()));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            ServerState st = m_Project.Store.State;
            XmlElement wit = doc.DocumentElement.SelectSingleNode("WORKITEMTYPE") as XmlElement;
            XmlElement section = st.Section(m_Project.Element, "WorkItemTypes");
            XmlElement witd = st.Doc.CreateElement("WITD");
            witd.AppendChild(st.Doc.ImportNode(wit, true));
            XmlElement old = null;
            foreach (XmlElement el in section.SelectNodes("WITD"))
                if (string.Equals(el.SelectSingleNode("WORKITEMTYPE/@name").Value, wit.GetAttribute("name"), StringComparison.OrdinalIgnoreCase))
                    old = el;
            if (old != null)
                section.ReplaceChild(witd, old);
            else
                section.AppendChild(witd);
            st.Save();
            m_Types = null;
        }
    }

    public class WorkItemType
    {
        private readonly XmlElement m_Def;

        internal WorkItemType(Project project, XmlElement witd)
        {
            Project = project;
            m_Def = (XmlElement)witd.CloneNode(true);
            XmlElement wit = m_Def.SelectSingleNode("WORKITEMTYPE") as XmlElement;
            Name = wit.GetAttribute("name");
            List<FieldDefinition> defs = new List<FieldDefinition>();
            foreach (XmlElement f in wit.SelectNodes("FIELDS/FIELD"))
                defs.Add(new FieldDefinition(f));
            FieldDefinitions = new FieldDefinitionCollection(defs);
        }

        public string Name { get; private set; }
        public Project Project { get; private set; }
        public FieldDefinitionCollection FieldDefinitions { get; private set; }

        /// <summary>
        /// The argument is ignored, so global lists are never included, unlike the real Export,
        /// which adds them when the flag is true.
        /// </summary>
        public XmlDocument Export(bool includeGlobalListsFlag)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.ImportNode(m_Def, true));
            return doc;
        }

        /// <summary>
        /// Checks a definition against the project and raises the project's ImportEventHandler
        /// with an Error for each problem found.
        /// </summary>
        public static void Validate(Project project, string xml)
        {
            foreach (string err in Check(project, xml))
                project.WorkItemTypes.RaiseImportEvent(ImportSeverity.Error, err);
        }

        internal static List<string> Check(Project project, string xml)
        {
            List<string> errors = new List<string>();
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(xml);
            }
            catch (XmlException x)
            {
                errors.Add(x.Message);
                return errors;
            }
            XmlElement wit = doc.DocumentElement.SelectSingleNode("WORKITEMTYPE") as XmlElement;
            if (wit == null || wit.GetAttribute("name") == "" || wit.SelectSingleNode("FIELDS") == null)
            {
                errors.Add("TF26062: The definition has no WORKITEMTYPE with a name and FIELDS.");
                return errors;
            }
            List<string> names = new List<string>();
            foreach (XmlElement f in wit.SelectNodes("FIELDS/FIELD"))
            {
                string name = f.GetAttribute("name"), refname = f.GetAttribute("refname"), type = f.GetAttribute("type");
                FieldType ft;
                if (name == "" || refname == "" || !Enum.TryParse(type, out ft))
                {
                    errors.Add(string.Format("TF26063: FIELD '{0}' needs a name, a refname and a known type.", name == "" ? refname : name));
                    continue;
                }
                if (names.Contains(name.ToLowerInvariant()) || names.Contains(refname.ToLowerInvariant()))
                    errors.Add(string.Format("TF26064: FIELD '{0}' is defined twice.", refname));
                names.Add(name.ToLowerInvariant());
                names.Add(refname.ToLowerInvariant());
                // A reference name means one field across the project's types.
                foreach (WorkItemType other in project.WorkItemTypes)
                {
                    if (other.Name == wit.GetAttribute("name") || !other.FieldDefinitions.Contains(refname))
                        continue;
                    FieldDefinition od = other.FieldDefinitions[refname];
                    if (od.Name != name || od.FieldType != ft)
                        errors.Add(string.Format("TF26065: FIELD '{0}' conflicts with its definition in '{1}' ({2}, {3}).", refname, other.Name, od.Name, od.FieldType));
                }
            }
            return errors;
        }
    }

    public class FieldDefinition
    {
        internal FieldDefinition(XmlElement el)
        {
            Name = el.GetAttribute("name");
            ReferenceName = el.GetAttribute("refname");
            FieldType = (FieldType)Enum.Parse(typeof(FieldType), el.GetAttribute("type"));
            IsRequired = el.SelectSingleNode("REQUIRED") != null;
            IsEditable = el.SelectSingleNode("READONLY") == null;
            XmlElement def = el.SelectSingleNode("DEFAULT") as XmlElement;
            DefaultValue = def == null ? null : def.GetAttribute("value");
        }
        public string Name { get; private set; }
        public string ReferenceName { get; private set; }
        public FieldType FieldType { get; private set; }
        internal bool IsRequired;
        internal bool IsEditable;
        internal string DefaultValue;

        internal bool Is(string name)
        {
            return string.Equals(Name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(ReferenceName, name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The typed value of a text, as the state keeps it; null for an empty text.</summary>
        internal object Parse(string text)
        {
            if (text == null || (text == "" && FieldType != FieldType.String && FieldType != FieldType.PlainText && FieldType != FieldType.History && FieldType != FieldType.Html))
                return null;
            switch (FieldType)
            {
                case FieldType.Integer: return int.Parse(text, CultureInfo.InvariantCulture);
                case FieldType.Double: return double.Parse(text, CultureInfo.InvariantCulture);
                case FieldType.DateTime: return DateTime.Parse(text, CultureInfo.InvariantCulture);
                default: return text;
            }
        }

        internal static string Format(object value)
        {
            if (value == null) return null;
            if (value is DateTime) return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    public class FieldDefinitionCollection : IEnumerable
    {
        private readonly List<FieldDefinition> m_List;
        internal FieldDefinitionCollection(List<FieldDefinition> list) { m_List = list; }
        public int Count { get { return m_List.Count; } }
        public bool Contains(string name) { return Find(name) != null; }
        internal FieldDefinition Find(string name)
        {
            foreach (FieldDefinition d in m_List)
                if (d.Is(name))
                    return d;
            return null;
        }
        public FieldDefinition this[string name]
        {
            get
            {
                FieldDefinition d = Find(name);
                if (d == null)
                    throw new ArgumentException(string.Format("TF26027: The field definition '{0}' does not exist.", name));
                return d;
            }
        }
        public IEnumerator GetEnumerator() { return m_List.GetEnumerator(); }
    }

    public class Field
    {
        private readonly WorkItem m_Owner;
        private object m_Value;
        internal object m_Original;
        private bool m_BadType;

        internal Field(WorkItem owner, FieldDefinition def, object value)
        {
            m_Owner = owner;
            FieldDefinition = def;
            m_Value = m_Original = value;
        }

        public FieldDefinition FieldDefinition { get; private set; }
        public string Name { get { return FieldDefinition.Name; } }
        public string ReferenceName { get { return FieldDefinition.ReferenceName; } }
        public bool IsEditable { get { return m_Owner != null && FieldDefinition.IsEditable; } }
        public object OriginalValue { get { return m_Original; } }
        internal bool IsChanged { get { return !Equals(m_Value, m_Original); } }

        public object Value
        {
            get { return m_Value; }
            set
            {
                if (m_Owner == null)
                    throw new InvalidOperationException("TF26194: A revision's fields can't be changed.");
                object v = value;
                m_BadType = false;
                try
                {
                    if (v is string && (FieldDefinition.FieldType == FieldType.Integer || FieldDefinition.FieldType == FieldType.Double || FieldDefinition.FieldType == FieldType.DateTime))
                        v = FieldDefinition.Parse((string)v);
                    else if (v != null && FieldDefinition.FieldType == FieldType.Integer)
                        v = Convert.ToInt32(v, CultureInfo.InvariantCulture);
                    else if (v != null && FieldDefinition.FieldType == FieldType.Double)
                        v = Convert.ToDouble(v, CultureInfo.InvariantCulture);
                    else if (v != null && FieldDefinition.FieldType != FieldType.DateTime)
                        v = FieldDefinition.Format(v);
                }
                catch (Exception)
                {
                    m_BadType = true;
                }
                if (Equals(v, m_Value) && !m_BadType)
                    return;
                m_Value = v;
                m_Owner.OnFieldChanged(this);
            }
        }

        internal void SetInternal(object value) { m_Value = value; }

        public FieldStatus Status
        {
            get
            {
                if (m_BadType) return FieldStatus.InvalidType;
                if (!FieldDefinition.IsEditable && IsChanged) return FieldStatus.InvalidNotEditable;
                if (FieldDefinition.IsRequired && (m_Value == null || m_Value.ToString() == "")) return FieldStatus.InvalidEmpty;
                return FieldStatus.Valid;
            }
        }
        public bool IsValid { get { return Status == FieldStatus.Valid; } }
    }

    public class FieldCollection : IEnumerable
    {
        private readonly List<Field> m_List;
        internal FieldCollection(List<Field> list) { m_List = list; }
        public int Count { get { return m_List.Count; } }
        public bool Contains(string name) { return Find(name) != null; }
        internal Field Find(string name)
        {
            foreach (Field f in m_List)
                if (f.FieldDefinition.Is(name))
                    return f;
            return null;
        }
        public Field this[string name]
        {
            get
            {
                Field f = Find(name);
                if (f == null)
                    throw new ArgumentException(string.Format("TF26027: The field '{0}' does not exist.", name));
                return f;
            }
        }
        public Field this[int index] { get { return m_List[index]; } }
        public IEnumerator GetEnumerator() { return m_List.GetEnumerator(); }
    }

    public class Revision
    {
        internal Revision(FieldCollection fields, int index) { Fields = fields; Index = index; }
        public FieldCollection Fields { get; private set; }
        public int Index { get; private set; }
    }

    public class RevisionCollection : IEnumerable
    {
        private readonly List<Revision> m_List;
        internal RevisionCollection(List<Revision> list) { m_List = list; }
        public int Count { get { return m_List.Count; } }
        public Revision this[int index] { get { return m_List[index]; } }
        public IEnumerator GetEnumerator() { return m_List.GetEnumerator(); }
    }

    public class RegisteredLinkType
    {
        public RegisteredLinkType(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public abstract class Link
    {
        public string Comment { get; set; }
        internal abstract string Key { get; }
    }

    public class RelatedLink : Link
    {
        public RelatedLink(int relatedWorkItemId) { RelatedWorkItemId = relatedWorkItemId; Comment = ""; }
        public int RelatedWorkItemId { get; private set; }
        internal override string Key { get { return "R" + RelatedWorkItemId; } }
    }

    public class ExternalLink : Link
    {
        public ExternalLink(RegisteredLinkType linkType, string artifactUri) { ArtifactLinkType = linkType; LinkedArtifactUri = artifactUri; Comment = ""; }
        public RegisteredLinkType ArtifactLinkType { get; private set; }
        public string LinkedArtifactUri { get; private set; }
        internal override string Key { get { return "E" + ArtifactLinkType.Name + "|" + LinkedArtifactUri; } }
    }

    public class LinkCollection : IEnumerable
    {
        private readonly WorkItem m_Owner;
        internal readonly List<Link> m_List = new List<Link>();
        internal LinkCollection(WorkItem owner) { m_Owner = owner; }
        public int Count { get { return m_List.Count; } }
        public Link this[int index] { get { return m_List[index]; } }
        public int Add(Link link)
        {
            m_List.Add(link);
            m_Owner.IsOpenInternal = true;
            return m_List.Count - 1;
        }
        public void Remove(Link link)
        {
            m_List.Remove(link);
            m_Owner.IsOpenInternal = true;
        }
        public IEnumerator GetEnumerator() { return m_List.GetEnumerator(); }
    }

    public class WorkItem
    {
        private readonly WorkItemStore m_Store;
        private WorkItemType m_Type;
        private FieldCollection m_Fields;
        private LinkCollection m_Links;
        private List<Link> m_LoadedLinks = new List<Link>();
        private int m_Id;
        private int m_Rev;
        internal bool IsOpenInternal;

        public WorkItem(WorkItemType type)
        {
            m_Store = type.Project.Store;
            m_Type = type;
            List<Field> fields = new List<Field>();
            foreach (FieldDefinition d in type.FieldDefinitions)
                fields.Add(new Field(this, d, d.Parse(d.DefaultValue)));
            m_Fields = new FieldCollection(fields);
            m_Links = new LinkCollection(this);
            Stamp("System.WorkItemType", type.Name);
            Stamp("System.TeamProject", type.Project.Name);
            IsOpenInternal = true;
        }

        internal WorkItem(WorkItemStore store, XmlElement el)
        {
            m_Store = store;
            Load(el);
        }

        /// <summary>Takes the fields and links of the latest revision on the server.</summary>
        private void Load(XmlElement el)
        {
            m_Id = int.Parse(el.GetAttribute("id"));
            m_Type = m_Store.GetProject(el.GetAttribute("project")).WorkItemTypes[el.GetAttribute("type")];
            XmlNodeList revs = el.SelectNodes("Revision");
            m_Rev = revs.Count;
            m_Fields = ReadFields(revs[revs.Count - 1] as XmlElement, this);
            Stamp("System.Id", m_Id);
            Stamp("System.Rev", m_Rev);
            Stamp("System.WorkItemType", m_Type.Name);
            Stamp("System.TeamProject", Project.Name);
            // History is one entry a revision: a loaded item starts a new, empty entry.
            Field hist = m_Fields.Find("System.History");
            if (hist != null)
                hist.SetInternal(hist.m_Original = null);
            m_Links = new LinkCollection(this);
            foreach (XmlElement l in el.SelectNodes("Links/*"))
            {
                Link link = l.Name == "Related" ? (Link)new RelatedLink(int.Parse(l.GetAttribute("id")))
                                                : new ExternalLink(new RegisteredLinkType(l.GetAttribute("type")), l.GetAttribute("uri"));
                link.Comment = l.GetAttribute("comment");
                m_Links.m_List.Add(link);
            }
            m_LoadedLinks = new List<Link>(m_Links.m_List);
            IsOpenInternal = false;
        }

        /// <summary>Sets a field kept by the server, as read, when the type has it.</summary>
        private void Stamp(string refname, object value)
        {
            Field f = m_Fields.Find(refname);
            if (f != null)
                f.SetInternal(f.m_Original = value);
        }

        private FieldCollection ReadFields(XmlElement rev, WorkItem owner)
        {
            List<Field> fields = new List<Field>();
            foreach (FieldDefinition d in m_Type.FieldDefinitions)
            {
                XmlElement v = rev.SelectSingleNode(string.Format("Field[@ref='{0}']", d.ReferenceName)) as XmlElement;
                fields.Add(new Field(owner, d, v == null ? null : d.Parse(v.InnerText)));
            }
            return new FieldCollection(fields);
        }

        internal void OnFieldChanged(Field field)
        {
            IsOpenInternal = true;
            if (field.FieldDefinition.Is("System.AreaPath") && m_Fields.Contains("System.AreaId"))
                m_Fields["System.AreaId"].SetInternal(Project.NodeId("Areas", field.Value as string));
            if (field.FieldDefinition.Is("System.IterationPath") && m_Fields.Contains("System.IterationId"))
                m_Fields["System.IterationId"].SetInternal(Project.NodeId("Iterations", field.Value as string));
            if (FieldChanged != null)
                FieldChanged(this, new WorkItemEventArgs(field));
        }

        public event WorkItemFieldChangeEventHandler FieldChanged;

        public int Id { get { return m_Id; } }
        public int Rev { get { return m_Rev; } }
        public int Revision { get { return m_Rev; } }
        public WorkItemType Type { get { return m_Type; } }
        public Project Project { get { return m_Type.Project; } }
        public WorkItemStore Store { get { return m_Store; } }
        public FieldCollection Fields { get { return m_Fields; } }
        public LinkCollection Links { get { return m_Links; } }

        private object Get(string refname) { Field f = m_Fields.Find(refname); return f == null ? null : f.Value; }
        private void Set(string refname, object value) { m_Fields[refname].Value = value; }

        public string Title { get { return Get("System.Title") as string; } set { Set("System.Title", value); } }
        public string State { get { return Get("System.State") as string; } set { Set("System.State", value); } }
        public string AreaPath { get { return Get("System.AreaPath") as string; } set { Set("System.AreaPath", value); } }
        public int AreaId { get { return Convert.ToInt32(Get("System.AreaId")); } set { Set("System.AreaId", value); } }
        public string IterationPath { get { return Get("System.IterationPath") as string; } set { Set("System.IterationPath", value); } }
        public int IterationId { get { return Convert.ToInt32(Get("System.IterationId")); } set { Set("System.IterationId", value); } }
        public string History { get { return Get("System.History") as string; } set { Set("System.History", value); } }
        public string CreatedBy { get { return Get("System.CreatedBy") as string; } }

        public RevisionCollection Revisions
        {
            get
            {
                List<Revision> res = new List<Revision>();
                XmlElement el = m_Store.FindWorkItem(m_Id);
                if (el != null)
                    foreach (XmlElement rev in el.SelectNodes("Revision"))
                        res.Add(new Revision(ReadFields(rev, null), res.Count));
                return new RevisionCollection(res);
            }
        }

        public bool IsOpen { get { return IsOpenInternal; } }
        public void Open() { IsOpenInternal = true; }

        public bool IsDirty
        {
            get
            {
                if (m_Id == 0) return true;
                foreach (Field f in m_Fields)
                    if (f.IsChanged)
                        return true;
                return !LinkKeys(m_Links.m_List).SetEquals(LinkKeys(m_LoadedLinks));
            }
        }

        private static HashSet<string> LinkKeys(List<Link> links)
        {
            HashSet<string> res = new HashSet<string>();
            foreach (Link l in links) res.Add(l.Key + "|" + l.Comment);
            return res;
        }

        public ArrayList Validate()
        {
            ArrayList res = new ArrayList();
            foreach (Field f in m_Fields)
                if (!f.IsValid)
                    res.Add(f);
            return res;
        }

        public bool IsValid() { return Validate().Count == 0; }

        public void Reset()
        {
            foreach (Field f in m_Fields)
                f.SetInternal(f.m_Original);
            m_Links.m_List.Clear();
            m_Links.m_List.AddRange(m_LoadedLinks);
        }

        public void SyncToLatest()
        {
            if (m_Id == 0) return;
            XmlElement el = m_Store.FindWorkItem(m_Id);
            if (el != null)
                Load(el);
        }

        /// <summary>
        /// Writes a new revision: refused for an invalid item, or when the server holds a newer
        /// revision than the one this item was read from. Links are saved as the changes made
        /// since the read, and a related link shows on both items.
        /// </summary>
        public void Save()
        {
            if (!IsDirty) return;
            ArrayList invalid = Validate();
            if (invalid.Count > 0)
                throw new ValidationException(string.Format("TF20012: Field \"{0}\" is {1}.", ((Field)invalid[0]).Name, ((Field)invalid[0]).Status));
            ServerState st = m_Store.State;
            XmlElement el;
            if (m_Id == 0)
            {
                XmlElement items = st.Section(st.Root, "WorkItems");
                el = st.Doc.CreateElement("WorkItem");
                el.SetAttribute("id", st.NextId(items).ToString());
                el.SetAttribute("project", Project.Name);
                el.SetAttribute("type", m_Type.Name);
                items.AppendChild(el);
                m_Id = int.Parse(el.GetAttribute("id"));
                if (m_Fields.Contains("System.CreatedBy"))
                    m_Fields["System.CreatedBy"].SetInternal(m_Store.UserName);
            }
            else
            {
                el = m_Store.FindWorkItem(m_Id);
                if (el.SelectNodes("Revision").Count != m_Rev)
                    throw new InvalidOperationException(string.Format("TF26201: The work item {0} has been changed by someone else since it was read. Refresh it and make the changes again.", m_Id));
            }
            m_Rev++;
            Stamp("System.Id", m_Id);
            Stamp("System.Rev", m_Rev);
            Stamp("System.WorkItemType", m_Type.Name);
            Stamp("System.TeamProject", Project.Name);
            // Of the fields that a server fills on a save, this stub sets only these stamped ones,
            // ChangedDate and, for a new item, CreatedBy; the real server also fills others, such
            // as System.ChangedBy and System.CreatedDate.
            Field fdate = m_Fields.Find("System.ChangedDate");
            if (fdate != null) fdate.SetInternal(DateTime.Now);
            XmlElement rev = st.Doc.CreateElement("Revision");
            foreach (Field f in m_Fields)
            {
                string text = FieldDefinition.Format(f.Value);
                if (text == null) continue;
                XmlElement fe = st.Doc.CreateElement("Field");
                fe.SetAttribute("ref", f.ReferenceName);
                fe.InnerText = text;
                rev.AppendChild(fe);
            }
            XmlNode links = el.SelectSingleNode("Links");
            el.InsertBefore(rev, links);
            SaveLinks(st, el);
            st.Save();
            foreach (Field f in m_Fields)
                f.m_Original = f.Value;
            Field hist = m_Fields.Find("System.History");
            if (hist != null)
                hist.SetInternal(hist.m_Original = null);
            m_LoadedLinks = new List<Link>(m_Links.m_List);
        }

        private void SaveLinks(ServerState st, XmlElement el)
        {
            HashSet<string> now = new HashSet<string>(), before = new HashSet<string>();
            foreach (Link l in m_Links.m_List) now.Add(l.Key);
            foreach (Link l in m_LoadedLinks) before.Add(l.Key);
            foreach (Link l in m_LoadedLinks)
                if (!now.Contains(l.Key))
                {
                    RemoveLink(el, l.Key);
                    RelatedLink r = l as RelatedLink;
                    XmlElement other = r == null ? null : m_Store.FindWorkItem(r.RelatedWorkItemId);
                    if (other != null)
                        RemoveLink(other, "R" + m_Id);
                }
            foreach (Link l in m_Links.m_List)
                if (!before.Contains(l.Key))
                {
                    AddLink(st, el, l);
                    RelatedLink r = l as RelatedLink;
                    XmlElement other = r == null ? null : m_Store.FindWorkItem(r.RelatedWorkItemId);
                    if (other != null)
                    {
                        RelatedLink back = new RelatedLink(m_Id);
                        back.Comment = l.Comment;
                        AddLink(st, other, back);
                    }
                }
        }

        private static void RemoveLink(XmlElement el, string key)
        {
            foreach (XmlElement l in el.SelectNodes("Links/*"))
                if ((l.Name == "Related" ? "R" + l.GetAttribute("id") : "E" + l.GetAttribute("type") + "|" + l.GetAttribute("uri")) == key)
                    l.ParentNode.RemoveChild(l);
        }

        private static void AddLink(ServerState st, XmlElement el, Link link)
        {
            RemoveLink(el, link.Key);
            XmlElement le;
            RelatedLink r = link as RelatedLink;
            if (r != null)
            {
                le = st.Doc.CreateElement("Related");
                le.SetAttribute("id", r.RelatedWorkItemId.ToString());
            }
            else
            {
                ExternalLink x = (ExternalLink)link;
                le = st.Doc.CreateElement("External");
                le.SetAttribute("type", x.ArtifactLinkType.Name);
                le.SetAttribute("uri", x.LinkedArtifactUri);
            }
            if (!string.IsNullOrEmpty(link.Comment))
                le.SetAttribute("comment", link.Comment);
            st.Section(el, "Links").AppendChild(le);
        }
    }

    public class WorkItemCollection : IEnumerable
    {
        private readonly List<WorkItem> m_List;
        internal WorkItemCollection(List<WorkItem> list) { m_List = list; }
        public int Count { get { return m_List.Count; } }
        public WorkItem this[int index] { get { return m_List[index]; } }
        public IEnumerator GetEnumerator() { return m_List.GetEnumerator(); }
    }
}

namespace Microsoft.TeamFoundation.WorkItemTracking.Common
{
    /// <summary>A list that callers can read and enumerate but not change.</summary>
    public class ReadOnlyList : IEnumerable
    {
        protected readonly ArrayList m_List = new ArrayList();
        public int Count { get { return m_List.Count; } }
        public IEnumerator GetEnumerator() { return m_List.GetEnumerator(); }
    }
}
