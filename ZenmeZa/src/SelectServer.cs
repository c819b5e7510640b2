/*
 * A dialog that closes with OK only after CheckURL finds NetworkModels.xml under the typed URL;
 * Cancel or Escape close it with Cancel, and the caller reads the address from the public m_URL
 * box.
 */
using System;
using System.Net;
using System.Windows.Forms;

namespace ZenmeZa {
  /// <summary>
  /// Asks for the base URL of the web folder that serves NetworkModels.xml and the icons.
  /// </summary>
  public class SelectServer : System.Windows.Forms.Form {
    private System.Windows.Forms.Label label1;
    public  System.Windows.Forms.TextBox m_URL;
    private System.Windows.Forms.Button m_OK;
    private System.Windows.Forms.Button m_Cancel;

    public SelectServer() {
      InitializeComponent();
    }
    //////////////////////////////////////////////////////////////////////////////
    // subroutine CheckURL, true when the URL serves NetworkModels.xml          //
    //////////////////////////////////////////////////////////////////////////////
    public static bool CheckURL(string url) {
      if (string.IsNullOrEmpty(url)) {
        return false;
      }
      try {
        WebRequest WReq = WebRequest.Create(url + "/NetworkModels.xml");
        WReq.Credentials = System.Net.CredentialCache.DefaultCredentials;
        using (HttpWebResponse WResp = (HttpWebResponse)WReq.GetResponse()) {
          return WResp.StatusCode == HttpStatusCode.OK;
        }
      } catch (System.Exception) {
        return false;
      }
    }
    //
    private void OK_Click(object sender, EventArgs e) {
      // The dialog stays open until the URL serves the model.
      if (!CheckURL(m_URL.Text)) {
        MessageBox.Show(string.Format("No NetworkModels.xml found at {0}", m_URL.Text), "Work Item Creator", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }
      // m_OK has no DialogResult of its own, so only this line closes the modal dialog; Enter
      // reaches the same check through AcceptButton.
      DialogResult = DialogResult.OK;
    }
    //
    private void InitializeComponent() {
      this.label1 = new System.Windows.Forms.Label();
      this.m_URL = new System.Windows.Forms.TextBox();
      this.m_OK = new System.Windows.Forms.Button();
      this.m_Cancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(13, 13);
      this.label1.Name = "label1";
      this.label1.Text = "Enter the URL of the folder that serves NetworkModels.xml";
      // 
      // m_URL
      // 
      this.m_URL.Location = new System.Drawing.Point(16, 30);
      this.m_URL.Name = "m_URL";
      this.m_URL.Size = new System.Drawing.Size(377, 20);
      this.m_URL.Text = "http://localhost/WINetwork";
      // 
      // m_OK
      // 
      this.m_OK.Location = new System.Drawing.Point(124, 68);
      this.m_OK.Name = "m_OK";
      this.m_OK.Size = new System.Drawing.Size(75, 23);
      this.m_OK.Text = "&Ok";
      this.m_OK.Click += new System.EventHandler(this.OK_Click);
      // 
      // m_Cancel
      // 
      this.m_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_Cancel.Location = new System.Drawing.Point(205, 68);
      this.m_Cancel.Name = "m_Cancel";
      this.m_Cancel.Size = new System.Drawing.Size(75, 23);
      this.m_Cancel.Text = "&Cancel";
      // 
      // SelectServer
      // 
      this.AcceptButton = this.m_OK;
      this.CancelButton = this.m_Cancel;
      this.ClientSize = new System.Drawing.Size(405, 103);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.m_URL);
      this.Controls.Add(this.m_OK);
      this.Controls.Add(this.m_Cancel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "SelectServer";
      this.ShowInTaskbar = false;
      this.Text = "Select the Work Item Creator server";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
