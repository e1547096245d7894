using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

// Localizer and the history file are process-wide, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AIChatViewer.Tests
{
    /// <summary>The small exports under tests/data, loaded by the program's own converters.</summary>
    internal static class TestData
    {
        public static string PathOf(string relative) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", relative);

        public static List<ChatSession> Gpt() => new GPTConverter().Load(PathOf("gpt/conversations.json"));

        public static List<Class1> Gemini() => new GeminiConverter().Load(PathOf("gemini/MyActivity.json"));

        public static List<ClaudeConversation> Claude() => new ClaudeConverter().Load(PathOf("claude/conversations.json"));
    }
}
