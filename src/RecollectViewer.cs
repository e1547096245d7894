/*
 * Defines the option enums for search, block copy and AI target selection, and renders a
 * conversation block to a PNG share card. The renderer hosts a WebView2 in a form placed off
 * screen. It asks BlockCopyExporter for card HTML at shrinking character limits and measures the
 * laid-out card with script until it fits the mode's height cap. It then resizes the DevTools
 * viewport to that height, captures a screenshot over the DevTools protocol and writes the decoded
 * bytes to the file. Each step is awaited in order, because measuring and capturing read the page
 * and viewport set just before.
 */
using Markdig;
using Markdig.Extensions.Tables;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace AIChatViewer
{
    #region Highlight Definitions
    public enum SearchTargetType
    {
        Both = 0,
        /// <summary>
        /// ExchangeOnly shares the value 0 with Both, so comparisons and switches cannot tell the
        /// two names apart.
        /// </summary>
        ExchangeOnly = Both,
        PromptOnly = 1,
        ResponseOnly = 2
    }

    public enum BlockCopyScope
    {
        PromptAndAnswer = 0,
        PromptOnly = 1,
        AnswerOnly = 2
    }

    public enum BlockCopyFormat
    {
        Markdown = 0,
        PlainText = 1
    }

    public enum BlockCopyOutput
    {
        Clipboard = 0,
        File = 1,
        Png = 2
    }

    public enum BlockCopyPngMode
    {
        /// <summary>
        /// The renderer treats every value other than Full as Social, including integers cast in
        /// from outside the defined range.
        /// </summary>
        Social = 0,
        Full = 1
    }

    internal static class SharePngRenderer
    {
        /// <summary>
        /// Used as both the HTML card width and the viewport width; the scale factor multiplies it
        /// into image pixels, so a social card comes out 2000 pixels wide.
        /// </summary>
        private const int CardWidth = 1000;
        private const int SocialMaxHeight = 2600;
        private const int FullMaxHeight = 4000;
        private const int SocialScale = 2;
        private const int FullScale = 1;
        /// <summary>
        /// Tried in order from longest to shortest until the measured card fits; if none fits, the
        /// last limit's HTML stays loaded and its height is clamped.
        /// </summary>
        private static readonly int[] SocialCharLimitSteps = new[] { 2000, 1200, 700, 400 };
        private static readonly int[] FullCharLimitSteps = new[] { 80000, 40000, 20000, 10000 };

        public static async System.Threading.Tasks.Task RenderToFileAsync(
            ConversationBlock block,
            BlockCopyScope scope,
            string filePath,
            BlockCopyPngMode pngMode)
        {
            if (block == null) throw new ArgumentNullException(nameof(block));
            if (string.IsNullOrWhiteSpace(filePath)) throw new ArgumentNullException(nameof(filePath));

            bool social = pngMode != BlockCopyPngMode.Full;
            int maxHeight = social ? SocialMaxHeight : FullMaxHeight;
            int scale = social ? SocialScale : FullScale;
            int[] charLimitSteps = social ? SocialCharLimitSteps : FullCharLimitSteps;

            // The far negative location keeps the form out of sight, while Show still gives the
            // WebView2 a window to create its browser in.
            using (var host = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.Manual,
                Location = new Point(-30000, -30000),
                ClientSize = new Size(CardWidth, 600)
            })
            using (var webView = new WebView2 { Dock = DockStyle.Fill })
            {
                host.Controls.Add(webView);
                try
                {
                    host.Show();

                    await webView.EnsureCoreWebView2Async(environment: null);
                    var core = webView.CoreWebView2;
                    webView.DefaultBackgroundColor = Color.White;
                    core.Settings.AreDefaultContextMenusEnabled = false;
                    core.Settings.IsStatusBarEnabled = false;
                    await HideScrollbarsAsync(core);

                    // Social example: 2000 chars measures 3100 (over 2600), 1200 chars measures
                    // 2400, so the loop stops with height 2400.
                    int height = maxHeight;
                    // Long answers overflow the card; progressively truncate the captured copy until it fits.
                    foreach (var charLimit in charLimitSteps)
                    {
                        string html = BlockCopyExporter.BuildShareCardHtml(block, scope, CardWidth, charLimit);
                        await NavigateAsync(webView, html);
                        await SetViewportAsync(core, CardWidth, 600, scale);
                        height = await MeasureHeightAsync(webView);
                        if (height <= maxHeight) break;
                    }
                    // Bounds the height to 200..maxHeight, so a 3100 result after the last step
                    // becomes 2600 in social mode and a 90 result becomes 200.
                    height = Math.Max(200, Math.Min(height, maxHeight));

                    // The final viewport matches the card height, so the capture is exactly
                    // card-sized; at scale 2 a 1000x2400 card gives a 2000x4800 image.
                    await SetViewportAsync(core, CardWidth, height, scale);
                    // The short pause lets the page lay out again at the new viewport height
                    // before the screenshot is taken.
                    await System.Threading.Tasks.Task.Delay(150);
                    byte[] png = await CaptureAsync(core);
                    File.WriteAllBytes(filePath, png);
                }
                finally
                {
                    // Closing in finally tears down the hidden form even when initialisation,
                    // measuring or capture throws; the using blocks then dispose both controls.
                    host.Close();
                }
            }
        }

        private static async System.Threading.Tasks.Task NavigateAsync(WebView2 webView, string html)
        {
            var completed = new System.Threading.Tasks.TaskCompletionSource<bool>();
            EventHandler<CoreWebView2NavigationCompletedEventArgs> handler =
                (_, e) => { completed.TrySetResult(e.IsSuccess); };
            webView.NavigationCompleted += handler;
            try
            {
                webView.NavigateToString(html);
                await completed.Task;
            }
            finally
            {
                // The render loop navigates the same control several times, so each attempt
                // removes its handler instead of leaving one per navigation attached.
                webView.NavigationCompleted -= handler;
            }

            // Let the fonts finish loading so the capture metrics match the displayed card.
            await webView.ExecuteScriptAsync("document.fonts ? document.fonts.ready.then(() => true) : true");
            await System.Threading.Tasks.Task.Delay(120);
        }

        private static async System.Threading.Tasks.Task SetViewportAsync(CoreWebView2 core, int width, int height, int scale)
        {
            // Braces are doubled to emit literal JSON braces, and InvariantCulture keeps locale
            // digit grouping out of the numbers.
            string parameters = string.Format(
                CultureInfo.InvariantCulture,
                "{{\"width\":{0},\"height\":{1},\"deviceScaleFactor\":{2},\"mobile\":false}}",
                width,
                height,
                scale);
            await core.CallDevToolsProtocolMethodAsync("Emulation.setDeviceMetricsOverride", parameters);
        }

        // Keep WebView2 scrollbars out of the capture image.
        private static async System.Threading.Tasks.Task HideScrollbarsAsync(CoreWebView2 core)
        {
            try
            {
                // Any failure here is swallowed, so rendering continues and scrollbars may simply
                // appear in the image.
                await core.CallDevToolsProtocolMethodAsync("Emulation.setScrollbarsHidden", "{\"hidden\":true}");
            }
            catch
            {
            }
        }

        private static async System.Threading.Tasks.Task<byte[]> CaptureAsync(CoreWebView2 core)
        {
            // The DevTools reply is a JSON object whose "data" field holds the PNG as base64.
            string response = await core.CallDevToolsProtocolMethodAsync(
                "Page.captureScreenshot",
                "{\"format\":\"png\",\"captureBeyondViewport\":true}");
            var json = Newtonsoft.Json.Linq.JObject.Parse(response);
            string data = json["data"]?.ToString();
            if (string.IsNullOrEmpty(data)) throw new InvalidOperationException("The share image could not be captured.");
            return Convert.FromBase64String(data);
        }

        // Measure the actual card with browser layout, not an estimate.
        private static async System.Threading.Tasks.Task<int> MeasureHeightAsync(WebView2 webView)
        {
            // Without a .card element the whole document height is used; otherwise the card's
            // margins are added, because the bounding rectangle excludes them.
            string result = await webView.ExecuteScriptAsync(
                "(function () {\r\n" +
                "    var card = document.querySelector('.card');\r\n" +
                "    if (!card) return Math.ceil(document.documentElement.scrollHeight);\r\n" +
                "    var style = window.getComputedStyle(card);\r\n" +
                "    var margins = parseFloat(style.marginTop) + parseFloat(style.marginBottom);\r\n" +
                "    return Math.ceil(card.getBoundingClientRect().height + margins);\r\n" +
                "})()");
            // ExecuteScriptAsync returns JSON text, so surrounding quotes are trimmed in case the
            // number arrives as a string.
            string token = result?.Trim('"');
            if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out double measured) &&
                measured > 0)
            {
                return (int)Math.Ceiling(measured);
            }
            // A failed or non-positive measurement yields 2600, which is at most both height caps,
            // so the loop stops at its first limit in either mode.
            return SocialMaxHeight;
        }
    }

    public enum AITargetType
    {
        All = 0,
        /// <summary>
        /// None has the same value 0 as All, so a check for one also matches the other.
        /// </summary>
        None = All,
        ChatGPT = 1,
        Gemini = 2,
        Claude = 3
    }
    #endregion
}
