namespace AIChatViewer
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
        /// Texts are set from the locale by ApplyTexts, not here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openChatGptMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openGeminiMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openClaudeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.debugMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.switchLocaleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.runSearchTestsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.treeTabPage = new System.Windows.Forms.TabPage();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.searchTabPage = new System.Windows.Forms.TabPage();
            this.searchTopPanel = new System.Windows.Forms.Panel();
            this.keywordComboBox = new System.Windows.Forms.ComboBox();
            this.searchButton = new System.Windows.Forms.Button();
            this.advancedCheckBox = new System.Windows.Forms.CheckBox();
            this.advancedPanel = new System.Windows.Forms.Panel();
            this.excludeLabel = new System.Windows.Forms.Label();
            this.excludeTextBox = new System.Windows.Forms.TextBox();
            this.hasCodeCheckBox = new System.Windows.Forms.CheckBox();
            this.hasAttachmentCheckBox = new System.Windows.Forms.CheckBox();
            this.startDateLabel = new System.Windows.Forms.Label();
            this.startDatePicker = new System.Windows.Forms.DateTimePicker();
            this.endDateLabel = new System.Windows.Forms.Label();
            this.endDatePicker = new System.Windows.Forms.DateTimePicker();
            this.targetLabel = new System.Windows.Forms.Label();
            this.targetComboBox = new System.Windows.Forms.ComboBox();
            this.aiLabel = new System.Windows.Forms.Label();
            this.aiComboBox = new System.Windows.Forms.ComboBox();
            this.resultsListView = new System.Windows.Forms.ListView();
            this.aiColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.dateColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.titleColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.webView21 = new Microsoft.Web.WebView2.WinForms.WebView2();
            this.blockContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.promptAndAnswerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.promptOnlyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.answerOnlyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scopeSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.markdownMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.plainTextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.formatSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.copyClipboardMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveSocialPngMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFullPngMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.treeTabPage.SuspendLayout();
            this.searchTabPage.SuspendLayout();
            this.searchTopPanel.SuspendLayout();
            this.advancedPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenuItem,
            this.debugMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1200, 24);
            // 
            // fileMenuItem
            // 
            this.fileMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openChatGptMenuItem,
            this.openGeminiMenuItem,
            this.openClaudeMenuItem,
            this.fileSeparator,
            this.exitMenuItem});
            this.fileMenuItem.Name = "fileMenuItem";
            this.openChatGptMenuItem.Name = "openChatGptMenuItem";
            this.openChatGptMenuItem.Click += new System.EventHandler(this.openChatGptMenuItem_Click);
            this.openGeminiMenuItem.Name = "openGeminiMenuItem";
            this.openGeminiMenuItem.Click += new System.EventHandler(this.openGeminiMenuItem_Click);
            this.openClaudeMenuItem.Name = "openClaudeMenuItem";
            this.openClaudeMenuItem.Click += new System.EventHandler(this.openClaudeMenuItem_Click);
            this.exitMenuItem.Name = "exitMenuItem";
            this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
            // 
            // debugMenuItem
            // 
            this.debugMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.switchLocaleMenuItem,
            this.runSearchTestsMenuItem});
            this.debugMenuItem.Name = "debugMenuItem";
            this.switchLocaleMenuItem.Name = "switchLocaleMenuItem";
            this.switchLocaleMenuItem.Click += new System.EventHandler(this.switchLocaleMenuItem_Click);
            this.runSearchTestsMenuItem.Name = "runSearchTestsMenuItem";
            this.runSearchTestsMenuItem.Click += new System.EventHandler(this.runSearchTestsMenuItem_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 24);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.tabControl1);
            this.splitContainer1.Panel2.Controls.Add(this.webView21);
            this.splitContainer1.Size = new System.Drawing.Size(1200, 736);
            this.splitContainer1.SplitterDistance = 400;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.treeTabPage);
            this.tabControl1.Controls.Add(this.searchTabPage);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";
            // 
            // treeTabPage
            // 
            this.treeTabPage.Controls.Add(this.treeView1);
            this.treeTabPage.Name = "treeTabPage";
            // 
            // treeView1
            // 
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.HideSelection = false;
            this.treeView1.Name = "treeView1";
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
            // 
            // blockContextMenu: the scope, the format, then what to do with the block
            // 
            this.blockContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.promptAndAnswerMenuItem, this.promptOnlyMenuItem, this.answerOnlyMenuItem, this.scopeSeparator,
            this.markdownMenuItem, this.plainTextMenuItem, this.formatSeparator,
            this.copyClipboardMenuItem, this.saveFileMenuItem, this.saveSocialPngMenuItem, this.saveFullPngMenuItem});
            this.blockContextMenu.Name = "blockContextMenu";
            this.promptAndAnswerMenuItem.Checked = true;
            this.promptAndAnswerMenuItem.Tag = AIChatViewer.BlockCopyScope.PromptAndAnswer;
            this.promptAndAnswerMenuItem.Click += new System.EventHandler(this.scopeMenuItem_Click);
            this.promptOnlyMenuItem.Tag = AIChatViewer.BlockCopyScope.PromptOnly;
            this.promptOnlyMenuItem.Click += new System.EventHandler(this.scopeMenuItem_Click);
            this.answerOnlyMenuItem.Tag = AIChatViewer.BlockCopyScope.AnswerOnly;
            this.answerOnlyMenuItem.Click += new System.EventHandler(this.scopeMenuItem_Click);
            this.markdownMenuItem.Checked = true;
            this.markdownMenuItem.Tag = AIChatViewer.BlockCopyFormat.Markdown;
            this.markdownMenuItem.Click += new System.EventHandler(this.formatMenuItem_Click);
            this.plainTextMenuItem.Tag = AIChatViewer.BlockCopyFormat.PlainText;
            this.plainTextMenuItem.Click += new System.EventHandler(this.formatMenuItem_Click);
            this.copyClipboardMenuItem.Click += new System.EventHandler(this.copyClipboardMenuItem_Click);
            this.saveFileMenuItem.Click += new System.EventHandler(this.saveFileMenuItem_Click);
            this.saveSocialPngMenuItem.Click += new System.EventHandler(this.saveSocialPngMenuItem_Click);
            this.saveFullPngMenuItem.Click += new System.EventHandler(this.saveFullPngMenuItem_Click);
            // 
            // searchTabPage: results fill what the keyword row and the filter panel leave
            // 
            this.searchTabPage.Controls.Add(this.resultsListView);
            this.searchTabPage.Controls.Add(this.advancedPanel);
            this.searchTabPage.Controls.Add(this.searchTopPanel);
            this.searchTabPage.Name = "searchTabPage";
            // 
            // searchTopPanel
            // 
            this.searchTopPanel.Controls.Add(this.keywordComboBox);
            this.searchTopPanel.Controls.Add(this.searchButton);
            this.searchTopPanel.Controls.Add(this.advancedCheckBox);
            this.searchTopPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.searchTopPanel.Name = "searchTopPanel";
            this.searchTopPanel.Size = new System.Drawing.Size(392, 60);
            this.keywordComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.keywordComboBox.Bounds = new System.Drawing.Rectangle(6, 6, 290, 21);
            this.keywordComboBox.Name = "keywordComboBox";
            this.keywordComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.keywordComboBox_KeyDown);
            this.keywordComboBox.SelectionChangeCommitted += new System.EventHandler(this.keywordComboBox_SelectionChangeCommitted);
            this.searchButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.searchButton.Bounds = new System.Drawing.Rectangle(302, 5, 84, 23);
            this.searchButton.Name = "searchButton";
            this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
            this.advancedCheckBox.AutoSize = true;
            this.advancedCheckBox.Location = new System.Drawing.Point(6, 34);
            this.advancedCheckBox.Name = "advancedCheckBox";
            this.advancedCheckBox.CheckedChanged += new System.EventHandler(this.advancedCheckBox_CheckedChanged);
            // 
            // advancedPanel
            // 
            this.advancedPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.excludeLabel, this.excludeTextBox, this.hasCodeCheckBox, this.hasAttachmentCheckBox,
            this.startDateLabel, this.startDatePicker, this.endDateLabel, this.endDatePicker,
            this.targetLabel, this.targetComboBox, this.aiLabel, this.aiComboBox});
            this.advancedPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.advancedPanel.Name = "advancedPanel";
            this.advancedPanel.Size = new System.Drawing.Size(392, 140);
            this.advancedPanel.Visible = false;
            this.excludeLabel.Bounds = new System.Drawing.Rectangle(6, 8, 100, 18);
            this.excludeTextBox.Bounds = new System.Drawing.Rectangle(110, 5, 200, 21);
            this.hasCodeCheckBox.AutoSize = true;
            this.hasCodeCheckBox.Location = new System.Drawing.Point(6, 33);
            this.hasAttachmentCheckBox.AutoSize = true;
            this.hasAttachmentCheckBox.Location = new System.Drawing.Point(160, 33);
            this.startDateLabel.Bounds = new System.Drawing.Rectangle(6, 62, 100, 18);
            this.startDatePicker.Bounds = new System.Drawing.Rectangle(110, 59, 200, 21);
            this.startDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.startDatePicker.ShowCheckBox = true;
            this.startDatePicker.Checked = false;
            this.endDateLabel.Bounds = new System.Drawing.Rectangle(6, 88, 100, 18);
            this.endDatePicker.Bounds = new System.Drawing.Rectangle(110, 85, 200, 21);
            this.endDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.endDatePicker.ShowCheckBox = true;
            this.endDatePicker.Checked = false;
            this.targetLabel.Bounds = new System.Drawing.Rectangle(6, 114, 100, 18);
            this.targetComboBox.Bounds = new System.Drawing.Rectangle(110, 111, 130, 21);
            this.targetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.aiLabel.Bounds = new System.Drawing.Rectangle(250, 114, 40, 18);
            this.aiComboBox.Bounds = new System.Drawing.Rectangle(290, 111, 96, 21);
            this.aiComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // resultsListView
            // 
            this.resultsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.aiColumnHeader, this.dateColumnHeader, this.titleColumnHeader});
            this.resultsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resultsListView.FullRowSelect = true;
            this.resultsListView.HideSelection = false;
            this.resultsListView.MultiSelect = false;
            this.resultsListView.Name = "resultsListView";
            this.resultsListView.View = System.Windows.Forms.View.Details;
            this.resultsListView.SelectedIndexChanged += new System.EventHandler(this.resultsListView_SelectedIndexChanged);
            this.resultsListView.DoubleClick += new System.EventHandler(this.resultsListView_DoubleClick);
            this.aiColumnHeader.Width = 70;
            this.dateColumnHeader.Width = 120;
            this.titleColumnHeader.Width = 200;
            // 
            // webView21
            // 
            this.webView21.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webView21.Name = "webView21";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1200, 760);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.treeTabPage.ResumeLayout(false);
            this.searchTabPage.ResumeLayout(false);
            this.searchTopPanel.ResumeLayout(false);
            this.searchTopPanel.PerformLayout();
            this.advancedPanel.ResumeLayout(false);
            this.advancedPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openChatGptMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openGeminiMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openClaudeMenuItem;
        private System.Windows.Forms.ToolStripSeparator fileSeparator;
        private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
        private System.Windows.Forms.ToolStripMenuItem debugMenuItem;
        private System.Windows.Forms.ToolStripMenuItem switchLocaleMenuItem;
        private System.Windows.Forms.ToolStripMenuItem runSearchTestsMenuItem;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage treeTabPage;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.TabPage searchTabPage;
        private System.Windows.Forms.Panel searchTopPanel;
        private System.Windows.Forms.ComboBox keywordComboBox;
        private System.Windows.Forms.Button searchButton;
        private System.Windows.Forms.CheckBox advancedCheckBox;
        private System.Windows.Forms.Panel advancedPanel;
        private System.Windows.Forms.Label excludeLabel;
        private System.Windows.Forms.TextBox excludeTextBox;
        private System.Windows.Forms.CheckBox hasCodeCheckBox;
        private System.Windows.Forms.CheckBox hasAttachmentCheckBox;
        private System.Windows.Forms.Label startDateLabel;
        private System.Windows.Forms.DateTimePicker startDatePicker;
        private System.Windows.Forms.Label endDateLabel;
        private System.Windows.Forms.DateTimePicker endDatePicker;
        private System.Windows.Forms.Label targetLabel;
        private System.Windows.Forms.ComboBox targetComboBox;
        private System.Windows.Forms.Label aiLabel;
        private System.Windows.Forms.ComboBox aiComboBox;
        private System.Windows.Forms.ListView resultsListView;
        private System.Windows.Forms.ColumnHeader aiColumnHeader;
        private System.Windows.Forms.ColumnHeader dateColumnHeader;
        private System.Windows.Forms.ColumnHeader titleColumnHeader;
        private Microsoft.Web.WebView2.WinForms.WebView2 webView21;
        private System.Windows.Forms.ContextMenuStrip blockContextMenu;
        private System.Windows.Forms.ToolStripMenuItem promptAndAnswerMenuItem;
        private System.Windows.Forms.ToolStripMenuItem promptOnlyMenuItem;
        private System.Windows.Forms.ToolStripMenuItem answerOnlyMenuItem;
        private System.Windows.Forms.ToolStripSeparator scopeSeparator;
        private System.Windows.Forms.ToolStripMenuItem markdownMenuItem;
        private System.Windows.Forms.ToolStripMenuItem plainTextMenuItem;
        private System.Windows.Forms.ToolStripSeparator formatSeparator;
        private System.Windows.Forms.ToolStripMenuItem copyClipboardMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveFileMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveSocialPngMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveFullPngMenuItem;
    }
}
