/*
 * Builds the self-contained HTML pages the viewer shows for ChatGPT conversations, Claude
 * conversations, Gemini days and single search hits, and holds the text-cleaning helpers the rest
 * of the code uses. Every page comes from ConversationBlockExtractor's blocks and is written by
 * BuildPage, which adds inline CSS, the highlight.js assets and a script. ChatGPT attachments are
 * found by pairing each prompt block with its user message in the linear conversation; Gemini
 * attachments come from each item's subtitle URLs. A search page uses SearchScriptTemplate, filled
 * with the quoted keywords and the localized copy-button lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Markdig;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AIChatViewer
{
    /// <summary>
    /// Text helpers for the exports, and the HTML pages the viewer shows, built from the blocks of
    /// ConversationBlockExtractor so that a page and a copied block agree.
    /// </summary>
    public static class HTMLGenerator
    {
        /// <summary>ChatGPT's private-use citation markers with what they enclose, and 【…†…】 source marks.</summary>
        private static readonly Regex CitationRegex = new Regex("\uE200[^\uE201]*\uE201|[\uE200-\uE2FF]|【[^】]*†[^】]*】");
        /// <summary>
        /// Matches a fenced block whose only content is Claude's unsupported-content sentence, so
        /// the whole fence is removed.
        /// </summary>
        private static readonly Regex UnsupportedClaudeBlockRegex = new Regex(@"```[^\n]*\n\s*This block is not supported on your current device yet\.\s*```");
        /// <summary>
        /// Any one of these top-level keys makes a JSON part count as a tool call.
        /// </summary>
        private static readonly string[] ToolCallKeys = { "search_query", "open", "click", "find" };

        /// <summary>
        /// pre is relatively positioned so that the copy button can sit in its top right corner;
        /// mark colours the search keywords.
        /// </summary>
        private const string PageCss =
            "body { font-family: 'Segoe UI', sans-serif; margin: 0 auto; max-width: 960px; padding: 16px; color: #222; }\n" +
            ".block { border-bottom: 1px solid #ddd; padding: 12px 0; }\n" +
            ".time { color: #888; font-size: 0.85em; }\n" +
            ".prompt { background: #eef4ff; border-radius: 6px; padding: 8px 12px; margin: 6px 0; white-space: pre-wrap; }\n" +
            ".attachments a { margin-right: 5px; }\n" +
            "pre { position: relative; background: #f6f8fa; padding: 8px; overflow-x: auto; }\n" +
            ".copy-btn { position: absolute; top: 4px; right: 4px; font-size: 0.8em; }\n" +
            "mark { background: #ffe066; }\n";

        /// <summary>Marks the search keywords, then adds the copy buttons; KEYWORDS is replaced.</summary>
        private const string SearchScriptTemplate = @"<script>
            document.addEventListener('DOMContentLoaded', () => {
                hljs.highlightAll();
                const keywords = [KEYWORDS];
                const escaped = keywords.map((k) => k.replace(/[.*+?^${}()|[\]\\]/g, '\\$&'));
                const pattern = new RegExp('(' + escaped.join('|') + ')', 'gi');
                const walker = document.createTreeWalker(document.body, NodeFilter.SHOW_TEXT);
                const nodes = [];
                while (walker.nextNode()) nodes.push(walker.currentNode);
                nodes.forEach((node) => {
                    if (keywords.length === 0 || node.parentElement.closest('script, style')) return;
                    const parts = node.nodeValue.split(pattern);
                    if (parts.length < 2) return;
                    const fragment = document.createDocumentFragment();
                    parts.forEach((part, i) => {
                        const mark = i % 2 === 1 ? document.createElement('mark') : null;
                        if (mark) mark.textContent = part;
                        fragment.appendChild(mark || document.createTextNode(part));
                    });
                    node.parentNode.replaceChild(fragment, node);
                });
                document.querySelectorAll('pre').forEach((pre) => {
                    const codeBlock = pre.querySelector('code');
                    const btn = document.createElement('button');
                    btn.className = 'copy-btn';
COPYLINES
                    pre.appendChild(btn);
                });
            });
        </script>";

        /// <summary>
        /// The messages on the path from CurrentNode up to the root, in time order, skipping nodes
        /// without a message.
        /// </summary>
        public static List<ChatMessage> GetLinearConversation(ChatSession session)
        {
            // Walks the parent links from the leaf back to the root and then reverses: with root,
            // a, b and CurrentNode b, it collects b, a, root and returns root, a, b. A null
            // session, null mapping or unknown id ends the walk, giving an empty or partial list.
            var messages = new List<ChatMessage>();
            string id = session?.CurrentNode;
            while (id != null && session.Mapping != null && session.Mapping.TryGetValue(id, out var node))
            {
                if (node.Message != null)
                    messages.Add(node.Message);
                id = node.Parent;
            }
            messages.Reverse();
            return messages;
        }

        public static string CleanAiMetadata(string text)
        {
            // The markers are removed entirely, not replaced with spaces; null stays null.
            return text == null ? null : CitationRegex.Replace(text, "");
        }

        /// <summary>Removes the placeholder blocks Claude's export writes for content it cannot export.</summary>
        public static string CleanClaudeText(string text)
        {
            return text == null ? null : UnsupportedClaudeBlockRegex.Replace(text, "");
        }

        /// <summary>
        /// True for a JSON object whose keys are a browsing or tool call's; the image-generation
        /// {"prompt": …} object is not one.
        /// </summary>
        public static bool IsToolInvocationJson(string text)
        {
            // Text that does not begin and end with braces is rejected before any parsing, so
            // ordinary prose is never parsed.
            string trimmed = (text ?? "").Trim();
            if (!trimmed.StartsWith("{") || !trimmed.EndsWith("}"))
                return false;
            try
            {
                // {"search_query": "x"} is true; {"prompt": "a cat"} is false, because only the
                // listed keys count.
                return JObject.Parse(trimmed).Properties().Any(p => ToolCallKeys.Contains(p.Name));
            }
            catch (JsonReaderException)
            {
                return false;
            }
        }

        public static bool GeminiHasAttachments(GeminiActivity item)
        {
            // Only a subtitle with a non-empty URL counts as an attachment.
            return item?.Subtitles != null && item.Subtitles.Any(s => !string.IsNullOrEmpty(s?.Url));
        }

        /// <summary>A ChatGPT conversation page; attachments are looked for in the export folder.</summary>
        public static string BuildChatGptHtml(ChatSession session, string exportFolder, string script = null)
        {
            var blocks = ConversationBlockExtractor.FromChatGpt(session);
            // Only user messages from the current branch are considered, in time order.
            var users = GetLinearConversation(session).Where(m => m.Author?.Role == "user").ToList();
            int userIndex = 0;
            var attachments = new List<string>();
            foreach (var block in blocks)
            {
                // Each block with a prompt takes the attachments of the user message it came from.
                var html = new StringBuilder();
                // The index only moves forward, so blocks and user messages pair in order; a user
                // message whose text matches no prompt, such as one holding only tool JSON, is
                // skipped. Once the index passes the end, the remaining blocks get no attachments.
                while (block.HasPrompt && userIndex < users.Count && UserText(users[userIndex]) != block.PromptText)
                    userIndex++;
                // The post-increment consumes the matched message, so the next block starts
                // searching after it.
                if (block.HasPrompt && userIndex < users.Count && users[userIndex++].Metadata?["attachments"] is JArray files)
                {
                    foreach (var file in files)
                    {
                        string id = (string)file["id"] ?? "";
                        string name = (string)file["name"];
                        // The file is found by its id prefix in the export folder, taking the
                        // first match; with no folder or no id the attachment is marked as not
                        // bundled.
                        string found = exportFolder == null || !Directory.Exists(exportFolder) || id.Length == 0
                            ? null
                            : Directory.GetFiles(exportFolder, id + "*").FirstOrDefault();
                        html.Append(AttachmentHtml(found, name, id));
                    }
                }
                // One entry per block, even an empty one, so BuildPage can pair the entries with
                // the blocks by index.
                attachments.Add(html.ToString());
            }
            return BuildPage(session.Title, blocks, attachments, script ?? HtmlLocalizationHelper.BuildCopyButtonDomReadyScript());
        }

        public static string BuildClaudeHtml(ClaudeConversation conversation, string script = null)
        {
            var blocks = ConversationBlockExtractor.FromClaude(conversation);
            // Claude pages pass no attachment list.
            return BuildPage(conversation.Name, blocks, null, script ?? HtmlLocalizationHelper.BuildCopyButtonDomReadyScript());
        }

        /// <summary>The items of one Gemini day; attachments are looked for in the export folder.</summary>
        public static string BuildGeminiDayHtml(TreeNodeData day, string exportFolder, string script = null)
        {
            var blocks = ConversationBlockExtractor.FromGeminiDay(day);
            // One attachment string per Gemini item, in day order; BuildPage pairs the entries
            // with the blocks by index.
            var attachments = day.Items.Select(item => string.Concat((item.Subtitles ?? new Subtitle[0])
                .Where(s => !string.IsNullOrEmpty(s?.Url))
                .Select(s =>
                {
                    // A subtitle's URL is taken as a path relative to the export folder; with no
                    // folder the path is null and File.Exists gives false.
                    string path = exportFolder == null ? null : Path.Combine(exportFolder, s.Url);
                    return AttachmentHtml(File.Exists(path) ? path : null, s.Name, s.Url);
                }))).ToList();
            return BuildPage(HtmlLocalizationHelper.GeminiConversation, blocks, attachments, script ?? HtmlLocalizationHelper.BuildGeminiCopyButtonDomReadyScript());
        }

        /// <summary>The conversation of one search hit, with the keywords marked.</summary>
        public static string BuildSearchResultHtml(SearchResult result, IEnumerable<string> keywords, string gptFolder, string geminiFolder)
        {
            // Each keyword is escaped for a JavaScript string and quoted: foo and bar become
            // 'foo', 'bar'. No keywords leave an empty array, and the script then marks nothing.
            string list = string.Join(", ", keywords.Select(k => "'" + HtmlLocalizationHelper.JsString(k) + "'"));
            string script = SearchScriptTemplate
                .Replace("KEYWORDS", list)
                .Replace("COPYLINES", HtmlLocalizationHelper.GetSearchCopyButtonJsLines());
            switch (result.RawData)
            {
                case ChatSession session:
                    return BuildChatGptHtml(session, gptFolder, script);
                case ClaudeConversation conversation:
                    return BuildClaudeHtml(conversation, script);
                case GeminiActivity item:
                    // A single Gemini hit is shown as a day holding only that item.
                    var day = new TreeNodeData { Items = new List<GeminiActivity> { item } };
                    return BuildGeminiDayHtml(day, geminiFolder, script);
                default:
                    // An unknown hit gives an empty string, not null, so ShowPage still navigates
                    // to a blank page.
                    return "";
            }
        }

        /// <summary>A block's answer as HTML: Markdown rendered, else the Gemini HTML, else a placeholder.</summary>
        private static string AnswerToHtml(ConversationBlock block)
        {
            // Markdown takes precedence, rendered with the pipeline SearchManager shares; Gemini's
            // answer HTML is inserted unchanged.
            if (!string.IsNullOrWhiteSpace(block.AnswerMarkdown))
                return Markdown.ToHtml(block.AnswerMarkdown, SearchManager.s_pipeline);
            if (!string.IsNullOrWhiteSpace(block.AnswerHtml))
                return block.AnswerHtml;
            string none = block.SourceAi == "Gemini" ? HtmlLocalizationHelper.NoTextResponse : HtmlLocalizationHelper.NoResponse;
            return "<p>" + WebUtility.HtmlEncode(none) + "</p>";
        }

        /// <summary>highlight.js and its theme, copied beside the exe by the build.</summary>
        private static string HighlightAssets()
        {
            // A missing asset reads as empty, so the page still builds without highlighting; both
            // files are read on every page build.
            return "<style>" + ReadAsset("github.min.css") + "</style>\n<script>" + ReadAsset("highlight.min.js") + "</script>\n";
        }

        private static string ReadAsset(string name)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
            return File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : "";
        }

        /// <summary>The text of a user message as FromChatGpt reads it.</summary>
        private static string UserText(ChatMessage message)
        {
            // This must produce exactly the prompt text FromChatGpt gives, or the pairing in
            // BuildChatGptHtml finds no message and the block loses its attachments.
            var parts = (message.Content?.Parts ?? new List<JToken>())
                .Where(p => p.Type == JTokenType.String && !IsToolInvocationJson(p.ToString()))
                .Select(p => p.ToString());
            return string.Join("\n", parts).Trim();
        }

        private static string AttachmentHtml(string foundPath, string name, string id)
        {
            // A file that was not found shows a not-bundled note with its name, or with its id
            // when the name is blank.
            if (foundPath == null)
                return HtmlLocalizationHelper.AttachmentNotBundledSpan(string.IsNullOrWhiteSpace(name) ? id : name);
            string label = WebUtility.HtmlEncode(HtmlLocalizationHelper.AttachmentFileName(name, id));
            // The link is the file's file URI, encoded for use inside the attribute.
            return $"<a href='{WebUtility.HtmlEncode(new Uri(foundPath).AbsoluteUri)}'>{label}</a>";
        }

        private static string BuildPage(string title, List<ConversationBlock> blocks, List<string> attachments, string script)
        {
            // A blank title falls back to the localized no-title text; it serves as both the
            // window title and the heading.
            string heading = WebUtility.HtmlEncode(string.IsNullOrWhiteSpace(title) ? HtmlLocalizationHelper.NoTitle : title);
            var html = new StringBuilder();
            html.Append("<!DOCTYPE html>\n<html>\n<head>\n<meta charset='utf-8'>\n<title>").Append(heading).Append("</title>\n");
            html.Append("<style>").Append(PageCss).Append("</style>\n").Append(HighlightAssets());
            html.Append("</head>\n<body>\n<h1>").Append(heading).Append("</h1>\n");
            for (int i = 0; i < blocks.Count; i++)
            {
                var block = blocks[i];
                html.Append("<div class='block'>\n");
                if (block.Time.HasValue)
                    html.Append("<div class='time'>").Append(block.Time.Value.ToString("yyyy/MM/dd HH:mm")).Append("</div>\n");
                // The prompt is HTML-encoded, and the prompt class's pre-wrap style keeps its line
                // breaks.
                html.Append("<div class='prompt'>").Append(WebUtility.HtmlEncode(block.HasPrompt ? block.PromptText : HtmlLocalizationHelper.NoPrompt)).Append("</div>\n");
                // With a list given, it must have an entry for every block index, or the indexing
                // fails.
                if (attachments != null && !string.IsNullOrEmpty(attachments[i]))
                    html.Append("<div class='attachments'>").Append(attachments[i]).Append("</div>\n");
                html.Append("<div class='answer'>").Append(AnswerToHtml(block)).Append("</div>\n</div>\n");
            }
            // The script goes at the end of the body; the search and copy scripts wait for
            // DOMContentLoaded.
            html.Append(script).Append("\n</body>\n</html>\n");
            return html.ToString();
        }
    }
}
