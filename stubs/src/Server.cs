// Stand-in for the server services of Team Foundation Server: event subscriptions and group
// security, kept in the state file (see TeamFoundationServer.cs).
using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.TeamFoundation.Client;

namespace Microsoft.TeamFoundation.Server
{
    public enum DeliveryType { EmailHtml, EmailPlaintext, Soap }
    public enum DeliverySchedule { Immediate, Daily, Weekly }
    public enum SearchFactor { Sid, AccountName, DistinguishedName, AdministrativeApplicationGroup, ServiceApplicationGroup, EveryoneApplicationGroup }
    public enum QueryMembership { None, Direct, Expanded }

    public class DeliveryPreference
    {
        public DeliveryType Type { get; set; }
        public DeliverySchedule Schedule { get; set; }
        public string Address { get; set; }
    }

    public class Subscription
    {
        public int ID { get; internal set; }
        public string Subscriber { get; internal set; }
        public string EventType { get; internal set; }
        public string ConditionString { get; internal set; }
        public DeliveryPreference DeliveryPreference { get; internal set; }
    }

    public interface IEventService
    {
        Subscription[] EventSubscriptions(string userId);
        int SubscribeEvent(string userId, string eventType, string filterExpression, DeliveryPreference preferences);
        void UnsubscribeEvent(int subscriptionId);
    }

    internal class EventService : IEventService
    {
        private readonly TeamFoundationServer m_TFS;
        public EventService(TeamFoundationServer tfs) { m_TFS = tfs; }

        public Subscription[] EventSubscriptions(string userId)
        {
            List<Subscription> res = new List<Subscription>();
            foreach (XmlElement el in m_TFS.State.Root.SelectNodes("Subscriptions/Subscription"))
            {
                if (!string.Equals(el.GetAttribute("user"), userId, StringComparison.OrdinalIgnoreCase))
                    continue;
                DeliveryPreference dp = new DeliveryPreference();
                dp.Type = (DeliveryType)Enum.Parse(typeof(DeliveryType), el.GetAttribute("type"));
                dp.Schedule = (DeliverySchedule)Enum.Parse(typeof(DeliverySchedule), el.GetAttribute("schedule"));
                dp.Address = el.GetAttribute("address");
                res.Add(new Subscription { ID = int.Parse(el.GetAttribute("id")), Subscriber = userId, EventType = el.GetAttribute("eventType"), ConditionString = el.GetAttribute("condition"), DeliveryPreference = dp });
            }
            return res.ToArray();
        }

        public int SubscribeEvent(string userId, string eventType, string filterExpression, DeliveryPreference preferences)
        {
            ServerState st = m_TFS.State;
            XmlElement subs = st.Section(st.Root, "Subscriptions");
            XmlElement el = st.Doc.CreateElement("Subscription");
            int id = st.NextId(subs);
            el.SetAttribute("id", id.ToString());
            el.SetAttribute("user", userId);
            el.SetAttribute("eventType", eventType);
            el.SetAttribute("condition", filterExpression);
            el.SetAttribute("type", preferences.Type.ToString());
            el.SetAttribute("schedule", preferences.Schedule.ToString());
            el.SetAttribute("address", preferences.Address);
            subs.AppendChild(el);
            st.Save();
            return id;
        }

        public void UnsubscribeEvent(int subscriptionId)
        {
            ServerState st = m_TFS.State;
            XmlElement el = st.Root.SelectSingleNode(string.Format("Subscriptions/Subscription[@id='{0}']", subscriptionId)) as XmlElement;
            if (el == null)
                throw new ArgumentException(string.Format("TF50309: Unknown subscription {0}.", subscriptionId));
            el.ParentNode.RemoveChild(el);
            st.Save();
        }
    }

    public class Identity
    {
        public string DisplayName { get; internal set; }
        public string AccountName { get; internal set; }
        public string Sid { get; internal set; }
        public string[] MemberOf { get; internal set; }
    }

