/*
 * Turns one question-and-answer block into text, a saved file or a share-card page. ExportAsync
 * chooses the output: clipboard and file both take BuildText's string, and any other output goes
 * to SharePngRenderer with the block, scope, path and PNG mode. BuildText and BuildShareCardHtml
 * fall back to a placeholder when there is no prompt, and both get the answer from AnswerText,
 * which prefers Markdown, then HTML, then a placeholder. The card always takes the Markdown answer
 * and renders it with SearchManager's pipeline, while metadata and prompt are HTML-encoded.
 */
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Markdig;

namespace AIChatViewer
{
    /// <summary>Copies one question-and-answer block as text, to a file, or as a PNG share card.</summary>
    internal static class BlockCopyExporter
    {
        /// <summary>
        /// The scope's text in the format to the clipboard or a UTF-8 file, or the share card to a
        /// PNG file.
        /// </summary>
        public static async Task ExportAsync(ConversationBlock block, BlockCopyScope scope, BlockCopyFormat format,
            BlockCopyOutput output, BlockCopyPngMode pngMode, string filePath = null)
        {
            switch (output)
            {
                case BlockCopyOutput.Clipboard:
                    Clipboard.SetText(BuildText(block, scope, format));
                    break;
                case BlockCopyOutput.File:
                    // UTF8Encoding(false) writes the file without a byte-order mark.
                    File.WriteAllText(filePath, BuildText(block, scope, format), new UTF8Encoding(false));
                    break;
                // Every output other than Clipboard and File lands here, so a new enum value would
                // be sent to the PNG renderer.
                default:
                    await SharePngRenderer.RenderToFileAsync(block, scope, filePath, pngMode);
                    break;
            }
        }

        /// <summary>The prompt and/or answer; with both, each under its label.</summary>
        public static string BuildText(ConversationBlock block, BlockCopyScope scope, BlockCopyFormat format)
        {
            string prompt = block.HasPrompt ? block.PromptText : HtmlLocalizationHelper.NoPrompt;
            string answer = AnswerText(block, format);
            if (scope == BlockCopyScope.PromptOnly)
                return prompt;
            if (scope == BlockCopyScope.AnswerOnly)
                return answer;
            string promptLabel = Localizer.Get("block.prompt");
            string answerLabel = Localizer.Get("block.answer");
            // With labels P and A in Markdown this gives "**P**\n\nprompt\n\n**A**\n\nanswer";
            // plain text gives "P:\nprompt\n\nA:\nanswer".
            return format == BlockCopyFormat.Markdown
                ? $"**{promptLabel}**\n\n{prompt}\n\n**{answerLabel}**\n\n{answer}"
                : $"{promptLabel}:\n{prompt}\n\n{answerLabel}:\n{answer}";
        }

        /// <summary>
        /// A page whose one .card element, width pixels wide, shows the source, title, time and the
        /// scope's text, each part cut to charLimit characters with the cut marked.
        /// </summary>
        public static string BuildShareCardHtml(ConversationBlock block, BlockCopyScope scope, int width, int charLimit)
        {
            var html = new StringBuilder();
            html.Append("<!DOCTYPE html>\n<html>\n<head>\n<meta charset='utf-8'>\n<style>\n");
            html.Append("body { margin: 0; background: #fff; font-family: 'Segoe UI', sans-serif; color: #222; }\n");
            html.Append(".card { width: ").Append(width).Append("px; box-sizing: border-box; padding: 32px; }\n");
            html.Append(".meta { color: #666; margin-bottom: 16px; } .source { font-weight: bold; color: #222; }\n");
            html.Append(".prompt { background: #eef4ff; border-radius: 8px; padding: 12px 16px; white-space: pre-wrap; }\n");
            html.Append("pre { background: #f6f8fa; padding: 8px; white-space: pre-wrap; } .cut { color: #888; }\n");
            html.Append("</style>\n</head>\n<body>\n<div class='card'>\n<div class='meta'><span class='source'>");
            html.Append(WebUtility.HtmlEncode(block.SourceAi)).Append("</span>");
            // The "Gemini" test is an exact, case-sensitive match; any other source with a null
            // title gets the no-title placeholder.
            string title = block.ChatTitle ?? (block.SourceAi == "Gemini" ? HtmlLocalizationHelper.GeminiConversation : HtmlLocalizationHelper.NoTitle);
            html.Append(" · ").Append(WebUtility.HtmlEncode(title));
            if (block.Time.HasValue)
                html.Append(" · ").Append(block.Time.Value.ToString("yyyy/MM/dd HH:mm"));
            html.Append("</div>\n");
            if (scope != BlockCopyScope.AnswerOnly)
            {
                string prompt = block.HasPrompt ? block.PromptText : HtmlLocalizationHelper.NoPrompt;
                // The prompt is cut before encoding, so the limit counts raw characters rather
                // than entities; with charLimit 500, a 620-character prompt keeps its first 500
                // and the cut mark follows.
                html.Append("<div class='prompt'>").Append(WebUtility.HtmlEncode(Cut(prompt, charLimit, out bool promptCut))).Append("</div>\n");
                AppendCutMark(html, promptCut);
            }
            if (scope != BlockCopyScope.PromptOnly)
            {
                string answer = AnswerText(block, BlockCopyFormat.Markdown);
                // The limit counts Markdown source characters, so markup such as fences and
                // asterisks uses up part of it.
                html.Append("<div class='answer'>").Append(Markdown.ToHtml(Cut(answer, charLimit, out bool answerCut), SearchManager.s_pipeline)).Append("</div>\n");
                AppendCutMark(html, answerCut);
            }
            html.Append("</div>\n</body>\n</html>\n");
            return html.ToString();
        }

        /// <summary>The answer as Markdown or plain text; Gemini's HTML becomes its text.</summary>
        private static string AnswerText(ConversationBlock block, BlockCopyFormat format)
        {
            // Whitespace-only Markdown counts as absent and falls through to the HTML answer.
            if (!string.IsNullOrWhiteSpace(block.AnswerMarkdown))
            {
                return format == BlockCopyFormat.Markdown
                    ? block.AnswerMarkdown
                    : Markdown.ToPlainText(block.AnswerMarkdown, SearchManager.s_pipeline).Trim();
            }
            if (!string.IsNullOrWhiteSpace(block.AnswerHtml))
            {
                // Line breaks and closing block tags turn into newlines so that paragraphs stay
                // apart once the tags are stripped: "<p>a</p><p>b</p>" becomes "<p>a\n<p>b\n".
                string text = Regex.Replace(block.AnswerHtml, @"<br\s*/?>|</(p|div|li|h\d|pre)>", "\n", RegexOptions.IgnoreCase);
                // Tags are stripped before decoding, so encoded text such as "&lt;b&gt;" survives
                // as "<b>"; the example above ends as "a\nb".
                return WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", "")).Trim();
            }
            return block.SourceAi == "Gemini" ? HtmlLocalizationHelper.NoTextResponse : HtmlLocalizationHelper.NoResponse;
        }

        private static string Cut(string text, int charLimit, out bool cut)
        {
            // Only text longer than the limit is cut: a length equal to charLimit comes back whole
            // with cut false.
            cut = text.Length > charLimit;
            return cut ? text.Substring(0, charLimit) : text;
        }

        private static void AppendCutMark(StringBuilder html, bool cut)
        {
            // The mark is a localized string, encoded and added only after a part that was cut.
            if (cut)
                html.Append("<p class='cut'>").Append(WebUtility.HtmlEncode(Localizer.Get("block.truncated"))).Append("</p>\n");
        }
    }
}
