/*
 * Loads the ChatGPT, Gemini and Claude exports whose paths are kept in a settings file, lists them
 * in a tree, and shows the selected conversation as an HTML page in a WebView2 control. A search
 * tab runs SearchManager over the three loaded lists and shows each hit's page with its keywords
 * marked, and a double click jumps to the hit's tree node. A context menu on block nodes exports
 * one prompt and answer with the scope and format picked in that menu. The loaded lists, the
 * settings and the function that rebuilds the current page are shared by all handlers, so a locale
 * switch can redraw everything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace AIChatViewer
{
    /// <summary>
    /// The main window: the exports in a tree on the left, the selected conversation's page on the right.
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary>
        /// The settings file sits in the application's base directory, so every user of that folder
        /// reads and writes the same file.
        /// </summary>
        private static readonly string SettingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json");

        /// <summary>
        /// Holds the three export paths; each open menu item changes one path, saves the file and
        /// reloads all sources.
        /// </summary>
        internal JsonData Settings { get; set; }
        /// <summary>
        /// These lists are replaced as a whole by LoadSources and are never null, because
        /// LoadSource returns an empty list for an unset or failed source.
        /// </summary>
        internal List<ChatSession> GptList { get; private set; } = new List<ChatSession>();
        internal List<GeminiActivity> GeminiList { get; private set; } = new List<GeminiActivity>();
        internal List<ClaudeConversation> ClaudeList { get; private set; } = new List<ClaudeConversation>();
        internal TreeView Tree => treeView1;
        /// <summary>
        /// Every search is added here, and its display strings fill the keyword drop-down.
        /// </summary>
        internal SearchHistoryManager History { get; } = new SearchHistoryManager();

        private readonly SearchManager searchManager = new SearchManager();
        /// <summary>
        /// The keywords of the last search, used to mark hits on a result page; empty until the
        /// first search.
        /// </summary>
        private string[] lastKeywords = new string[0];
        /// <summary>
        /// Set by the scope and format menu items and read by ExportSelectedBlock.
        /// </summary>
        private BlockCopyScope copyScope = BlockCopyScope.PromptAndAnswer;
        private BlockCopyFormat copyFormat = BlockCopyFormat.Markdown;
        /// <summary>Builds the page shown now again, so a locale switch can redraw it.</summary>
        private Func<string> currentPage;

        /// <summary>
        /// The settings must be loaded before anything reads a path, and the texts must be set
        /// before the history fills the keyword box; the sources themselves load only in
        /// Form1_Load.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            Settings = LoadSettings();
            ApplyTexts();
            ListViewSortHelper.Attach(resultsListView);
            RefreshHistory();
        }

        private async void Form1_Load(object sender, EventArgs e)
        {
            // The WebView2 core must exist before any page can be shown, so the sources load and
            // the tree is built only after it is ready.
            await webView21.EnsureCoreWebView2Async(null);
            ReloadAll();
        }

        /// <summary>Sets every text of the window from the current locale.</summary>
        private void ApplyTexts()
        {
            // Runs at construction and again on every locale switch.
            Text = Localizer.Get("app.title");
            fileMenuItem.Text = Localizer.Get("menu.file");
            openChatGptMenuItem.Text = Localizer.Get("menu.openChatGpt");
            openGeminiMenuItem.Text = Localizer.Get("menu.openGemini");
            openClaudeMenuItem.Text = Localizer.Get("menu.openClaude");
            exitMenuItem.Text = Localizer.Get("menu.exit");
            debugMenuItem.Text = Localizer.Get("menu.debug");
            switchLocaleMenuItem.Text = Localizer.Get("menu.switchLocale");
            runSearchTestsMenuItem.Text = Localizer.Get("menu.runSearchTests");
            treeTabPage.Text = Localizer.Get("tab.tree");
            searchTabPage.Text = Localizer.Get("tab.search");
            searchButton.Text = Localizer.Get("search.button");
            advancedCheckBox.Text = Localizer.Get("search.advanced");
            excludeLabel.Text = Localizer.Get("search.exclude");
            hasCodeCheckBox.Text = Localizer.Get("search.hasCode");
            hasAttachmentCheckBox.Text = Localizer.Get("search.hasAttachment");
            startDateLabel.Text = Localizer.Get("search.startDate");
            endDateLabel.Text = Localizer.Get("search.endDate");
            targetLabel.Text = Localizer.Get("search.target");
            aiLabel.Text = Localizer.Get("search.ai");
            aiColumnHeader.Text = Localizer.Get("search.column.ai");
            dateColumnHeader.Text = Localizer.Get("search.column.date");
            titleColumnHeader.Text = Localizer.Get("search.column.title");
            promptAndAnswerMenuItem.Text = Localizer.Get("block.scope.promptAndAnswer");
            promptOnlyMenuItem.Text = Localizer.Get("block.scope.promptOnly");
            answerOnlyMenuItem.Text = Localizer.Get("block.scope.answerOnly");
            markdownMenuItem.Text = Localizer.Get("block.format.markdown");
            plainTextMenuItem.Text = Localizer.Get("block.format.plainText");
            copyClipboardMenuItem.Text = Localizer.Get("block.copyClipboard");
            saveFileMenuItem.Text = Localizer.Get("block.saveFile");
            saveSocialPngMenuItem.Text = Localizer.Get("block.saveSocialPng");
            saveFullPngMenuItem.Text = Localizer.Get("block.saveFullPng");
            // The two lists are filled last so that a locale switch keeps their selections;
            // BuildCondition casts the selected index to an enum, so the entries must keep that
            // enum's order.
            FillList(targetComboBox, "search.targetTypes");
            FillList(aiComboBox, "search.aiTargets");
        }

        /// <summary>Fills a list that follows an enum's order, keeping the selected index.</summary>
        private static void FillList(ComboBox comboBox, string key)
        {
            // An unselected box (-1) counts as index 0, and the index is clamped to the new list:
            // with 3 selected and 2 entries, index 1 is selected.
            int selected = Math.Max(0, comboBox.SelectedIndex);
            comboBox.Items.Clear();
            comboBox.Items.AddRange(Localizer.GetStringList(key).ToArray<object>());
            comboBox.SelectedIndex = Math.Min(selected, comboBox.Items.Count - 1);
        }

        /// <summary>
        /// A missing file or malformed JSON gives default settings; a file holding only null
        /// deserializes to null, which the ?? also turns into defaults. Other errors, such as a
        /// failed read, are not caught here.
        /// </summary>
        private static JsonData LoadSettings()
        {
            try
            {
                if (File.Exists(SettingsPath))
                    return JsonConvert.DeserializeObject<JsonData>(File.ReadAllText(SettingsPath, System.Text.Encoding.UTF8)) ?? new JsonData();
            }
            catch (JsonException)
            {
            }
            return new JsonData();
        }

        private void SaveSettings()
        {
            // The whole file is rewritten, indented; a write error is not caught here.
            File.WriteAllText(SettingsPath, JsonConvert.SerializeObject(Settings, Formatting.Indented), System.Text.Encoding.UTF8);
        }

        /// <summary>Loads every source whose path is set, shows what failed, and rebuilds the tree.</summary>
        private void ReloadAll()
        {
            // One warning per failed source; the tree is rebuilt anyway, so it shows the sources
            // that did load.
            foreach (string error in LoadSources())
                MessageBox.Show(this, error, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            RebuildTree();
        }

        /// <summary>
        /// Loads each source whose path is set; a source that cannot be read or parsed stays empty
        /// and gives one message naming its file, and the others still load.
        /// </summary>
        internal List<string> LoadSources()
        {
            // Each source is loaded on its own, so one bad file leaves the other two lists filled.
            var errors = new List<string>();
            GptList = LoadSource(Settings.gptPath, path => new GPTConverter().Load(path), errors);
            GeminiList = LoadSource(Settings.geminiPath, path => new GeminiConverter().Load(path), errors);
            ClaudeList = LoadSource(Settings.claudePath, path => new ClaudeConverter().Load(path), errors);
            return errors;
        }

        /// <summary>
        /// A blank path gives an empty list without any message. Only read, access, JSON and
        /// argument errors become a message naming the path; any other exception reaches the
        /// caller.
        /// </summary>
        private static List<T> LoadSource<T>(string path, Func<string, List<T>> load, List<string> errors)
        {
            if (string.IsNullOrWhiteSpace(path))
                return new List<T>();
            try
            {
                return load(path);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is JsonException || ex is ArgumentException)
            {
                errors.Add(Localizer.Format("message.loadFailed", path, ex.Message));
                return new List<T>();
            }
        }

        internal void RebuildTree()
        {
            // Clearing also drops the block child nodes; AddBlockNodes adds them again when a node
            // is next selected.
            treeView1.Nodes.Clear();
            var generator = new NodeGenerator();
            generator.makeGPTNode(treeView1, GptList);
            generator.makeGeminiNode(treeView1, GeminiList);
            generator.makeClaudeNode(treeView1, ClaudeList);
        }

        /// <summary>
        /// The page of a conversation node or Gemini day node, or of the conversation a block node
        /// belongs to; null for any other node.
        /// </summary>
        internal string BuildPageFor(TreeNode node)
        {
            // A null node has a null Tag and falls to the default case. A block node builds its
            // parent's page, so selecting a block shows the whole conversation.
            switch (node?.Tag)
            {
                case ConversationBlock _:
                    return BuildPageFor(node.Parent);
                case ChatSession session:
                    // ChatGPT attachments are looked for in the folder of the export file.
                    return HTMLGenerator.BuildChatGptHtml(session, FolderOf(Settings.gptPath));
                case ClaudeConversation conversation:
                    return HTMLGenerator.BuildClaudeHtml(conversation);
                // A TreeNodeData whose Day is zero or less gives no page.
                case TreeNodeData day when day.Day > 0:
                    return HTMLGenerator.BuildGeminiDayHtml(day, FolderOf(Settings.geminiPath));
                default:
                    return null;
            }
        }

        private static string FolderOf(string path)
        {
            // Null for an unset path, so the page builders skip every file lookup.
            return string.IsNullOrWhiteSpace(path) ? null : Path.GetDirectoryName(path);
        }

        /// <summary>
        /// The first time a conversation or Gemini day node is selected, one child node per block,
        /// labelled by its prompt.
        /// </summary>
        private void AddBlockNodes(TreeNode node)
        {
            // A node that already has children is never filled again, whether they came from an
            // earlier selection or from NodeGenerator.
            if (node.Nodes.Count > 0)
                return;
            List<ConversationBlock> blocks;
            switch (node.Tag)
            {
                case ChatSession session:
                    blocks = ConversationBlockExtractor.FromChatGpt(session);
                    break;
                case ClaudeConversation conversation:
                    blocks = ConversationBlockExtractor.FromClaude(conversation);
                    break;
                case TreeNodeData day when day.Day > 0:
                    blocks = ConversationBlockExtractor.FromGeminiDay(day);
                    break;
                default:
                    return;
            }
            // The label is the first line of the trimmed prompt, cut to 60 characters plus an
            // ellipsis: "  Fix this\nplease" gives "Fix this".
            foreach (var block in blocks)
            {
                string label = block.HasPrompt ? block.PromptText.Trim().Split('\n')[0] : HtmlLocalizationHelper.NoPrompt;
                // The block is the node's Tag, which is what ExportSelectedBlock and BuildPageFor
                // look for.
                node.Nodes.Add(new TreeNode(label.Length > 60 ? label.Substring(0, 60) + "…" : label) { Tag = block, ContextMenuStrip = blockContextMenu });
            }
        }

        /// <summary>Shows the page the function builds, unless it builds none.</summary>
        private void ShowPage(Func<string> page)
        {
            // The function is kept rather than the HTML, so SwitchLocale can build the page again
            // in the new locale. A null page leaves the current page and currentPage unchanged.
            string html = page();
            if (html != null)
            {
                currentPage = page;
                webView21.NavigateToString(html);
            }
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The node is copied into a local so that a later redraw builds this node's page.
            var node = e.Node;
            ShowPage(() => BuildPageFor(node));
            // The page is shown first; the block nodes are added next, and expanding the node
            // shows them.
            AddBlockNodes(e.Node);
            e.Node.Expand();
        }

        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // The context menu acts on the selected node, so a right click selects first.
            if (e.Button == MouseButtons.Right)
                treeView1.SelectedNode = e.Node;
        }

        private void scopeMenuItem_Click(object sender, EventArgs e)
        {
            // Each scope item's Tag must hold a BlockCopyScope; only the clicked item stays
            // checked.
            copyScope = (BlockCopyScope)((ToolStripMenuItem)sender).Tag;
            foreach (var item in new[] { promptAndAnswerMenuItem, promptOnlyMenuItem, answerOnlyMenuItem })
                item.Checked = item == sender;
        }

        private void formatMenuItem_Click(object sender, EventArgs e)
        {
            // Each format item's Tag must hold a BlockCopyFormat.
            copyFormat = (BlockCopyFormat)((ToolStripMenuItem)sender).Tag;
            markdownMenuItem.Checked = sender == markdownMenuItem;
            plainTextMenuItem.Checked = sender == plainTextMenuItem;
        }

        private void copyClipboardMenuItem_Click(object sender, EventArgs e)
        {
            // A null filter key means no save dialog is shown.
            ExportSelectedBlock(BlockCopyOutput.Clipboard, BlockCopyPngMode.Social, null);
        }

        private void saveFileMenuItem_Click(object sender, EventArgs e)
        {
            ExportSelectedBlock(BlockCopyOutput.File, BlockCopyPngMode.Social, "block.fileFilter");
        }

        private void saveSocialPngMenuItem_Click(object sender, EventArgs e)
        {
            ExportSelectedBlock(BlockCopyOutput.Png, BlockCopyPngMode.Social, "block.pngFilter");
        }

        private void saveFullPngMenuItem_Click(object sender, EventArgs e)
        {
            ExportSelectedBlock(BlockCopyOutput.Png, BlockCopyPngMode.Full, "block.pngFilter");
        }

        /// <summary>Exports the selected block with the menu's scope and format; a file is asked for first.</summary>
        private async void ExportSelectedBlock(BlockCopyOutput output, BlockCopyPngMode pngMode, string filterKey)
        {
            // Only a block node can be exported; any other selection does nothing.
            if (!(treeView1.SelectedNode?.Tag is ConversationBlock block))
                return;
            string path = null;
            if (filterKey != null)
            {
                // FilterIndex counts from 1, so a plain-text file export preselects the second
                // entry of the filter and every other export the first.
                int filterIndex = output == BlockCopyOutput.File && copyFormat == BlockCopyFormat.PlainText ? 2 : 1;
                using (var dialog = new SaveFileDialog { Filter = Localizer.Get(filterKey), FilterIndex = filterIndex })
                {
                    // Cancelling the dialog ends the export before anything is written.
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                        return;
                    path = dialog.FileName;
                }
            }
            try
            {
                // Only the listed exception types become a warning; any other one leaves this
                // async void handler unhandled.
                await BlockCopyExporter.ExportAsync(block, copyScope, copyFormat, output, pngMode, path);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ExternalException || ex is InvalidOperationException)
            {
                MessageBox.Show(this, Localizer.Format("block.failed", ex.Message), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void openChatGptMenuItem_Click(object sender, EventArgs e)
        {
            // After the path is saved, all three sources are reloaded, not only the one that
            // changed.
            if (PickExport(openChatGptMenuItem.Text, out string path))
            {
                Settings.gptPath = path;
                SaveSettings();
                ReloadAll();
            }
        }

        private void openGeminiMenuItem_Click(object sender, EventArgs e)
        {
            if (PickExport(openGeminiMenuItem.Text, out string path))
            {
                Settings.geminiPath = path;
                SaveSettings();
                ReloadAll();
            }
        }

        private void openClaudeMenuItem_Click(object sender, EventArgs e)
        {
            if (PickExport(openClaudeMenuItem.Text, out string path))
            {
                Settings.claudePath = path;
                SaveSettings();
                ReloadAll();
            }
        }

        private bool PickExport(string title, out string path)
        {
            // The ampersand that marks a menu mnemonic is removed, so "&Open" becomes the title
            // "Open".
            using (var dialog = new OpenFileDialog { Title = title.Replace("&", ""), Filter = Localizer.Get("message.openFilter") })
            {
                path = dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : null;
                return path != null;
            }
        }

        /// <summary>The condition the search controls hold; the defaults when the filters are off.</summary>
        private SearchCondition BuildCondition()
        {
            // The keyword is always taken; with the advanced box unchecked, every other field
            // keeps the SearchCondition defaults, whatever the hidden controls hold.
            var condition = new SearchCondition { Keyword = keywordComboBox.Text };
            if (advancedCheckBox.Checked)
            {
                condition.ExcludeKeyword = excludeTextBox.Text;
                condition.HasCode = hasCodeCheckBox.Checked;
                condition.HasAttachment = hasAttachmentCheckBox.Checked;
                // An unchecked picker sets no bound, and .Date drops the time of day.
                condition.StartDate = startDatePicker.Checked ? startDatePicker.Value.Date : (DateTime?)null;
                condition.EndDate = endDatePicker.Checked ? endDatePicker.Value.Date : (DateTime?)null;
                // These casts rely on the combo entries following the enum order (see FillList).
                condition.TargetType = (SearchTargetType)targetComboBox.SelectedIndex;
                condition.AITarget = (AITargetType)aiComboBox.SelectedIndex;
            }
            return condition;
        }

        /// <summary>Puts a remembered condition back into the controls.</summary>
        internal void RestoreCondition(SearchCondition condition)
        {
            keywordComboBox.Text = condition.Keyword;
            // The advanced box is checked only when the condition uses a filter, but every control
            // is set either way.
            advancedCheckBox.Checked = condition.HasAnySpecialCondition();
            excludeTextBox.Text = condition.ExcludeKeyword;
            hasCodeCheckBox.Checked = condition.HasCode;
            hasAttachmentCheckBox.Checked = condition.HasAttachment;
            startDatePicker.Checked = condition.StartDate.HasValue;
            // A missing date leaves the picker unchecked and showing today.
            startDatePicker.Value = condition.StartDate ?? DateTime.Today;
            endDatePicker.Checked = condition.EndDate.HasValue;
            endDatePicker.Value = condition.EndDate ?? DateTime.Today;
            targetComboBox.SelectedIndex = (int)condition.TargetType;
            aiComboBox.SelectedIndex = (int)condition.AITarget;
        }

        /// <summary>Searches the loaded lists with the controls' condition and remembers it.</summary>
        internal List<SearchResult> RunSearch()
        {
            // The condition is built before searching and added to the history even when nothing
            // matches.
            var condition = BuildCondition();
            var results = searchManager.Search(condition, GeminiList, GptList, ClaudeList);
            // Keywords split on ASCII and ideographic spaces, dropping empty parts: "foo  bar"
            // gives "foo" and "bar".
            lastKeywords = condition.Keyword.Split(new[] { ' ', '\u3000' }, StringSplitOptions.RemoveEmptyEntries);
            History.Add(condition);
            RefreshHistory();

            // The list is filled between BeginUpdate and EndUpdate so that it redraws only once.
            resultsListView.BeginUpdate();
            // A column sort from the last search would reorder the newest-first results.
            resultsListView.ListViewItemSorter = null;
            resultsListView.Items.Clear();
            foreach (var result in results)
            {
                // A hit without a date shows an empty date column.
                string date = result.Date.HasValue ? result.Date.Value.ToString("yyyy/MM/dd HH:mm") : "";
                // The SearchResult goes into the Tag for SelectedResult and FindNode.
                resultsListView.Items.Add(new ListViewItem(new[] { result.SourceAI, date, result.Title }) { Tag = result });
            }
            resultsListView.EndUpdate();
            return results;
        }

        private void RefreshHistory()
        {
            // Clearing the items can change the box's text, so the typed text is saved and put
            // back.
            string text = keywordComboBox.Text;
            keywordComboBox.Items.Clear();
            keywordComboBox.Items.AddRange(History.GetDisplayStrings().ToArray<object>());
            keywordComboBox.Text = text;
        }

        /// <summary>Restores a history entry picked from the drop-down and runs it.</summary>
        private void PickHistory(string displayText)
        {
            // Display text that matches no history entry does nothing.
            var item = History.FindByDisplayString(displayText);
            if (item != null)
            {
                RestoreCondition(item.Condition);
                RunSearch();
            }
        }

        /// <summary>
        /// The tree node of a hit: ChatGPT and Claude by Tag, Gemini by the day node whose label
        /// holds the hit's date.
        /// </summary>
        internal TreeNode FindNode(SearchResult result)
        {
            // Nodes are visited depth first in tree order and the first match wins; ChatGPT and
            // Claude hits match by reference to the same object.
            foreach (var node in AllNodes(treeView1.Nodes))
            {
                if (result.RawData is GeminiActivity)
                {
                    // A Gemini hit without a date is never found.
                    if (result.Date.HasValue && node.Tag is TreeNodeData day && day.Day > 0
                        && TreeLabelFormatter.GetGeminiTreeDateSearchPatterns(result.Date.Value).Any(node.Text.Contains))
                        return node;
                }
                else if (node.Tag == result.RawData)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Yields each node before its children, including block nodes already added.
        /// </summary>
        private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (var child in AllNodes(node.Nodes))
                    yield return child;
            }
        }

        /// <summary>
        /// Null when no item or more than one item is selected.
        /// </summary>
        private SearchResult SelectedResult =>
            resultsListView.SelectedItems.Count == 1 ? resultsListView.SelectedItems[0].Tag as SearchResult : null;

        private void searchButton_Click(object sender, EventArgs e)
        {
            RunSearch();
        }

        private void keywordComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Suppressing the key press keeps Enter from also reaching the combo box.
                e.SuppressKeyPress = true;
                // Mono picks an entry with the keys and Enter without SelectionChangeCommitted.
                if (keywordComboBox.SelectedIndex >= 0 && keywordComboBox.Text == keywordComboBox.SelectedItem as string)
                    PickHistory(keywordComboBox.Text);
                else
                    RunSearch();
            }
        }

        private void keywordComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The selection is read now, because the deferred call runs only after the box has
            // changed.
            string picked = keywordComboBox.SelectedItem as string;
            // After this event the box shows the picked display text, so the restore runs after it.
            BeginInvoke((Action)(() => PickHistory(picked)));
        }

        private void advancedCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // BuildCondition reads the check box, not whether the panel is visible.
            advancedPanel.Visible = advancedCheckBox.Checked;
        }

        private void resultsListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            var result = SelectedResult;
            // The keywords are captured so that a redraw after a locale switch marks this search's
            // keywords, even after a newer search.
            var keywords = lastKeywords;
            if (result != null)
                ShowPage(() => HTMLGenerator.BuildSearchResultHtml(result, keywords, FolderOf(Settings.gptPath), FolderOf(Settings.geminiPath)));
        }

        private void resultsListView_DoubleClick(object sender, EventArgs e)
        {
            // Selecting the node fires AfterSelect, which shows its page and adds its block nodes.
            var node = SelectedResult == null ? null : FindNode(SelectedResult);
            if (node != null)
            {
                tabControl1.SelectedTab = treeTabPage;
                treeView1.SelectedNode = node;
                node.EnsureVisible();
                treeView1.Focus();
            }
        }

        /// <summary>Loads another locale and sets every text, the tree and the page shown again.</summary>
        internal void SwitchLocale(string localeCode)
        {
            // The tree is rebuilt because its labels come from the locale, and this also drops the
            // block nodes. The current page is rebuilt last, so its texts follow the new locale.
            Localizer.Reload(localeCode);
            ApplyTexts();
            RebuildTree();
            if (currentPage != null)
                ShowPage(currentPage);
        }

        private void switchLocaleMenuItem_Click(object sender, EventArgs e)
        {
            if (LocaleDebugHelper.TryPromptLocale(out string localeCode))
                SwitchLocale(localeCode);
        }

        private void runSearchTestsMenuItem_Click(object sender, EventArgs e)
        {
            // The report is HTML-encoded so it shows as literal text inside pre. It is captured
            // once, so a redraw shows the same report without running the tests again.
            string report = WebUtility.HtmlEncode(SearchLogicTester.RunAllTests());
            ShowPage(() => "<!DOCTYPE html>\n<html>\n<head>\n<meta charset='utf-8'>\n</head>\n<body>\n<pre>" + report + "</pre>\n</body>\n</html>\n");
        }

        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
