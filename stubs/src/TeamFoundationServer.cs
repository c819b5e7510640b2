// Stand-in for the Team Foundation Server client object model and for the server behind it.
// No Team Foundation package can be had here, so this library answers the calls the project
// makes, from a state kept in one XML file on this machine: the folder named by the environment
// variable TFS_STATE_DIR holds one file per server, named from the URL's host and port
// (http://localhost:8080 -> localhost_8080.xml). A URL with no such file connects to nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;

namespace Microsoft.TeamFoundation.Client
{
    public class TeamFoundationServer
    {
        private readonly Dictionary<Type, object> m_Services = new Dictionary<Type, object>();
        private readonly string m_User;

        public TeamFoundationServer(string url) : this(url, null) { }

        public TeamFoundationServer(string url, ICredentials credentials)
        {
            Uri = new Uri(url);
            NetworkCredential cred = credentials as NetworkCredential;
            m_User = (cred == null || cred.UserName == "") ? Environment.UserName
                   : (cred.Domain == "" ? cred.UserName : cred.Domain + "\\" + cred.UserName);
        }

        public Uri Uri { get; private set; }
        public string Name { get { return Uri.Host; } }
        public string AuthenticatedUserName { get { return m_User; } }
        public string AuthenticatedUserDisplayName
        {
            get
            {
                XmlElement id = State.FindIdentity(m_User);
                return id == null ? m_User : id.GetAttribute("display");
            }
        }

        /// <summary>
        /// The server's state; throws as an unreachable server does when this machine holds none
        /// for the URL.
        /// </summary>
        internal ServerState State { get { return ServerState.For(Uri); } }

        public object GetService(Type serviceType)
        {
            ServerState state = State;
            object svc;
            if (!m_Services.TryGetValue(serviceType, out svc))
            {
                if (serviceType == typeof(WorkItemTracking.Client.WorkItemStore))
                    svc = new WorkItemTracking.Client.WorkItemStore(this);
                else if (serviceType == typeof(VersionControl.Client.VersionControlServer))
                    svc = new VersionControl.Client.VersionControlServer(this);
                else if (serviceType == typeof(Server.IEventService))
                    svc = new Server.EventService(this);
                else if (serviceType == typeof(Server.IGroupSecurityService))
                    svc = new Server.GroupSecurityService(this);
                else
                    return null;
                m_Services.Add(serviceType, svc);
            }
            return svc;
        }
    }

    public static class TeamFoundationServerFactory
    {
        private static readonly Dictionary<string, TeamFoundationServer> s_Servers = new Dictionary<string, TeamFoundationServer>();

        public static TeamFoundationServer GetServer(string url)
        {
            TeamFoundationServer tfs;
            if (!s_Servers.TryGetValue(url, out tfs))
            {
                tfs = new TeamFoundationServer(url);
                s_Servers.Add(url, tfs);
            }
            return tfs;
        }
    }

    /// <summary>
    /// One server's state file, shared by every connection of this process to that server. Each
    /// change is written back at once, so another process sees it on its next read.
    /// </summary>
    internal class ServerState
    {
        private static readonly Dictionary<string, ServerState> s_States = new Dictionary<string, ServerState>();

        public readonly string Path;
        public XmlDocument Doc;
        public XmlElement Root { get { return Doc.DocumentElement; } }
        /// <summary>Bumped on every reload, so cached views know to read again.</summary>
        public int Generation;
        /// <summary>One Project object a team project, whichever store asks for it.</summary>
        public readonly Dictionary<string, WorkItemTracking.Client.Project> Projects = new Dictionary<string, WorkItemTracking.Client.Project>(StringComparer.OrdinalIgnoreCase);

        private ServerState(string path)
        {
            Path = path;
            Reload();
        }

        public static ServerState For(Uri uri)
        {
            string dir = Environment.GetEnvironmentVariable("TFS_STATE_DIR") ?? "";
            string path = System.IO.Path.Combine(dir, string.Format("{0}_{1}.xml", uri.Host, uri.Port));
            lock (s_States)
            {
                ServerState st;
                if (!s_States.TryGetValue(path, out st))
                {
                    if (dir == "" || !File.Exists(path))
                        throw new WebException(string.Format("TF30063: Unable to connect to the Team Foundation Server {0}.", uri), WebExceptionStatus.ConnectFailure);
                    st = new ServerState(path);
                    s_States.Add(path, st);
                }
                return st;
            }
        }

        public void Reload()
        {
            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = false;
            doc.Load(Path);
            Doc = doc;
            Generation++;
        }

        public void Save()
        {
            Doc.Save(Path);
        }

        /// <summary>The child element of parent with that name, created when missing.</summary>
        public XmlElement Section(XmlElement parent, string name)
        {
            XmlElement el = parent.SelectSingleNode(name) as XmlElement;
            if (el == null)
            {
                el = Doc.CreateElement(name);
                parent.AppendChild(el);
            }
            return el;
        }

        /// <summary>Takes the next value of a counter kept as an attribute of a section.</summary>
        public int NextId(XmlElement section)
        {
            string s = section.GetAttribute("next");
            int id = s == "" ? 1 : int.Parse(s);
            section.SetAttribute("next", (id + 1).ToString());
            return id;
        }

        public XmlElement FindIdentity(string account)
        {
            foreach (XmlElement el in Root.SelectNodes("Identities/Identity"))
                if (string.Equals(el.GetAttribute("account"), account, StringComparison.OrdinalIgnoreCase))
                    return el;
            return null;
        }

        public XmlElement FindProject(string name)
        {
            foreach (XmlElement el in Root.SelectNodes("Projects/Project"))
                if (string.Equals(el.GetAttribute("name"), name, StringComparison.OrdinalIgnoreCase))
                    return el;
            return null;
        }
    }
}
