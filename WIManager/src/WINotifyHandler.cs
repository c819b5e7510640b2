/*
 * Handles work item change notifications delivered as event XML and passes each one to a network
 * model that holds the processing rules. Each public entry point parses the XML into the shared
 * m_DocWI and connects to TFS on first use, using the TFSSettings element of the model document.
 * It then reads System.Id from the event, loads that work item and hands it to WINetworkModel. The
 * text that comes back is written to the Application event log under the source WINetwork, so
 * m_DocWI must be loaded before the field readers run and EnsureConnect must succeed before m_WIS
 * or m_NetModel are used.
 */
using System;
using System.Xml;
using System.Net;
using System.Diagnostics;

using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Microsoft.TeamFoundation.Client;

namespace WIManager
{
    /// <summary>
    /// WINotifyHandler is the entry point for WIAlert from the generic triggering service.
    /// It's only scope is to manage interaction between executable server code and the TFS services
    /// and to log information about execution in the Application event log
    /// The intelligence is built into the NetModel
    /// </summary>
    public class WINotifyHandler
    {
        /// <summary>
        /// Set only after both the store and the network model are built, so a failed connect
        /// attempt is retried on the next call.
        /// </summary>
        private bool                    m_Connected = false;
        private TeamFoundationServer    m_TFS = null;
        private WorkItemStore           m_WIS = null;
        private System.Diagnostics.EventLog m_Log = null;
        private XmlDocument             m_DocWI = null;
        private XmlDocument             m_Model = null;
        private WINetworkModel          m_NetModel = null;

        public WINotifyHandler(XmlDocument xmodel)
        {
            // Writes to the Application log of the local machine (".") with WINetwork as the
            // source name.
            m_Log = new System.Diagnostics.EventLog("Application",".","WINetwork");
            m_Model = xmodel;
        }

        private bool EnsureConnect()
        {
            // Connection state lives for the lifetime of this handler, so later calls reuse the
            // same server, store and model.
            if ( m_Connected )
                return true;

            try
            {
                XmlElement xcfg = m_Model.SelectSingleNode(@"/WIModel/TFSSettings") as XmlElement;
                if ( xcfg!=null )
                {
                    string url = xcfg.GetAttribute("url");
                    string login = xcfg.GetAttribute("login");
                    string password = xcfg.GetAttribute("password");
                    string domain = xcfg.GetAttribute("domain");
                    // GetAttribute returns an empty string for a missing attribute, so an absent
                    // or empty login both fall through to the constructor that uses the process's
                    // default credentials.
                    if ( login!="" )
                    {
                        m_TFS = new TeamFoundationServer(url, new NetworkCredential(login, password, domain));
                    }
                    else
                    {
                        m_TFS = new TeamFoundationServer(url);
                    }
                }

                m_WIS = m_TFS.GetService(typeof(WorkItemStore)) as WorkItemStore;
                m_NetModel = new WINetworkModel(m_WIS, m_Model);

                m_Connected = true;
                return true;
            }
            catch ( Exception )
            {
                // Rethrows with the original stack; both Process methods catch this, log it as an
                // Error entry and return false.
                throw;
            }
        }

        private string GetStringField(string name, bool newversion=true)
        {
            try
            {
                // For example, name "System.Title" with newversion false selects
                // WorkItemChangedEvent/CoreFields/StringFields/Field[ReferenceName='System.Title']/OldValue.
                string xpath = string.Format( @"WorkItemChangedEvent/CoreFields/StringFields/Field[ReferenceName='{0}']/{1}", name, (newversion?"NewValue":"OldValue") );
                return m_DocWI.SelectSingleNode(xpath).InnerText;
            }
            catch ( Exception )
            {
                // A missing node makes InnerText throw on null, so absent fields come back as an
                // empty string rather than an exception.
                return string.Empty;
            }
        }

