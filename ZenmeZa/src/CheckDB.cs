using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Microsoft.TeamFoundation.Client;
using WIManager;

namespace ZenmeZa
{
    public partial class CheckDB : Form
    {
        MainForm                m_Owner;

        TeamFoundationServer    m_TFS;
        WorkItemStore           m_WIS;
        Project                 m_Project;

        WINetworkModel          m_NetModel;

        public CheckDB(MainForm owner, TeamFoundationServer tfs, Project proj)
        {
            InitializeComponent();
            Text = string.Format( "Checking Work Item database integrity of {0}", proj.Name );
            
            m_Owner = owner;
            
            m_TFS = tfs;
            m_WIS = m_TFS.GetService(typeof(WorkItemStore)) as WorkItemStore;
            m_NetModel = new WINetworkModel( m_WIS, null );
            m_Project = proj;
        }

        void AddOutput( string str, bool alsostatus )
        {
            // Moving the caret to the end first makes Paste append instead of replacing the user's
            // selection.
            m_Output.Select( m_Output.TextLength, 0 );
            m_Output.Paste( str );
            if( alsostatus ) SetStatusText( str );
        }

        void SetStatusText( string txt )
        {
            m_StatusText.Text = txt;
            // Forces the status strip to repaint at once; otherwise the label stays stale until
            // the next message pump.
            m_StatusStrip.Update();
        }

