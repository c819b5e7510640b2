namespace ZenmeZa
{
    partial class BranchesComparisonSettingsForm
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
            this.label1 = new System.Windows.Forms.Label();
            this.BranchesList = new System.Windows.Forms.ListBox();
            this.m_AddBtn = new System.Windows.Forms.Button();
            this.m_RemoveBtn = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.FromDate = new System.Windows.Forms.DateTimePicker();
            this.label3 = new System.Windows.Forms.Label();
            this.ToDate = new System.Windows.Forms.DateTimePicker();
            this.m_CancelBtn = new System.Windows.Forms.Button();
            this.m_OkBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(52, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Branches";
            // 
            // BranchesList
            // 
            this.BranchesList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BranchesList.FormattingEnabled = true;
            this.BranchesList.Location = new System.Drawing.Point(12, 25);
            this.BranchesList.Name = "BranchesList";
            this.BranchesList.Size = new System.Drawing.Size(279, 134);
            this.BranchesList.TabIndex = 1;
            this.BranchesList.SelectedIndexChanged += new System.EventHandler(this.BranchesList_SelectedIndexChanged);
            // 
            // m_AddBtn
            // 
            this.m_AddBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_AddBtn.Location = new System.Drawing.Point(297, 25);
            this.m_AddBtn.Name = "m_AddBtn";
            this.m_AddBtn.Size = new System.Drawing.Size(75, 23);
            this.m_AddBtn.TabIndex = 2;
            this.m_AddBtn.Text = "&Add...";
            this.m_AddBtn.UseVisualStyleBackColor = true;
            this.m_AddBtn.Click += new System.EventHandler(this.m_AddBtn_Click);
            // 
            // m_RemoveBtn
            // 
            this.m_RemoveBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_RemoveBtn.Enabled = false;
            this.m_RemoveBtn.Location = new System.Drawing.Point(297, 54);
            this.m_RemoveBtn.Name = "m_RemoveBtn";
            this.m_RemoveBtn.Size = new System.Drawing.Size(75, 23);
            this.m_RemoveBtn.TabIndex = 3;
            this.m_RemoveBtn.Text = "&Remove";
            this.m_RemoveBtn.UseVisualStyleBackColor = true;
            this.m_RemoveBtn.Click += new System.EventHandler(this.m_RemoveBtn_Click);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 171);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(30, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "From";
            // 
            // FromDate
            // 
            this.FromDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.FromDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.FromDate.Location = new System.Drawing.Point(48, 167);
            this.FromDate.Name = "FromDate";
            this.FromDate.Size = new System.Drawing.Size(100, 20);
            this.FromDate.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(164, 171);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(20, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "To";
            // 
            // ToDate
            // 
            this.ToDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ToDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.ToDate.Location = new System.Drawing.Point(190, 167);
            this.ToDate.Name = "ToDate";
            this.ToDate.Size = new System.Drawing.Size(100, 20);
            this.ToDate.TabIndex = 7;
            // 
            // m_CancelBtn
            // 
            this.m_CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelBtn.Location = new System.Drawing.Point(216, 199);
            this.m_CancelBtn.Name = "m_CancelBtn";
            this.m_CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.m_CancelBtn.TabIndex = 9;
            this.m_CancelBtn.Text = "&Cancel";
            this.m_CancelBtn.UseVisualStyleBackColor = true;
            // 
            // m_OkBtn
            // 
            this.m_OkBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OkBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OkBtn.Enabled = false;
            this.m_OkBtn.Location = new System.Drawing.Point(297, 199);
            this.m_OkBtn.Name = "m_OkBtn";
            this.m_OkBtn.Size = new System.Drawing.Size(75, 23);
            this.m_OkBtn.TabIndex = 8;
            this.m_OkBtn.Text = "&Ok";
            this.m_OkBtn.UseVisualStyleBackColor = true;
            // 
            // BranchesComparisonSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_CancelBtn;
            this.ClientSize = new System.Drawing.Size(384, 234);
            this.Controls.Add(this.m_OkBtn);
            this.Controls.Add(this.m_CancelBtn);
            this.Controls.Add(this.ToDate);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.FromDate);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_RemoveBtn);
            this.Controls.Add(this.m_AddBtn);
            this.Controls.Add(this.BranchesList);
            this.Controls.Add(this.label1);
            this.Name = "BranchesComparisonSettingsForm";
            this.ShowIcon = false;
            this.Text = "Branches comparison";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.ListBox BranchesList;
        private System.Windows.Forms.Button m_AddBtn;
        private System.Windows.Forms.Button m_RemoveBtn;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.DateTimePicker FromDate;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.DateTimePicker ToDate;
        private System.Windows.Forms.Button m_CancelBtn;
        private System.Windows.Forms.Button m_OkBtn;
    }
}
