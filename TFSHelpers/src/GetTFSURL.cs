/*
 * Dialog that prompts for a Team Foundation Server URL and exposes the text through the public
 * m_TFSURL box; Connect closes it with DialogResult.OK, Cancel with DialogResult.Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace TFSHelpers
{
	public class GetTFSURL : Form
	{
		private IContainer components;

		private Label label1;

		public TextBox m_TFSURL;

		private Button m_Cancel;

		private Button m_Connect;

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
			this.label1 = new Label();
			this.m_TFSURL = new TextBox();
			this.m_Cancel = new Button();
			this.m_Connect = new Button();
			base.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Location = new Point(13, 13);
			this.label1.Name = "label1";
			this.label1.Size = new Size(279, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Enter the URL of the Team Foundation Server to connect";
			this.m_TFSURL.Location = new Point(16, 30);
			this.m_TFSURL.Name = "m_TFSURL";
			this.m_TFSURL.Size = new Size(377, 20);
			this.m_TFSURL.TabIndex = 1;
			this.m_TFSURL.Text = "http://tfsserver:8080";
			this.m_Cancel.DialogResult = DialogResult.Cancel;
			this.m_Cancel.Location = new Point(205, 68);
			this.m_Cancel.Name = "m_Cancel";
			this.m_Cancel.Size = new Size(75, 23);
			this.m_Cancel.TabIndex = 2;
			this.m_Cancel.Text = "Cancel";
			this.m_Cancel.UseVisualStyleBackColor = true;
			this.m_Connect.DialogResult = DialogResult.OK;
			this.m_Connect.Location = new Point(124, 68);
			this.m_Connect.Name = "m_Connect";
			this.m_Connect.Size = new Size(75, 23);
			this.m_Connect.TabIndex = 3;
			this.m_Connect.Text = "&Connect";
			this.m_Connect.UseVisualStyleBackColor = true;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(405, 103);
			base.ControlBox = false;
			base.Controls.Add(this.m_Connect);
			base.Controls.Add(this.m_Cancel);
			base.Controls.Add(this.m_TFSURL);
			base.Controls.Add(this.label1);
			base.Name = "GetTFSURL";
			base.ShowInTaskbar = false;
			this.Text = "Team Foundation Server URL";
			base.Shown += new EventHandler(this.GetTFSURL_Shown);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		public GetTFSURL()
		{
			this.InitializeComponent();
		}

		private void GetTFSURL_Shown(object sender, EventArgs e)
		{
			// The text box starts with a default URL, so selecting it all lets typing replace it
			// outright.
			this.m_TFSURL.SelectAll();
		}
	}
}
