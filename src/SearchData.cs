/*
 * Defines a search's criteria and keeps a most-recent-first history of them in search_history.json
 * beside the executable. SearchHistoryManager loads the file when constructed and rewrites it
 * after every accepted Add. Each entry stores a copy of the condition, and identical conditions
 * are merged and moved to the top instead of repeated. FormatDisplay turns an entry into the text
 * shown in history lists, and FindByDisplayString maps that text back to the entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Newtonsoft.Json;

namespace AIChatViewer
{
    // 検索条件オブジェクト
    public class SearchCondition
    {
        public string Keyword { get; set; } = string.Empty;
        public string ExcludeKeyword { get; set; } = string.Empty;
        public bool HasCode { get; set; } = false;
        public bool HasAttachment { get; set; } = false;
        public DateTime? StartDate { get; set; } = null;
        public DateTime? EndDate { get; set; } = null;
        public SearchTargetType TargetType { get; set; } = SearchTargetType.ExchangeOnly;
        public AITargetType AITarget { get; set; } = AITargetType.None;

        public bool HasAnySpecialCondition()
        {
            // True when anything beyond the keyword differs from the defaults above; the keyword
            // itself is not checked.
            return !string.IsNullOrWhiteSpace(ExcludeKeyword)
                   || HasCode || HasAttachment
                   || StartDate != null || EndDate != null
                   || TargetType != SearchTargetType.ExchangeOnly
                   || AITarget != AITargetType.None;
        }
    }

    // =========================================================
    // 検索履歴
    // =========================================================
    public class SearchHistoryItem
    {
        public SearchCondition Condition { get; set; }
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Newtonsoft.Json uses this parameterless constructor when loading history, and the stored
        /// values then overwrite these defaults.
        /// </summary>
        public SearchHistoryItem()
        {
            Condition = new SearchCondition();
            Timestamp = DateTime.Now;
        }

        public SearchHistoryItem(SearchCondition source)
        {
            // Stores a copy, so later edits to the caller's condition do not change the recorded
            // entry.
            Condition = CloneCondition(source);
            Timestamp = DateTime.Now;
        }

        /// <summary>
        /// Copies every field, so a field added to SearchCondition must be added here and in
        /// IsSameSearch too.
        /// </summary>
        public static SearchCondition CloneCondition(SearchCondition src)
        {
            return new SearchCondition
            {
                Keyword = src.Keyword,
                ExcludeKeyword = src.ExcludeKeyword,
                HasCode = src.HasCode,
                HasAttachment = src.HasAttachment,
                StartDate = src.StartDate,
                EndDate = src.EndDate,
                TargetType = src.TargetType,
                AITarget = src.AITarget
            };
        }
    }

    public class SearchHistoryManager
    {
        private const int MaxHistory = 50;
        private static readonly string FilePath =
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "search_history.json");

        private List<SearchHistoryItem> _items;

        public SearchHistoryManager()
        {
            _items = Load();
        }

        public void Add(SearchCondition condition)
        {
            // Blank-keyword searches are never recorded.
            if (string.IsNullOrWhiteSpace(condition.Keyword))
                return;

            // A repeated search keeps its original entry, gets a fresh timestamp and moves to
            // index 0. The list is then cut back to 50 entries, dropping the oldest.
            int existingIdx = _items.FindIndex(i => IsSameSearch(i.Condition, condition));
            if (existingIdx >= 0)
            {
                var existing = _items[existingIdx];
                _items.RemoveAt(existingIdx);
                existing.Timestamp = DateTime.Now;
                _items.Insert(0, existing);
            }
            else
            {
                _items.Insert(0, new SearchHistoryItem(condition));
            }

            if (_items.Count > MaxHistory)
                _items.RemoveRange(MaxHistory, _items.Count - MaxHistory);

            Save();
        }

        public List<string> GetDisplayStrings(int count = 10)
        {
            return _items.Take(count).Select(FormatDisplay).ToList();
        }

        public List<string> GetAllDisplayStrings()
        {
            return _items.Select(FormatDisplay).ToList();
        }

        public SearchHistoryItem FindByDisplayString(string displayText)
        {
            // Display text is not unique, because the date range shows only month and day. Entries
            // differing only in the year of a date therefore format alike, and the first, most
            // recent match wins.
            return _items.FirstOrDefault(i => FormatDisplay(i) == displayText);
        }

        public static string FormatDisplay(SearchHistoryItem item)
        {
            var c = item.Condition;
            var badges = new List<string>();

            // Example: keyword async, Gemini, responses only, code required, start month 3 day 1
            // with no end, and excluding test gives async | [Gemini] [AI] [</>] [3/1〜] [-test].
            // With no badges, only the keyword is shown.
            if (c.AITarget == AITargetType.ChatGPT) badges.Add("[GPT]");
            else if (c.AITarget == AITargetType.Gemini) badges.Add("[Gemini]");          
            else if (c.AITarget == AITargetType.Claude) badges.Add("[Claude]");

            if (c.TargetType == SearchTargetType.PromptOnly) badges.Add("[User]");
            else if (c.TargetType == SearchTargetType.ResponseOnly) badges.Add("[AI]");

            if (c.HasCode) badges.Add("[</>]");
            if (c.HasAttachment) badges.Add("[📎]");

            string dateRange = FormatDateRange(c.StartDate, c.EndDate);
            if (!string.IsNullOrEmpty(dateRange)) badges.Add(dateRange);

            if (!string.IsNullOrWhiteSpace(c.ExcludeKeyword))
                badges.Add("[-" + c.ExcludeKeyword + "]");

            if (badges.Count == 0)
                return c.Keyword;

            return c.Keyword + " | " + string.Join(" ", badges);
        }

        private static string FormatDateRange(DateTime? start, DateTime? end)
        {
            if (start == null && end == null)
                return null;

            // Month and day are written without padding or year. A missing end gives [s〜], and a
            // missing start gives [〜e].
            string s = start != null ? $"{start.Value.Month}/{start.Value.Day}" : "";
            string e = end != null ? $"{end.Value.Month}/{end.Value.Day}" : "";

            if (start != null && end != null) return $"[{s}〜{e}]";
            if (start != null) return $"[{s}〜]";
            return $"[〜{e}]";
        }

        private static bool IsSameSearch(SearchCondition a, SearchCondition b)
        {
            // All eight fields must match, and keywords compare by exact ordinal text, so case
            // differences count as separate searches.
            return a.Keyword == b.Keyword &&
                   a.ExcludeKeyword == b.ExcludeKeyword &&
                   a.HasCode == b.HasCode &&
                   a.HasAttachment == b.HasAttachment &&
                   a.StartDate == b.StartDate &&
                   a.EndDate == b.EndDate &&
                   a.TargetType == b.TargetType &&
                   a.AITarget == b.AITarget;
        }

        private List<SearchHistoryItem> Load()
        {
            // A missing, unreadable or malformed file yields an empty history rather than an
            // error.
            try
            {
                if (File.Exists(FilePath))
                {
                    string json = File.ReadAllText(FilePath, System.Text.Encoding.UTF8);
                    return JsonConvert.DeserializeObject<List<SearchHistoryItem>>(json) ?? new List<SearchHistoryItem>();
                }
            }
            catch { }
            return new List<SearchHistoryItem>();
        }

        private void Save()
        {
            // Write failures are ignored, so the in-memory history stays current even when the
            // file cannot be saved.
            try
            {
                string json = JsonConvert.SerializeObject(_items, Formatting.Indented);
                File.WriteAllText(FilePath, json, System.Text.Encoding.UTF8);
            }
            catch { }
        }
    }
}
