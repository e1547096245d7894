using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AIChatViewer
{
    /// <summary>
    /// One conversation of a ChatGPT export (conversations.json).
    /// </summary>
    public class ChatSession
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>Epoch seconds.</summary>
        [JsonProperty("create_time")]
        public double? CreateTime { get; set; }

        [JsonProperty("update_time")]
        public double? UpdateTime { get; set; }

        [JsonProperty("current_node")]
        public string CurrentNode { get; set; }

        [JsonProperty("mapping")]
        public Dictionary<string, ChatNode> Mapping { get; set; }

        /// <summary>
        /// The update time, else the creation time, as local time; null when neither is there.
        /// </summary>
        public DateTime? GetLastActiveDate()
        {
            double? seconds = UpdateTime ?? CreateTime;
            if (!seconds.HasValue)
                return null;
            return DateTimeOffset.FromUnixTimeMilliseconds((long)(seconds.Value * 1000)).LocalDateTime;
        }
    }

    public class ChatNode
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("parent")]
        public string Parent { get; set; }

        [JsonProperty("children")]
        public List<string> Children { get; set; }

        /// <summary>Null on the root node of the export.</summary>
        [JsonProperty("message")]
        public ChatMessage Message { get; set; }
    }

    public class ChatMessage
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("author")]
        public Author Author { get; set; }

        [JsonProperty("create_time")]
        public double? CreateTime { get; set; }

        [JsonProperty("content")]
        public Content Content { get; set; }

        /// <summary>metadata.attachments is an array of {id, name}.</summary>
        [JsonProperty("metadata")]
        public JObject Metadata { get; set; }
    }

    public class Author
    {
        /// <summary>"system", "user", "assistant" or "tool".</summary>
        [JsonProperty("role")]
        public string Role { get; set; }
    }

    public class Content
    {
        [JsonProperty("content_type")]
        public string ContentType { get; set; }

        /// <summary>Strings are text; objects are images and other assets.</summary>
        [JsonProperty("parts")]
        public List<JToken> Parts { get; set; }
    }

    /// <summary>A year-and-month group of the ChatGPT tree.</summary>
    public class TreeNodeGPTData
    {
        public int Year { get; set; }
        public int Month { get; set; }
        public int count { get; set; }
        public List<ChatSession> Items { get; set; }
    }

    public class GPTConverter
    {
        /// <summary>Reads conversations.json; throws when the file cannot be read or parsed.</summary>
        public List<ChatSession> Load(string path)
        {
            return LoadJsonList<ChatSession>(path);
        }

        internal static List<T> LoadJsonList<T>(string path)
        {
            var list = JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(path, Encoding.UTF8));
            return list ?? throw new JsonSerializationException("No list in " + path);
        }

        /// <summary>
        /// One group per year and month of the last active date, newest first; newest first inside
        /// a group. Sessions without any date are left out.
        /// </summary>
        public List<TreeNodeGPTData> getRootTreeData(List<ChatSession> sessions)
        {
            return sessions
                .Where(s => s.GetLastActiveDate().HasValue)
                .OrderByDescending(s => s.GetLastActiveDate())
                .GroupBy(s => new { s.GetLastActiveDate().Value.Year, s.GetLastActiveDate().Value.Month })
                .Select(g => new TreeNodeGPTData { Year = g.Key.Year, Month = g.Key.Month, count = g.Count(), Items = g.ToList() })
                .ToList();
        }
    }
}
