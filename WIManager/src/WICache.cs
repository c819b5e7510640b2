using System;
using System.Collections.Generic;

using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace WIManager
{
    /// <summary>
    /// WICache is a List of a certain size of Work Items.
    /// As the executable is limited in time (just called for the needed process) it was useful to avoid reload any used items from TFS each time
    /// In addition, it provides an audit trail of the changes to the different items kept in memory
    /// </summary>
    public class WICache : List<WorkItem>
    {
        /// <summary>
        /// Items are found by a linear scan of Id, so lookup time grows with the number of cached
        /// items.
        /// </summary>
        private WorkItemStore   m_WIS;
        private bool            m_AutoOpen;
        private bool            m_TrackChanges;
        
        public WICache(WorkItemStore wis, bool autoopen, bool trackfieldchanges)
        {
            m_WIS = wis;
            m_AutoOpen = autoopen;
            m_TrackChanges = trackfieldchanges;
        }

        public WorkItem Get(int id)
        {
            // Id 0 is treated as "no item", which is also what GetIntField returns when the id is
            // missing.
            if ( id==0 )
                return null;

            foreach ( WorkItem wi in this )
                if ( wi.Id==id )
                    return wi;

            // Not in memory : reload
            try
            {
                // Any load or Open failure returns null and nothing is added, so a later call with
                // the same id tries the store again.
                WorkItem wi = m_WIS.GetWorkItem(id);
                if ( m_AutoOpen )
                    wi.Open();
                if ( m_TrackChanges )
                    wi.FieldChanged += new WorkItemFieldChangeEventHandler(WIFieldChangedHandler);
                    
                // Only items that loaded successfully, and were opened or subscribed as the
                // constructor flags ask, get cached.
                Add(wi);

                return wi;
            }
            catch ( Exception )
            {
                return null;
            }
        }

        public WorkItem Create(WorkItemType wit)
        {
            // New items are cached before they are saved, so Save writes them along with edited
            // items. Until then their Id is not a real one, and Get cannot find them by id.
            WorkItem wi = new WorkItem(wit);
            if ( m_AutoOpen )
                wi.Open();
            if ( m_TrackChanges )
                wi.FieldChanged += new WorkItemFieldChangeEventHandler(WIFieldChangedHandler);
                    
            Add(wi);

            return wi;

        }

        public event WorkItemFieldChangeEventHandler WIFieldChanged;
        private void WIFieldChangedHandler(object sender, WorkItemEventArgs e)
        {
            if ( WIFieldChanged!=null )
                WIFieldChanged(sender, e);
        }

        /// <summary>
        /// Only dirty items are saved. Validation and save failures are added to res and the loop
        /// continues, so one bad item does not stop the others from being saved.
        /// </summary>
        public void Save(ref string res)
        {
            foreach ( WorkItem wi in this )
            {
                if ( wi.IsDirty )
                {
                    wi.Validate();
                    if ( wi.IsValid() )
                    {
                        try
                        {
                            wi.Save();
                        }
                        catch ( Exception x )
                        {
                            res += x.ToString() + "\r\n";
                        }
                    }
                    else
                    {
                        res += string.Format("Can't Save Work Item {0} because it's not valid\r\n", wi.Id.ToString());
                    }
                }
            }
        }
        
    }
}