        /// <summary>
        /// Runs three passes in order: break sibling cycles, relink children missing from their
        /// parent's list, then unlink children listed under the wrong parent. Only cycle repair
        /// ignores the auto fix option.
        /// </summary>
        private void m_Go_Click(object sender, EventArgs e)
        {
            bool dofix = m_AutoFix.Checked;
            // The check lets the form repaint between items, so Go stays off until it ends.
            m_Go.Enabled = false;

            Hashtable ht = new Hashtable();
            // The @project macro in the query is bound from this table.
            ht.Add( "project", m_Project.Name );
		    // ugly string, heh
		    string strWIQL = "SELECT System.ID from WorkItems where" +
						"[System.TeamProject]=@project" +
						" AND ([ParentWI]<>'' AND [ParentWI]<>'-1' AND [ParentWI]<>'0')";

            // query the work items that are supposed to be linked
            AddOutput( "Query the Work Items supposed to be linked...", true );
            // Items whose ParentWI is empty, -1 or 0 have no parent and are left out of all three
            // passes.
            WorkItemCollection wic = m_WIS.Query( strWIQL, ht );
            AddOutput( string.Format( "{0} found.\r\n", wic.Count ), false );

            // check the children integrity
            AddOutput( "Check for children integrity (cyclic links, will be fixed regardless of the option)\r\n", true );

            m_Progress.Minimum = 1;
            // Math.Max keeps the range valid when the query returns nothing. Each pass resets the
            // bar and adds one per item.
            m_Progress.Maximum = Math.Max( 1, wic.Count );
            m_Progress.Value = 1;

            foreach (WorkItem wi in wic)
            {
                // cache the Work Item
                WorkItem tWI = m_NetModel.GetWorkItem( wi.Id );
                SetStatusText( string.Format( "Analyzing Work Item {0}...", tWI.Id ) );

                // bad parent id ? that should have been fixed thanks to the query exclusion

                // check children for cycles
                List<int> vc = new List<int>();
                WorkItem firstwi = null;

                // check each child
                WorkItem child = m_NetModel.GetFirstChildWorkItem( tWI );
                // Without the visited list this walk would never end on a cyclic sibling chain.
                while( child != null )
                {
                    // is this one visited ?
                    if( vc.Contains( child.Id ) )
                    {
                        // will fix this
                        AddOutput( string.Format( "Cyclic link in the Work Item [{0}], fixing...", tWI.Id ), false );

                        // firstwi is the last child before the repeat, so clearing its next link
                        // cuts the loop there and keeps every distinct child. For example, 5 -> 7
                        // -> 9 -> 7 stops at the second 7 and sets 9's next to 0, leaving 5, 7, 9.
                        // firstwi is never null here because the first child cannot already be in
                        // vc.
                        m_NetModel.SetFieldNextWI( firstwi, 0 );

                        // An invalid item is not saved, so the cycle stays on the server.
                        if( firstwi.IsValid() )
                            firstwi.Save();

                        AddOutput( "Done!\r\n", false );

                        break;
                    }
                    else
                    {
                        vc.Add( child.Id );
                    }
                    firstwi = child;
                    child = m_NetModel.GetNextWorkItem( child );
                }

                m_Progress.Increment( 1 );
                // Lets the form repaint between items, since the whole check runs on the UI
                // thread.
                Application.DoEvents();
            }

            AddOutput( "Done\r\n\r\n", true );


            AddOutput( "Detecting disguised orphans and multiple referenced ones...\r\n", true );

            m_Progress.Minimum = 1;
            m_Progress.Maximum = Math.Max( 1, wic.Count );
            m_Progress.Value = 1;

            foreach (WorkItem wi in wic)
            {
                // cache the Work Item
                WorkItem tWI = m_NetModel.GetWorkItem( wi.Id );
                SetStatusText( string.Format( "Analyzing Work Item {0}...", tWI.Id ) );

                // get its parent
                WorkItem parent = m_NetModel.WIGetParent( tWI );
                // this tells whether this work item is referenced into the parent
                int referenced = 0;
                // remember the last
                WorkItem lastwi = null;

                // check in parent whether this work item is referenced
                foreach (WorkItem woi in m_NetModel.WIGetChildren( parent ))
                {
                    if( woi.Id == tWI.Id )
                    {
                        referenced++;
                    }

                    lastwi = woi;
                }

                // 0 means the parent's chain never reaches this item. More than 1 is only reported
                // and never repaired.
                if( referenced == 0 )
                {
                    // not referenced at all, means a child wi that is actually indexed
                    // into its parent were it wasn't supposed to be
                    
                    // orphaned !
                    AddOutput( string.Format( "Work Item [{0}] is not linked into its parent{1}", tWI.Id, (dofix)?"...":"\r\n" ), true );

                    if (dofix)
                    {
                        // if no "last wi", then set the parent's ID to this one
                        if (lastwi == null)
                        {
                            // An empty child list makes this item the parent's first child, and
                            // the parent is then the item to save.
                            m_NetModel.SetFieldFirstChildWI( parent, tWI.Id );
                            lastwi = parent;
                        }
                        else
                        {
                            // last wi !
                            m_NetModel.SetFieldNextWI(lastwi, tWI.Id);
                        }

                        // save the wi !
                        if (lastwi.IsValid())
                        {
                            lastwi.Save();

                            // now the next is 0
                            m_NetModel.SetFieldNextWI( tWI, 0 );

                            // Saved only when clearing the link changed it.
                            if( tWI.IsDirty )
                            {
                                if( tWI.IsValid() )
                                    tWI.Save();
                                else
                                    AddOutput( string.Format( "Work Item [{0}] is invalid, can't save it, fix impossible!\r\n", tWI.Id ), false );
                            }

                            AddOutput( "Fixed!\r\n", false );
                        }
                        else
                            AddOutput( string.Format( "Work Item [{0}] is invalid, can't save it, fix impossible!\r\n", lastwi.Id ), false );
                    }
                }
                else if( referenced > 1 )
                {
                    // referenced multiple times
                    AddOutput( string.Format( "Work Item [{0}] is referenced multiple times in its parent!\r\n", tWI.Id ), true );
                }

                m_Progress.Increment( 1 );
                Application.DoEvents();
            }

            AddOutput( "Done\r\n\r\n", true );

            // now see if there are children that have a wrong parent
            AddOutput( "Check children consistency...\r\n", true );

            m_Progress.Minimum = 1;
            m_Progress.Maximum = Math.Max( 1, wic.Count );
            m_Progress.Value = 1;

            foreach (WorkItem wi in wic)
            {
                // cache the Work Item
                WorkItem tWI = m_NetModel.GetWorkItem( wi.Id );
                SetStatusText( string.Format( "Analyzing Work Item {0}...", tWI.Id ) );

                // the work item on which we must set the parent
                WorkItem lastprocessed = null;

                // check each child
                WorkItem child = m_NetModel.GetFirstChildWorkItem( tWI );
                while( child != null )
                {
                    // is the parent ok ?
                    if( m_NetModel.GetFieldParentWI( child ) != tWI.Id )
                    {
                        // will fix this
                        AddOutput( string.Format( "Work Item [{0}] was got from [{1}] but has [{2}] as parent.", child.Id, tWI.Id, m_NetModel.GetFieldParentWI( child ) ), false );

                        // Without auto fix the mismatch is only reported, and the walk goes on to
                        // the next sibling.
                        if( dofix )
                        {
                            AddOutput( " Fixing...", false );
                            // the one on which we fix the parenting
                            WorkItem tofix = null;

                            // look up the next child whose parent is us
                            WorkItem nc = m_NetModel.GetNextWorkItem( child );
                            // Skips every further sibling with a different parent, so a run of
                            // mismatches is unlinked in one step. For example, 11 -> 12 -> 13 ->
                            // 14, where only 11 and 14 belong here, links 11 straight to 14.
                            while( nc != null && m_NetModel.GetFieldParentWI( nc ) != tWI.Id )
                            {
                                nc = m_NetModel.GetNextWorkItem( nc );
                            }

                            // have we a previous old child ? then fix with it
                            if( lastprocessed == null )
                            {
                                tofix = tWI;
                                // No correct child comes before this one, so the head of the list
                                // moves past the mismatched ones; 0 empties the list.
                                m_NetModel.SetFieldFirstChildWI( tofix, ( nc == null ) ? 0 : nc.Id );
                            }
                            else
                            {
                                tofix = lastprocessed;
                                // tricky...
                                m_NetModel.SetFieldNextWI( tofix, ( nc == null ) ? 0 : nc.Id );
                            }

                            // now the current one must be fixed
                            if( tofix.IsDirty )
                            {
                                // An invalid item is left unsaved, and the list keeps the
                                // mismatched child.
                                if( tofix.IsValid() )
                                    tofix.Save();
                                else
                                    AddOutput( string.Format( "Work Item [{0}] is invalid, can't save it, fix impossible!\r\n", tofix.Id ), false );
                            }

                            AddOutput( " Done.\r\n", false );

                            lastprocessed = child;
                            // Resume at the sibling found above, skipping the unlinked ones.
                            child = nc;
                        }
                        else
                        {
                            AddOutput( "\r\n", false );
                            lastprocessed = child;
                            child = m_NetModel.GetNextWorkItem( child );
                        }
                    }
                    else
                    {
                        lastprocessed = child;
                        child = m_NetModel.GetNextWorkItem( child );
                    }
                }

                m_Progress.Increment( 1 );
                Application.DoEvents();
            }

            AddOutput( "Done\r\n\r\n", true );
            m_Go.Enabled = true;
        }

        private void CheckDB_Load(object sender, EventArgs e)
        {
        }
    }
}
