using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace AIChatViewer
{
    /// <summary>
    /// One activity item of a Gemini export (Google Takeout, My Activity, MyActivity.json).
    /// </summary>
    public class GeminiActivity
    {
        /// <summary>The prompt, behind the activity prefix ("Prompted " in English exports).</summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>UTC.</summary>
        [JsonProperty("time")]
        public DateTime Time { get; set; }

        /// <summary>The answer; missing on activity that is not a conversation.</summary>
        [JsonProperty("safeHtmlItem")]
        public Safehtmlitem[] SafeHtmlItems { get; set; }

        /// <summary>Entries with a url are attached files, named as in the export folder.</summary>
        [JsonProperty("subtitles")]
        public Subtitle[] Subtitles { get; set; }
    }

    public class Safehtmlitem
    {
        [JsonProperty("html")]
        public string Html { get; set; }
    }

    public class Subtitle
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }

    /// <summary>A year (Month 0, Day 0), month (Day 0) or day group of the Gemini tree.</summary>
    public class TreeNodeData
    {
        public int Year { get; set; }
        public int Month { get; set; }
        public int Day { get; set; }
        public int count { get; set; }
        public List<GeminiActivity> Items { get; set; }
    }

    public class GeminiConverter
    {
        private const string PromptedPrefix = "Prompted ";

        /// <summary>Reads MyActivity.json; throws when the file cannot be read or parsed.</summary>
        public List<GeminiActivity> Load(string path)
        {
            return GPTConverter.LoadJsonList<GeminiActivity>(path);
        }

        /// <summary>The title without the activity prefix.</summary>
        public static string NormalizeGeminiTitle(string title)
        {
            if (title != null && title.StartsWith(PromptedPrefix, StringComparison.Ordinal))
                return title.Substring(PromptedPrefix.Length);
            return title;
        }

        public List<TreeNodeData> getYearTreeData(List<GeminiActivity> items)
        {
            return Group(Conversations(items), t => new DateTime(t.Year, 1, 1));
        }

        public List<TreeNodeData> getMonthTreeData(DateTime yearStart, List<GeminiActivity> items)
        {
            return Group(Conversations(items).Where(i => i.Time.ToLocalTime().Year == yearStart.Year),
                t => new DateTime(t.Year, t.Month, 1), month: true);
        }

        public List<TreeNodeData> getDayTreeData(DateTime monthStart, List<GeminiActivity> items)
        {
            return Group(Conversations(items).Where(i => i.Time.ToLocalTime().Year == monthStart.Year && i.Time.ToLocalTime().Month == monthStart.Month),
                t => t.Date, month: true, day: true);
        }

        /// <summary>Items without an answer are other activity and stay out of the tree.</summary>
        private static IEnumerable<GeminiActivity> Conversations(List<GeminiActivity> items)
        {
            return (items ?? new List<GeminiActivity>()).Where(i => i.SafeHtmlItems != null && i.SafeHtmlItems.Length > 0);
        }

        /// <summary>Groups by local time, newest group first; the items of a group in time order.</summary>
        private static List<TreeNodeData> Group(IEnumerable<GeminiActivity> items, Func<DateTime, DateTime> key, bool month = false, bool day = false)
        {
            return items
                .OrderBy(i => i.Time)
                .GroupBy(i => key(i.Time.ToLocalTime()))
                .OrderByDescending(g => g.Key)
                .Select(g => new TreeNodeData
                {
                    Year = g.Key.Year,
                    Month = month ? g.Key.Month : 0,
                    Day = day ? g.Key.Day : 0,
                    count = g.Count(),
                    Items = g.ToList()
                })
                .ToList();
        }
    }
}
