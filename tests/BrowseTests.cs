/*
 * Walks the viewer's browse path. It checks the embedded English and Japanese locale files, the
 * tree NodeGenerator builds from the three test exports with counts in the labels, and the HTML
 * pages for ChatGPT, Claude and a Gemini day. It also checks a form whose ChatGPT export is not
 * JSON, the program's own search self-test, and the text-cleaning and branch-following helpers of
 * HTMLGenerator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AIChatViewer.Tests
{
    /// <summary>Start, load the three exports, browse the tree and view the pages.</summary>
    public class BrowseTests
    {
        public BrowseTests()
        {
            Localizer.Reload("en");
        }

        /// <summary>
        /// Flattens a JSON object to the dotted paths of its leaves. For {"a":{"b":1},"c":2} it
        /// yields "a.b." and "c.". An array counts as a leaf, and an empty object yields the same
        /// single path as a leaf would.
        /// </summary>
        private static IEnumerable<string> Keys(JToken token) =>
            token is JObject obj ? obj.Properties().SelectMany(p => Keys(p.Value).Select(k => p.Name + "." + k)).DefaultIfEmpty("") : new[] { "" };

        [Fact]
        public void Locale_LoadsFromEmbeddedFilesWithTheSameKeys()
        {
            Localizer.Reload("ja");
            Assert.Equal("ja", Localizer.CurrentLocale);
            // Arguments are year, month, day and count. Day 0 makes this a month label in the
            // Japanese format.
            Assert.Equal("2025年3月（4件）", TreeLabelFormatter.FormatNodeLabel(2025, 3, 0, 4));
            Assert.Equal(new[] { "すべて", "ChatGPT", "Gemini", "Claude" }, Localizer.GetStringList("search.aiTargets"));

            var assembly = typeof(Localizer).Assembly;
            JToken Read(string code)
            {
                // Resources are named "AIChatViewer.locale.<code>.json". A missing resource gives
                // a null stream, which StreamReader rejects, so the test fails.
                using (var reader = new StreamReader(assembly.GetManifestResourceStream("AIChatViewer.locale." + code + ".json")))
                    return JToken.Parse(reader.ReadToEnd());
            }
            // Only the key paths are compared, after sorting. Values, and the lengths of arrays,
            // may differ between the two files.
            Assert.Equal(Keys(Read("en")).OrderBy(k => k), Keys(Read("ja")).OrderBy(k => k));
        }

        [Fact]
        public void Loaders_BuildTheTreeWithCountsInLabels()
        {
            UiThread.Run(() =>
            {
                var tree = new TreeView();
                var generator = new NodeGenerator();
                // Each generator call appends one root node, so the call order sets the root
                // order.
                generator.makeGPTNode(tree, TestData.Gpt());
                generator.makeGeminiNode(tree, TestData.Gemini());
                generator.makeClaudeNode(tree, TestData.Claude());

                Assert.Equal(new[] { "ChatGPT", "Gemini", "Claude" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                var gpt = tree.Nodes[0];
                Assert.Equal(new[] { "2025/11 (2)", "2024/12 (1)" }, gpt.Nodes.Cast<TreeNode>().Select(n => n.Text));
                // Only the end of the conversation label is checked.
                Assert.EndsWith("Cat", gpt.Nodes[0].Nodes[0].Text);
                // The item without an answer is other activity and stays out.
                var gemini = tree.Nodes[1];
                // The 2025 year count equals its month groups, 2 + 1 = 3. Year labels carry no
                // month because year groups have Month 0.
                Assert.Equal(new[] { "2025 (3)", "2024 (1)" }, gemini.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal(new[] { "2025/11 (2)", "2025/10 (1)" }, gemini.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                // GeminiConverter groups by ToLocalTime, so the day an item falls on comes from
                // its time converted to the machine's time zone.
                Assert.Equal("2025/11/03 (2)", gemini.Nodes[0].Nodes[0].Nodes[0].Text);
                var claude = tree.Nodes[2];
                Assert.Equal(new[] { "2025/09 (1)", "2024/05 (1)" }, claude.Nodes.Cast<TreeNode>().Select(n => n.Text));
            });
        }

        [Fact]
        public void Pages_ShowPromptAnswerCodeAndAttachments()
        {
            // PathOf("gpt") is the export folder, where attachments are looked up by file name.
            string gpt = HTMLGenerator.BuildChatGptHtml(TestData.Gpt().First(s => s.Title == "Sorting"), TestData.PathOf("gpt"));
            Assert.Contains("How do I sort a list?", gpt);
            Assert.Contains("<pre><code class=\"language-python\">", gpt);
            Assert.Contains("The notes look fine .", gpt);
            Assert.DoesNotContain("search_query", gpt);
            Assert.Contains("Use sorted :", gpt);
            // An attachment found in the folder becomes a link to its file, and one that is absent
            // gets the "(not in the export)" note.
            Assert.Matches("file-abc-notes.txt'>[^<]*notes.txt</a>", gpt);
            Assert.Contains("📎 chart.png (not in the export)", gpt);
            Assert.Contains("hljs.highlightAll()", gpt);
            Assert.Contains("highlightAuto", gpt);

            string claude = HTMLGenerator.BuildClaudeHtml(TestData.Claude()[0]);
            Assert.Contains("Explain ownership", claude);
            Assert.Contains("<pre><code class=\"language-rust\">", claude);
            // The Claude notice about an unsupported block is removed from the page.
            Assert.DoesNotContain("not supported on your current device", claude);

            // Day groups come newest first, so [0] is 2025/11/03, which holds two conversations.
            var day = new GeminiConverter().getDayTreeData(new DateTime(2025, 11, 1), TestData.Gemini())[0];
            string gemini = HTMLGenerator.BuildGeminiDayHtml(day, TestData.PathOf("gemini"));
            Assert.Contains("<h1>Gemini conversations</h1>", gemini);
            Assert.Contains("<div class='prompt'>Explain recursion</div>", gemini);
            Assert.Contains("<pre><code>f(n - 1)</code></pre>", gemini);
            Assert.Matches("photo.png'>[^<]*photo.png</a>", gemini);
            // Group orders items by time inside a day, so the earlier prompt comes first on the
            // page.
            Assert.True(gemini.IndexOf("Explain recursion") < gemini.IndexOf("What is in this photo?"));
        }

        [Fact]
        public void Form1_UnreadableExportGivesAnErrorAndTheOthersLoad()
        {
            UiThread.Run(() =>
            {
                using (var form = new Form1())
                {
                    form.Settings = TestData.Settings();
                    // Only the ChatGPT path points at a file that is not JSON. The other two
                    // sources still load.
                    form.Settings.gptPath = TestData.PathOf("not-json.json");
                    var errors = form.LoadSources();
                    form.RebuildTree();

                    // LoadSources reports the failing source as an error message naming the file
                    // rather than throwing, and there is exactly one such error.
                    Assert.Contains("not-json.json", Assert.Single(errors));
                    Assert.Equal(new[] { "Gemini", "Claude" }, form.Tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    // With no ChatGPT root, Claude is at index 1. Its first month holds the
                    // conversation "Rust ownership".
                    var conversation = form.Tree.Nodes[1].Nodes[0].Nodes[0];
                    Assert.Contains("Explain ownership", form.BuildPageFor(conversation));
                }
            });
        }

        [Fact]
        public void SearchLogicTester_AllCasesPass()
        {
            // RunAllTests reports its results as text, and all 25 of its cases must pass.
            Assert.Contains("25 PASS / 0 FAIL", SearchLogicTester.RunAllTests());
        }

        [Fact]
        public void Helpers_CleanExportTextAndFollowTheCurrentBranch()
        {
            // Both the span in private-use characters and the bracketed reference are removed,
            // while the space before them stays, giving "See .".
            Assert.Equal("See .", HTMLGenerator.CleanAiMetadata("See \uE200cite\uE202turn0search0\uE201【4:0†a.pdf】."));
            Assert.Null(HTMLGenerator.CleanAiMetadata(null));
            // The fenced notice is removed but the line breaks around it stay: "A\n" plus "\n\nB"
            // gives "A\n\n\nB".
            Assert.Equal("A\n\n\nB", HTMLGenerator.CleanClaudeText("A\n```\nThis block is not supported on your current device yet.\n```\n\nB"));
            Assert.True(HTMLGenerator.IsToolInvocationJson("{\"search_query\":[{\"q\":\"x\"}]}"));
            Assert.False(HTMLGenerator.IsToolInvocationJson("{\"prompt\":\"a cat\"}"));
            // Text that is not valid JSON gives false rather than an exception.
            Assert.False(HTMLGenerator.IsToolInvocationJson("{not json}"));
            Assert.Equal("Explain recursion", GeminiConverter.NormalizeGeminiTitle("Prompted Explain recursion"));

            // An edited prompt leaves two branches; only the one ending at current_node is shown.
            var session = TestData.Gpt()[0];
            // Adds a second child, "old", under n0. The session was freshly loaded, so no other
            // test sees this change.
            session.Mapping["n0"].Children.Add("old");
            session.Mapping["old"] = new ChatNode { Id = "old", Parent = "n0", Message = new ChatMessage { Author = new Author { Role = "assistant" } } };
            var linear = HTMLGenerator.GetLinearConversation(session);
            // The result runs from the root, n0 to n4, and leaves out "old" even though n0 lists
            // it as a child.
            Assert.Equal(new[] { "n0", "n1", "n2", "n3", "n4" }, linear.Select(m => m.Id));
        }
    }
}
