namespace TORTEZA.FileSystemUIComponent
{
    partial class FileSystemUIComponent
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel_Main = new SysFramework.Tools.SysTableLayout.SysTableLayoutPanel();
            this.panel_Top = new SysFramework.Tools.SysPanel.SysPanel();
            this.sysTableLayoutPanel_Top = new SysFramework.Tools.SysTableLayout.SysTableLayoutPanel();
            this.menuStrip = new SysFramework.Tools.SysMenuStrip.SysMenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scanFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeAltCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExtractToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Extract_as_orig_toolStripMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.BuyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemBuy = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpContentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutUsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.activateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkPrerequisiteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.upgradeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.prinoVextrip = new SysFramework.Tools.PrinoVextrip.PrinoVextrip();
            this.toolStripBtnBack = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnForward = new System.Windows.Forms.ToolStripButton();
            this.toolStrpBtnRefresh = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_Open = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_Close = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_Extract = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_ExtractAsOrig = new System.Windows.Forms.ToolStripButton();
            this.toolStrpBtn_Buy = new System.Windows.Forms.ToolStripButton();
            this.toolStrpBtn_UpgradeToPro = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_Pro = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_Activate = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_Exit = new System.Windows.Forms.ToolStripButton();
            this.sysTableLayoutPanel_Views = new SysFramework.Tools.SysTableLayout.SysTableLayoutPanel();
            this.panel_Body = new SysFramework.Tools.SysPanel.SysPanel();
            this.nonFlickerSplitContainer_Navigate = new SysFramework.Widgets.NonFlickerSplitContainer();
            this.exNavigationBar = new CG.Controls.NavigationBar.ExNavigationBar();
            this.exNavigationPanelExplore = new CG.Controls.NavigationBar.ExNavigationPanel();
            this.sysTreeViewExplore = new SysFramework.Tools.SysTreeView.SysTreeView();
            this.exNavigationPanelSearch = new CG.Controls.NavigationBar.ExNavigationPanel();
            this.sysTreeViewSearch = new SysFramework.Tools.SysTreeView.SysTreeView();
            this.sysPanel_Taskbar = new SysFramework.Tools.SysPanel.SysPanel();
            this.sysTableLayoutPanelBottom = new SysFramework.Tools.SysTableLayout.SysTableLayoutPanel();
            this.sysLabelScanning = new SysFramework.Tools.SysLabel.SysLabel();
            this.sysLabelCurrentFolder = new SysFramework.Tools.SysLabel.SysLabel();
            this.sysPanelBottomPicture = new SysFramework.Tools.SysPanel.SysPanel();
            this.sysPanelBottomDeleted = new SysFramework.Tools.SysPanel.SysPanel();
            this.sysLabelDeleted = new SysFramework.Tools.SysLabel.SysLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.backgroundWorkerScan = new System.ComponentModel.BackgroundWorker();
            this.folderBrowserDialog1 = new LogicNP.FolderViewControl.FolderBrowserDialog();
            this.tableLayoutPanel_Main.SuspendLayout();
            this.panel_Top.SuspendLayout();
            this.sysTableLayoutPanel_Top.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.prinoVextrip.SuspendLayout();
            this.sysTableLayoutPanel_Views.SuspendLayout();
            this.panel_Body.SuspendLayout();
            this.nonFlickerSplitContainer_Navigate.Panel1.SuspendLayout();
            this.nonFlickerSplitContainer_Navigate.SuspendLayout();
            this.exNavigationBar.SuspendLayout();
            this.exNavigationPanelExplore.SuspendLayout();
            this.exNavigationPanelSearch.SuspendLayout();
            this.sysPanel_Taskbar.SuspendLayout();
            this.sysTableLayoutPanelBottom.SuspendLayout();
            this.sysPanelBottomDeleted.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel_Main
            // 
            this.tableLayoutPanel_Main.ColumnCount = 1;
            this.tableLayoutPanel_Main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_Main.Controls.Add(this.panel_Top, 0, 0);
            this.tableLayoutPanel_Main.Controls.Add(this.sysTableLayoutPanel_Views, 0, 1);
            this.tableLayoutPanel_Main.Controls.Add(this.sysPanel_Taskbar, 0, 2);
            this.tableLayoutPanel_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_Main.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel_Main.Name = "tableLayoutPanel_Main";
            this.tableLayoutPanel_Main.RowCount = 3;
            this.tableLayoutPanel_Main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 52F));
            this.tableLayoutPanel_Main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_Main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel_Main.Size = new System.Drawing.Size(1000, 640);
            this.tableLayoutPanel_Main.TabIndex = 0;
            // 
            // panel_Top
            // 
            this.panel_Top.Controls.Add(this.sysTableLayoutPanel_Top);
            this.panel_Top.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Top.Margin = new System.Windows.Forms.Padding(0);
            this.panel_Top.Name = "panel_Top";
            this.panel_Top.Size = new System.Drawing.Size(1000, 52);
            this.panel_Top.TabIndex = 0;
            // 
            // sysTableLayoutPanel_Top
            // 
            this.sysTableLayoutPanel_Top.ColumnCount = 1;
            this.sysTableLayoutPanel_Top.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.sysTableLayoutPanel_Top.Controls.Add(this.menuStrip, 0, 0);
            this.sysTableLayoutPanel_Top.Controls.Add(this.prinoVextrip, 0, 1);
            this.sysTableLayoutPanel_Top.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysTableLayoutPanel_Top.Name = "sysTableLayoutPanel_Top";
            this.sysTableLayoutPanel_Top.RowCount = 2;
            this.sysTableLayoutPanel_Top.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.sysTableLayoutPanel_Top.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.sysTableLayoutPanel_Top.Size = new System.Drawing.Size(1000, 52);
            this.sysTableLayoutPanel_Top.TabIndex = 0;
            // 
            // menuStrip
            // 
            this.menuStrip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip.Margin = new System.Windows.Forms.Padding(0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.scanFileToolStripMenuItem,
            this.closeAltCToolStripMenuItem,
            this.ExtractToolStripMenuItem,
            this.Extract_as_orig_toolStripMnuItem,
            this.BuyToolStripMenuItem,
            this.toolStripMenuItemBuy,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "File";
            // 
            // scanFileToolStripMenuItem
            // 
            this.scanFileToolStripMenuItem.Name = "scanFileToolStripMenuItem";
            this.scanFileToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.O)));
            this.scanFileToolStripMenuItem.ShowShortcutKeys = false;
            this.scanFileToolStripMenuItem.Text = "Open      (Alt+O)";
            this.scanFileToolStripMenuItem.Click += new System.EventHandler(this.scanFileToolStripMenuItem_Click);
            // 
            // closeAltCToolStripMenuItem
            // 
            this.closeAltCToolStripMenuItem.Enabled = false;
            this.closeAltCToolStripMenuItem.Name = "closeAltCToolStripMenuItem";
            this.closeAltCToolStripMenuItem.Text = "Close      (Alt+C)";
            this.closeAltCToolStripMenuItem.Click += new System.EventHandler(this.f_ToolStrpMnuItmClose_Click);
            // 
            // ExtractToolStripMenuItem
            // 
            this.ExtractToolStripMenuItem.Name = "ExtractToolStripMenuItem";
            this.ExtractToolStripMenuItem.Text = "Extract        (Ctrl+S)";
            this.ExtractToolStripMenuItem.Click += new System.EventHandler(this.ExtractToolStripMenuItem_Click);
            // 
            // Extract_as_orig_toolStripMnuItem
            // 
            this.Extract_as_orig_toolStripMnuItem.Enabled = false;
            this.Extract_as_orig_toolStripMnuItem.Name = "Extract_as_orig_toolStripMnuItem";
            this.Extract_as_orig_toolStripMnuItem.Text = "Extract As Original";
            this.Extract_as_orig_toolStripMnuItem.Click += new System.EventHandler(this.extract_As_OrigtoolStripMnuItem_Click);
            // 
            // BuyToolStripMenuItem
            // 
            this.BuyToolStripMenuItem.Name = "BuyToolStripMenuItem";
            this.BuyToolStripMenuItem.Text = "Buy Now       (Alt+B)";
            this.BuyToolStripMenuItem.Click += new System.EventHandler(this.BuyToolStripMenuItem_Click);
            // 
            // toolStripMenuItemBuy
            // 
            this.toolStripMenuItemBuy.Name = "toolStripMenuItemBuy";
            this.toolStripMenuItemBuy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.B)));
            this.toolStripMenuItemBuy.ShowShortcutKeys = false;
            this.toolStripMenuItemBuy.Text = "Buy Now       (Alt+B)";
            this.toolStripMenuItemBuy.Click += new System.EventHandler(this.toolStripMenuItemBuy_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F4)));
            this.exitToolStripMenuItem.ShowShortcutKeys = false;
            this.exitToolStripMenuItem.Text = "Exit          (Alt+F4)";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpContentsToolStripMenuItem,
            this.aboutUsToolStripMenuItem,
            this.activateToolStripMenuItem,
            this.checkPrerequisiteToolStripMenuItem,
            this.upgradeToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // helpContentsToolStripMenuItem
            // 
            this.helpContentsToolStripMenuItem.Name = "helpContentsToolStripMenuItem";
            this.helpContentsToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.helpContentsToolStripMenuItem.ShowShortcutKeys = false;
            this.helpContentsToolStripMenuItem.Text = "Help Contents                    (F1)";
            this.helpContentsToolStripMenuItem.Click += new System.EventHandler(this.helpContentsToolStripMenuItem_Click);
            // 
            // aboutUsToolStripMenuItem
            // 
            this.aboutUsToolStripMenuItem.Name = "aboutUsToolStripMenuItem";
            this.aboutUsToolStripMenuItem.Text = "About";
            this.aboutUsToolStripMenuItem.Click += new System.EventHandler(this.aboutUsToolStripMenuItem_Click);
            // 
            // activateToolStripMenuItem
            // 
            this.activateToolStripMenuItem.Name = "activateToolStripMenuItem";
            this.activateToolStripMenuItem.Text = "Activate";
            this.activateToolStripMenuItem.Click += new System.EventHandler(this.activateToolStripMenuItem_Click);
            // 
            // checkPrerequisiteToolStripMenuItem
            // 
            this.checkPrerequisiteToolStripMenuItem.Name = "checkPrerequisiteToolStripMenuItem";
            this.checkPrerequisiteToolStripMenuItem.Text = "Check Prerequisite";
            this.checkPrerequisiteToolStripMenuItem.Click += new System.EventHandler(this.checkPrerequisiteToolStripMenuItem_Click);
            // 
            // upgradeToolStripMenuItem
            // 
            this.upgradeToolStripMenuItem.Name = "upgradeToolStripMenuItem";
            this.upgradeToolStripMenuItem.Text = "Upgrade To Pro";
            this.upgradeToolStripMenuItem.Click += new System.EventHandler(this.upgradeToolStripMenuItem_Click);
            // 
            // prinoVextrip
            // 
            this.prinoVextrip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.prinoVextrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.prinoVextrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripBtnBack,
            this.toolStripBtnForward,
            this.toolStrpBtnRefresh,
            this.toolStripBtn_Open,
            this.toolStripBtn_Close,
            this.toolStripBtn_Extract,
            this.toolStripBtn_ExtractAsOrig,
            this.toolStrpBtn_Buy,
            this.toolStrpBtn_UpgradeToPro,
            this.toolStripBtn_Pro,
            this.toolStripBtn_Activate,
            this.toolStripBtn_Exit});
            this.prinoVextrip.Margin = new System.Windows.Forms.Padding(0);
            this.prinoVextrip.Name = "prinoVextrip";
            this.prinoVextrip.TabIndex = 1;
            // 
            // toolStripBtnBack
            // 
            this.toolStripBtnBack.Enabled = false;
            this.toolStripBtnBack.Name = "toolStripBtnBack";
            this.toolStripBtnBack.Text = "Back";
            this.toolStripBtnBack.Click += new System.EventHandler(this.toolStripBtnBack_Click);
            // 
            // toolStripBtnForward
            // 
            this.toolStripBtnForward.Enabled = false;
            this.toolStripBtnForward.Name = "toolStripBtnForward";
            this.toolStripBtnForward.Text = "Forward";
            this.toolStripBtnForward.Click += new System.EventHandler(this.toolStripBtnForward_Click);
            // 
            // toolStrpBtnRefresh
            // 
            this.toolStrpBtnRefresh.Name = "toolStrpBtnRefresh";
            this.toolStrpBtnRefresh.Text = "Refresh";
            this.toolStrpBtnRefresh.Click += new System.EventHandler(this.toolStrpBtnRefresh_Click);
            // 
            // toolStripBtn_Open
            // 
            this.toolStripBtn_Open.Name = "toolStripBtn_Open";
            this.toolStripBtn_Open.Text = "Open";
            this.toolStripBtn_Open.Click += new System.EventHandler(this.toolStripBtn_Scan_Click);
            // 
            // toolStripBtn_Close
            // 
            this.toolStripBtn_Close.Enabled = false;
            this.toolStripBtn_Close.Name = "toolStripBtn_Close";
            this.toolStripBtn_Close.Text = "Close";
            this.toolStripBtn_Close.Click += new System.EventHandler(this.f_ToolStrpMnuItmClose_Click);
            // 
            // toolStripBtn_Extract
            // 
            this.toolStripBtn_Extract.Name = "toolStripBtn_Extract";
            this.toolStripBtn_Extract.Text = "Extract";
            this.toolStripBtn_Extract.Click += new System.EventHandler(this.toolStripBtn_Extract_Click);
            // 
            // toolStripBtn_ExtractAsOrig
            // 
            this.toolStripBtn_ExtractAsOrig.Enabled = false;
            this.toolStripBtn_ExtractAsOrig.Name = "toolStripBtn_ExtractAsOrig";
            this.toolStripBtn_ExtractAsOrig.Text = "Extract As Original";
            this.toolStripBtn_ExtractAsOrig.Click += new System.EventHandler(this.toolStripBtn_ExtractAsOrig_Click);
            // 
            // toolStrpBtn_Buy
            // 
            this.toolStrpBtn_Buy.Name = "toolStrpBtn_Buy";
            this.toolStrpBtn_Buy.Text = "Buy Now";
            this.toolStrpBtn_Buy.Click += new System.EventHandler(this.toolStrpBtn_Buy_Click);
            // 
            // toolStrpBtn_UpgradeToPro
            // 
            this.toolStrpBtn_UpgradeToPro.Name = "toolStrpBtn_UpgradeToPro";
            this.toolStrpBtn_UpgradeToPro.Text = "Upgrade To Pro";
            this.toolStrpBtn_UpgradeToPro.Click += new System.EventHandler(this.toolStrpBtn_UpgradeToPro_Click);
            // 
            // toolStripBtn_Pro
            // 
            this.toolStripBtn_Pro.Name = "toolStripBtn_Pro";
            this.toolStripBtn_Pro.Text = "Pro";
            this.toolStripBtn_Pro.Visible = false;
            // 
            // toolStripBtn_Activate
            // 
            this.toolStripBtn_Activate.Name = "toolStripBtn_Activate";
            this.toolStripBtn_Activate.Text = "Activate";
            this.toolStripBtn_Activate.Visible = false;
            // 
            // toolStripBtn_Exit
            // 
            this.toolStripBtn_Exit.Name = "toolStripBtn_Exit";
            this.toolStripBtn_Exit.Text = "Exit";
            this.toolStripBtn_Exit.Click += new System.EventHandler(this.toolStripBtn_Exit_Click);
            // 
            // sysTableLayoutPanel_Views
            // 
            this.sysTableLayoutPanel_Views.ColumnCount = 1;
            this.sysTableLayoutPanel_Views.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.sysTableLayoutPanel_Views.Controls.Add(this.panel_Body, 0, 0);
            this.sysTableLayoutPanel_Views.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysTableLayoutPanel_Views.Margin = new System.Windows.Forms.Padding(0);
            this.sysTableLayoutPanel_Views.Name = "sysTableLayoutPanel_Views";
            this.sysTableLayoutPanel_Views.RowCount = 1;
            this.sysTableLayoutPanel_Views.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.sysTableLayoutPanel_Views.Size = new System.Drawing.Size(1000, 562);
            this.sysTableLayoutPanel_Views.TabIndex = 1;
            // 
            // panel_Body
            // 
            this.panel_Body.Controls.Add(this.nonFlickerSplitContainer_Navigate);
            this.panel_Body.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Body.Margin = new System.Windows.Forms.Padding(0);
            this.panel_Body.Name = "panel_Body";
            this.panel_Body.Size = new System.Drawing.Size(1000, 562);
            this.panel_Body.TabIndex = 0;
            // 
            // nonFlickerSplitContainer_Navigate
            // 
            this.nonFlickerSplitContainer_Navigate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nonFlickerSplitContainer_Navigate.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.nonFlickerSplitContainer_Navigate.Name = "nonFlickerSplitContainer_Navigate";
            this.nonFlickerSplitContainer_Navigate.Panel1.Controls.Add(this.exNavigationBar);
            this.nonFlickerSplitContainer_Navigate.Size = new System.Drawing.Size(1000, 562);
            this.nonFlickerSplitContainer_Navigate.TabIndex = 0;
            // 
            // exNavigationBar
            // 
            this.exNavigationBar.Controls.Add(this.exNavigationPanelExplore);
            this.exNavigationBar.Controls.Add(this.exNavigationPanelSearch);
            this.exNavigationBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.exNavigationBar.Name = "exNavigationBar";
            this.exNavigationBar.TabIndex = 0;
            this.exNavigationBar.Click += new System.EventHandler(this.exNavigationBar_Click);
            // 
            // exNavigationPanelExplore
            // 
            this.exNavigationPanelExplore.Controls.Add(this.sysTreeViewExplore);
            this.exNavigationPanelExplore.Name = "exNavigationPanelExplore";
            this.exNavigationPanelExplore.Text = "Explore";
            this.exNavigationPanelExplore.Click += new System.EventHandler(this.exNavigationPanelExplore_Click);
            // 
            // sysTreeViewExplore
            // 
            this.sysTreeViewExplore.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.sysTreeViewExplore.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysTreeViewExplore.HideSelection = false;
            this.sysTreeViewExplore.Name = "sysTreeViewExplore";
            this.sysTreeViewExplore.ShowNodeToolTips = true;
            this.sysTreeViewExplore.TabIndex = 0;
            this.sysTreeViewExplore.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.sysTreeViewExplore_AfterCheck);
            this.sysTreeViewExplore.MouseClick += new System.Windows.Forms.MouseEventHandler(this.sysTreeViewExplore_MouseClick);
            // 
            // exNavigationPanelSearch
            // 
            this.exNavigationPanelSearch.Controls.Add(this.sysTreeViewSearch);
            this.exNavigationPanelSearch.Name = "exNavigationPanelSearch";
            this.exNavigationPanelSearch.Text = "Search";
            this.exNavigationPanelSearch.Click += new System.EventHandler(this.exNavigationPanelSearch_Click);
            // 
            // sysTreeViewSearch
            // 
            this.sysTreeViewSearch.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.sysTreeViewSearch.CheckBoxes = true;
            this.sysTreeViewSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysTreeViewSearch.HideSelection = false;
            this.sysTreeViewSearch.Name = "sysTreeViewSearch";
            this.sysTreeViewSearch.ShowNodeToolTips = true;
            this.sysTreeViewSearch.TabIndex = 0;
            this.sysTreeViewSearch.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.sysTreeViewSearch_AfterCheck);
            this.sysTreeViewSearch.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.sysTreeViewSearch_AfterSelect);
            this.sysTreeViewSearch.MouseClick += new System.Windows.Forms.MouseEventHandler(this.sysTreeViewSearch_MouseClick);
            // 
            // sysPanel_Taskbar
            // 
            this.sysPanel_Taskbar.Controls.Add(this.sysTableLayoutPanelBottom);
            this.sysPanel_Taskbar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPanel_Taskbar.Margin = new System.Windows.Forms.Padding(0);
            this.sysPanel_Taskbar.Name = "sysPanel_Taskbar";
            this.sysPanel_Taskbar.Size = new System.Drawing.Size(1000, 26);
            this.sysPanel_Taskbar.TabIndex = 2;
            // 
            // sysTableLayoutPanelBottom
            // 
            this.sysTableLayoutPanelBottom.ColumnCount = 4;
            this.sysTableLayoutPanelBottom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.sysTableLayoutPanelBottom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.sysTableLayoutPanelBottom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.sysTableLayoutPanelBottom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.sysTableLayoutPanelBottom.Controls.Add(this.sysLabelScanning, 0, 0);
            this.sysTableLayoutPanelBottom.Controls.Add(this.sysLabelCurrentFolder, 1, 0);
            this.sysTableLayoutPanelBottom.Controls.Add(this.sysPanelBottomPicture, 2, 0);
            this.sysTableLayoutPanelBottom.Controls.Add(this.sysPanelBottomDeleted, 3, 0);
            this.sysTableLayoutPanelBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysTableLayoutPanelBottom.Name = "sysTableLayoutPanelBottom";
            this.sysTableLayoutPanelBottom.RowCount = 1;
            this.sysTableLayoutPanelBottom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.sysTableLayoutPanelBottom.Size = new System.Drawing.Size(1000, 26);
            this.sysTableLayoutPanelBottom.TabIndex = 0;
            // 
            // sysLabelScanning
            // 
            this.sysLabelScanning.AutoEllipsis = true;
            this.sysLabelScanning.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysLabelScanning.Name = "sysLabelScanning";
            this.sysLabelScanning.TabIndex = 0;
            this.sysLabelScanning.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // sysLabelCurrentFolder
            // 
            this.sysLabelCurrentFolder.AutoEllipsis = true;
            this.sysLabelCurrentFolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysLabelCurrentFolder.Name = "sysLabelCurrentFolder";
            this.sysLabelCurrentFolder.TabIndex = 1;
            this.sysLabelCurrentFolder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // sysPanelBottomPicture
            // 
            this.sysPanelBottomPicture.BackgroundImage = global::TORTEZA.FileSystemUIComponent.Properties.Resources.DeletedItems;
            this.sysPanelBottomPicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.sysPanelBottomPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPanelBottomPicture.Name = "sysPanelBottomPicture";
            this.sysPanelBottomPicture.TabIndex = 2;
            // 
            // sysPanelBottomDeleted
            // 
            this.sysPanelBottomDeleted.Controls.Add(this.sysLabelDeleted);
            this.sysPanelBottomDeleted.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPanelBottomDeleted.Name = "sysPanelBottomDeleted";
            this.sysPanelBottomDeleted.TabIndex = 3;
            // 
            // sysLabelDeleted
            // 
            this.sysLabelDeleted.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysLabelDeleted.ForeColor = System.Drawing.Color.Red;
            this.sysLabelDeleted.Name = "sysLabelDeleted";
            this.sysLabelDeleted.TabIndex = 0;
            this.sysLabelDeleted.Text = "Deleted";
            this.sysLabelDeleted.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.panel1.Name = "panel1";
            this.panel1.TabIndex = 3;
            // 
            // backgroundWorkerScan
            // 
            this.backgroundWorkerScan.WorkerSupportsCancellation = true;
            this.backgroundWorkerScan.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerScan_DoWork);
            this.backgroundWorkerScan.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerScan_ProgressChanged);
            this.backgroundWorkerScan.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerScan_RunWorkerCompleted);
            // 
            // FileSystemUIComponent
            // 
            this.ClientSize = new System.Drawing.Size(1000, 640);
            this.Controls.Add(this.tableLayoutPanel_Main);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "FileSystemUIComponent";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FileSystemUIComponent_FormClosing);
            this.Load += new System.EventHandler(this.FileSystemUIComponent_Load);
            this.Shown += new System.EventHandler(this.FileSystemUIComponent_Shown);
            this.SizeChanged += new System.EventHandler(this.FileSystemUIComponent_SizeChanged);
            this.Resize += new System.EventHandler(this.FileSystemUIComponent_Resize);
            this.tableLayoutPanel_Main.ResumeLayout(false);
            this.panel_Top.ResumeLayout(false);
            this.sysTableLayoutPanel_Top.ResumeLayout(false);
            this.sysTableLayoutPanel_Top.PerformLayout();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.prinoVextrip.ResumeLayout(false);
            this.prinoVextrip.PerformLayout();
            this.sysTableLayoutPanel_Views.ResumeLayout(false);
            this.panel_Body.ResumeLayout(false);
            this.nonFlickerSplitContainer_Navigate.Panel1.ResumeLayout(false);
            this.nonFlickerSplitContainer_Navigate.ResumeLayout(false);
            this.exNavigationBar.ResumeLayout(false);
            this.exNavigationPanelExplore.ResumeLayout(false);
            this.exNavigationPanelSearch.ResumeLayout(false);
            this.sysPanel_Taskbar.ResumeLayout(false);
            this.sysTableLayoutPanelBottom.ResumeLayout(false);
            this.sysPanelBottomDeleted.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
