/*
 * Shows one team project's area or iteration tree in a dialog and reports the path the user picks.
 * The constructor finds the work item project by name and chooses area or iteration root nodes
 * from the flag. It then fills the whole tree through the recursive AddTreeNode before the form is
 * shown. Selecting a node writes its path into the read-only text box, which callers read after Ok
 * or Cancel closes the dialog.
 */
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Common;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace SolraRix
{
	/// <summary>
	/// Loads the whole area or iteration tree up front; the chosen path appears in m_SelItem.
	/// </summary>
	public class BrowseAreaIteration : Form
	{
		/// <summary>
		/// Server connection, used only in the constructor to get the services.
		/// </summary>
		private TeamFoundationServer m_TFS;

		private TeamProject m_TP;

		/// <summary>
		/// True loads area roots, false loads iteration roots; it also picks the window title.
		/// </summary>
		private bool m_Area;

		public string AreaSelected;

		private IContainer components;

		private TreeView m_Tree;

		private Button Cancel;

		private Button Ok;

		public TextBox m_SelItem;

		public BrowseAreaIteration(TeamFoundationServer tfs, TeamProject tp, bool area)
		{
			this.m_TFS = tfs;
			this.m_TP = tp;
			this.m_Area = area;
			this.InitializeComponent();
			// Must follow InitializeComponent, which sets the title to "Browse for Area".
			if (!area)
			{
				this.Text = "Browse for Iteration";
			}
			VersionControlServer service = (VersionControlServer) this.m_TFS.GetService(typeof(VersionControlServer));
			WorkItemStore workItemStore = (WorkItemStore) this.m_TFS.GetService(typeof(WorkItemStore));
			// The work item project is found by the same name as the version control project.
			Project project = workItemStore.Projects[this.m_TP.Name];
			// The project name is the top node, so FullPath reads like "Proj\Area1\Sub".
			TreeNode treeNode = this.m_Tree.Nodes.Add(tp.Name);
			// Each root node becomes a child of the project node, so both lists hang under the
			// same top label.
			ReadOnlyList rootNodes = (!this.m_Area) ? project.IterationRootNodes : project.AreaRootNodes;
			foreach (Node node in rootNodes)
			{
				this.AddTreeNode(node, treeNode.Nodes);
			}
		}

		private void m_Tree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// FullPath joins labels with the tree's default backslash separator, so selecting only
			// the top node gives just the project name.
			this.m_SelItem.Text = e.Node.FullPath;
		}

		/// <summary>
		/// Recursive, so tree depth follows the classification depth.
		/// </summary>
		private void AddTreeNode(Node node, TreeNodeCollection tnc)
		{
			// Only the node's name is stored, so the path the dialog returns is rebuilt from
			// labels and not read from the classification node.
			TreeNode treeNode = tnc.Add(node.Name);
			foreach (Node child in node.ChildNodes)
			{
				this.AddTreeNode(child, treeNode.Nodes);
			}
		}

		private void BrowseAreaIteration_FormClosing(object sender, FormClosingEventArgs e)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.m_SelItem = new TextBox();
			this.m_Tree = new TreeView();
			this.Cancel = new Button();
			this.Ok = new Button();
			base.SuspendLayout();
			this.m_SelItem.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.m_SelItem.Location = new Point(12, 12);
			this.m_SelItem.Name = "m_SelItem";
			this.m_SelItem.ReadOnly = true;
			this.m_SelItem.Size = new Size(260, 20);
			this.m_SelItem.TabIndex = 0;
			this.m_Tree.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
			this.m_Tree.Location = new Point(13, 39);
			this.m_Tree.Name = "m_Tree";
			this.m_Tree.Size = new Size(259, 184);
			this.m_Tree.TabIndex = 1;
			this.m_Tree.AfterSelect += new TreeViewEventHandler(this.m_Tree_AfterSelect);
			this.Cancel.Anchor = AnchorStyles.Bottom;
			this.Cancel.DialogResult = DialogResult.Cancel;
			this.Cancel.Location = new Point(64, 229);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new Size(75, 23);
			this.Cancel.TabIndex = 2;
			this.Cancel.Text = "&Cancel";
			this.Cancel.UseVisualStyleBackColor = true;
			this.Ok.Anchor = AnchorStyles.Bottom;
			this.Ok.DialogResult = DialogResult.OK;
			this.Ok.Location = new Point(145, 229);
			this.Ok.Name = "Ok";
			this.Ok.Size = new Size(75, 23);
			this.Ok.TabIndex = 2;
			this.Ok.Text = "&Ok";
			this.Ok.UseVisualStyleBackColor = true;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(284, 264);
			base.Controls.Add(this.Ok);
			base.Controls.Add(this.Cancel);
			base.Controls.Add(this.m_Tree);
			base.Controls.Add(this.m_SelItem);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "BrowseAreaIteration";
			base.ShowIcon = false;
			this.Text = "Browse for Area";
			base.FormClosing += new FormClosingEventHandler(this.BrowseAreaIteration_FormClosing);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
