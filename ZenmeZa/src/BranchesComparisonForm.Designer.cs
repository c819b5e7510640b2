namespace ZenmeZa
{
    partial class BranchesComparisonForm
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
            this.m_DateColumn = new System.Windows.Forms.ColumnHeader();
            this.m_OwnerColumn = new System.Windows.Forms.ColumnHeader();
            this.m_BranchColumn = new System.Windows.Forms.ColumnHeader();
            this.m_MissingColumn = new System.Windows.Forms.ColumnHeader();
            this.m_WIColumn = new System.Windows.Forms.ColumnHeader();
            this.m_CommentColumn = new System.Windows.Forms.ColumnHeader();
            this.m_CloseBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_CSList
            // 
            this.m_CSList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CSList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_CSColumn,
            this.m_DateColumn,
            this.m_OwnerColumn,
            this.m_BranchColumn,
            this.m_MissingColumn,
            this.m_WIColumn,
            this.m_CommentColumn});
            this.m_CSList.FullRowSelect = true;
            this.m_CSList.Location = new System.Drawing.Point(12, 12);
            this.m_CSList.Name = "m_CSList";
            this.m_CSList.Size = new System.Drawing.Size(760, 309);
            this.m_CSList.TabIndex = 0;
            this.m_CSList.UseCompatibleStateImageBehavior = false;
            this.m_CSList.View = System.Windows.Forms.View.Details;
            // 
            // m_CSColumn
            // 
            this.m_CSColumn.Text = "Changeset";
            this.m_CSColumn.Width = 70;
            // 
            // m_DateColumn
            // 
            this.m_DateColumn.Text = "Date";
            this.m_DateColumn.Width = 75;
            // 
            // m_OwnerColumn
            // 
            this.m_OwnerColumn.Text = "Owner";
            this.m_OwnerColumn.Width = 70;
            // 
            // m_BranchColumn
            // 
            this.m_BranchColumn.Text = "Branch";
            this.m_BranchColumn.Width = 110;
            // 
            // m_MissingColumn
            // 
            this.m_MissingColumn.Text = "To merge into";
            this.m_MissingColumn.Width = 110;
            // 
            // m_WIColumn
            // 
            this.m_WIColumn.Text = "Work Items";
            this.m_WIColumn.Width = 150;
            // 
            // m_CommentColumn
            // 
            this.m_CommentColumn.Text = "Comment";
            this.m_CommentColumn.Width = 170;
            // 
            // m_CloseBtn
            // 
            this.m_CloseBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CloseBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CloseBtn.Location = new System.Drawing.Point(697, 327);
            this.m_CloseBtn.Name = "m_CloseBtn";
            this.m_CloseBtn.Size = new System.Drawing.Size(75, 23);
            this.m_CloseBtn.TabIndex = 1;
            this.m_CloseBtn.Text = "&Close";
            this.m_CloseBtn.UseVisualStyleBackColor = true;
            // 
            // BranchesComparisonForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_CloseBtn;
            this.ClientSize = new System.Drawing.Size(784, 362);
            this.Controls.Add(this.m_CloseBtn);
            this.Controls.Add(this.m_CSList);
            this.Name = "BranchesComparisonForm";
            this.ShowIcon = false;
            this.Text = "Branches comparison";
            this.Load += new System.EventHandler(this.BranchesComparisonForm_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView m_CSList;
        private System.Windows.Forms.ColumnHeader m_CSColumn;
        private System.Windows.Forms.ColumnHeader m_DateColumn;
        private System.Windows.Forms.ColumnHeader m_OwnerColumn;
        private System.Windows.Forms.ColumnHeader m_BranchColumn;
        private System.Windows.Forms.ColumnHeader m_MissingColumn;
        private System.Windows.Forms.ColumnHeader m_WIColumn;
        private System.Windows.Forms.ColumnHeader m_CommentColumn;
        private System.Windows.Forms.Button m_CloseBtn;
    }
}
