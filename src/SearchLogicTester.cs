/*
 * Runs a fixed set of search cases against SearchManager.Search using in-memory mock ChatGPT and
 * Gemini sessions instead of loaded exports or the UI. RunAllTests builds both mock lists and the
 * case list, runs every case through one SearchManager, and compares only the number of hits with
 * each case's expected count. Each case writes a PASS/FAIL block to a StringBuilder, followed by a
 * summary line. SaveLog then writes that text under a test folder next to the executable, and the
 * same text is returned to the caller. No Claude data is passed, so every case exercises only the
 * ChatGPT and Gemini paths.
 */
namespace AIChatViewer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// SearchManager のユニット相当テスト。
    /// 実 UI を使わず、モックデータで SearchManager.Search の各条件を検証し、
    /// 結果を [実行フォルダ]\test\ にタイムスタンプ付き txt で保存する。
    /// </summary>
    public static class SearchLogicTester
    {
        /// <summary>
        /// Runs all cases in list order and returns the whole report. The report is also saved to
        /// disk before returning, so a failure while writing the file surfaces here as an exception
        /// and no text is returned.
        /// </summary>
        public static string RunAllTests()
        {
            var log = new StringBuilder();

            log.AppendLine("============================================================");
            log.AppendLine("  SearchLogicTester — テスト結果");
            // The header time and the file name in SaveLog each read DateTime.Now separately, so
            // they can differ by however long the cases take to run.
            log.AppendLine(string.Format("  実行日時: {0:yyyy/MM/dd HH:mm:ss}", DateTime.Now));
            log.AppendLine("============================================================");
            log.AppendLine();

            // ─── モックデータ構築 ──────────────────────────────────────────────
            List<ChatSession> gptList = CreateGptMockData();
            // Both lists are built once and shared by every case, because Search only reads them
            // and appends to its own new result list.
            List<GeminiActivity> geminiList = CreateGeminiMockData();

            log.AppendLine("[モックデータ]");
            // Each builder returns seven sessions, so both counts print as 7 unless the builders
            // are changed.
            log.AppendLine(string.Format("  ChatGPT : {0} セッション (gpt_A〜gpt_F, gpt_ALL)", gptList.Count));
            log.AppendLine(string.Format("  Gemini  : {0} セッション (gem_A〜gem_F, gem_ALL)", geminiList.Count));
            log.AppendLine();

            // ─── テストケース定義 ──────────────────────────────────────────────
            List<TestCase> cases = BuildTestCases();

            // Tallied per case; passCount plus failCount always equals cases.Count in the summary.
            int passCount = 0;
            int failCount = 0;
            // One instance serves every case; its only field is the static Markdown pipeline, so
            // no state carries over between calls.
            var manager = new SearchManager();

            foreach (var tc in cases)
            {
                // The Claude list argument is left at its default of null, so SearchClaude returns
                // at once and every hit comes from ChatGPT or Gemini.
                List<SearchResult> actual = manager.Search(tc.Condition, geminiList, gptList);
                // Only the count is compared, so a case still passes if different sessions hit in
                // the same number as expected.
                bool pass = actual.Count == tc.Expected;
                if (pass) passCount++; else failCount++;

                string resultLabel = pass ? "PASS" : "FAIL";
                log.AppendLine("  " + tc.Id + " [" + resultLabel + "] " + tc.Description);
                log.AppendLine("      条件: " + tc.ConditionSummary);
                log.AppendLine(string.Format("      期待: {0}件  結果: {1}件", tc.Expected, actual.Count));

                // On failure every hit is listed as [SourceAI]Title in Search's newest-first
                // order, which shows which sessions matched when they should not have, or which
                // are absent.
                if (!pass)
                {
                    string actualTitles = string.Join(", ",
                        actual.Select(r => "[" + r.SourceAI + "]" + r.Title));
                    // The list is empty after the equals sign when the search returned nothing.
                    log.AppendLine("      NG詳細: ヒット=" + actualTitles);
                }
                log.AppendLine();
            }

            // ─── サマリ ───────────────────────────────────────────────────────
            log.AppendLine("============================================================");
            // The total is the case count, not the sum of hits.
            log.AppendLine(string.Format("  結果サマリ: {0} PASS / {1} FAIL (全{2}件)",
                passCount, failCount, cases.Count));
            log.AppendLine("============================================================");

            string logText = log.ToString();
            SaveLog(logText);

            return logText;
        }

        /// <summary>
        /// Writes the report to a test folder under the application base directory; CreateDirectory
        /// does nothing if the folder exists. Names are stamped to the second and WriteAllText
        /// overwrites, so two runs in the same second keep only the later report.
        /// </summary>
        private static void SaveLog(string logText)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "test");
            Directory.CreateDirectory(dir);
            string fileName = string.Format("SearchTest_{0:yyyyMMdd_HHmmss}.txt", DateTime.Now);
            File.WriteAllText(Path.Combine(dir, fileName), logText, Encoding.UTF8);
        }

        // ─────────────────────────────────────────────────────────────────────
        // モックデータ
        // ─────────────────────────────────────────────────────────────────────

        private static List<ChatSession> CreateGptMockData()
        {
            // Seven sessions, each built to trip one condition. gpt_A has a fenced C# block in the
            // reply. gpt_B has WinForms only in the prompt, and gpt_C has it only in the reply.
            // gpt_D carries attachment metadata on the user message. gpt_E's reply contains the
            // exclude word レガシー, and gpt_F is dated 2024, outside every range used. gpt_ALL
            // contains SuperKeyword instead of WinForms, so only the SuperKeyword cases can reach
            // it.
            return new List<ChatSession>
            {
                MakeGptSession(
                    title:       "gpt_A_コード付き",
                    localDate:   Dt(2025, 6, 15),
                    userText:    "WinForms の使い方を教えて",
                    assistantText: "WinForms のサンプルです\n```csharp\nvar f = new Form();\nf.Show();\n```",
                    userMetadata: null),

                MakeGptSession(
                    title:       "gpt_B_プロンプトのみ",
                    localDate:   Dt(2025, 7, 20),
                    userText:    "WinForms の設計方法",
                    assistantText: "設計のポイントは分離です",
                    userMetadata: null),

                MakeGptSession(
                    title:       "gpt_C_レスポンスのみ",
                    localDate:   Dt(2025, 8, 10),
                    userText:    "UIフレームワークを教えて",
                    assistantText: "WinForms が代表的です",
                    userMetadata: null),

                MakeGptSession(
                    title:       "gpt_D_添付あり",
                    localDate:   Dt(2025, 9, 5),
                    userText:    "WinForms のファイルを確認して",
                    assistantText: "WinForms のコードを確認しました",
                    userMetadata: MakeAttachmentMetadata("file-001", "design.pdf")),

                MakeGptSession(
                    title:       "gpt_E_除外ワード",
                    localDate:   Dt(2025, 10, 1),
                    userText:    "WinForms の不具合について",
                    assistantText: "WinForms はレガシー技術ですが対処可能です",
                    userMetadata: null),

                MakeGptSession(
                    title:       "gpt_F_古い日付",
                    localDate:   Dt(2024, 1, 15),
                    userText:    "WinForms について教えて",
                    assistantText: "WinForms の概要を説明します",
                    userMetadata: null),

                MakeGptSession(
                    title:       "gpt_ALL_全条件",
                    localDate:   Dt(2026, 4, 15),
                    userText:    "SuperKeyword の実装方法を教えて",
                    assistantText: "SuperKeyword の実装サンプルです\n```csharp\nConsole.WriteLine(\"SuperKeyword\");\n```",
                    userMetadata: MakeAttachmentMetadata("file-all", "spec.pdf")),
            };
        }

        /// <summary>
        /// Mirrors the ChatGPT set one to one with the same dates. The title stands in for the
        /// prompt and the single HTML item for the reply. Code appears as a pre element instead of
        /// a fence, and attachments are given as Subtitles instead of message metadata. Because
        /// each WinForms scenario exists once per source, most expected counts below are even.
        /// </summary>
        private static List<GeminiActivity> CreateGeminiMockData()
        {
            return new List<GeminiActivity>
            {
                MakeGeminiSession("WinForms の使い方を教えて",     "WinForms のサンプルです<pre>var f = new Form();</pre>", Dt(2025, 6, 15)),
                MakeGeminiSession("WinForms の設計方法",            "設計のポイントは分離です",                               Dt(2025, 7, 20)),
                MakeGeminiSession("UIフレームワークを教えて",       "WinForms が代表的です",                                   Dt(2025, 8, 10)),
                MakeGeminiSession("WinForms のファイルを確認して",   "WinForms のコードを確認しました", Dt(2025, 9, 5),
                    subtitles: new[] { new Subtitle { Name = "添付ファイル", Url = "" }, new Subtitle { Name = "design.txt", Url = "design.txt" } }),
                MakeGeminiSession("WinForms の不具合について",      "WinForms はレガシー技術ですが対処可能です",               Dt(2025, 10, 1)),
                MakeGeminiSession("WinForms について教えて",         "WinForms の概要を説明します",                            Dt(2024, 1, 15)),
                MakeGeminiSession("SuperKeyword の実装方法を教えて", "SuperKeyword の実装サンプルです<pre>Console.WriteLine(\"SuperKeyword\");</pre>", Dt(2026, 4, 15),
                    subtitles: new[] { new Subtitle { Name = "添付ファイル", Url = "" }, new Subtitle { Name = "spec.pdf", Url = "spec.pdf" } }),
            };
        }

        // ─────────────────────────────────────────────────────────────────────
        // テストケース定義
        // ─────────────────────────────────────────────────────────────────────

        private sealed class TestCase
        {
            /// <summary>
            /// Immutable description of one case. ConditionSummary is log text only and is not
            /// derived from Condition, so the two must be edited together.
            /// </summary>
            public string Id { get; }
            public string Description { get; }
            public SearchCondition Condition { get; }
            public string ConditionSummary { get; }
            /// <summary>
            /// Total hits across both sources, not per source.
            /// </summary>
            public int Expected { get; }

            public TestCase(string id, string description,
                            SearchCondition condition, string conditionSummary, int expected)
            {
                Id = id;
                Description = description;
                Condition = condition;
                ConditionSummary = conditionSummary;
                Expected = expected;
            }
        }

        /// <summary>
        /// Expected counts are derived by hand from the mock data. T01 expects 12: six WinForms
        /// sessions per source, leaving out only the SuperKeyword pair. T02 and T03 each keep one
        /// source's six. T11 drops the two レガシー sessions, giving 10. T16 also gives 8, because
        /// exclusion reads the whole prompt-and-reply text even under PromptOnly: gpt_E and gem_E
        /// both have WinForms in the prompt and レガシー in the reply, so 10 minus 2. T19 splits on the
        /// space and needs both words in one text, which only gpt_A's prompt and gem_A's title
        /// contain.
        /// </summary>
        private static List<TestCase> BuildTestCases()
        {
            // Date cases compare calendar dates inclusively. T06, from 7/1, keeps B, C, D and E
            // per source, giving 8. T07, up to 8/31, keeps A, B, C and F, giving 8. T08 keeps B, C
            // and D, giving 6. In T12, PromptOnly limits only where keywords are searched; the
            // code check still reads the reply, so gpt_A and gem_A both count. T14, T18 and T21
            // expect 0 because no WinForms session has both code and an attachment, and none with
            // code falls in July to September. T22 and T25 can hit at most the two SuperKeyword
            // sessions, one per source.
            return new List<TestCase>
            {
                // ── T01: キーワードのみ（全AI） ──────────────────────────────
                new TestCase("T01", "基本キーワード検索（全AI・全条件デフォルト）",
                    new SearchCondition { Keyword = "WinForms" },
                    "Keyword=\"WinForms\"", 12),

                // ── T02: AITarget=ChatGPT ────────────────────────────────────
                new TestCase("T02", "AITarget=ChatGPT 絞り込み",
                    new SearchCondition { Keyword = "WinForms", AITarget = AITargetType.ChatGPT },
                    "AITarget=ChatGPT", 6),

                // ── T03: AITarget=Gemini ─────────────────────────────────────
                new TestCase("T03", "AITarget=Gemini 絞り込み",
                    new SearchCondition { Keyword = "WinForms", AITarget = AITargetType.Gemini },
                    "AITarget=Gemini", 6),

                // ── T04: PromptOnly ──────────────────────────────────────────
                new TestCase("T04", "TargetType=PromptOnly",
                    new SearchCondition { Keyword = "WinForms", TargetType = SearchTargetType.PromptOnly },
                    "TargetType=PromptOnly", 10),

                // ── T05: ResponseOnly ────────────────────────────────────────
                new TestCase("T05", "TargetType=ResponseOnly",
                    new SearchCondition { Keyword = "WinForms", TargetType = SearchTargetType.ResponseOnly },
                    "TargetType=ResponseOnly", 10),

                // ── T06: StartDate のみ ──────────────────────────────────────
                new TestCase("T06", "StartDate のみ指定",
                    new SearchCondition
                    {
                        Keyword    = "WinForms",
                        StartDate  = new DateTime(2025, 7, 1)
                    },
                    "StartDate=2025/07/01", 8),

                // ── T07: EndDate のみ ────────────────────────────────────────
                new TestCase("T07", "EndDate のみ指定",
                    new SearchCondition
                    {
                        Keyword   = "WinForms",
                        EndDate   = new DateTime(2025, 8, 31)
                    },
                    "EndDate=2025/08/31", 8),

                // ── T08: StartDate + EndDate ─────────────────────────────────
                new TestCase("T08", "StartDate + EndDate 両方指定",
                    new SearchCondition
                    {
                        Keyword    = "WinForms",
                        StartDate  = new DateTime(2025, 7, 1),
                        EndDate    = new DateTime(2025, 9, 30)
                    },
                    "StartDate=2025/07/01, EndDate=2025/09/30", 6),

                // ── T09: HasCode=true ────────────────────────────────────────
                // ChatGPT: gpt_A(assistant の ``` あり) → 1件
                // Gemini:  gem_A(<pre> があり)          → 1件  合計2件
                new TestCase("T09", "HasCode=true",
                    new SearchCondition { Keyword = "WinForms", HasCode = true },
                    "HasCode=true", 2),

                // ── T10: HasAttachment=true ──────────────────────────────────
                new TestCase("T10", "HasAttachment=true",
                    new SearchCondition { Keyword = "WinForms", HasAttachment = true },
                    "HasAttachment=true", 2),

                // ── T11: ExcludeKeyword（NOT検索） ───────────────────────────
                // 「レガシー」を含む 2 件が除外 → 12-2=10
                new TestCase("T11", "ExcludeKeyword（NOT検索）",
                    new SearchCondition { Keyword = "WinForms", ExcludeKeyword = "レガシー" },
                    "ExcludeKeyword=\"レガシー\"", 10),

                // ── T12: PromptOnly + HasCode ────────────────────────────────
                new TestCase("T12", "PromptOnly + HasCode",
                    new SearchCondition { Keyword = "WinForms", TargetType = SearchTargetType.PromptOnly, HasCode = true },
                    "PromptOnly + HasCode", 2),

                // ── T13: ResponseOnly + HasCode ──────────────────────────────
                // gpt_A アシスタント (``` あり) → 1 + gem_A (<pre>) → 1 = 2
                new TestCase("T13", "ResponseOnly + HasCode",
                    new SearchCondition { Keyword = "WinForms", TargetType = SearchTargetType.ResponseOnly, HasCode = true },
                    "ResponseOnly + HasCode", 2),

                // ── T14: HasCode + HasAttachment（AND）─────────────────────
                new TestCase("T14", "HasCode + HasAttachment 同時指定（該当なし）",
                    new SearchCondition { Keyword = "WinForms", HasCode = true, HasAttachment = true },
                    "HasCode + HasAttachment", 0),

                // ── T15: HasAttachment + ExcludeKeyword ─────────────────────
                new TestCase("T15", "HasAttachment + ExcludeKeyword",
                    new SearchCondition { Keyword = "WinForms", HasAttachment = true, ExcludeKeyword = "レガシー" },
                    "HasAttachment + ExcludeKeyword=\"レガシー\"", 2),

                // ── T16: PromptOnly + ExcludeKeyword ────────────────────────
                new TestCase("T16", "PromptOnly + ExcludeKeyword",
                    new SearchCondition { Keyword = "WinForms", TargetType = SearchTargetType.PromptOnly, ExcludeKeyword = "レガシー" },
                    "PromptOnly + ExcludeKeyword=\"レガシー\"", 8),

                // ── T17: ChatGPT + PromptOnly + HasCode ─────────────────────
                new TestCase("T17", "AITarget=ChatGPT + PromptOnly + HasCode",
                    new SearchCondition
                    {
                        Keyword    = "WinForms",
                        AITarget   = AITargetType.ChatGPT,
                        TargetType = SearchTargetType.PromptOnly,
                        HasCode    = true
                    },
                    "ChatGPT + PromptOnly + HasCode", 1),

                // ── T18: Date絞り込み + HasCode ──────────────────────────────
                new TestCase("T18", "Date範囲 + HasCode（範囲内にコードなし）",
                    new SearchCondition
                    {
                        Keyword    = "WinForms",
                        StartDate  = new DateTime(2025, 7, 1),
                        EndDate    = new DateTime(2025, 9, 30),
                        HasCode    = true
                    },
                    "StartDate=07/01, EndDate=09/30, HasCode", 0),

                // ── T19: 複数キーワード（スペース区切り全条件）─────────────
                new TestCase("T19", "AND検索（スペース区切り複数キーワード）",
                    new SearchCondition { Keyword = "WinForms 使い方" },
                    "Keyword=\"WinForms 使い方\"", 2),

                // ── T20: キーワードが存在しないケース ───────────────────────
                new TestCase("T20", "存在しないキーワード",
                    new SearchCondition { Keyword = "ZZZZNOTEXIST" },
                    "Keyword=\"ZZZZNOTEXIST\"", 0),

                // ── T21: 全条件ON(GPT) - 該当なし確認 ──────────────────────
                new TestCase("T21", "全条件ON（該当なし — 既存データのみ）",
                    new SearchCondition
                    {
                        Keyword        = "WinForms",
                        AITarget       = AITargetType.ChatGPT,
                        TargetType     = SearchTargetType.PromptOnly,
                        HasCode        = true,
                        HasAttachment  = true,
                        ExcludeKeyword = "レガシー",
                        StartDate      = new DateTime(2025, 7, 1),
                        EndDate        = new DateTime(2025, 9, 30)
                    },
                    "全条件ON (WinForms)", 0),

                // ── T22: GPT+Gemini 全7条件 AND IsStrictMatch（新スーパーデータ検証）──
                // match: "SuperKeyword" + 添付 + コード + 2026/4/15 の条件を満たす → 2件(GPT,Gemini)
                new TestCase("T22", "全7条件ON + AND検索（スーパーデータ検証）",
                    new SearchCondition
                    {
                        Keyword        = "SuperKeyword 実装",
                        AITarget       = AITargetType.All,
                        TargetType     = SearchTargetType.Both,
                        HasCode        = true,
                        HasAttachment  = true,
                        StartDate      = new DateTime(2026, 4, 10),
                        EndDate        = new DateTime(2026, 4, 20),
                        ExcludeKeyword = "BadWord"
                    },
                    "AND検索 + AITarget=All + Both + Code + Attach + Date + Exclude", 2),

                // ── T23: HasCode + 日付範囲 (旧既存データパス) ──────────────
                // gpt_A: 2025/6/15, コードあり, WinForms → match=1件
                // gem_A: 2025/6/15, コードあり, WinForms → match=1件
                // 他はコードなし
                new TestCase("T23", "HasCode + 期間指定（既存データ範囲）",
                    new SearchCondition
                    {
                        Keyword   = "WinForms",
                        HasCode   = true,
                        StartDate = new DateTime(2025, 6, 1),
                        EndDate   = new DateTime(2025, 6, 30)
                    },
                    "HasCode + StartDate=06/01, EndDate=06/30", 2),

                // ── T24: HasAttachment + AITarget=ChatGPT ──────────────────
                // gpt_D: 添付あり → match=1件
                new TestCase("T24", "HasAttachment + AITarget=ChatGPT",
                    new SearchCondition
                    {
                        Keyword       = "WinForms",
                        HasAttachment = true,
                        AITarget      = AITargetType.ChatGPT
                    },
                    "HasAttachment + ChatGPT", 1),

                // ── T25: 全7条件PromptOnly (GPT+Gemini 両対応検証) ──────────
                new TestCase("T25", "全7条件ON・PromptOnly（GPT・Gemini両方検証）",
                    new SearchCondition
                    {
                        Keyword        = "SuperKeyword",
                        AITarget       = AITargetType.All,
                        TargetType     = SearchTargetType.PromptOnly,
                        HasCode        = true,
                        HasAttachment  = true,
                        StartDate      = new DateTime(2026, 4, 10),
                        EndDate        = new DateTime(2026, 4, 20),
                        ExcludeKeyword = "BadWord"
                    },
                    "Keyword + AITarget=All + PromptOnly + Code + Attach + Date + Exclude", 2),
            };
        }

        // ─────────────────────────────────────────────────────────────────────
        // モックデータ ビルダーヘルパー
        // ─────────────────────────────────────────────────────────────────────

        /// <summary>2 メッセージ(user + assistant) のシンプルな ChatGPT セッションを生成。</summary>
        private static ChatSession MakeGptSession(
            string title,
            DateTime localDate,
            string userText,
            string assistantText,
            JObject userMetadata = null)
        {
            // The session date becomes Unix seconds, taking the local offset from the Local kind
            // that Dt sets.
            double createTime = new DateTimeOffset(localDate).ToUnixTimeSeconds();

            // Each message carries one string part; ExtractGptText joins only string parts, so
            // this text is exactly what the search sees.
            var userContent = new List<JToken>
            {
                JToken.FromObject(userText)
            };
            var assistantContent = new List<JToken>
            {
                JToken.FromObject(assistantText)
            };

            // The user node is the root: it has no parent and names n1 as its only child, and any
            // attachment metadata goes here because attachments are judged on the user message of
            // a pair.
            var userNode = new ChatNode
            {
                Id       = "n0",
                Parent   = null,
                Children = new List<string> { "n1" },
                Message  = new ChatMessage
                {
                    Id         = "n0",
                    Author     = new Author { Role = "user" },
                    CreateTime = createTime,
                    Content    = new Content { ContentType = "text", Parts = userContent },
                    Metadata   = userMetadata
                }
            };

            // One second after the user message, so the assistant reply sorts after it; the
            // parent/child links make the two nodes a chain from n0 to n1.
            var assistantNode = new ChatNode
            {
                Id       = "n1",
                Parent   = "n0",
                Children = new List<string>(),
                Message  = new ChatMessage
                {
                    Id         = "n1",
                    Author     = new Author { Role = "assistant" },
                    CreateTime = createTime + 1,
                    Content    = new Content { ContentType = "text", Parts = assistantContent },
                    Metadata   = null
                }
            };

            // CurrentNode points at the last node, and the Mapping keys match the node Ids used in
            // the Parent and Children links.
            return new ChatSession
            {
                Title       = title,
                CreateTime  = createTime,
                CurrentNode = "n1",
                Mapping     = new Dictionary<string, ChatNode>
                {
                    { "n0", userNode },
                    { "n1", assistantNode }
                }
            };
        }

        /// <summary>
        /// Converts the local date to UTC for Time; SearchGemini converts it back with ToLocalTime
        /// before comparing dates, so the calendar date filtered on is the one given here.
        /// </summary>
        private static GeminiActivity MakeGeminiSession(
            string title, string html, DateTime localDate,
            Subtitle[] subtitles = null)
        {
            // A single SafeHtmlItems entry means IsStrictMatchGemini has exactly one reply to test
            // against the title.
            return new GeminiActivity
            {
                Title     = title,
                Time      = localDate.ToUniversalTime(),
                SafeHtmlItems = new[] { new Safehtmlitem { Html = html } },
                Subtitles = subtitles
            };
        }

        /// <summary>
        /// Builds metadata whose attachments array has one entry; GptMessageHasAttachment counts
        /// any non-empty attachments array as an attachment.
        /// </summary>
        private static JObject MakeAttachmentMetadata(string fileId, string fileName)
        {
            return new JObject
            {
                ["attachments"] = new JArray(
                    new JObject { ["id"] = fileId, ["name"] = fileName })
            };
        }

        private static DateTime Dt(int year, int month, int day)
        {
            // 正午固定でローカル時刻に固定（日付境界テストを安定化）
            return new DateTime(year, month, day, 12, 0, 0, DateTimeKind.Local);
        }
    }
}
