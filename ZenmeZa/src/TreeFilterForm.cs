/*
 * Keeps four filter trees (state, type, creator, assignee) as FilterItem objects and shows them as
 * a checkable tree. Update and UpdateField feed work item values into them. Each time the form is
 * shown the tree is rebuilt from them, and UpdateTree copies the check marks back as Filtered
 * flags. IsFiltered then tests a WICObject against all four.
 */
using System;
using System.Windows.Forms;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace ZenmeZa
{
    public partial class TreeFilterForm : Form
    {
        /// <summary>
        /// Root items for each filtered field; Clear replaces all four with empty roots.
        /// </summary>
        FilterItem State        = new FilterItem( "State", null );
        FilterItem Type         = new FilterItem( "Type", null );

        FilterItem CreatedBy    = new FilterItem( "CreatedBy", null );
        FilterItem AssignedTo   = new FilterItem( "AssignedTo", null );

        public TreeFilterForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting Checked on a child raises AfterCheck for that child too, so a check change
        /// cascades through the whole subtree.
        /// </summary>
        private void Tree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            foreach (TreeNode tn in e.Node.Nodes)
            {
                tn.Checked = e.Node.Checked;
            }
        }

        /// <summary>
        /// Remembering the expansion state on the FilterItem lets AddItem restore it when the tree
        /// is rebuilt.
        /// </summary>
        private void Tree_Collapse(object sender, TreeViewEventArgs e)
        {
            FilterItem item = e.Node.Tag as FilterItem;
            if (item != null)
                item.Expanded = false;
        }

        private void Tree_Expand(object sender, TreeViewEventArgs e)
        {
            FilterItem item = e.Node.Tag as FilterItem;
            if (item != null)
                item.Expanded = true;
        }

        /// <summary>
        /// Drops the designer's placeholder nodes and rebuilds the tree from the current
        /// FilterItems.
        /// </summary>
        private void TreeFilterForm_Shown(object sender, EventArgs e)
        {
            m_Tree.Nodes.Clear();

            AddItem( State, m_Tree.Nodes );
            AddItem( Type, m_Tree.Nodes );
            AddItem( CreatedBy, m_Tree.Nodes );
            AddItem( AssignedTo, m_Tree.Nodes );
        }

        /// <summary>
        /// A node is checked when its item is not filtered. Children with a UsedCount of zero get
        /// no node. Expand runs after the children are added so it has nodes to show.
        /// </summary>
        void AddItem( FilterItem item, TreeNodeCollection owner )
        {
            TreeNode tn = new TreeNode( item.Value.ToString() );
            tn.Checked = ( item.Filtered == false );
            tn.Tag = item;
            owner.Add( tn );

            foreach (FilterItem fi in item.Children)
            {
                if( fi.UsedCount > 0 )
                    AddItem( fi, tn.Nodes );
            }

            if( item.Expanded ) tn.Expand();
        }

        /// <summary>
        /// Items with no work item are ignored; the insert flag is passed on to each filter root.
        /// </summary>
        public void Update( WICObject wic, bool insert )
        {
            WorkItem wi = wic.WI;

            if (wi == null) 
                return;

            State.UpdateItem( wi.State, insert );
            Type .UpdateItem( wi.Type.Name, insert );
            
            CreatedBy.UpdateItem( wi.CreatedBy, insert );
            
            if( wi.Fields.Contains( "Assigned To" ) )
            {
                Field f = wi.Fields[ "Assigned To" ];
                if( f != null )
                    AssignedTo.UpdateItem( f.Value, insert );
            }
        }

        /// <summary>
        /// Only items that currently have a node are updated, so an item hidden for a zero
        /// UsedCount keeps its old Filtered flag.
        /// </summary>
        public void UpdateTree()
        {
            foreach (TreeNode tn in m_Tree.Nodes)
            {
                _Update( tn );
            }
        }

        /// <summary>
        /// Nodes without a FilterItem tag are skipped, but their children are still visited.
        /// </summary>
        private void _Update( TreeNode tn )
        {
            FilterItem item = tn.Tag as FilterItem;
            if( item != null )
            {
                item.Filtered = !tn.Checked;
            }

            foreach (TreeNode node in tn.Nodes)
            {
                _Update( node );
            }
        }

        /// <summary>
        /// An item counts as filtered if any one of its four values is filtered. With recurse, one
        /// unfiltered descendant keeps it visible: for example, a filtered state with one passing
        /// child returns false. A null work item is never filtered.
        /// </summary>
        public bool IsFiltered( WICObject wic, bool recurse )
        {
            bool Filtered = false;

            WorkItem wi = wic.WI;
            if( wi != null )
            {
                Filtered |= this.State.IsFiltered( wi.State );
                Filtered |= this.Type.IsFiltered( wi.Type.Name );

                Filtered |= this.CreatedBy.IsFiltered( wi.CreatedBy );
                
                if( wi.Fields.Contains( "Assigned To" ) )
                {
                    Field f = wi.Fields[ "Assigned To" ];
                    if( f != null )
                        Filtered |= this.AssignedTo.IsFiltered( f.Value );
                }
            }

            if( Filtered == false )
                return false;

            if( recurse )
            {
                // the object is filtered if all childs are
                foreach (WICObject child in wic.Children)
                {
                    if (IsFiltered( child, true ) == false)
                        return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// True if any item in any of the four trees is marked filtered, searched depth first.
        /// </summary>
        public bool IsFiltering()
        {
            if( _IsFiltering( State ) ) return true;
            if( _IsFiltering( Type ) ) return true;

            if( _IsFiltering( CreatedBy ) ) return true;
            if( _IsFiltering( AssignedTo ) ) return true;

            return false;
        }

        private bool _IsFiltering( FilterItem item )
        {
            if( item.Filtered ) return true;

            foreach (FilterItem fi in item.Children)
            {
                if( _IsFiltering( fi ) )
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Nodes already in the tree still point at the old items until the next Shown rebuilds it.
        /// </summary>
        public void Clear()
        {
            State = new FilterItem( "State", null );
            Type  = new FilterItem( "Type", null );

            CreatedBy   = new FilterItem( "CreatedBy", null );
            AssignedTo  = new FilterItem( "AssignedTo", null );
        }

        /// <summary>
        /// Maps field display names to their root; other fields are ignored, and values are always
        /// inserted.
        /// </summary>
        public void UpdateField( Field f )
        {
            if( f.Name == "State" )
            {
                State.UpdateItem( f.Value, true );
                return;
            }
            
            if( f.Name == "Created By" )
            {
                CreatedBy.UpdateItem( f.Value, true );
                return;
            }

            if( f.Name == "Assigned To" )
            {
                AssignedTo.UpdateItem( f.Value, true );
                return;
            }

            if( f.Name == "Work Item Type" )
            {
                Type.UpdateItem( f.Value, true );
                return;
            }
        }
    }
}
