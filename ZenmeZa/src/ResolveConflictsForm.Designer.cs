namespace ZenmeZa
{
    partial class ResolveConflictsForm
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
            this.m_ConflictList = new System.Windows.Forms.ListView();
            this.m_ItemColumn = new System.Windows.Forms.ColumnHeader();
            this.m_SourceColumn = new System.Windows.Forms.ColumnHeader();
            this.m_StatusColumn = new System.Windows.Forms.ColumnHeader();
            this.m_KeepTargetBtn = new System.Windows.Forms.Button();
            this.m_TakeSourceBtn = new System.Windows.Forms.Button();
            this.m_CancelBtn = new System.Windows.Forms.Button();
            this.m_OkBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_ConflictList
            // 
            this.m_ConflictList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ConflictList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_ItemColumn,
            this.m_SourceColumn,
            this.m_StatusColumn});
            this.m_ConflictList.FullRowSelect = true;
            this.m_ConflictList.HideSelection = false;
            this.m_ConflictList.Location = new System.Drawing.Point(12, 12);
            this.m_ConflictList.MultiSelect = false;
            this.m_ConflictList.Name = "m_ConflictList";
            this.m_ConflictList.Size = new System.Drawing.Size(560, 220);
            this.m_ConflictList.TabIndex = 0;
            this.m_ConflictList.UseCompatibleStateImageBehavior = false;
            this.m_ConflictList.View = System.Windows.Forms.View.Details;
            this.m_ConflictList.SelectedIndexChanged += new System.EventHandler(this.m_ConflictList_SelectedIndexChanged);
            // 
            // m_ItemColumn
            // 
            this.m_ItemColumn.Text = "Item";
            this.m_ItemColumn.Width = 220;
            // 
            // m_SourceColumn
            // 
            this.m_SourceColumn.Text = "Merged from";
            this.m_SourceColumn.Width = 230;
            // 
            // m_StatusColumn
            // 
            this.m_StatusColumn.Text = "Resolution";
            this.m_StatusColumn.Width = 100;
            // 
            // m_KeepTargetBtn
            // 
            this.m_KeepTargetBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_KeepTargetBtn.Location = new System.Drawing.Point(12, 238);
            this.m_KeepTargetBtn.Name = "m_KeepTargetBtn";
            this.m_KeepTargetBtn.Size = new System.Drawing.Size(110, 23);
            this.m_KeepTargetBtn.TabIndex = 1;
            this.m_KeepTargetBtn.Text = "Keep &target";
            this.m_KeepTargetBtn.UseVisualStyleBackColor = true;
            this.m_KeepTargetBtn.Click += new System.EventHandler(this.m_KeepTargetBtn_Click);
            // 
            // m_TakeSourceBtn
            // 
            this.m_TakeSourceBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_TakeSourceBtn.Location = new System.Drawing.Point(128, 238);
            this.m_TakeSourceBtn.Name = "m_TakeSourceBtn";
            this.m_TakeSourceBtn.Size = new System.Drawing.Size(110, 23);
            this.m_TakeSourceBtn.TabIndex = 2;
            this.m_TakeSourceBtn.Text = "Take &source";
            this.m_TakeSourceBtn.UseVisualStyleBackColor = true;
            this.m_TakeSourceBtn.Click += new System.EventHandler(this.m_TakeSourceBtn_Click);
            // 
            // m_CancelBtn
            // 
            this.m_CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelBtn.Location = new System.Drawing.Point(416, 238);
            this.m_CancelBtn.Name = "m_CancelBtn";
            this.m_CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.m_CancelBtn.TabIndex = 4;
            this.m_CancelBtn.Text = "&Cancel";
            this.m_CancelBtn.UseVisualStyleBackColor = true;
            // 
            // m_OkBtn
            // 
            this.m_OkBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OkBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OkBtn.Enabled = false;
            this.m_OkBtn.Location = new System.Drawing.Point(497, 238);
            this.m_OkBtn.Name = "m_OkBtn";
            this.m_OkBtn.Size = new System.Drawing.Size(75, 23);
            this.m_OkBtn.TabIndex = 3;
            this.m_OkBtn.Text = "&Ok";
            this.m_OkBtn.UseVisualStyleBackColor = true;
            // 
            // ResolveConflictsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_CancelBtn;
            this.ClientSize = new System.Drawing.Size(584, 273);
            this.Controls.Add(this.m_OkBtn);
            this.Controls.Add(this.m_CancelBtn);
            this.Controls.Add(this.m_TakeSourceBtn);
            this.Controls.Add(this.m_KeepTargetBtn);
            this.Controls.Add(this.m_ConflictList);
            this.Name = "ResolveConflictsForm";
            this.ShowIcon = false;
            this.Text = "Resolve conflicts";
            this.Load += new System.EventHandler(this.ResolveConflictsForm_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView m_ConflictList;
        private System.Windows.Forms.ColumnHeader m_ItemColumn;
        private System.Windows.Forms.ColumnHeader m_SourceColumn;
        private System.Windows.Forms.ColumnHeader m_StatusColumn;
        private System.Windows.Forms.Button m_KeepTargetBtn;
        private System.Windows.Forms.Button m_TakeSourceBtn;
        private System.Windows.Forms.Button m_CancelBtn;
        private System.Windows.Forms.Button m_OkBtn;
    }
}
