/*
 * Checks search through Form1: a keyword with AI, attachment, code, date and target filters over
 * the three exports, and the jump from a hit to its tree node. It also checks the history kept in
 * search_history.json beside the test binaries, Gemini day patterns in any culture, and
 * numeric-aware ListView column sorting.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AIChatViewer.Tests
{
    /// <summary>Search with filters, the results list, jump to the tree, and the history.</summary>
    public class SearchTests
    {
        public SearchTests()
        {
            Localizer.Reload("en");
            // File.Delete does nothing when the file is absent, so every test starts with an empty
            // history.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "search_history.json"));
        }

        [Fact]
        public void Search_FindsHitsOfEveryAiNewestFirstAndJumpsToTheirNodes()
        {
            UiThread.Run(() =>
            {
                using (var form = new Form1())
                {
                    form.Settings = TestData.Settings();
                    form.LoadSources();
                    form.RebuildTree();

                    form.RestoreCondition(new SearchCondition { Keyword = "explain" });
                    var hits = form.RunSearch();
                    // "explain" matches regardless of case. Hits come newest first: Gemini in
                    // 2025/11 before Claude in 2025/09.
                    Assert.Equal(new[] { "Gemini", "Claude" }, hits.Select(h => h.SourceAI));
                    // A Gemini hit leads to its day node, not to a conversation node.
                    Assert.Equal("2025/11/03 (2)", form.FindNode(hits[0]).Text);
                    Assert.Same(hits[1].RawData, form.FindNode(hits[1]).Tag);

                    form.RestoreCondition(new SearchCondition { Keyword = "review notes", HasAttachment = true, AITarget = AITargetType.ChatGPT });
                    Assert.Equal("Sorting", Assert.Single(form.RunSearch()).Title);
                    form.RestoreCondition(new SearchCondition { Keyword = "explain", AITarget = AITargetType.Claude, HasCode = true, StartDate = new DateTime(2025, 9, 1), TargetType = SearchTargetType.PromptOnly });
                    Assert.Equal("Rust ownership", Assert.Single(form.RunSearch()).Title);

                    // A blank keyword finds nothing and is not stored, so the history keeps only
                    // the three earlier searches.
                    form.RestoreCondition(new SearchCondition { Keyword = " " });
                    Assert.Empty(form.RunSearch());
                    Assert.Equal(3, form.History.GetAllDisplayStrings().Count);
                }
            });

            // A Gemini day is looked up by its slash date and Gregorian year in any culture.
            var culture = CultureInfo.CurrentCulture;
            // The culture is restored in finally, so a failed assertion cannot leave the process
            // in German or Thai.
            try
            {
                foreach (var name in new[] { "de-DE", "th-TH" })
                {
                    CultureInfo.CurrentCulture = new CultureInfo(name);
                    // de-DE writes dates with dots and th-TH uses the Thai Buddhist calendar by
                    // default, yet every pattern keeps the Gregorian 2025 and the fixed
                    // separators.
                    Assert.Equal(new[] { "2025/11/03", "2025-11-03", "2025/11/03", "20251103" }, TreeLabelFormatter.GetGeminiTreeDateSearchPatterns(new DateTime(2025, 11, 3)));
                }
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void History_RepeatMovesToFrontAndIsKeptForANewManager()
        {
            var history = new SearchHistoryManager();
            history.Add(new SearchCondition { Keyword = "rust" });
            history.Add(new SearchCondition { Keyword = "rust", AITarget = AITargetType.Claude, StartDate = new DateTime(2025, 3, 1) });
            // Repeating "rust" moves it to the front without adding a second entry. The
            // Claude-and-date search differs, so it stays as its own entry.
            history.Add(new SearchCondition { Keyword = "rust" });

            // A new manager reads the history back from the file.
            var reloaded = new SearchHistoryManager();
            Assert.Equal(new[] { "rust", "rust | [Claude] [3/1〜]" }, reloaded.GetDisplayStrings());
            var restored = reloaded.FindByDisplayString("rust | [Claude] [3/1〜]").Condition;
            Assert.Equal(new DateTime(2025, 3, 1), restored.StartDate);
            Assert.True(restored.HasAnySpecialCondition());
        }

        private class ClickableListView : ListView
        {
            /// <summary>
            /// OnColumnClick is protected, so this subclass exposes it to simulate a header click.
            /// </summary>
            public void ClickColumn(int column) => OnColumnClick(new ColumnClickEventArgs(column));

            public string[] Column(int column) => Items.Cast<ListViewItem>().Select(i => i.SubItems[column].Text).ToArray();
        }

        [Fact]
        public void ColumnSort_NumbersAsNumbersAndASecondClickReverses()
        {
            UiThread.Run(ColumnSort);
        }

        private static void ColumnSort()
        {
            var list = new ClickableListView();
            // Mono sorts only once the control has a window handle.
            Assert.NotEqual(IntPtr.Zero, list.Handle);
            list.Items.Add(new ListViewItem(new[] { "9", "b" }));
            list.Items.Add(new ListViewItem(new[] { "10", "c" }));
            list.Items.Add(new ListViewItem(new[] { "2", "a" }));
            ListViewSortHelper.Attach(list);

            list.ClickColumn(0);
            // Numbers are compared as numbers: 2, 9, 10, rather than the text order 10, 2, 9.
            Assert.Equal(new[] { "2", "9", "10" }, list.Column(0));
            list.ClickColumn(0);
            Assert.Equal(new[] { "10", "9", "2" }, list.Column(0));
            list.ClickColumn(1);
            // A new column starts ascending again, comparing text.
            Assert.Equal(new[] { "a", "b", "c" }, list.Column(1));
        }
    }
}
