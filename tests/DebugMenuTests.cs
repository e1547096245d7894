/*
 * Loads the test exports into a form, switches it to Japanese, and then to the unknown code "xx".
 * It checks that the window title, the search tab and the tree labels follow each switch, with
 * "xx" falling back to English.
 */
using System.Windows.Forms;
using Xunit;

namespace AIChatViewer.Tests
{
    /// <summary>Switch the locale at run time.</summary>
    public class DebugMenuTests
    {
        [Fact]
        public void SwitchLocale_SetsTheWindowAndTreeTextsAndFallsBackToEnglish()
        {
            UiThread.Run(() =>
            {
                Localizer.Reload("en");
                using (var form = new Form1())
                {
                    form.Settings = TestData.Settings();
                    form.LoadSources();
                    form.RebuildTree();
                    // Find with true searches nested controls, so the tab is found by name
                    // wherever it sits.
                    string SearchTab() => form.Controls.Find("searchTabPage", true)[0].Text;

                    form.SwitchLocale("ja");
                    Assert.Equal("AI チャットビューア", form.Text);
                    Assert.Equal("検索", SearchTab());
                    Assert.Equal("2025年11月（2件）", form.Tree.Nodes[0].Nodes[0].Text);

                    // "xx" has no locale file, so the locale falls back to "en" and the tree
                    // labels are formatted again.
                    form.SwitchLocale("xx");
                    Assert.Equal("en", Localizer.CurrentLocale);
                    Assert.Equal("Search", SearchTab());
                    Assert.Equal("2025/11 (2)", form.Tree.Nodes[0].Nodes[0].Text);
                }
            });
        }
    }
}
