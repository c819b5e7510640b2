namespace SolraRix {
    partial class WISelectionForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_QueryGo = new System.Windows.Forms.Button();
            this.m_QueryList = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_WIDGo = new System.Windows.Forms.Button();
            this.m_WIID = new System.Windows.Forms.TextBox();
            this.m_Splitter = new System.Windows.Forms.SplitContainer();
            this.m_WIResult = new Microsoft.TeamFoundation.WorkItemTracking.Controls.WorkItemResultGrid();
            this.m_WIForm = new Microsoft.TeamFoundation.WorkItemTracking.Controls.WorkItemFormControl();
            this.m_OK = new System.Windows.Forms.Button();
            this.m_Cancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.m_Splitter.Panel1.SuspendLayout();
            this.m_Splitter.Panel2.SuspendLayout();
            this.m_Splitter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_WIResult)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_QueryGo);
            this.groupBox1.Controls.Add(this.m_QueryList);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(241, 58);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Selection by Query";
            // 
            // m_QueryGo
            // 
            this.m_QueryGo.FlatAppearance.BorderSize = 0;
            this.m_QueryGo.Image = global::SolraRix.Properties.Resources.GoBtn;
            this.m_QueryGo.Location = new System.Drawing.Point(212, 19);
            this.m_QueryGo.Name = "m_QueryGo";
            this.m_QueryGo.Size = new System.Drawing.Size(24, 23);
            this.m_QueryGo.TabIndex = 1;
            this.m_QueryGo.UseVisualStyleBackColor = true;
            this.m_QueryGo.Click += new System.EventHandler(this.RefreshQuery);
            // 
            // m_QueryList
            // 
            this.m_QueryList.DropDownHeight = 250;
            this.m_QueryList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_QueryList.FormattingEnabled = true;
            this.m_QueryList.IntegralHeight = false;
            this.m_QueryList.Location = new System.Drawing.Point(7, 20);
            this.m_QueryList.Name = "m_QueryList";
            this.m_QueryList.Size = new System.Drawing.Size(199, 21);
            this.m_QueryList.TabIndex = 0;
            this.m_QueryList.SelectedIndexChanged += new System.EventHandler(this.QuerySelectionChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_WIDGo);
            this.groupBox2.Controls.Add(this.m_WIID);
            this.groupBox2.Location = new System.Drawing.Point(259, 15);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(165, 55);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Selection by ID";
            // 
            // m_WIDGo
            // 
            this.m_WIDGo.FlatAppearance.BorderSize = 0;
            this.m_WIDGo.Image = global::SolraRix.Properties.Resources.GoBtn;
            this.m_WIDGo.Location = new System.Drawing.Point(113, 17);
            this.m_WIDGo.Name = "m_WIDGo";
            this.m_WIDGo.Size = new System.Drawing.Size(24, 23);
            this.m_WIDGo.TabIndex = 4;
            this.m_WIDGo.UseVisualStyleBackColor = true;
            this.m_WIDGo.Click += new System.EventHandler(this.RefreshWIID);
            // 
            // m_WIID
            // 
            this.m_WIID.Location = new System.Drawing.Point(7, 19);
            this.m_WIID.Name = "m_WIID";
            this.m_WIID.Size = new System.Drawing.Size(100, 20);
            this.m_WIID.TabIndex = 3;
            this.m_WIID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.SelIDKeyPress);
            this.m_WIID.TextChanged += new System.EventHandler(this.WIIDChanged);
            // 
            // m_Splitter
            // 
            this.m_Splitter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Splitter.Location = new System.Drawing.Point(12, 78);
            this.m_Splitter.Name = "m_Splitter";
            this.m_Splitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_Splitter.Panel1
            // 
            this.m_Splitter.Panel1.Controls.Add(this.m_WIResult);
            // 
            // m_Splitter.Panel2
            // 
            this.m_Splitter.Panel2.Controls.Add(this.m_WIForm);
            this.m_Splitter.Size = new System.Drawing.Size(675, 445);
            this.m_Splitter.SplitterDistance = 132;
            this.m_Splitter.TabIndex = 2;
            // 
            // m_WIResult
            // 
            this.m_WIResult.AllowUserToAddRows = false;
            this.m_WIResult.AllowUserToDeleteRows = false;
            this.m_WIResult.AllowUserToOrderColumns = true;
            this.m_WIResult.AllowUserToResizeRows = false;
            this.m_WIResult.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.m_WIResult.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_WIResult.BoldDirtyItems = false;
            this.m_WIResult.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.m_WIResult.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Custom;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.m_WIResult.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.m_WIResult.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_WIResult.DisplayIsDirtyColumn = false;
            this.m_WIResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_WIResult.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.m_WIResult.GridColor = System.Drawing.SystemColors.ButtonFace;
            this.m_WIResult.Location = new System.Drawing.Point(0, 0);
            this.m_WIResult.MultiSelect = false;
            this.m_WIResult.Name = "m_WIResult";
            this.m_WIResult.PauseBeforeFill = 500;
            this.m_WIResult.ReadOnly = true;
            this.m_WIResult.ResultOptions = null;
            this.m_WIResult.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Custom;
            this.m_WIResult.RowHeadersVisible = false;
            this.m_WIResult.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.m_WIResult.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.m_WIResult.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_WIResult.Size = new System.Drawing.Size(675, 132);
            this.m_WIResult.SortBackcolor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            this.m_WIResult.SortForecolor = System.Drawing.Color.Black;
            this.m_WIResult.StretchLastColumn = true;
            this.m_WIResult.TabIndex = 6;
            this.m_WIResult.ValueProvider = null;
            this.m_WIResult.VirtualMode = true;
            this.m_WIResult.VirtualThumbTracking = false;
            this.m_WIResult.WorkItemCollection = null;
            this.m_WIResult.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.m_WIResult_CellMouseDoubleClick);
            // 
            // m_WIForm
            // 
            this.m_WIForm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_WIForm.FormDefinition = null;
            this.m_WIForm.Item = null;
            this.m_WIForm.LayoutTargetName = "WinForms";
            this.m_WIForm.Location = new System.Drawing.Point(0, 0);
            this.m_WIForm.Name = "m_WIForm";
            this.m_WIForm.ReadOnly = false;
            this.m_WIForm.ServiceProvider = null;
            this.m_WIForm.Size = new System.Drawing.Size(675, 309);
            this.m_WIForm.TabIndex = 0;
            this.m_WIForm.UserActionRequiredBackColor = System.Drawing.SystemColors.Info;
            this.m_WIForm.UserActionRequiredForeColor = System.Drawing.SystemColors.InfoText;
            // 
            // m_OK
            // 
            this.m_OK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OK.Location = new System.Drawing.Point(271, 529);
            this.m_OK.Name = "m_OK";
            this.m_OK.Size = new System.Drawing.Size(75, 23);
            this.m_OK.TabIndex = 3;
            this.m_OK.Text = "&Ok";
            this.m_OK.UseVisualStyleBackColor = true;
            // 
            // m_Cancel
            // 
            this.m_Cancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_Cancel.Location = new System.Drawing.Point(352, 529);
            this.m_Cancel.Name = "m_Cancel";
            this.m_Cancel.Size = new System.Drawing.Size(75, 23);
            this.m_Cancel.TabIndex = 4;
            this.m_Cancel.Text = "&Cancel";
            this.m_Cancel.UseVisualStyleBackColor = true;
            // 
            // WISelectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_Cancel;
            this.ClientSize = new System.Drawing.Size(699, 564);
            this.Controls.Add(this.m_Cancel);
            this.Controls.Add(this.m_OK);
            this.Controls.Add(this.m_Splitter);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "WISelectionForm";
            this.Text = "WISelectionForm";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.m_Splitter.Panel1.ResumeLayout(false);
            this.m_Splitter.Panel2.ResumeLayout(false);
            this.m_Splitter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_WIResult)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox m_QueryList;
        private System.Windows.Forms.Button m_QueryGo;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox m_WIID;
        private System.Windows.Forms.Button m_WIDGo;
        private System.Windows.Forms.SplitContainer m_Splitter;
        private Microsoft.TeamFoundation.WorkItemTracking.Controls.WorkItemResultGrid m_WIResult;
        private Microsoft.TeamFoundation.WorkItemTracking.Controls.WorkItemFormControl m_WIForm;
        private System.Windows.Forms.Button m_OK;
        private System.Windows.Forms.Button m_Cancel;
    }
}