    public interface IGroupSecurityService
    {
        Identity[] ListApplicationGroups(string projectUri);
        Identity ReadIdentity(SearchFactor factor, string factorValue, QueryMembership queryMembership);
    }

    /// <summary>
    /// Users are Identities/Identity (account, display, sid); groups are Group elements (name,
    /// sid) with Member children naming the sid of each direct member, under Groups for the
    /// server and under each Project/Groups for a project. A group's account name is
    /// "[SERVER]\Name" or "[Project]\Name".
    /// </summary>
    internal class GroupSecurityService : IGroupSecurityService
    {
        private readonly TeamFoundationServer m_TFS;
        public GroupSecurityService(TeamFoundationServer tfs) { m_TFS = tfs; }

        public Identity[] ListApplicationGroups(string projectUri)
        {
            ServerState st = m_TFS.State;
            XmlElement scope = st.Root;
            if (projectUri != null)
            {
                scope = st.Root.SelectSingleNode(string.Format("Projects/Project[@uri='{0}']", projectUri)) as XmlElement;
                if (scope == null)
                    throw new ArgumentException(string.Format("TF50604: Unknown project {0}.", projectUri));
            }
            List<Identity> res = new List<Identity>();
            foreach (XmlElement g in scope.SelectNodes("Groups/Group"))
                res.Add(ToIdentity(g, g.GetAttribute("name"), QueryMembership.None));
            return res.ToArray();
        }

        public Identity ReadIdentity(SearchFactor factor, string factorValue, QueryMembership queryMembership)
        {
            ServerState st = m_TFS.State;
            XmlElement el = null;
            // Apart from Sid, this stub ignores the factor and goes by the form of the value, a
            // "[scope]\name" group or else an identity's account, so
            // AdministrativeApplicationGroup, ServiceApplicationGroup and EveryoneApplicationGroup
            // are not looked up as such, unlike Team Foundation Server, which returns that kind of
            // group for them.
            if (factor == SearchFactor.Sid)
                el = FindBySid(factorValue);
            else if (factorValue.StartsWith("["))
            {
                int close = factorValue.IndexOf("]\\");
                if (close > 0)
                {
                    string scope = factorValue.Substring(1, close - 1);
                    XmlElement owner = scope == "SERVER" ? st.Root : st.FindProject(scope);
                    if (owner != null)
                        foreach (XmlElement g in owner.SelectNodes("Groups/Group"))
                            if (string.Equals(g.GetAttribute("name"), factorValue.Substring(close + 2), StringComparison.OrdinalIgnoreCase))
                                el = g;
                }
            }
            else
                el = st.FindIdentity(factorValue);
            if (el == null)
                return null;
            return ToIdentity(el, el.Name == "Group" ? el.GetAttribute("name") : el.GetAttribute("display"), queryMembership);
        }

        private XmlElement FindBySid(string sid)
        {
            foreach (XmlElement el in m_TFS.State.Root.SelectNodes("//Identity | //Group"))
                if (el.GetAttribute("sid") == sid)
                    return el;
            return null;
        }

        private Identity ToIdentity(XmlElement el, string display, QueryMembership membership)
        {
            List<string> memberof = new List<string>();
            if (membership != QueryMembership.None)
                AddGroupsOf(el.GetAttribute("sid"), membership == QueryMembership.Expanded, memberof);
            return new Identity { DisplayName = display, AccountName = el.GetAttribute("account"), Sid = el.GetAttribute("sid"), MemberOf = memberof.ToArray() };
        }

        private void AddGroupsOf(string sid, bool expand, List<string> res)
        {
            foreach (XmlElement g in m_TFS.State.Root.SelectNodes("//Group"))
            {
                string gsid = g.GetAttribute("sid");
                if (res.Contains(gsid) || g.SelectSingleNode(string.Format("Member[@sid='{0}']", sid)) == null)
                    continue;
                res.Add(gsid);
                if (expand)
                    AddGroupsOf(gsid, true, res);
            }
        }
    }
}
