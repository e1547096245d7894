using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace AIChatViewer
{
    /// <summary>
    /// The main window: the exports in a tree on the left, the selected conversation's page on the right.
    /// </summary>
    public partial class Form1 : Form
    {
        private static readonly string SettingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json");

        internal JsonData Settings { get; set; }
        internal List<ChatSession> GptList { get; private set; } = new List<ChatSession>();
        internal List<Class1> GeminiList { get; private set; } = new List<Class1>();
        internal List<ClaudeConversation> ClaudeList { get; private set; } = new List<ClaudeConversation>();
        internal TreeView Tree => treeView1;

        public Form1()
        {
            InitializeComponent();
            Settings = LoadSettings();
            ApplyTexts();
        }

        private async void Form1_Load(object sender, EventArgs e)
        {
            await webView21.EnsureCoreWebView2Async(null);
            ReloadAll();
        }

        /// <summary>Sets every text of the window from the current locale.</summary>
        internal void ApplyTexts()
        {
            Text = Localizer.Get("app.title");
            fileMenuItem.Text = Localizer.Get("menu.file");
            openChatGptMenuItem.Text = Localizer.Get("menu.openChatGpt");
            openGeminiMenuItem.Text = Localizer.Get("menu.openGemini");
            openClaudeMenuItem.Text = Localizer.Get("menu.openClaude");
            exitMenuItem.Text = Localizer.Get("menu.exit");
            treeTabPage.Text = Localizer.Get("tab.tree");
        }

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
            File.WriteAllText(SettingsPath, JsonConvert.SerializeObject(Settings, Formatting.Indented), System.Text.Encoding.UTF8);
        }

        /// <summary>Loads every source whose path is set, shows what failed, and rebuilds the tree.</summary>
        private void ReloadAll()
        {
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
            var errors = new List<string>();
            GptList = LoadSource(Settings.gptPath, path => new GPTConverter().Load(path), errors);
            GeminiList = LoadSource(Settings.geminiPath, path => new GeminiConverter().Load(path), errors);
            ClaudeList = LoadSource(Settings.claudePath, path => new ClaudeConverter().Load(path), errors);
            return errors;
        }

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
            treeView1.Nodes.Clear();
            var generator = new NodeGenerator();
            generator.makeGPTNode(treeView1, GptList);
            generator.makeGeminiNode(treeView1, GeminiList);
            generator.makeClaudeNode(treeView1, ClaudeList);
        }

        /// <summary>The page of a conversation node or Gemini day node; null for any other node.</summary>
        internal string BuildPageFor(TreeNode node)
        {
            switch (node?.Tag)
            {
                case ChatSession session:
                    return HTMLGenerator.BuildChatGptHtml(session, FolderOf(Settings.gptPath));
                case ClaudeConversation conversation:
                    return HTMLGenerator.BuildClaudeHtml(conversation);
                case TreeNodeData day when day.Day > 0:
                    return HTMLGenerator.BuildGeminiDayHtml(day, FolderOf(Settings.geminiPath));
                default:
                    return null;
            }
        }

        private static string FolderOf(string path)
        {
            return string.IsNullOrWhiteSpace(path) ? null : Path.GetDirectoryName(path);
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            string html = BuildPageFor(e.Node);
            if (html != null)
                webView21.NavigateToString(html);
        }

        private void openChatGptMenuItem_Click(object sender, EventArgs e)
        {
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
            using (var dialog = new OpenFileDialog { Title = title.Replace("&", ""), Filter = Localizer.Get("message.openFilter") })
            {
                path = dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : null;
                return path != null;
            }
        }

        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
