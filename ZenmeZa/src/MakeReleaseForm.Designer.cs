namespace ZenmeZa
{
    partial class MakeReleaseForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox m_Iteration;
        private System.Windows.Forms.Button m_ExecWIQuery;
        private System.Windows.Forms.TextBox m_WIQuery;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button m_SelIteration;
        private System.Windows.Forms.CheckBox m_AutoCloseWI;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.TreeView m_WITree;
        private Microsoft.TeamFoundation.WorkItemTracking.Controls.WorkItemFormControl m_WIForm;
        private System.Windows.Forms.Button m_MergeWIBtn;
        public System.Windows.Forms.TextBox m_Output;
        private System.Windows.Forms.TabControl SettingsTab;
        private System.Windows.Forms.TabPage SCSettings;
        private System.Windows.Forms.Button m_BrowseDstBranch;
        private System.Windows.Forms.Button m_BrowseSrcBranch;
        private System.Windows.Forms.TextBox m_DstBranch;
        private System.Windows.Forms.TextBox m_SrcBranch;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox m_WkspSel;
        private System.Windows.Forms.TabPage QuerySettings;
        private System.Windows.Forms.TabPage ReleaseSettings;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox m_NewTargetIteration;
        private System.Windows.Forms.Button m_SelectNewIterationBtn;
        private System.Windows.Forms.CheckBox m_ChangeIteration;
        private System.Windows.Forms.TabPage m_Tools;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button m_FindOrphanCSsBtn;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button m_MergeCandidatesBtn;
        private System.Windows.Forms.TextBox m_NewLabelName;
        private System.Windows.Forms.CheckBox m_CreateLabelCheck;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button m_PromoteBtn;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.m_AutoCloseWI = new System.Windows.Forms.CheckBox();
            this.m_ExecWIQuery = new System.Windows.Forms.Button();
            this.m_WIQuery = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.m_SelIteration = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.m_Iteration = new System.Windows.Forms.TextBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.m_WITree = new System.Windows.Forms.TreeView();
            this.m_WIForm = new Microsoft.TeamFoundation.WorkItemTracking.Controls.WorkItemFormControl();
            this.m_Output = new System.Windows.Forms.TextBox();
            this.m_MergeWIBtn = new System.Windows.Forms.Button();
            this.SettingsTab = new System.Windows.Forms.TabControl();
            this.SCSettings = new System.Windows.Forms.TabPage();
            this.m_BrowseDstBranch = new System.Windows.Forms.Button();
            this.m_BrowseSrcBranch = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.m_DstBranch = new System.Windows.Forms.TextBox();
            this.m_WkspSel = new System.Windows.Forms.ComboBox();
            this.m_SrcBranch = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.QuerySettings = new System.Windows.Forms.TabPage();
            this.ReleaseSettings = new System.Windows.Forms.TabPage();
            this.m_NewLabelName = new System.Windows.Forms.TextBox();
            this.m_CreateLabelCheck = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.m_NewTargetIteration = new System.Windows.Forms.TextBox();
            this.m_SelectNewIterationBtn = new System.Windows.Forms.Button();
            this.m_ChangeIteration = new System.Windows.Forms.CheckBox();
            this.m_Tools = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_MergeCandidatesBtn = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.m_FindOrphanCSsBtn = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_PromoteBtn = new System.Windows.Forms.Button();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SettingsTab.SuspendLayout();
            this.SCSettings.SuspendLayout();
            this.QuerySettings.SuspendLayout();
            this.ReleaseSettings.SuspendLayout();
            this.m_Tools.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_AutoCloseWI
            // 
            this.m_AutoCloseWI.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_AutoCloseWI.Enabled = false;
            this.m_AutoCloseWI.Location = new System.Drawing.Point(6, 33);
            this.m_AutoCloseWI.Name = "m_AutoCloseWI";
            this.m_AutoCloseWI.Size = new System.Drawing.Size(374, 17);
            this.m_AutoCloseWI.TabIndex = 8;
            this.m_AutoCloseWI.Text = "Auto close Work Items";
            this.m_AutoCloseWI.UseVisualStyleBackColor = true;
            // 
            // m_ExecWIQuery
            // 
            this.m_ExecWIQuery.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ExecWIQuery.Location = new System.Drawing.Point(721, 91);
            this.m_ExecWIQuery.Name = "m_ExecWIQuery";
            this.m_ExecWIQuery.Size = new System.Drawing.Size(75, 23);
            this.m_ExecWIQuery.TabIndex = 5;
            this.m_ExecWIQuery.Text = "Execute";
            this.m_ExecWIQuery.UseVisualStyleBackColor = true;
            this.m_ExecWIQuery.Click += new System.EventHandler(this.ExecWIQuery);
            // 
            // m_WIQuery
            // 
            this.m_WIQuery.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_WIQuery.Location = new System.Drawing.Point(102, 32);
            this.m_WIQuery.Multiline = true;
            this.m_WIQuery.Name = "m_WIQuery";
            this.m_WIQuery.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.m_WIQuery.Size = new System.Drawing.Size(613, 82);
            this.m_WIQuery.TabIndex = 4;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 35);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(87, 13);
            this.label5.TabIndex = 3;
            this.label5.Text = "Work Item Query";
            // 
            // m_SelIteration
            // 
            this.m_SelIteration.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SelIteration.Location = new System.Drawing.Point(721, 4);
            this.m_SelIteration.Name = "m_SelIteration";
            this.m_SelIteration.Size = new System.Drawing.Size(75, 23);
            this.m_SelIteration.TabIndex = 2;
            this.m_SelIteration.Text = "Select...";
            this.m_SelIteration.UseVisualStyleBackColor = true;
            this.m_SelIteration.Click += new System.EventHandler(this.SelectIteration);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 9);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(91, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "Targeted Iteration";
            // 
            // m_Iteration
            // 
            this.m_Iteration.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Iteration.Location = new System.Drawing.Point(102, 6);
            this.m_Iteration.Name = "m_Iteration";
            this.m_Iteration.Size = new System.Drawing.Size(613, 20);
            this.m_Iteration.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(13, 169);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.m_Output);
            this.splitContainer1.Size = new System.Drawing.Size(809, 484);
            this.splitContainer1.SplitterDistance = 350;
            this.splitContainer1.TabIndex = 2;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.m_WITree);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.m_WIForm);
            this.splitContainer2.Size = new System.Drawing.Size(809, 350);
            this.splitContainer2.SplitterDistance = 269;
            this.splitContainer2.TabIndex = 0;
            // 
            // m_WITree
            // 
            this.m_WITree.CheckBoxes = true;
            this.m_WITree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_WITree.Location = new System.Drawing.Point(0, 0);
            this.m_WITree.Name = "m_WITree";
            this.m_WITree.Size = new System.Drawing.Size(269, 350);
            this.m_WITree.TabIndex = 0;
            this.m_WITree.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.m_WITree_NodeMouseDoubleClick);
            this.m_WITree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.SelectedTreeItemChanged);
            // 
            // m_WIForm
            // 
            this.m_WIForm.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_WIForm.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_WIForm.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_WIForm.FormDefinition = null;
            this.m_WIForm.Item = null;
            this.m_WIForm.LayoutTargetName = "WinForms";
            this.m_WIForm.Location = new System.Drawing.Point(2, 0);
            this.m_WIForm.Name = "m_WIForm";
            this.m_WIForm.ReadOnly = true;
            this.m_WIForm.ServiceProvider = null;
            this.m_WIForm.Size = new System.Drawing.Size(534, 350);
            this.m_WIForm.TabIndex = 0;
            this.m_WIForm.UserActionRequiredBackColor = System.Drawing.SystemColors.Info;
            this.m_WIForm.UserActionRequiredForeColor = System.Drawing.SystemColors.InfoText;
            // 
            // m_Output
            // 
            this.m_Output.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Output.Location = new System.Drawing.Point(0, 2);
            this.m_Output.Multiline = true;
            this.m_Output.Name = "m_Output";
            this.m_Output.ReadOnly = true;
            this.m_Output.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.m_Output.Size = new System.Drawing.Size(809, 128);
            this.m_Output.TabIndex = 0;
            // 
            // m_MergeWIBtn
            // 
            this.m_MergeWIBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_MergeWIBtn.Location = new System.Drawing.Point(689, 94);
            this.m_MergeWIBtn.Name = "m_MergeWIBtn";
            this.m_MergeWIBtn.Size = new System.Drawing.Size(107, 23);
            this.m_MergeWIBtn.TabIndex = 10;
            this.m_MergeWIBtn.Text = "Make the release!";
            this.m_MergeWIBtn.UseVisualStyleBackColor = true;
            this.m_MergeWIBtn.Click += new System.EventHandler(this.MakeRelease);
            // 
            // SettingsTab
            // 
            this.SettingsTab.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.SettingsTab.Controls.Add(this.SCSettings);
            this.SettingsTab.Controls.Add(this.QuerySettings);
            this.SettingsTab.Controls.Add(this.ReleaseSettings);
            this.SettingsTab.Controls.Add(this.m_Tools);
            this.SettingsTab.Location = new System.Drawing.Point(12, 12);
            this.SettingsTab.Name = "SettingsTab";
            this.SettingsTab.SelectedIndex = 0;
            this.SettingsTab.Size = new System.Drawing.Size(810, 151);
            this.SettingsTab.TabIndex = 5;
            // 
            // SCSettings
            // 
            this.SCSettings.Controls.Add(this.m_BrowseDstBranch);
            this.SCSettings.Controls.Add(this.m_BrowseSrcBranch);
            this.SCSettings.Controls.Add(this.label1);
            this.SCSettings.Controls.Add(this.m_DstBranch);
            this.SCSettings.Controls.Add(this.m_WkspSel);
            this.SCSettings.Controls.Add(this.m_SrcBranch);
            this.SCSettings.Controls.Add(this.label2);
            this.SCSettings.Controls.Add(this.label3);
            this.SCSettings.Location = new System.Drawing.Point(4, 22);
            this.SCSettings.Name = "SCSettings";
            this.SCSettings.Padding = new System.Windows.Forms.Padding(3);
            this.SCSettings.Size = new System.Drawing.Size(802, 125);
            this.SCSettings.TabIndex = 0;
            this.SCSettings.Text = "Source Control settings";
            this.SCSettings.UseVisualStyleBackColor = true;
            // 
            // m_BrowseDstBranch
            // 
            this.m_BrowseDstBranch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_BrowseDstBranch.Location = new System.Drawing.Point(721, 58);
            this.m_BrowseDstBranch.Name = "m_BrowseDstBranch";
            this.m_BrowseDstBranch.Size = new System.Drawing.Size(75, 23);
            this.m_BrowseDstBranch.TabIndex = 7;
            this.m_BrowseDstBranch.Text = "Browse...";
            this.m_BrowseDstBranch.UseVisualStyleBackColor = true;
            this.m_BrowseDstBranch.Click += new System.EventHandler(this.BrowseForDstBranch);
            // 
            // m_BrowseSrcBranch
            // 
            this.m_BrowseSrcBranch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_BrowseSrcBranch.Location = new System.Drawing.Point(721, 32);
            this.m_BrowseSrcBranch.Name = "m_BrowseSrcBranch";
            this.m_BrowseSrcBranch.Size = new System.Drawing.Size(75, 23);
            this.m_BrowseSrcBranch.TabIndex = 6;
            this.m_BrowseSrcBranch.Text = "Browse...";
            this.m_BrowseSrcBranch.UseVisualStyleBackColor = true;
            this.m_BrowseSrcBranch.Click += new System.EventHandler(this.BrowseForSourceBranch);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(62, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Workspace";
            // 
            // m_DstBranch
            // 
            this.m_DstBranch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DstBranch.Location = new System.Drawing.Point(105, 60);
            this.m_DstBranch.Name = "m_DstBranch";
            this.m_DstBranch.Size = new System.Drawing.Size(610, 20);
            this.m_DstBranch.TabIndex = 5;
            // 
            // m_WkspSel
            // 
            this.m_WkspSel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_WkspSel.DropDownHeight = 300;
            this.m_WkspSel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_WkspSel.FormattingEnabled = true;
            this.m_WkspSel.IntegralHeight = false;
            this.m_WkspSel.Location = new System.Drawing.Point(105, 6);
            this.m_WkspSel.Name = "m_WkspSel";
            this.m_WkspSel.Size = new System.Drawing.Size(328, 21);
            this.m_WkspSel.TabIndex = 1;
            this.m_WkspSel.SelectedIndexChanged += new System.EventHandler(this.WorkspaceSelChanged);
            // 
            // m_SrcBranch
            // 
            this.m_SrcBranch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SrcBranch.Location = new System.Drawing.Point(105, 34);
            this.m_SrcBranch.Name = "m_SrcBranch";
            this.m_SrcBranch.Size = new System.Drawing.Size(610, 20);
            this.m_SrcBranch.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 37);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Source branch";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 63);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(96, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Destination branch";
            // 
            // QuerySettings
            // 
            this.QuerySettings.Controls.Add(this.m_ExecWIQuery);
            this.QuerySettings.Controls.Add(this.label4);
            this.QuerySettings.Controls.Add(this.m_WIQuery);
            this.QuerySettings.Controls.Add(this.m_Iteration);
            this.QuerySettings.Controls.Add(this.label5);
            this.QuerySettings.Controls.Add(this.m_SelIteration);
            this.QuerySettings.Location = new System.Drawing.Point(4, 22);
            this.QuerySettings.Name = "QuerySettings";
            this.QuerySettings.Padding = new System.Windows.Forms.Padding(3);
            this.QuerySettings.Size = new System.Drawing.Size(802, 125);
            this.QuerySettings.TabIndex = 1;
            this.QuerySettings.Text = "Query Settings";
            this.QuerySettings.UseVisualStyleBackColor = true;
            // 
            // ReleaseSettings
            // 
            this.ReleaseSettings.Controls.Add(this.m_NewLabelName);
            this.ReleaseSettings.Controls.Add(this.m_CreateLabelCheck);
            this.ReleaseSettings.Controls.Add(this.label7);
            this.ReleaseSettings.Controls.Add(this.m_NewTargetIteration);
            this.ReleaseSettings.Controls.Add(this.m_SelectNewIterationBtn);
            this.ReleaseSettings.Controls.Add(this.m_MergeWIBtn);
            this.ReleaseSettings.Controls.Add(this.m_ChangeIteration);
            this.ReleaseSettings.Controls.Add(this.m_AutoCloseWI);
            this.ReleaseSettings.Location = new System.Drawing.Point(4, 22);
            this.ReleaseSettings.Name = "ReleaseSettings";
            this.ReleaseSettings.Padding = new System.Windows.Forms.Padding(3);
            this.ReleaseSettings.Size = new System.Drawing.Size(802, 125);
            this.ReleaseSettings.TabIndex = 2;
            this.ReleaseSettings.Text = "Release";
            this.ReleaseSettings.UseVisualStyleBackColor = true;
            // 
            // m_NewLabelName
            // 
            this.m_NewLabelName.Location = new System.Drawing.Point(106, 7);
            this.m_NewLabelName.Name = "m_NewLabelName";
            this.m_NewLabelName.Size = new System.Drawing.Size(274, 20);
            this.m_NewLabelName.TabIndex = 16;
            // 
            // m_CreateLabelCheck
            // 
            this.m_CreateLabelCheck.AutoSize = true;
            this.m_CreateLabelCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_CreateLabelCheck.Location = new System.Drawing.Point(9, 9);
            this.m_CreateLabelCheck.Name = "m_CreateLabelCheck";
            this.m_CreateLabelCheck.Size = new System.Drawing.Size(86, 17);
            this.m_CreateLabelCheck.TabIndex = 15;
            this.m_CreateLabelCheck.Text = "Create Label";
            this.m_CreateLabelCheck.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 99);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(70, 13);
            this.label7.TabIndex = 12;
            this.label7.Text = "New Iteration";
            // 
            // m_NewTargetIteration
            // 
            this.m_NewTargetIteration.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_NewTargetIteration.Location = new System.Drawing.Point(106, 96);
            this.m_NewTargetIteration.Name = "m_NewTargetIteration";
            this.m_NewTargetIteration.Size = new System.Drawing.Size(274, 20);
            this.m_NewTargetIteration.TabIndex = 11;
            // 
            // m_SelectNewIterationBtn
            // 
            this.m_SelectNewIterationBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SelectNewIterationBtn.Location = new System.Drawing.Point(386, 94);
            this.m_SelectNewIterationBtn.Name = "m_SelectNewIterationBtn";
            this.m_SelectNewIterationBtn.Size = new System.Drawing.Size(75, 23);
            this.m_SelectNewIterationBtn.TabIndex = 13;
            this.m_SelectNewIterationBtn.Text = "Select...";
            this.m_SelectNewIterationBtn.UseVisualStyleBackColor = true;
            this.m_SelectNewIterationBtn.Click += new System.EventHandler(this.SelectNewTargetIteration);
            // 
            // m_ChangeIteration
            // 
            this.m_ChangeIteration.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_ChangeIteration.Location = new System.Drawing.Point(6, 73);
            this.m_ChangeIteration.Name = "m_ChangeIteration";
            this.m_ChangeIteration.Size = new System.Drawing.Size(374, 17);
            this.m_ChangeIteration.TabIndex = 8;
            this.m_ChangeIteration.Text = "Change iteration of unmerged Work Items";
            this.m_ChangeIteration.UseVisualStyleBackColor = true;
            this.m_ChangeIteration.CheckedChanged += new System.EventHandler(this.ChangeIterationCheckChanged);
            // 
            // m_Tools
            // 
            this.m_Tools.Controls.Add(this.groupBox3);
            this.m_Tools.Controls.Add(this.groupBox2);
            this.m_Tools.Controls.Add(this.groupBox1);
            this.m_Tools.Location = new System.Drawing.Point(4, 22);
            this.m_Tools.Name = "m_Tools";
            this.m_Tools.Padding = new System.Windows.Forms.Padding(3);
            this.m_Tools.Size = new System.Drawing.Size(802, 125);
            this.m_Tools.TabIndex = 3;
            this.m_Tools.Text = "Tools";
            this.m_Tools.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_MergeCandidatesBtn);
            this.groupBox2.Location = new System.Drawing.Point(210, 7);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(200, 97);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Display Merge Candidates";
            // 
            // m_MergeCandidatesBtn
            // 
            this.m_MergeCandidatesBtn.Location = new System.Drawing.Point(6, 68);
            this.m_MergeCandidatesBtn.Name = "m_MergeCandidatesBtn";
            this.m_MergeCandidatesBtn.Size = new System.Drawing.Size(75, 23);
            this.m_MergeCandidatesBtn.TabIndex = 0;
            this.m_MergeCandidatesBtn.Text = "Do it!";
            this.m_MergeCandidatesBtn.UseVisualStyleBackColor = true;
            this.m_MergeCandidatesBtn.Click += new System.EventHandler(this.m_MergeCandidatesBtn_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textBox1);
            this.groupBox1.Controls.Add(this.m_FindOrphanCSsBtn);
            this.groupBox1.Location = new System.Drawing.Point(7, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(196, 100);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Orphan Changesets";
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.SystemColors.Window;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Location = new System.Drawing.Point(7, 20);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(179, 45);
            this.textBox1.TabIndex = 2;
            this.textBox1.Text = "Find all the changesets that don't belong to at least one Work Item from the merge-able ones.";
            // 
            // m_FindOrphanCSsBtn
            // 
            this.m_FindOrphanCSsBtn.Location = new System.Drawing.Point(6, 71);
            this.m_FindOrphanCSsBtn.Name = "m_FindOrphanCSsBtn";
            this.m_FindOrphanCSsBtn.Size = new System.Drawing.Size(75, 23);
            this.m_FindOrphanCSsBtn.TabIndex = 1;
            this.m_FindOrphanCSsBtn.Text = "Find !";
            this.m_FindOrphanCSsBtn.UseVisualStyleBackColor = true;
            this.m_FindOrphanCSsBtn.Click += new System.EventHandler(this.m_FindOrphanCSsBtn_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.m_PromoteBtn);
            this.groupBox3.Location = new System.Drawing.Point(416, 7);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(200, 97);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Promote Version Branch";
            // 
            // m_PromoteBtn
            // 
            this.m_PromoteBtn.Location = new System.Drawing.Point(6, 68);
            this.m_PromoteBtn.Name = "m_PromoteBtn";
            this.m_PromoteBtn.Size = new System.Drawing.Size(75, 23);
            this.m_PromoteBtn.TabIndex = 0;
            this.m_PromoteBtn.Text = "Do it!";
            this.m_PromoteBtn.UseVisualStyleBackColor = true;
            this.m_PromoteBtn.Click += new System.EventHandler(this.m_PromoteBtn_Click);
            // 
            // MakeReleaseForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(834, 665);
            this.Controls.Add(this.SettingsTab);
            this.Controls.Add(this.splitContainer1);
            this.MinimizeBox = false;
            this.Name = "MakeReleaseForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Make a new Release";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MakeReleaseForm_Closed);
            this.Load += new System.EventHandler(this.MakeReleaseForm_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.SettingsTab.ResumeLayout(false);
            this.SCSettings.ResumeLayout(false);
            this.SCSettings.PerformLayout();
            this.QuerySettings.ResumeLayout(false);
            this.QuerySettings.PerformLayout();
            this.ReleaseSettings.ResumeLayout(false);
            this.ReleaseSettings.PerformLayout();
            this.m_Tools.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
