namespace RenvaVel
{
	partial class MainForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.loadConfigurationFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.closeConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.StatusText = new System.Windows.Forms.ToolStripStatusLabel();
			this.TabControl = new System.Windows.Forms.TabControl();
			this.TFSSettings = new System.Windows.Forms.TabPage();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.IconList = new System.Windows.Forms.DataGridView();
			this.WorkItemType = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.Icon = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.SelectIcon = new System.Windows.Forms.DataGridViewButtonColumn();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.TFSCheckResult = new System.Windows.Forms.Label();
			this.TFSCheckButton = new System.Windows.Forms.Button();
			this.TFSLoginDomain = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.TFSLoginPassword = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.TFSLogin = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.TFSURL = new System.Windows.Forms.TextBox();
			this.ProjectSettings = new System.Windows.Forms.TabPage();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.RemoveIntegrationRoleBtn = new System.Windows.Forms.Button();
			this.ChangeIntegrationRoleBtn = new System.Windows.Forms.Button();
			this.IntegrationRoleText = new System.Windows.Forms.TextBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.ChangeAlertStatusBtn = new System.Windows.Forms.Button();
			this.AlertStatus = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.RemoveRecycleBtn = new System.Windows.Forms.Button();
			this.ChooseRecycleAreaBtn = new System.Windows.Forms.Button();
			this.ChooseRecycleWIBtn = new System.Windows.Forms.Button();
			this.RecycleArea = new System.Windows.Forms.TextBox();
			this.RecycleWI = new System.Windows.Forms.TextBox();
			this.TeamProjectList = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.ChangeHierarchyFieldsBtn = new System.Windows.Forms.Button();
			this.HierarchyFieldsStatus = new System.Windows.Forms.TextBox();
			this.menuStrip1.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.TabControl.SuspendLayout();
			this.TFSSettings.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.IconList)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.ProjectSettings.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.fileToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(732, 24);
			this.menuStrip1.TabIndex = 0;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.loadConfigurationFileToolStripMenuItem,
			this.saveConfigurationToolStripMenuItem,
			this.closeConfigurationToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
			this.fileToolStripMenuItem.Text = "&File";
			// 
			// loadConfigurationFileToolStripMenuItem
			// 
			this.loadConfigurationFileToolStripMenuItem.Name = "loadConfigurationFileToolStripMenuItem";
			this.loadConfigurationFileToolStripMenuItem.Size = new System.Drawing.Size(205, 22);
			this.loadConfigurationFileToolStripMenuItem.Text = "&Load Configuration file...";
			this.loadConfigurationFileToolStripMenuItem.Click += new System.EventHandler(this.loadConfigurationFileToolStripMenuItem_Click);
			// 
			// saveConfigurationToolStripMenuItem
			// 
			this.saveConfigurationToolStripMenuItem.Enabled = false;
			this.saveConfigurationToolStripMenuItem.Name = "saveConfigurationToolStripMenuItem";
			this.saveConfigurationToolStripMenuItem.Size = new System.Drawing.Size(205, 22);
			this.saveConfigurationToolStripMenuItem.Text = "&Save Configuration";
			this.saveConfigurationToolStripMenuItem.Click += new System.EventHandler(this.saveConfigurationToolStripMenuItem_Click);
			// 
			// closeConfigurationToolStripMenuItem
			// 
			this.closeConfigurationToolStripMenuItem.Enabled = false;
			this.closeConfigurationToolStripMenuItem.Name = "closeConfigurationToolStripMenuItem";
			this.closeConfigurationToolStripMenuItem.Size = new System.Drawing.Size(205, 22);
			this.closeConfigurationToolStripMenuItem.Text = "&Close Configuration";
			this.closeConfigurationToolStripMenuItem.Click += new System.EventHandler(this.closeConfigurationToolStripMenuItem_Click);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.StatusText});
			this.statusStrip1.Location = new System.Drawing.Point(0, 354);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(732, 22);
			this.statusStrip1.TabIndex = 1;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// StatusText
			// 
			this.StatusText.Name = "StatusText";
			this.StatusText.Size = new System.Drawing.Size(0, 17);
			// 
			// TabControl
			// 
			this.TabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.TabControl.Controls.Add(this.TFSSettings);
			this.TabControl.Controls.Add(this.ProjectSettings);
			this.TabControl.Location = new System.Drawing.Point(0, 24);
			this.TabControl.Name = "TabControl";
			this.TabControl.SelectedIndex = 0;
			this.TabControl.Size = new System.Drawing.Size(732, 330);
			this.TabControl.TabIndex = 2;
			// 
			// TFSSettings
			// 
			this.TFSSettings.Controls.Add(this.groupBox2);
			this.TFSSettings.Controls.Add(this.groupBox1);
			this.TFSSettings.Location = new System.Drawing.Point(4, 22);
			this.TFSSettings.Name = "TFSSettings";
			this.TFSSettings.Padding = new System.Windows.Forms.Padding(3);
			this.TFSSettings.Size = new System.Drawing.Size(724, 304);
			this.TFSSettings.TabIndex = 0;
			this.TFSSettings.Text = "TFS Settings";
			this.TFSSettings.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this.IconList);
			this.groupBox2.Location = new System.Drawing.Point(312, 7);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(366, 260);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Work Item Types icons";
			// 
			// IconList
			// 
			this.IconList.AllowUserToResizeRows = false;
			this.IconList.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.IconList.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
			this.IconList.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.IconList.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.IconList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.IconList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.WorkItemType,
			this.Icon,
			this.SelectIcon});
			this.IconList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.IconList.Location = new System.Drawing.Point(3, 16);
			this.IconList.MultiSelect = false;
			this.IconList.Name = "IconList";
			this.IconList.Size = new System.Drawing.Size(360, 241);
			this.IconList.TabIndex = 0;
			this.IconList.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.ContentChanged);
			this.IconList.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.IconList_CellContentClick);
			// 
			// WorkItemType
			// 
			this.WorkItemType.FillWeight = 127.1574F;
			this.WorkItemType.HeaderText = "Work Item Type";
			this.WorkItemType.Name = "WorkItemType";
			// 
			// Icon
			// 
			this.Icon.FillWeight = 127.1574F;
			this.Icon.HeaderText = "Icon";
			this.Icon.Name = "Icon";
			// 
			// SelectIcon
			// 
			this.SelectIcon.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.SelectIcon.FillWeight = 45.68528F;
			this.SelectIcon.HeaderText = "";
			this.SelectIcon.Name = "SelectIcon";
			this.SelectIcon.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.SelectIcon.Text = "...";
			this.SelectIcon.ToolTipText = "Select an Icon";
			this.SelectIcon.UseColumnTextForButtonValue = true;
			this.SelectIcon.Width = 30;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.TFSCheckResult);
			this.groupBox1.Controls.Add(this.TFSCheckButton);
			this.groupBox1.Controls.Add(this.TFSLoginDomain);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.TFSLoginPassword);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.TFSLogin);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.TFSURL);
			this.groupBox1.Location = new System.Drawing.Point(9, 7);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(296, 152);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "TFS (Login, Password, Domain are optional)";
			// 
			// TFSCheckResult
			// 
			this.TFSCheckResult.AutoSize = true;
			this.TFSCheckResult.Location = new System.Drawing.Point(151, 128);
			this.TFSCheckResult.Name = "TFSCheckResult";
			this.TFSCheckResult.Size = new System.Drawing.Size(0, 13);
			this.TFSCheckResult.TabIndex = 5;
			// 
			// TFSCheckButton
			// 
			this.TFSCheckButton.Location = new System.Drawing.Point(70, 123);
			this.TFSCheckButton.Name = "TFSCheckButton";
			this.TFSCheckButton.Size = new System.Drawing.Size(75, 23);
			this.TFSCheckButton.TabIndex = 4;
			this.TFSCheckButton.Text = "Connect...";
			this.TFSCheckButton.UseVisualStyleBackColor = true;
			this.TFSCheckButton.Click += new System.EventHandler(this.TFSCheckButton_Click);
			// 
			// TFSLoginDomain
			// 
			this.TFSLoginDomain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.TFSLoginDomain.Location = new System.Drawing.Point(70, 97);
			this.TFSLoginDomain.Name = "TFSLoginDomain";
			this.TFSLoginDomain.Size = new System.Drawing.Size(216, 20);
			this.TFSLoginDomain.TabIndex = 3;
			this.TFSLoginDomain.TextChanged += new System.EventHandler(this.ContentChanged);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 100);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(43, 13);
			this.label4.TabIndex = 2;
			this.label4.Text = "Domain";
			// 
			// TFSLoginPassword
			// 
			this.TFSLoginPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.TFSLoginPassword.Location = new System.Drawing.Point(70, 71);
			this.TFSLoginPassword.Name = "TFSLoginPassword";
			this.TFSLoginPassword.PasswordChar = '*';
			this.TFSLoginPassword.Size = new System.Drawing.Size(216, 20);
			this.TFSLoginPassword.TabIndex = 3;
			this.TFSLoginPassword.TextChanged += new System.EventHandler(this.ContentChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 74);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(53, 13);
			this.label3.TabIndex = 2;
			this.label3.Text = "Password";
			// 
			// TFSLogin
			// 
			this.TFSLogin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.TFSLogin.Location = new System.Drawing.Point(70, 45);
			this.TFSLogin.Name = "TFSLogin";
			this.TFSLogin.Size = new System.Drawing.Size(216, 20);
			this.TFSLogin.TabIndex = 3;
			this.TFSLogin.TextChanged += new System.EventHandler(this.ContentChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(33, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "Login";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 21);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(29, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "URL";
			// 
			// TFSURL
			// 
			this.TFSURL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.TFSURL.Location = new System.Drawing.Point(70, 18);
			this.TFSURL.Name = "TFSURL";
			this.TFSURL.Size = new System.Drawing.Size(216, 20);
			this.TFSURL.TabIndex = 0;
			this.TFSURL.TextChanged += new System.EventHandler(this.ContentChanged);
			// 
			// ProjectSettings
			// 
			this.ProjectSettings.Controls.Add(this.groupBox5);
			this.ProjectSettings.Controls.Add(this.groupBox6);
			this.ProjectSettings.Controls.Add(this.groupBox4);
			this.ProjectSettings.Controls.Add(this.label6);
			this.ProjectSettings.Controls.Add(this.groupBox3);
			this.ProjectSettings.Controls.Add(this.TeamProjectList);
			this.ProjectSettings.Controls.Add(this.label5);
			this.ProjectSettings.Location = new System.Drawing.Point(4, 22);
			this.ProjectSettings.Name = "ProjectSettings";
			this.ProjectSettings.Padding = new System.Windows.Forms.Padding(3);
			this.ProjectSettings.Size = new System.Drawing.Size(724, 304);
			this.ProjectSettings.TabIndex = 3;
			this.ProjectSettings.Text = "Project Settings";
			this.ProjectSettings.UseVisualStyleBackColor = true;
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.RemoveIntegrationRoleBtn);
			this.groupBox5.Controls.Add(this.ChangeIntegrationRoleBtn);
			this.groupBox5.Controls.Add(this.IntegrationRoleText);
			this.groupBox5.Location = new System.Drawing.Point(427, 44);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(287, 100);
			this.groupBox5.TabIndex = 5;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Integration Role";
			// 
			// RemoveIntegrationRoleBtn
			// 
			this.RemoveIntegrationRoleBtn.Location = new System.Drawing.Point(106, 70);
			this.RemoveIntegrationRoleBtn.Name = "RemoveIntegrationRoleBtn";
			this.RemoveIntegrationRoleBtn.Size = new System.Drawing.Size(75, 23);
			this.RemoveIntegrationRoleBtn.TabIndex = 2;
			this.RemoveIntegrationRoleBtn.Text = "Remove...";
			this.RemoveIntegrationRoleBtn.UseVisualStyleBackColor = true;
			this.RemoveIntegrationRoleBtn.Click += new System.EventHandler(this.RemoveIntegrationRoleBtn_Click);
			// 
			// ChangeIntegrationRoleBtn
			// 
			this.ChangeIntegrationRoleBtn.Location = new System.Drawing.Point(206, 17);
			this.ChangeIntegrationRoleBtn.Name = "ChangeIntegrationRoleBtn";
			this.ChangeIntegrationRoleBtn.Size = new System.Drawing.Size(75, 21);
			this.ChangeIntegrationRoleBtn.TabIndex = 2;
			this.ChangeIntegrationRoleBtn.Text = "Change...";
			this.ChangeIntegrationRoleBtn.UseVisualStyleBackColor = true;
			this.ChangeIntegrationRoleBtn.Click += new System.EventHandler(this.ChangeIntegrationRoleBtn_Click);
			// 
			// IntegrationRoleText
			// 
			this.IntegrationRoleText.Location = new System.Drawing.Point(6, 17);
			this.IntegrationRoleText.Name = "IntegrationRoleText";
			this.IntegrationRoleText.ReadOnly = true;
			this.IntegrationRoleText.Size = new System.Drawing.Size(194, 20);
			this.IntegrationRoleText.TabIndex = 0;
			this.IntegrationRoleText.TextChanged += new System.EventHandler(this.ContentChanged);
			// 
			// groupBox4
			// 
			this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox4.Controls.Add(this.ChangeAlertStatusBtn);
			this.groupBox4.Controls.Add(this.AlertStatus);
			this.groupBox4.Location = new System.Drawing.Point(218, 44);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(203, 100);
			this.groupBox4.TabIndex = 4;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "WINetwork Alert";
			// 
			// ChangeAlertStatusBtn
			// 
			this.ChangeAlertStatusBtn.Location = new System.Drawing.Point(119, 16);
			this.ChangeAlertStatusBtn.Name = "ChangeAlertStatusBtn";
			this.ChangeAlertStatusBtn.Size = new System.Drawing.Size(75, 21);
			this.ChangeAlertStatusBtn.TabIndex = 2;
			this.ChangeAlertStatusBtn.Text = "Remove...";
			this.ChangeAlertStatusBtn.UseVisualStyleBackColor = true;
			this.ChangeAlertStatusBtn.Click += new System.EventHandler(this.ChangeAlertStatusBtn_Click);
			// 
			// AlertStatus
			// 
			this.AlertStatus.Location = new System.Drawing.Point(6, 17);
			this.AlertStatus.Name = "AlertStatus";
			this.AlertStatus.ReadOnly = true;
			this.AlertStatus.Size = new System.Drawing.Size(107, 20);
			this.AlertStatus.TabIndex = 0;
			// 
			// label6
			// 
			this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.label6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label6.Location = new System.Drawing.Point(9, 36);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(705, 1);
			this.label6.TabIndex = 3;
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox3.Controls.Add(this.RemoveRecycleBtn);
			this.groupBox3.Controls.Add(this.ChooseRecycleAreaBtn);
			this.groupBox3.Controls.Add(this.ChooseRecycleWIBtn);
			this.groupBox3.Controls.Add(this.RecycleArea);
			this.groupBox3.Controls.Add(this.RecycleWI);
			this.groupBox3.Location = new System.Drawing.Point(11, 42);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(201, 102);
			this.groupBox3.TabIndex = 2;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Recycle Bin";
			// 
			// RemoveRecycleBtn
			// 
			this.RemoveRecycleBtn.Location = new System.Drawing.Point(63, 72);
			this.RemoveRecycleBtn.Name = "RemoveRecycleBtn";
			this.RemoveRecycleBtn.Size = new System.Drawing.Size(75, 23);
			this.RemoveRecycleBtn.TabIndex = 2;
			this.RemoveRecycleBtn.Text = "Remove...";
			this.RemoveRecycleBtn.UseVisualStyleBackColor = true;
			this.RemoveRecycleBtn.Click += new System.EventHandler(this.RemoveRecycleBtn_Click);
			// 
			// ChooseRecycleAreaBtn
			// 
			this.ChooseRecycleAreaBtn.Location = new System.Drawing.Point(170, 45);
			this.ChooseRecycleAreaBtn.Name = "ChooseRecycleAreaBtn";
			this.ChooseRecycleAreaBtn.Size = new System.Drawing.Size(24, 20);
			this.ChooseRecycleAreaBtn.TabIndex = 1;
			this.ChooseRecycleAreaBtn.Text = "...";
			this.ChooseRecycleAreaBtn.UseVisualStyleBackColor = true;
			this.ChooseRecycleAreaBtn.Click += new System.EventHandler(this.ChooseRecycleAreaBtn_Click);
			// 
			// ChooseRecycleWIBtn
			// 
			this.ChooseRecycleWIBtn.Location = new System.Drawing.Point(170, 19);
			this.ChooseRecycleWIBtn.Name = "ChooseRecycleWIBtn";
			this.ChooseRecycleWIBtn.Size = new System.Drawing.Size(24, 20);
			this.ChooseRecycleWIBtn.TabIndex = 1;
			this.ChooseRecycleWIBtn.Text = "...";
			this.ChooseRecycleWIBtn.UseVisualStyleBackColor = true;
			this.ChooseRecycleWIBtn.Click += new System.EventHandler(this.ChooseRecycleWIBtn_Click);
			// 
			// RecycleArea
			// 
			this.RecycleArea.Location = new System.Drawing.Point(6, 45);
			this.RecycleArea.Name = "RecycleArea";
			this.RecycleArea.ReadOnly = true;
			this.RecycleArea.Size = new System.Drawing.Size(158, 20);
			this.RecycleArea.TabIndex = 0;
			this.RecycleArea.TextChanged += new System.EventHandler(this.ContentChanged);
			// 
			// RecycleWI
			// 
			this.RecycleWI.Location = new System.Drawing.Point(6, 19);
			this.RecycleWI.Name = "RecycleWI";
			this.RecycleWI.ReadOnly = true;
			this.RecycleWI.Size = new System.Drawing.Size(158, 20);
			this.RecycleWI.TabIndex = 0;
			this.RecycleWI.TextChanged += new System.EventHandler(this.ContentChanged);
			// 
			// TeamProjectList
			// 
			this.TeamProjectList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.TeamProjectList.FormattingEnabled = true;
			this.TeamProjectList.Location = new System.Drawing.Point(84, 7);
			this.TeamProjectList.Name = "TeamProjectList";
			this.TeamProjectList.Size = new System.Drawing.Size(149, 21);
			this.TeamProjectList.TabIndex = 1;
			this.TeamProjectList.SelectedIndexChanged += new System.EventHandler(this.TeamProjectList_SelectedIndexChanged);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(8, 10);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(70, 13);
			this.label5.TabIndex = 0;
			this.label5.Text = "Team Project";
			// 
			// groupBox6
			// 
			this.groupBox6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox6.Controls.Add(this.ChangeHierarchyFieldsBtn);
			this.groupBox6.Controls.Add(this.HierarchyFieldsStatus);
			this.groupBox6.Location = new System.Drawing.Point(9, 150);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(203, 100);
			this.groupBox6.TabIndex = 4;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "Hierarchy fields";
			// 
			// ChangeHierarchyFieldsBtn
			// 
			this.ChangeHierarchyFieldsBtn.Location = new System.Drawing.Point(119, 16);
			this.ChangeHierarchyFieldsBtn.Name = "ChangeHierarchyFieldsBtn";
			this.ChangeHierarchyFieldsBtn.Size = new System.Drawing.Size(75, 21);
			this.ChangeHierarchyFieldsBtn.TabIndex = 2;
			this.ChangeHierarchyFieldsBtn.Text = "Remove...";
			this.ChangeHierarchyFieldsBtn.UseVisualStyleBackColor = true;
			this.ChangeHierarchyFieldsBtn.Click += new System.EventHandler(this.ChangeHierarchyFieldsBtn_Click);
			// 
			// HierarchyFieldsStatus
			// 
			this.HierarchyFieldsStatus.Location = new System.Drawing.Point(6, 17);
			this.HierarchyFieldsStatus.Name = "HierarchyFieldsStatus";
			this.HierarchyFieldsStatus.ReadOnly = true;
			this.HierarchyFieldsStatus.Size = new System.Drawing.Size(107, 20);
			this.HierarchyFieldsStatus.TabIndex = 0;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(732, 376);
			this.Controls.Add(this.TabControl);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.menuStrip1);
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "MainForm";
			this.Text = "Work Item Creator Administration";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.TabControl.ResumeLayout(false);
			this.TFSSettings.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.IconList)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ProjectSettings.ResumeLayout(false);
			this.ProjectSettings.PerformLayout();
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox6.ResumeLayout(false);
			this.groupBox6.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem loadConfigurationFileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveConfigurationToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem closeConfigurationToolStripMenuItem;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel StatusText;
		private System.Windows.Forms.TabControl TabControl;
		private System.Windows.Forms.TabPage TFSSettings;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox TFSLoginPassword;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox TFSLogin;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox TFSURL;
		private System.Windows.Forms.TextBox TFSLoginDomain;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label TFSCheckResult;
		private System.Windows.Forms.Button TFSCheckButton;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.DataGridView IconList;
		private System.Windows.Forms.DataGridViewComboBoxColumn WorkItemType;
		private System.Windows.Forms.DataGridViewTextBoxColumn Icon;
		private System.Windows.Forms.DataGridViewButtonColumn SelectIcon;
		private System.Windows.Forms.DataGridViewComboBoxColumn TeamProjectCombo;
		private System.Windows.Forms.TabPage ProjectSettings;
		private System.Windows.Forms.ComboBox TeamProjectList;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button RemoveRecycleBtn;
		private System.Windows.Forms.Button ChooseRecycleAreaBtn;
		private System.Windows.Forms.Button ChooseRecycleWIBtn;
		private System.Windows.Forms.TextBox RecycleArea;
		private System.Windows.Forms.TextBox RecycleWI;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.Button ChangeAlertStatusBtn;
		private System.Windows.Forms.TextBox AlertStatus;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.Button ChangeIntegrationRoleBtn;
		private System.Windows.Forms.TextBox IntegrationRoleText;
		private System.Windows.Forms.Button RemoveIntegrationRoleBtn;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.Button ChangeHierarchyFieldsBtn;
		private System.Windows.Forms.TextBox HierarchyFieldsStatus;
	}
}
