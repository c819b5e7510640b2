/*
 * Lists security groups in a dialog and returns the chosen one. The constructor asks the group
 * security service for server-level groups when showglobal is set, and then for the given
 * project's groups. Each group becomes a "[scope]\name" display string. SelectedGroup returns that
 * string, so callers get a label rather than an identity.
 */
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Server;
using Microsoft.TeamFoundation.VersionControl.Client;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace SolraRix
{
	/// <summary>
	/// Lists groups as display strings; SelectedGroup is null when nothing is selected.
	/// </summary>
	public class SelectSecurityGroup : Form
	{
		private IContainer components;

		private Button Ok;

		private Button Cancel;

		private ListBox GroupList;

		public string SelectedGroup
		{
			get
			{
				// Only strings are ever added to the list, so the cast matches every item.
				return (string)this.GroupList.SelectedItem;
			}
		}

		public SelectSecurityGroup(TeamFoundationServer tfs, TeamProject tp, bool showglobal)
		{
			this.InitializeComponent();
			// The service comes from the passed server, so the dialog can query groups only after
			// InitializeComponent has created the list.
			IGroupSecurityService iGroupSecurityService = (IGroupSecurityService) tfs.GetService(typeof(IGroupSecurityService));
			if (showglobal)
			{
				// A null scope asks for server-level groups.
				Identity[] groups = iGroupSecurityService.ListApplicationGroups(null);
				for (int i = 0; i < groups.Length; i++)
				{
					Identity identity = groups[i];
					// Server groups get the "[SERVER]\" prefix to tell them apart from project
					// groups.
					this.GroupList.Items.Add(string.Format("[SERVER]\\{0}", identity.DisplayName));
				}
			}
			// With tp null and showglobal false, the list stays empty.
			if (tp != null)
			{
				// A project's groups are scoped by its artifact URI.
				Identity[] groups = iGroupSecurityService.ListApplicationGroups(tp.ArtifactUri.AbsoluteUri);
				for (int i = 0; i < groups.Length; i++)
				{
					Identity identity = groups[i];
					// Example: project "Proj" and group "Contributors" give "[Proj]\Contributors",
					// listed after any server groups.
					this.GroupList.Items.Add(string.Format("[{0}]\\{1}", tp.Name, identity.DisplayName));
				}
			}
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
			this.Ok = new Button();
			this.Cancel = new Button();
			this.GroupList = new ListBox();
			base.SuspendLayout();
			this.Ok.Anchor = AnchorStyles.Bottom;
			this.Ok.DialogResult = DialogResult.OK;
			this.Ok.Location = new Point(149, 238);
			this.Ok.Name = "Ok";
			this.Ok.Size = new Size(75, 23);
			this.Ok.TabIndex = 4;
			this.Ok.Text = "&Ok";
			this.Ok.UseVisualStyleBackColor = true;
			this.Cancel.Anchor = AnchorStyles.Bottom;
			this.Cancel.DialogResult = DialogResult.Cancel;
			this.Cancel.Location = new Point(68, 238);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new Size(75, 23);
			this.Cancel.TabIndex = 3;
			this.Cancel.Text = "&Cancel";
			this.Cancel.UseVisualStyleBackColor = true;
			this.GroupList.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
			this.GroupList.FormattingEnabled = true;
			this.GroupList.Location = new Point(13, 13);
			this.GroupList.Name = "GroupList";
			this.GroupList.Size = new Size(267, 212);
			this.GroupList.TabIndex = 5;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(292, 273);
			base.Controls.Add(this.GroupList);
			base.Controls.Add(this.Ok);
			base.Controls.Add(this.Cancel);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "SelectSecurityGroup";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			this.Text = "Select a Security Group";
			base.ResumeLayout(false);
		}
	}
}
