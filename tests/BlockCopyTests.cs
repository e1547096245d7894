/*
 * Checks the block-copy features on the first block of the ChatGPT test conversation "Sorting":
 * writing it to Markdown or plain-text files by scope, building share-card HTML cut to a character
 * limit, and rendering PNGs whose pixel size depends on the PNG mode. Tests that create windows or
 * await run through UiThread, which runs the work on a single STA thread with its own message loop
 * and rethrows any failure once the work has finished.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace AIChatViewer.Tests
{
    /// <summary>Copy a block: scope and format to a file, the share card and its PNG.</summary>
    public class BlockCopyTests
    {
        public BlockCopyTests()
        {
            // Localizer is process-wide, so each test resets it to English. Otherwise labels left
            // by another test, such as the Japanese one, would change the expected texts.
            Localizer.Reload("en");
        }

        /// <summary>
        /// TestData.Gpt() loads the export file again on each call, so every caller gets its own
        /// freshly loaded list.
        /// </summary>
        private static ConversationBlock SortingBlock() => ConversationBlockExtractor.FromChatGpt(TestData.Gpt()[0])[0];

        [Fact]
        public void BlockNodes_ExportToMarkdownAndPlainTextFiles()
        {
            // The async lambda picks the Func<Task> overload of Run, so both exports have finished
            // before Run returns.
            UiThread.Run(async () =>
            {
                using (var form = new Form1())
                {
                    form.Settings = TestData.Settings();
                    // Shown, as the program shows it: Load reads the exports and builds the tree.
                    form.Show();
                    // The path is the ChatGPT root, then its first month group (2025/11), then the
                    // second conversation in that month, which is "Sorting".
                    var sorting = form.Tree.Nodes[0].Nodes[0].Nodes[1];
                    form.Tree.SelectedNode = sorting;
                    Assert.Equal(new[] { "How do I sort a list?", "Review my notes" }, sorting.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    // The page built for the second block node still contains the first block's
                    // prompt.
                    Assert.Contains("How do I sort a list?", form.BuildPageFor(sorting.Nodes[1]));

                    // Each block node's Tag holds its ConversationBlock, which is what the
                    // exporter takes.
                    var block = (ConversationBlock)sorting.Nodes[0].Tag;
                    string markdown = Path.GetTempFileName();
                    string plain = Path.GetTempFileName();
                    // With File output, the given path receives the text. The Social PNG mode is
                    // passed but does not appear in what is checked.
                    await BlockCopyExporter.ExportAsync(block, BlockCopyScope.PromptAndAnswer, BlockCopyFormat.Markdown, BlockCopyOutput.File, BlockCopyPngMode.Social, markdown);
                    await BlockCopyExporter.ExportAsync(block, BlockCopyScope.AnswerOnly, BlockCopyFormat.PlainText, BlockCopyOutput.File, BlockCopyPngMode.Social, plain);
                    Assert.Equal("**Prompt**\n\nHow do I sort a list?\n\n**Answer**\n\nUse sorted :\n\n```python\nprint(sorted([3, 1]))\n```", File.ReadAllText(markdown));
                    // Answer-only plain text has no headings or code fence, and its lines are
                    // joined by single newlines.
                    Assert.Equal("Use sorted :\nprint(sorted([3, 1]))", File.ReadAllText(plain));
                }
            });
        }

        [Fact]
        public void BlockText_MissingPromptOrAnswerAndGeminiHtml()
        {
            var greeting = ConversationBlockExtractor.FromChatGpt(TestData.Gpt()[2])[0];
            // This block has no user prompt, so the plain-text form shows the "(no prompt)"
            // placeholder under its label.
            Assert.Equal("Prompt:\n(no prompt)\n\nAnswer:\nWelcome back", BlockCopyExporter.BuildText(greeting, BlockCopyScope.PromptAndAnswer, BlockCopyFormat.PlainText));
            var unanswered = ConversationBlockExtractor.FromClaude(TestData.Claude()[1]).Last();
            Assert.Equal("(no response)", BlockCopyExporter.BuildText(unanswered, BlockCopyScope.AnswerOnly, BlockCopyFormat.Markdown));
            // FromGeminiDay takes a day group, and only Items matters here. The Gemini answer is
            // HTML, and its code block becomes a separate line of plain text.
            var gemini = ConversationBlockExtractor.FromGeminiDay(new TreeNodeData { Items = TestData.Gemini().Take(1).ToList() })[0];
            Assert.Equal("It calls itself.\nf(n - 1)", BlockCopyExporter.BuildText(gemini, BlockCopyScope.AnswerOnly, BlockCopyFormat.PlainText));
        }

        [Fact]
        public void ShareCard_ShowsTheScopeCutToTheLimit()
        {
            string promptOnly = BlockCopyExporter.BuildShareCardHtml(SortingBlock(), BlockCopyScope.PromptOnly, 1000, 8);
            Assert.Contains(".card { width: 1000px;", promptOnly);
            Assert.Contains("ChatGPT</span> · Sorting", promptOnly);
            Assert.Contains("<div class='prompt'>How do I</div>\n<p class='cut'>", promptOnly);
            Assert.DoesNotContain("class='answer'", promptOnly);

            // A limit of 2000 fits the whole answer, so no cut note appears, and the code keeps
            // its language class.
            string answerOnly = BlockCopyExporter.BuildShareCardHtml(SortingBlock(), BlockCopyScope.AnswerOnly, 1000, 2000);
            Assert.DoesNotContain("class='prompt'", answerOnly);
            Assert.Contains("<code class=\"language-python\">", answerOnly);
            Assert.DoesNotContain("class='cut'", answerOnly);
        }

        [Fact]
        public void SharePng_HasTheSizeOfItsMode()
        {
            string social = Path.GetTempFileName();
            string full = Path.GetTempFileName();
            UiThread.Run(async () =>
            {
                await SharePngRenderer.RenderToFileAsync(SortingBlock(), BlockCopyScope.PromptAndAnswer, social, BlockCopyPngMode.Social);
                await SharePngRenderer.RenderToFileAsync(SortingBlock(), BlockCopyScope.PromptAndAnswer, full, BlockCopyPngMode.Full);
            });
            // The stand-in runs no script, so the card's height falls back to 2600.
            using (var image = Image.FromFile(social))
                Assert.Equal(new Size(2000, 5200), image.Size);
            // Each side of the Social image is exactly twice the Full one: 2000 by 5200 against
            // 1000 by 2600.
            using (var image = Image.FromFile(full))
                Assert.Equal(new Size(1000, 2600), image.Size);
        }
    }
}
