/*
 * Lets the user pick a version control folder, loading the tree on demand. When the form is shown,
 * a "$" root gets one child per team project, each with a placeholder child. BeforeExpand replaces
 * a placeholder with a one-level folder query, so the server is asked only when a node first
 * opens. Node Name values ("Root", "TeamProject", "Folder", "FakeNode") act as kind tags that the
 * expand and collapse handlers test. Selecting a node writes its FullPath into the read-only box
 * behind m_SelectedPath.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;
namespace SolraRix
{
	/// <summary>
	/// Lets the user pick a folder path from the version control tree; the caller reads the choice
	/// from m_SelectedPath after OK.
	/// </summary>
	public class BrowseSCItem : Form
	{
		public VersionControlServer m_SC;

		private IContainer components;

		private TextBox m_SelItemURL;

		private TreeView m_Tree;

		private Button m_Cancel;

		private Button m_Ok;

		private ImageList m_TreeIL;

		/// <summary>
		/// Empty until a node has been selected.
		/// </summary>
		public string m_SelectedPath
		{
			get
			{
				return this.m_SelItemURL.Text;
			}
		}

		public BrowseSCItem(VersionControlServer sc)
		{
			this.m_SC = sc;
			this.InitializeComponent();
		}

		private void BrowseSCItem_Shown(object sender, EventArgs e)
		{
			// The root shows "$" and the tree's separator is "/", so FullPath gives a server path
			// such as "$/Proj/Src".
			TreeNode treeNode = this.m_Tree.Nodes.Add("Root", "$", 0, 0);
			TeamProject[] allTeamProjects = this.m_SC.GetAllTeamProjects(false);
			for (int i = 0; i < allTeamProjects.Length; i++)
			{
				TeamProject teamProject = allTeamProjects[i];
				TreeNode projectNode = treeNode.Nodes.Add("TeamProject", teamProject.Name, 1, 1);
				// Placeholder child so the node shows an expand glyph; its contents are fetched on
				// first expand.
				projectNode.Nodes.Add("FakeNode", "FakeNode", 2, 2);
			}
			// Only the root is expanded, so projects are listed but none is queried yet.
			treeNode.Expand();
		}

		private void m_Tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			// Only a node whose placeholder is still present is fetched, so each folder is queried
			// once.
			if (e.Node.FirstNode != null && e.Node.FirstNode.Name == "FakeNode")
			{
				e.Node.FirstNode.Remove();
				string fullPath = e.Node.FullPath;
				// ItemType.Folder with OneLevel returns the folder and its direct subfolders, so
				// files never enter the tree.
				ItemSet items = this.m_SC.GetItems(fullPath, VersionSpec.Latest, RecursionType.OneLevel, DeletedState.NonDeleted, ItemType.Folder);
				// Starts at 1 because entry 0 is taken to be the queried folder itself.
				for (int i = 1; i < items.Items.Length; i++)
				{
					Item item = items.Items[i];
					// The node label is the last path segment, e.g. "$/Proj/Src" gives "Src".
					int slash = item.ServerItem.LastIndexOf("/");
					string text = item.ServerItem.Substring(slash + 1);
					TreeNode treeNode = e.Node.Nodes.Add("Folder", text, 2, 2);
					// Every new folder gets its own placeholder so it shows an expand glyph. If it
					// has no subfolders, its first expand removes the placeholder and leaves it
					// empty.
					treeNode.Nodes.Add("FakeNode", "FakeNode", 2, 2);
				}
			}
			// A folder with no subfolders keeps the closed icon.
			if (e.Node.Name == "Folder" && e.Node.Nodes.Count > 0)
			{
				// Index 3 is the opened-folder image keyed in InitializeComponent; project and
				// root nodes are not changed.
				e.Node.ImageIndex = 3;
			}
		}

		private void m_Tree_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
		{
			if (e.Node.Name == "Folder")
			{
				// Collapsing puts back the closed-folder image 2, which matches what the node was
				// created with.
				e.Node.ImageIndex = 2;
			}
		}

		private void m_Tree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			this.m_SelItemURL.Text = e.Node.FullPath;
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
			this.components = new Container();
			Label label = new Label();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(BrowseSCItem));
			this.m_SelItemURL = new TextBox();
			this.m_Tree = new TreeView();
			this.m_TreeIL = new ImageList(this.components);
			this.m_Cancel = new Button();
			this.m_Ok = new Button();
			base.SuspendLayout();
			label.AutoSize = true;
			label.Location = new Point(13, 13);
			label.Name = "label1";
			label.Size = new Size(72, 13);
			label.TabIndex = 0;
			label.Text = "Selected Item";
			this.m_SelItemURL.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.m_SelItemURL.Location = new Point(91, 10);
			this.m_SelItemURL.Name = "m_SelItemURL";
			this.m_SelItemURL.ReadOnly = true;
			this.m_SelItemURL.Size = new Size(220, 20);
			this.m_SelItemURL.TabIndex = 1;
			this.m_Tree.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
			this.m_Tree.ImageIndex = 0;
			this.m_Tree.ImageList = this.m_TreeIL;
			this.m_Tree.Location = new Point(12, 36);
			this.m_Tree.Name = "m_Tree";
			this.m_Tree.PathSeparator = "/";
			this.m_Tree.SelectedImageIndex = 0;
			this.m_Tree.ShowRootLines = false;
			this.m_Tree.Size = new Size(299, 246);
			this.m_Tree.TabIndex = 2;
			this.m_Tree.BeforeExpand += new TreeViewCancelEventHandler(this.m_Tree_BeforeExpand);
			this.m_Tree.BeforeCollapse += new TreeViewCancelEventHandler(this.m_Tree_BeforeCollapse);
			this.m_Tree.AfterSelect += new TreeViewEventHandler(this.m_Tree_AfterSelect);
			this.m_TreeIL.ImageStream = (ImageListStreamer)componentResourceManager.GetObject("m_TreeIL.ImageStream");
			this.m_TreeIL.TransparentColor = Color.Fuchsia;
			this.m_TreeIL.Images.SetKeyName(0, "Server.bmp");
			this.m_TreeIL.Images.SetKeyName(1, "TeamProject.bmp");
			this.m_TreeIL.Images.SetKeyName(2, "ClosedFolder.bmp");
			this.m_TreeIL.Images.SetKeyName(3, "OpenedFolder.bmp");
			this.m_Cancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.m_Cancel.DialogResult = DialogResult.Cancel;
			this.m_Cancel.Location = new Point(12, 288);
			this.m_Cancel.Name = "m_Cancel";
			this.m_Cancel.Size = new Size(75, 23);
			this.m_Cancel.TabIndex = 3;
			this.m_Cancel.Text = "&Cancel";
			this.m_Cancel.UseVisualStyleBackColor = true;
			this.m_Ok.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.m_Ok.DialogResult = DialogResult.OK;
			this.m_Ok.Location = new Point(236, 288);
			this.m_Ok.Name = "m_Ok";
			this.m_Ok.Size = new Size(75, 23);
			this.m_Ok.TabIndex = 4;
			this.m_Ok.Text = "&Ok";
			this.m_Ok.UseVisualStyleBackColor = true;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(323, 323);
			base.Controls.Add(this.m_Ok);
			base.Controls.Add(this.m_Cancel);
			base.Controls.Add(this.m_Tree);
			base.Controls.Add(this.m_SelItemURL);
			base.Controls.Add(label);
			base.Name = "BrowseSCItem";
			base.ShowIcon = false;
			this.Text = "Browse for Source Control Item";
			base.Shown += new EventHandler(this.BrowseSCItem_Shown);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
