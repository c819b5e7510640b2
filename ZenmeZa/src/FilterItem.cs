using System;
using System.Collections.Generic;

namespace ZenmeZa
{
    /// <summary>
    /// One entry of the filter dialog: a category (State, Type...) whose children are the values
    /// met in the tree, each with the number of work items using it.
    /// </summary>
    public class FilterItem
    {
        object              m_Value;
        bool                m_Filtered;
        bool                m_Expanded;
        int                 m_UsedCount;
        List<FilterItem>    m_Children = new List<FilterItem>();

        public FilterItem( object value, FilterItem parent )
        {
            m_Value = value;

            if( parent != null )
                parent.m_Children.Add( this );
        }

        public object Value
        {
            get { return m_Value; }
        }

        public bool Filtered
        {
            get { return m_Filtered; }
            set { m_Filtered = value; }
        }

        public bool Expanded
        {
            get { return m_Expanded; }
            set { m_Expanded = value; }
        }

        public int UsedCount
        {
            get { return m_UsedCount; }
        }

        public List<FilterItem> Children
        {
            get { return m_Children; }
        }

        /// <summary>
        /// Counts one more (insert) or one less use of a value. A value that falls to 0 keeps its
        /// item, so its filter state stays.
        /// </summary>
        public void UpdateItem( object value, bool insert )
        {
            FilterItem item = Find( value );

            if( item == null )
            {
                if( !insert )
                    return;

                // An empty field is the empty value, so it can be filtered like the others.
                item = new FilterItem( value ?? "", this );
            }

            item.m_UsedCount += insert ? 1 : -1;
        }

        /// <summary>
        /// True when the whole category or the given value is filtered.
        /// </summary>
        public bool IsFiltered( object value )
        {
            if( m_Filtered )
                return true;

            FilterItem item = Find( value );
            return item != null && item.Filtered;
        }

        FilterItem Find( object value )
        {
            object key = value ?? "";

            foreach (FilterItem fi in m_Children)
            {
                if( fi.Value.Equals( key ) )
                    return fi;
            }

            return null;
        }
    }
}
