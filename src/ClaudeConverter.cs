using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace AIChatViewer
{
    /// <summary>
    /// One conversation of a Claude export (conversations.json).
    /// </summary>
    public class ClaudeConversation
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("created_at")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTime? UpdatedAt { get; set; }

        [JsonProperty("chat_messages")]
        public List<ClaudeMessage> ChatMessages { get; set; }

        /// <summary>The update time, else the creation time, as local time.</summary>
        public DateTime? GetLastActiveDate()
        {
            return (UpdatedAt ?? CreatedAt)?.ToLocalTime();
        }
    }

    public class ClaudeMessage
    {
        /// <summary>"human" or "assistant".</summary>
        [JsonProperty("sender")]
        public string Sender { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("content")]
        public List<ClaudeContent> Content { get; set; }

        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }

        /// <summary>The text items of the content joined, else the plain text.</summary>
        public string GetDisplayText()
        {
            var texts = (Content ?? new List<ClaudeContent>())
                .Where(c => c.Type == "text" && c.Text != null)
                .Select(c => c.Text)
                .ToList();
            return texts.Count > 0 ? string.Join("\n\n", texts) : Text;
        }
    }

    public class ClaudeContent
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }
    }

    /// <summary>A year-and-month group of the Claude tree.</summary>
    public class TreeNodeClaudeData
    {
        public int Year { get; set; }
        public int Month { get; set; }
        public int count { get; set; }
        public List<ClaudeConversation> Items { get; set; }
    }

    public class ClaudeConverter
    {
        /// <summary>Reads conversations.json; throws when the file cannot be read or parsed.</summary>
        public List<ClaudeConversation> Load(string path)
        {
            return GPTConverter.LoadJsonList<ClaudeConversation>(path);
        }

        /// <summary>Grouped like the ChatGPT tree: year and month, newest first.</summary>
        public List<TreeNodeClaudeData> GetRootTreeData(List<ClaudeConversation> conversations)
        {
            return conversations
                .Where(c => c.GetLastActiveDate().HasValue)
                .OrderByDescending(c => c.GetLastActiveDate())
                .GroupBy(c => new { c.GetLastActiveDate().Value.Year, c.GetLastActiveDate().Value.Month })
                .Select(g => new TreeNodeClaudeData { Year = g.Key.Year, Month = g.Key.Month, count = g.Count(), Items = g.ToList() })
                .ToList();
        }
    }
}
