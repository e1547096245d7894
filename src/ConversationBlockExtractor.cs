/*
 * Turns exported conversations from three AI sources into flat lists of ConversationBlock, each
 * pairing one prompt with the answer text that followed it. The ChatGPT and Claude paths walk
 * messages in order and buffer the current prompt, its time and the assistant texts in locals. A
 * local FlushBlock emits a block each time a new user message starts, and once more after the
 * loop. The Gemini path needs no buffering, because each item of a day node becomes one block with
 * an HTML answer. A null input gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AIChatViewer
{
    /// <summary>Lehký model pro jeden dialogický blok (otázka + odpověď).</summary>
    public sealed class ConversationBlock
    {
        public string SourceAi { get; set; }
        public string ChatTitle { get; set; }
        /// <summary>
        /// Local time of the prompt; it stays null when the source message carried no usable
        /// timestamp.
        /// </summary>
        public DateTime? Time { get; set; }

        /// <summary>Plain text otázky/promptu, pokud je k dispozici.</summary>
        public string PromptText { get; set; }

        /// <summary>Plain text odpovědi (markdown), pokud je k dispozici.</summary>
        public string AnswerMarkdown { get; set; }

        /// <summary>HTML odpovědi (Gemini a další zdroje) – pokud je k dispozici.</summary>
        public string AnswerHtml { get; set; }

        public bool HasPrompt => !string.IsNullOrWhiteSpace(PromptText);
        /// <summary>
        /// Either form counts, so Gemini blocks that carry only HTML still report an answer.
        /// </summary>
        public bool HasAnswer => !string.IsNullOrWhiteSpace(AnswerMarkdown) || !string.IsNullOrWhiteSpace(AnswerHtml);
    }

    /// <summary>Extrakce dialogických bloků z různých AI zdrojů.</summary>
    public static class ConversationBlockExtractor
    {
        #region ChatGPT

        public static List<ConversationBlock> FromChatGpt(ChatSession session)
        {
            var blocks = new List<ConversationBlock>();
            if (session == null) return blocks;

            var linear = HTMLGenerator.GetLinearConversation(session);
            // Starting with the placeholder lets assistant messages that come before any user
            // message form a block with no prompt, since FlushBlock treats the placeholder as no
            // prompt.
            string currentQuestionText = HtmlLocalizationHelper.NoPrompt;
            DateTime? currentQuestionTime = null;
            var currentAssistantParts = new List<string>();

            void FlushBlock()
            {
                bool hasPrompt = !string.IsNullOrEmpty(currentQuestionText) && currentQuestionText != HtmlLocalizationHelper.NoPrompt;
                // With nothing buffered no block is made. For example, the first user message
                // calls FlushBlock while the text is still the placeholder and no parts exist, so
                // it returns.
                if (!hasPrompt && currentAssistantParts.Count == 0) return;

                blocks.Add(new ConversationBlock
                {
                    SourceAi       = "ChatGPT",
                    ChatTitle      = session.Title,
                    Time           = currentQuestionTime,
                    PromptText     = hasPrompt ? currentQuestionText : null,
                    AnswerMarkdown = currentAssistantParts.Count > 0
                                        ? string.Join("\n\n---\n\n", currentAssistantParts)
                                        : null
                });

                currentAssistantParts.Clear();
                // The text resets to an empty string rather than the placeholder, and the time is
                // not reset, so a later user message without CreateTime reuses the previous time.
                currentQuestionText = "";
            }

            foreach (var msg in linear)
            {
                // System messages are skipped entirely and neither open nor close a block.
                if (msg.Author?.Role == "system") continue;

                if (msg.Author?.Role == "user")
                {
                    // Flushing first ties the buffered answers to the previous prompt before this
                    // message replaces it.
                    FlushBlock();

                    if (msg.Content?.Parts != null)
                    {
                        var lines = new List<string>();
                        foreach (var part in msg.Content.Parts)
                        {
                            // Only string parts count as prompt text, so non-string parts of a
                            // user message are dropped.
                            if (part.Type == Newtonsoft.Json.Linq.JTokenType.String)
                            {
                                string textVal = part.ToString();
                                if (!HTMLGenerator.IsToolInvocationJson(textVal))
                                    lines.Add(textVal);
                            }
                        }

                        var textParts = string.Join("\n", lines).Trim();
                        // If every part was empty or tool JSON, the text stays empty after the
                        // flush and the block ends up with a null prompt.
                        if (!string.IsNullOrEmpty(textParts))
                            currentQuestionText = textParts;

                        if (msg.CreateTime.HasValue)
                            currentQuestionTime = DateTimeOffset
                                .FromUnixTimeSeconds((long)msg.CreateTime.Value)
                                .LocalDateTime;
                    }
                }
                else if (msg.Author?.Role == "assistant")
                {
                    if (msg.Content?.Parts != null)
                    {
                        var lines = new List<string>();
                        foreach (var part in msg.Content.Parts)
                        {
                            if (part.Type == Newtonsoft.Json.Linq.JTokenType.String)
                            {
                                string textVal = part.ToString();
                                if (!HTMLGenerator.IsToolInvocationJson(textVal))
                                {
                                    // The cheap text check avoids parsing ordinary replies. A
                                    // parse failure is swallowed and the raw text is kept.
                                    if (textVal.TrimStart().StartsWith("{") && textVal.Contains("\"prompt\""))
                                    {
                                        try
                                        {
                                            var jObj = Newtonsoft.Json.Linq.JObject.Parse(textVal);
                                            if (jObj["prompt"] != null)
                                            {
                                                textVal = HtmlLocalizationHelper.FormatImageGenPrompt(jObj["prompt"].ToString());
                                            }
                                        }
                                        catch { }
                                    }
                                    lines.Add(textVal);
                                }
                            }
                            else if (part.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                            {
                                // Non-string parts of an assistant message are replaced by a
                                // localized placeholder line.
                                lines.Add(Localizer.Get("html.chatGpt.imageGenerated"));
                            }
                        }

                        var textParts = string.Join("\n", lines).Trim();
                        if (!string.IsNullOrEmpty(textParts))
                            currentAssistantParts.Add(HTMLGenerator.CleanAiMetadata(textParts));
                    }
                }
            }

            // The final flush emits the last turn, which no later user message would close.
            FlushBlock();
            return blocks;
        }

        #endregion

        #region Claude

        public static List<ConversationBlock> FromClaude(ClaudeConversation conversation)
        {
            var blocks = new List<ConversationBlock>();
            if (conversation == null) return blocks;

            string currentQuestionText = "";
            DateTime? currentQuestionTime = null;
            var currentAssistantParts = new List<string>();

            void FlushBlock()
            {
                if (string.IsNullOrEmpty(currentQuestionText) && currentAssistantParts.Count == 0) return;

                blocks.Add(new ConversationBlock
                {
                    SourceAi       = "Claude",
                    ChatTitle      = conversation.Name,
                    Time           = currentQuestionTime,
                    PromptText     = string.IsNullOrEmpty(currentQuestionText) ? null : currentQuestionText,
                    AnswerMarkdown = currentAssistantParts.Count > 0
                                        ? string.Join("\n\n---\n\n", currentAssistantParts)
                                        : null
                });

                currentAssistantParts.Clear();
                currentQuestionText  = "";
                // Unlike the ChatGPT path, the time is cleared, so a block never inherits an
                // earlier prompt's time.
                currentQuestionTime = null;
            }

            if (conversation.ChatMessages != null)
            {
                foreach (var msg in conversation.ChatMessages)
                {
                    // Null entries are skipped without flushing, so they do not split a turn.
                    if (msg == null) continue;

                    // Cleaned text is computed before the sender check, and a null result becomes
                    // an empty string.
                    string text = (HTMLGenerator.CleanClaudeText(msg.GetDisplayText()) ?? "").Trim();

                    // Both "human" and "user" start a prompt. Any other sender value is buffered
                    // as assistant text.
                    if (msg.Sender == "human" || msg.Sender == "user")
                    {
                        FlushBlock();
                        // An empty human text still starts a new turn, so the answers that follow
                        // form a block with a null prompt.
                        currentQuestionText = text;
                        currentQuestionTime = msg.CreatedAt.ToLocalTime();
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(text))
                            currentAssistantParts.Add(text);
                    }
                }
            }

            FlushBlock();
            return blocks;
        }

        #endregion

        #region Gemini

        public static List<ConversationBlock> FromGeminiDay(TreeNodeData nodeData)
        {
            var blocks = new List<ConversationBlock>();
            // A node without items yields no blocks.
            if (nodeData?.Items == null) return blocks;

            foreach (var item in nodeData.Items)
            {
                // Only the first HTML entry is used. When it is missing, the answer is an empty
                // string.
                var rawHtml = item.SafeHtmlItems != null && item.SafeHtmlItems.Length > 0
                    ? (item.SafeHtmlItems[0]?.Html ?? "")
                    : "";

                blocks.Add(new ConversationBlock
                {
                    SourceAi   = "Gemini",
                    ChatTitle  = null,
                    Time       = item.Time.ToLocalTime(),
                    PromptText = GeminiConverter.NormalizeGeminiTitle(item.Title ?? ""),
                    AnswerHtml = HTMLGenerator.CleanAiMetadata(rawHtml)
                });
            }

            return blocks;
        }

        #endregion
    }
}
