namespace ZenmeZa
{
    partial class ChangesetsToMerge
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
            this.m_CSList = new System.Windows.Forms.ListView();
            this.m_CSColumn = new System.Windows.Forms.ColumnHeader();
            this.m_CommentColumn = new System.Windows.Forms.ColumnHeader();
            this.m_WIColumn = new System.Windows.Forms.ColumnHeader();
            this.m_CancelBtn = new System.Windows.Forms.Button();
            this.m_OkBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_CSList
            // 
            this.m_CSList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CSList.CheckBoxes = true;
            this.m_CSList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_CSColumn,
            this.m_CommentColumn,
            this.m_WIColumn});
            this.m_CSList.FullRowSelect = true;
            this.m_CSList.Location = new System.Drawing.Point(12, 12);
            this.m_CSList.Name = "m_CSList";
            this.m_CSList.Size = new System.Drawing.Size(560, 289);
            this.m_CSList.TabIndex = 0;
            this.m_CSList.UseCompatibleStateImageBehavior = false;
            this.m_CSList.View = System.Windows.Forms.View.Details;
            // 
            // m_CSColumn
            // 
            this.m_CSColumn.Text = "Changeset";
            this.m_CSColumn.Width = 80;
            // 
            // m_CommentColumn
            // 
            this.m_CommentColumn.Text = "Comment";
            this.m_CommentColumn.Width = 260;
            // 
            // m_WIColumn
            // 
            this.m_WIColumn.Text = "Work Item";
            this.m_WIColumn.Width = 200;
            // 
            // m_CancelBtn
            // 
            this.m_CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelBtn.Location = new System.Drawing.Point(416, 307);
            this.m_CancelBtn.Name = "m_CancelBtn";
            this.m_CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.m_CancelBtn.TabIndex = 2;
            this.m_CancelBtn.Text = "&Cancel";
            this.m_CancelBtn.UseVisualStyleBackColor = true;
            // 
            // m_OkBtn
            // 
            this.m_OkBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OkBtn.Location = new System.Drawing.Point(497, 307);
            this.m_OkBtn.Name = "m_OkBtn";
            this.m_OkBtn.Size = new System.Drawing.Size(75, 23);
            this.m_OkBtn.TabIndex = 1;
            this.m_OkBtn.Text = "&Ok";
            this.m_OkBtn.UseVisualStyleBackColor = true;
            this.m_OkBtn.Click += new System.EventHandler(this.m_OkBtn_Click);
            // 
            // ChangesetsToMerge
            // 
            this.AcceptButton = this.m_OkBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_CancelBtn;
            this.ClientSize = new System.Drawing.Size(584, 342);
            this.Controls.Add(this.m_OkBtn);
            this.Controls.Add(this.m_CancelBtn);
            this.Controls.Add(this.m_CSList);
            this.Name = "ChangesetsToMerge";
            this.ShowIcon = false;
            this.Text = "Changesets to merge";
            this.Load += new System.EventHandler(this.ChangesetsToMerge_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView m_CSList;
        private System.Windows.Forms.ColumnHeader m_CSColumn;
        private System.Windows.Forms.ColumnHeader m_CommentColumn;
        private System.Windows.Forms.ColumnHeader m_WIColumn;
        private System.Windows.Forms.Button m_CancelBtn;
        private System.Windows.Forms.Button m_OkBtn;
    }
}
