namespace SolraRix {
    partial class GetTFSURL {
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
            this.label1 = new System.Windows.Forms.Label();
            this.m_TFSURL = new System.Windows.Forms.TextBox();
            this.m_Cancel = new System.Windows.Forms.Button();
            this.m_Connect = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(279, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Enter the URL of the Team Foundation Server to connect";
            // 
            // m_TFSURL
            // 
            this.m_TFSURL.Location = new System.Drawing.Point(16, 30);
            this.m_TFSURL.Name = "m_TFSURL";
            this.m_TFSURL.Size = new System.Drawing.Size(377, 20);
            this.m_TFSURL.TabIndex = 1;
            this.m_TFSURL.Text = "http://tfsserver:8080";
            // 
            // m_Cancel
            // 
            this.m_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_Cancel.Location = new System.Drawing.Point(205, 68);
            this.m_Cancel.Name = "m_Cancel";
            this.m_Cancel.Size = new System.Drawing.Size(75, 23);
            this.m_Cancel.TabIndex = 2;
            this.m_Cancel.Text = "Cancel";
            this.m_Cancel.UseVisualStyleBackColor = true;
            // 
            // m_Connect
            // 
            this.m_Connect.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_Connect.Location = new System.Drawing.Point(124, 68);
            this.m_Connect.Name = "m_Connect";
            this.m_Connect.Size = new System.Drawing.Size(75, 23);
            this.m_Connect.TabIndex = 3;
            this.m_Connect.Text = "&Connect";
            this.m_Connect.UseVisualStyleBackColor = true;
            // 
            // GetTFSURL
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(405, 103);
            this.ControlBox = false;
            this.Controls.Add(this.m_Connect);
            this.Controls.Add(this.m_Cancel);
            this.Controls.Add(this.m_TFSURL);
            this.Controls.Add(this.label1);
            this.Name = "GetTFSURL";
            this.ShowInTaskbar = false;
            this.Text = "Team Foundation Server URL";
            this.Shown += new System.EventHandler(this.GetTFSURL_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox m_TFSURL;
        private System.Windows.Forms.Button m_Cancel;
        private System.Windows.Forms.Button m_Connect;

    }
}
