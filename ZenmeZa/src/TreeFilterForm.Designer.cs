namespace ZenmeZa
{
    partial class TreeFilterForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("States");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Types");
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Created By");
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Assigned To");
            this.m_CancelBtn = new System.Windows.Forms.Button();
            this.m_OkBtn = new System.Windows.Forms.Button();
            this.m_Tree = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // m_CancelBtn
            // 
            this.m_CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
            this.m_CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelBtn.Location = new System.Drawing.Point(104, 240);
            this.m_CancelBtn.Name = "m_CancelBtn";
            this.m_CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.m_CancelBtn.TabIndex = 0;
            this.m_CancelBtn.Text = "&Cancel";
            this.m_CancelBtn.UseVisualStyleBackColor = true;
            // 
            // m_OkBtn
            // 
            this.m_OkBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
            this.m_OkBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OkBtn.Location = new System.Drawing.Point(185, 240);
            this.m_OkBtn.Name = "m_OkBtn";
            this.m_OkBtn.Size = new System.Drawing.Size(75, 23);
            this.m_OkBtn.TabIndex = 1;
            this.m_OkBtn.Text = "&Ok";
            this.m_OkBtn.UseVisualStyleBackColor = true;
            // 
            // m_Tree
            // 
            this.m_Tree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Tree.CheckBoxes = true;
            this.m_Tree.Location = new System.Drawing.Point(13, 13);
            this.m_Tree.Name = "m_Tree";
            treeNode1.Checked = true;
            treeNode1.Name = "States";
            treeNode1.Text = "States";
            treeNode1.ToolTipText = "The Work Item States to display";
            treeNode2.Checked = true;
            treeNode2.Name = "Types";
            treeNode2.Text = "Types";
            treeNode2.ToolTipText = "The Work Item Types to display";
            treeNode3.Checked = true;
            treeNode3.Name = "CreatedBy";
            treeNode3.Text = "Created By";
            treeNode3.ToolTipText = "Display the Work Item created by the selected users";
            treeNode4.Checked = true;
            treeNode4.Name = "AssignedTo";
            treeNode4.Text = "Assigned To";
            treeNode4.ToolTipText = "Display the Work Item assigned to the given users";
            this.m_Tree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode3,
            treeNode4});
            this.m_Tree.PathSeparator = ".";
            this.m_Tree.Size = new System.Drawing.Size(340, 221);
            this.m_Tree.TabIndex = 2;
            this.m_Tree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.Tree_AfterCheck);
            this.m_Tree.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.Tree_Collapse);
            this.m_Tree.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.Tree_Expand);
            // 
            // TreeFilterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(365, 275);
            this.Controls.Add(this.m_Tree);
            this.Controls.Add(this.m_OkBtn);
            this.Controls.Add(this.m_CancelBtn);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TreeFilterForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Work Item Filter";
            this.Shown += new System.EventHandler(this.TreeFilterForm_Shown);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button m_CancelBtn;
        private System.Windows.Forms.Button m_OkBtn;
        private System.Windows.Forms.TreeView m_Tree;

    }
}
