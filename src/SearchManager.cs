/*
 * Searches loaded ChatGPT, Gemini and Claude conversations against a SearchCondition and returns
 * matching sessions as SearchResult entries. Search splits the keyword text into words and runs
 * the per-source searcher for each AI selected by AITarget. Each searcher applies the date filter
 * and then a strict matcher, and the combined results are sorted newest first. For ChatGPT and
 * Claude, messages are grouped into prompt-and-reply pairs, and a conversation matches only when a
 * single pair satisfies every condition at once. For Gemini, the title is paired with each HTML
 * item in turn.
 */
namespace AIChatViewer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Markdig;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// 検索結果1件を表すクラス
    /// </summary>
    public class SearchResult
    {
        /// <summary>
        /// One of "ChatGPT", "Gemini" or "Claude", as set by the searcher that produced the entry.
        /// </summary>
        public string SourceAI { get; set; }
        /// <summary>
        /// Used as the sort key in Search; ChatGPT and Claude results take the last-active date,
        /// and Gemini results take the activity time converted to local time.
        /// </summary>
        public DateTime? Date { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// The source session object itself; its type depends on SourceAI.
        /// </summary>
        public object RawData { get; set; }
    }

    /// <summary>
    /// 検索実行エンジン
    /// </summary>
    public class SearchManager
    {
        /// <summary>
        /// Shared by the ChatGPT and Claude code checks to render Markdown to HTML; it is static,
        /// so it is built only once.
        /// </summary>
        internal static readonly MarkdownPipeline s_pipeline = new MarkdownPipelineBuilder().UseAdvancedExtensions().Build();

        public List<SearchResult> Search(SearchCondition condition, List<GeminiActivity> geminiList, List<ChatSession> gptList, List<ClaudeConversation> claudeList = null)
        {
            var results = new List<SearchResult>();
            // Words are split on ASCII spaces and the full-width space U+3000, and runs of spaces
            // leave no empty words. A blank keyword returns an empty list even when other
            // conditions are set, and a null Keyword throws here.
            string[] keywords = condition.Keyword.Split(new[] { ' ', '\u3000' }, StringSplitOptions.RemoveEmptyEntries);
            if (keywords.Length == 0) return results;

            // All runs all three searchers in the order ChatGPT, Gemini, Claude, each appending to
            // the same list.
            if (condition.AITarget == AITargetType.All || condition.AITarget == AITargetType.ChatGPT)
                SearchChatGPT(results, keywords, condition, gptList);

            if (condition.AITarget == AITargetType.All || condition.AITarget == AITargetType.Gemini)
                SearchGemini(results, keywords, condition, geminiList);

            if (condition.AITarget == AITargetType.All || condition.AITarget == AITargetType.Claude)
                SearchClaude(results, keywords, condition, claudeList);

            // Nullable dates compare as lower than any value, so results without a date end up
            // last.
            return results.OrderByDescending(x => x.Date).ToList();
        }

        private void SearchChatGPT(List<SearchResult> results, string[] keywords, SearchCondition condition, List<ChatSession> gptList)
        {
            if (gptList == null) return;
            foreach (var session in gptList)
            {
                // Sessions outside the range are skipped before the costlier text match; the same
                // last-active date becomes the result's Date.
                if (!IsWithinDateRange(session.GetLastActiveDate(), condition.StartDate, condition.EndDate)) continue;

                // The attachment condition is passed into the pair matcher, so the attachment must
                // sit on the same user message whose pair matches the words.
                if (IsStrictMatchGpt(HTMLGenerator.GetLinearConversation(session), keywords, condition.TargetType, condition.HasCode, condition.HasAttachment, condition.ExcludeKeyword))
                {
                    results.Add(new SearchResult
                    {
                        SourceAI = "ChatGPT",
                        Title = string.IsNullOrEmpty(session.Title) ? "無題のチャット" : session.Title,
                        Date = session.GetLastActiveDate(),
                        RawData = session
                    });
                }
            }
        }

        private void SearchGemini(List<SearchResult> results, string[] keywords, SearchCondition condition, List<GeminiActivity> geminiList)
        {
            if (geminiList == null) return;
            foreach (var session in geminiList)
            {
                // Converted to local time first so the date filter and the result Date use the
                // user's calendar day.
                DateTime localDate = session.Time.ToLocalTime();
                if (!IsWithinDateRange(localDate, condition.StartDate, condition.EndDate)) continue;

                // Unlike ChatGPT, the attachment is judged once for the whole session, before any
                // text is examined.
                if (condition.HasAttachment && !GeminiHasAttachment(session)) continue;

                if (!IsStrictMatchGemini(session, keywords, condition.TargetType, condition.HasCode, condition.ExcludeKeyword)) continue;

                // Falls back to a fixed name when the title is empty, and again when normalizing
                // and trimming leave nothing.
                string normTitle = GeminiConverter.NormalizeGeminiTitle(string.IsNullOrEmpty(session.Title) ? "Geminiのチャット" : session.Title);
                normTitle = normTitle.Trim();
                if (string.IsNullOrEmpty(normTitle)) normTitle = "Geminiのチャット";

                results.Add(new SearchResult
                {
                    SourceAI = "Gemini",
                    Title = normTitle,
                    Date = localDate,
                    RawData = session
                });
            }
        }

        private void SearchClaude(List<SearchResult> results, string[] keywords, SearchCondition condition, List<ClaudeConversation> claudeList)
        {
            if (claudeList == null) return;
            // Claude has no attachment check, so any attachment search leaves Claude conversations
            // out entirely.
            if (condition.HasAttachment) return;

            foreach (var conv in claudeList)
            {
                if (!IsWithinDateRange(conv.GetLastActiveDate(), condition.StartDate, condition.EndDate)) continue;
                if (IsStrictMatchClaude(conv, keywords, condition.TargetType, condition.HasCode, condition.ExcludeKeyword))
                {
                    results.Add(new SearchResult
                    {
                        SourceAI = "Claude",
                        Title = string.IsNullOrEmpty(conv.Name) ? "無題のチャット" : conv.Name,
                        Date = conv.GetLastActiveDate(),
                        RawData = conv
                    });
                }
            }
        }

        /// <summary>
        /// Compares only calendar dates, so both bounds are inclusive and the time of day is
        /// ignored. For example, with StartDate 7/1, an item dated 7/1 23:59 passes. A null date
        /// passes every range, and either bound may be null to leave that side open.
        /// </summary>
        private static bool IsWithinDateRange(DateTime? date, DateTime? startDate, DateTime? endDate)
        {
            if (date == null) return true;
            if (startDate != null && date.Value.Date < startDate.Value.Date) return false;
            if (endDate != null && date.Value.Date > endDate.Value.Date) return false;
            return true;
        }

        /// <summary>
        /// Counts an attachment when the metadata has a non-empty attachments array, or when any
        /// content part is a JSON object instead of a string. Errors while reading the metadata are
        /// ignored, and the part check still runs.
        /// </summary>
        private static bool GptMessageHasAttachment(ChatMessage msg)
        {
            if (msg.Metadata != null)
            {
                try
                {
                    var atts = msg.Metadata["attachments"] as JArray;
                    if (atts != null && atts.Count > 0) return true;
                }
                catch { }
            }
            if (msg.Content?.Parts != null && msg.Content.Parts.Any(p => p.Type == JTokenType.Object))
                return true;
            return false;
        }

        /// <summary>
        /// Joins only string parts, one per line; object parts are left out of the searchable text.
        /// </summary>
        private static string ExtractGptText(ChatMessage msg)
        {
            if (msg.Content?.Parts == null) return "";
            return string.Join("\n", msg.Content.Parts.Where(p => p.Type == JTokenType.String).Select(p => p.ToString()));
        }

        /// <summary>
        /// Each user message opens a new pair, and assistant messages add replies to the current
        /// pair; system messages are skipped and other roles are ignored. A pair is tested when the
        /// next user message arrives and once more at the end. The first test runs before any user
        /// message, and it fails unless earlier assistant text matches, because Search always
        /// supplies at least one keyword.
        /// </summary>
        private static bool IsStrictMatchGpt(List<ChatMessage> messages, string[] keywords, SearchTargetType targetType, bool hasCode = false, bool hasAttachment = false, string excludeKeyword = "")
        {
            string currentQuestion = "";
            var currentResponseParts = new List<string>();
            bool currentBlockHasAttachment = false;

            bool CheckBlock()
            {
            string searchText = targetType switch
            {
                SearchTargetType.PromptOnly => currentQuestion,
                SearchTargetType.ResponseOnly => string.Join("\n", currentResponseParts),
                _ => currentQuestion + "\n" + string.Join("\n", currentResponseParts)
            };

            // Under PromptOnly this rejects pairs whose user message has no string text.
            if (string.IsNullOrEmpty(searchText)) return false;
            // Every keyword must appear somewhere in the chosen text, compared case-insensitively;
            // the keywords do not need to be adjacent.
            if (!keywords.All(kw => searchText.IndexOf(kw, StringComparison.OrdinalIgnoreCase) >= 0)) return false;
            
            if (!string.IsNullOrWhiteSpace(excludeKeyword))
            {
                // Exclusion always reads the whole pair, whatever the target type, so an excluded
                // word in the reply removes a PromptOnly hit.
                string searchTextEx = currentQuestion + "\n" + string.Join("\n", currentResponseParts);
                if (searchTextEx.IndexOf(excludeKeyword, StringComparison.OrdinalIgnoreCase) >= 0) return false;
            }

            if (hasCode)
            {
                string fullText = currentQuestion + "\n" + string.Join("\n", currentResponseParts);
                // The cheap fence test runs first; the Markdown render then accepts only text that
                // becomes a real pre block.
                if (!fullText.Contains("```")) return false;
                string html = Markdown.ToHtml(fullText, s_pipeline);
                if (!html.Contains("<pre>") && !html.Contains("<pre ")) return false;
            }

            // Only the user message's attachment state counts for the pair; assistant messages
            // never set it.
            if (hasAttachment && !currentBlockHasAttachment) return false;

            return true;
            }

            foreach (var msg in messages)
            {
                if (msg.Author?.Role == "system") continue;

                if (msg.Author?.Role == "user")
                {
                    // 前のペアを判定してから新ペアを開始
                    if (CheckBlock()) return true;
                    currentResponseParts.Clear();
                    currentQuestion = ExtractGptText(msg);
                    currentBlockHasAttachment = GptMessageHasAttachment(msg);
                }
                else if (msg.Author?.Role == "assistant")
                {
                    currentResponseParts.Add(ExtractGptText(msg));
                }
            }

            // Tests the final pair, which no later user message triggers.
            return CheckBlock();
        }

        /// <summary>
        /// Pairs messages the same way as the ChatGPT matcher, but there is no attachment
        /// condition. A sender of human or user opens a pair, and any other sender with non-empty
        /// cleaned text adds a reply.
        /// </summary>
        private static bool IsStrictMatchClaude(ClaudeConversation conv, string[] keywords, SearchTargetType targetType, bool hasCode = false, string excludeKeyword = "")
        {
            if (conv.ChatMessages == null) return false;
            
            string currentQuestion = "";
            var currentResponseParts = new List<string>();

            bool CheckBlock()
            {
            string searchText = targetType switch
            {
                SearchTargetType.PromptOnly => currentQuestion,
                SearchTargetType.ResponseOnly => string.Join("\n", currentResponseParts),
                _ => currentQuestion + "\n" + string.Join("\n", currentResponseParts)
            };

            if (string.IsNullOrEmpty(searchText)) return false;
            if (!keywords.All(kw => searchText.IndexOf(kw, StringComparison.OrdinalIgnoreCase) >= 0)) return false;
            
            if (!string.IsNullOrWhiteSpace(excludeKeyword))
            {
                string searchTextEx = currentQuestion + "\n" + string.Join("\n", currentResponseParts);
                if (searchTextEx.IndexOf(excludeKeyword, StringComparison.OrdinalIgnoreCase) >= 0) return false;
            }

            if (hasCode)
            {
                string fullText = currentQuestion + "\n" + string.Join("\n", currentResponseParts);
                if (!fullText.Contains("```")) return false;
                string html = Markdown.ToHtml(fullText, s_pipeline);
                if (!html.Contains("<pre>") && !html.Contains("<pre ")) return false;
            }

            return true;
            }

            foreach (var msg in conv.ChatMessages)
            {
                if (msg == null) continue;
                // Display text is cleaned and trimmed, so replies that are empty after cleaning
                // are not added to the pair.
                string text = (HTMLGenerator.CleanClaudeText(msg.GetDisplayText()) ?? "").Trim();

                if (msg.Sender == "human" || msg.Sender == "user")
                {
                    // 前のペアを判定してから新ペアを開始
                    if (CheckBlock()) return true;
                    currentResponseParts.Clear();
                    currentQuestion = text;
                }
                else if (!string.IsNullOrEmpty(text))
                {
                    currentResponseParts.Add(text);
                }
            }

            return CheckBlock();
        }

        private static bool GeminiHasAttachment(GeminiActivity session)
        {
            return HTMLGenerator.GeminiHasAttachments(session);
        }

        /// <summary>
        /// The title acts as the prompt and each HTML item as a reply; the session matches as soon
        /// as one item passes every check. Items that fail a check are skipped, and the method
        /// returns false when none pass.
        /// </summary>
        private static bool IsStrictMatchGemini(GeminiActivity session, string[] keywords, SearchTargetType targetType, bool hasCode = false, string excludeKeyword = "")
        {
            if (session.SafeHtmlItems == null) return false;
            foreach (var item in session.SafeHtmlItems)
            {
            string searchText = targetType switch
            {
                SearchTargetType.PromptOnly => (session.Title ?? ""),
                SearchTargetType.ResponseOnly => (item.Html ?? ""),
                _ => ((session.Title ?? "") + "\n" + (item.Html ?? ""))
            };

            if (!keywords.All(kw => searchText.IndexOf(kw, StringComparison.OrdinalIgnoreCase) >= 0)) continue;
                
            // Gemini text exclusion check
            if (!string.IsNullOrWhiteSpace(excludeKeyword))
            {
                string searchTextEx = (session.Title ?? "") + "\n" + (item.Html ?? "");
                if (searchTextEx.IndexOf(excludeKeyword, StringComparison.OrdinalIgnoreCase) >= 0) continue;
            }
            
            if (hasCode)
            {
                string fullText = item.Html ?? "";
                // Code is detected in the raw HTML item only, as a pre tag with or without
                // attributes or a Markdown fence; the title is not checked.
                if (!fullText.Contains("<pre>") && !fullText.Contains("<pre ") && !fullText.Contains("```")) continue;
            }
            
            return true;
            }
            return false;
        }
    }
}