        private int GetIntField(string name, bool newversion=true)
        {
            try
            {
                string xpath = string.Format( @"WorkItemChangedEvent/CoreFields/IntegerFields/Field[ReferenceName='{0}']/{1}", name, (newversion?"NewValue":"OldValue") );
                // Same lookup over IntegerFields; a missing node or text that int.Parse rejects
                // yields 0.
                return int.Parse(m_DocWI.SelectSingleNode(xpath).InnerText);
            }
            catch ( Exception )
            {
                return 0;
            }
        }

        // Called when a WorkItem has been changed
        public bool ProcessWIChangedAlert(string xml)
        {
            try
            {
                m_DocWI = new XmlDocument();
                // The event is parsed before connecting, so malformed XML fails without any server
                // round trip.
                m_DocWI.LoadXml(xml);

                if ( !EnsureConnect() )
                    return false;
                
                // Timing starts after EnsureConnect, so the logged elapsed time excludes the first
                // connection.
                DateTime tsStart = DateTime.Now;

                // Get the current Work Item from this event received
                int wiId = GetIntField("System.Id");
                WorkItem wi = m_WIS.GetWorkItem(wiId);
                if ( wi==null )
                    throw new Exception(string.Format("Unknown Work Item of ID: {0}", wiId));

                m_Log.WriteEntry( string.Format("WINetwork: solving Work Items Workflow on WorkItem [{0}] - {1}", wi.Id.ToString(), wi.Title) );

                // So now we can proceed to the routing
                string res = m_NetModel.ProcessModels(wi);

                // and log processing time
                TimeSpan tsLength = DateTime.Now - tsStart;
                res += string.Format("Elapsed time for request execution: {0}\r\n", tsLength.ToString());

                if ( res!="" )
                {
                    // A case-sensitive "ERROR" anywhere in the result text marks the whole entry
                    // as Error; otherwise it is logged as Information.
                    EventLogEntryType elet = (res.IndexOf("ERROR")==-1?EventLogEntryType.Information:EventLogEntryType.Error);
                    m_Log.WriteEntry(res,elet);
                }
            }
            catch ( Exception x )
            {
                m_Log.WriteEntry(string.Format("Exception occurred {0}", x.ToString()), EventLogEntryType.Error);
                // Any failure here, including connection or lookup errors, is logged and reported
                // as false; true only means no exception escaped, even if the result text contains
                // ERROR.
                return false;
            }

            return true;
        }

        // Called when a WorkItem has been changed
        public bool ProcessHierarchyWorkers(string xml, XmlDocument xmlts, string tsunc)
        {
            try
            {
                m_DocWI = new XmlDocument();
                m_DocWI.LoadXml(xml);

                if (!EnsureConnect())
                    return false;

                DateTime tsStart = DateTime.Now;

                // Get the current Work Item from this event received
                int wiId = GetIntField("System.Id");
                WorkItem wi = m_WIS.GetWorkItem(wiId);
                if (wi == null)
                    throw new Exception(string.Format("Unknown Work Item of ID: {0}", wiId));

                m_Log.WriteEntry(string.Format("WINetwork: process Hierarchy Workers on WorkItem [{0}] - {1}", wi.Id.ToString(), wi.Title));

                // So now we can proceed to the routing
                string res = m_NetModel.UpdateHierarchyWorkers(m_DocWI, wi, xmlts, tsunc);

                // and log processing time
                TimeSpan tsLength = DateTime.Now - tsStart;
                res += string.Format("Elapsed time for request execution: {0}\r\n", tsLength.ToString());

                if (res != "")
                {
                    EventLogEntryType elet = (res.IndexOf("ERROR") == -1 ? EventLogEntryType.Information : EventLogEntryType.Error);
                    m_Log.WriteEntry(res, elet);
                }
            }
            catch (Exception x)
            {
                m_Log.WriteEntry(string.Format("Exception occurred {0}", x.ToString()), EventLogEntryType.Error);
                return false;
            }

            return true;
        }


    }
}
