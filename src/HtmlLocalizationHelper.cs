/*
 * Produces localized text and ready-made HTML and JavaScript fragments for conversation bodies.
 * Strings come from Localizer by key. Anything placed inside a single-quoted JavaScript literal
 * goes through JsString first, and anything placed into HTML goes through WebUtility.HtmlEncode.
 * The full copy-button script and the search-result handler lines share the same click behaviour.
 * The handler lines are only a fragment, meant to be spliced into a script that already defines
 * btn, codeBlock and pre.
 */
using System;
using System.Net;
using System.Text;

namespace AIChatViewer
{
    /// <summary>Localized snippets and fragments used when building assistant/user HTML bodies.</summary>
    internal static class HtmlLocalizationHelper
    {
        /// <summary>
        /// Each property looks up its key on every read, so the text follows a later
        /// Localizer.Reload.
        /// </summary>
        public static string NoTitle => Localizer.Get("html.item.noTitle");
        public static string NoTextResponse => Localizer.Get("html.item.noTextResponse");
        public static string NoResponse => Localizer.Get("html.item.noResponse");
        public static string NoPrompt => Localizer.Get("html.item.noPrompt");
        public static string GeminiConversation => Localizer.Get("html.item.geminiConversation");

        /// <summary>Escapes a value for use inside single-quoted JavaScript string literals.</summary>
        public static string JsString(string value) =>
            (value ?? string.Empty)
                .Replace("\\", "\\\\")
                .Replace("'", "\\'")
                .Replace("\r", "")
                .Replace("\n", "\\n");

        /// <summary>DOMContentLoaded copy-button script for Gemini conversation bodies.</summary>
        public static string BuildCopyButtonDomReadyScript()
        {
            // The labels are escaped with JsString because they are spliced into single-quoted
            // JavaScript literals. JsString doubles backslashes before it escapes quotes, so the
            // backslash added before a quote is not doubled again. It also drops carriage returns
            // and turns newlines into \n, so a label it's becomes it\'s.
            string copy = JsString(Localizer.Get("html.copy.button"));
            string copied = JsString(Localizer.Get("html.copy.copied"));
            var sb = new StringBuilder();
            sb.AppendLine("<script>");
            sb.AppendLine("                document.addEventListener('DOMContentLoaded', () => {");
            // hljs is not defined here, so the page receiving this script must load highlight.js
            // before DOMContentLoaded fires, or this call throws and no copy buttons are added.
            sb.AppendLine("                hljs.configure({");
            sb.AppendLine("                    languages: ['csharp', 'cpp', 'c', 'java', 'php', 'go', 'ruby', 'kotlin', 'javascript', 'typescript', 'python', 'json', 'xml', 'css', 'sql', 'bash']");
            sb.AppendLine("                });");
            sb.AppendLine("                hljs.highlightAll();");
            sb.AppendLine();
            sb.AppendLine("                const preTags = document.querySelectorAll('pre');");
            sb.AppendLine("                preTags.forEach((pre) => {");
            sb.AppendLine("                    const codeBlock = pre.querySelector('code');");
            sb.AppendLine("                    const btn = document.createElement('button');");
            sb.AppendLine("                    btn.className = 'copy-btn';");
            sb.AppendLine($"                    btn.innerText = '{copy}';");
            sb.AppendLine("                    btn.addEventListener('click', () => {");
            // Copies the inner code element's text when the pre has one, otherwise the whole pre
            // text.
            sb.AppendLine("                        const textToCopy = codeBlock ? codeBlock.innerText : pre.innerText;");
            sb.AppendLine("                        navigator.clipboard.writeText(textToCopy).then(() => {");
            sb.AppendLine($"                            btn.innerText = '{copied}';");
            // The doubled braces in the interpolated string emit single braces, and after 2000 ms
            // the button label returns to the copy text.
            sb.AppendLine($"                            setTimeout(() => {{ btn.innerText = '{copy}'; }}, 2000);");
            sb.AppendLine("                        });");
            sb.AppendLine("                    });");
            sb.AppendLine("                    pre.appendChild(btn);");
            sb.AppendLine("                });");
            sb.AppendLine("            });");
            sb.AppendLine("        </script>");
            return sb.ToString();
        }

        /// <summary>Same as BuildCopyButtonDomReadyScript (kept for call-site clarity).</summary>
        public static string BuildGeminiCopyButtonDomReadyScript() => BuildCopyButtonDomReadyScript();

        /// <summary>Copy-button handler lines for search result bodies.</summary>
        public static string GetSearchCopyButtonJsLines()
        {
            // Only the click-handler body is returned, so the caller's script must already declare
            // btn, codeBlock and pre and must append btn itself. Lines end with CRLF, and the last
            // line has no trailing newline.
            string copy = JsString(Localizer.Get("html.copy.button"));
            string copied = JsString(Localizer.Get("html.copy.copied"));
            return
                $"                    btn.innerText = '{copy}';\r\n" +
                "                    btn.addEventListener('click', () => {\r\n" +
                "                        const textToCopy = codeBlock ? codeBlock.innerText : pre.innerText;\r\n" +
                "                        navigator.clipboard.writeText(textToCopy).then(() => {\r\n" +
                $"                            btn.innerText = '{copied}';\r\n" +
                $"                            setTimeout(() => {{ btn.innerText = '{copy}'; }}, 2000);\r\n" +
                "                        });\r\n" +
                "                    });";
        }

        public static string AttachmentFileName(string originalName, string fileId)
        {
            // A null or whitespace original name falls back to the file id, which is then placed
            // into the localized prefix template.
            string fileName = string.IsNullOrWhiteSpace(originalName) ? fileId : originalName;
            return Localizer.Format("html.attachment.fileNamePrefix", fileName);
        }

        public static string AttachmentNotBundledSpan(string fileName)
        {
            // The tooltip, label and file name are all HTML-encoded because they land in the
            // single-quoted title attribute and in element text.
            string tooltip = WebUtility.HtmlEncode(Localizer.Get("html.attachment.notBundledTooltip"));
            string label = WebUtility.HtmlEncode(Localizer.Get("html.attachment.notBundled"));
            string safeName = WebUtility.HtmlEncode(fileName);
            return $"<span style='color: #6c757d; background-color: #f8f9fa; border: 1px dashed #ccc; padding: 3px 8px; border-radius: 4px; font-weight: normal; font-size: 0.9em; display: inline-block; cursor: not-allowed; margin-right: 5px; margin-bottom: 5px;' title='{tooltip}'>📎 {safeName} {label}</span>";
        }

        /// <summary>ChatGPT image generation prompt block (markdown blockquote).</summary>
        public static string FormatImageGenPrompt(string prompt) =>
            Localizer.Format("html.chatGpt.imageGenPrompt", prompt.Replace("\n", "\n> "));
    }
}
