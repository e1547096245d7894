using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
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

        public static List<GeminiActivity> Gemini() => new GeminiConverter().Load(PathOf("gemini/MyActivity.json"));

        /// <summary>Settings pointing at the three test exports.</summary>
        public static JsonData Settings() => new JsonData
        {
            gptPath = PathOf("gpt/conversations.json"),
            geminiPath = PathOf("gemini/MyActivity.json"),
            claudePath = PathOf("claude/conversations.json")
        };

        public static List<ClaudeConversation> Claude() => new ClaudeConverter().Load(PathOf("claude/conversations.json"));
    }

    /// <summary>
    /// One thread with a message loop for the tests that make windows, as the program has: Mono's
    /// Windows Forms hangs when windows come from several threads.
    /// </summary>
    internal static class UiThread
    {
        private static readonly BlockingCollection<Action> Queue = Start();

        private static BlockingCollection<Action> Start()
        {
            var queue = new BlockingCollection<Action>();
            var thread = new Thread(() =>
            {
                foreach (var action in queue.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return queue;
        }

        public static void Run(Action work) => Run(() =>
        {
            work();
            return Task.CompletedTask;
        });

        /// <summary>Runs the work in a message loop of its own that ends with it; rethrows its failure.</summary>
        public static void Run(Func<Task> work)
        {
            Exception error = null;
            var done = new ManualResetEventSlim();
            // A failure thrown before the first await goes into the task too, not out of the thread.
            async Task Guarded() => await work();
            Queue.Add(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                Guarded().ContinueWith(t => { error = t.Exception; Application.ExitThread(); }, TaskScheduler.FromCurrentSynchronizationContext());
                Application.Run();
                done.Set();
            });
            done.Wait();
            Assert.Null(error);
        }
    }
}
