// Stand-in for the WebView2 control: Edge's WebView2 runtime exists only on Windows. It shows the
// text of the page it is given in a read-only text box, runs no script, and answers the two
// DevTools calls the project makes (viewport and screenshot) with a PNG of the page's text.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    /// <summary>Stand-in control: shows the page's text instead of rendering it.</summary>
    public class WebView2 : Control
    {
        private readonly TextBox _textBox = new TextBox
        {
            Multiline = true,
            ReadOnly = true,
            ScrollBars = ScrollBars.Vertical,
            Dock = DockStyle.Fill,
            BackColor = Color.White
        };

        public WebView2()
        {
            Controls.Add(_textBox);
        }

        public CoreWebView2 CoreWebView2 { get; private set; }

        public Color DefaultBackgroundColor { get; set; } = Color.White;

        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null)
        {
            if (CoreWebView2 == null)
                CoreWebView2 = new CoreWebView2();
            return Task.CompletedTask;
        }

        public void NavigateToString(string htmlContent)
        {
            string text = PageText(htmlContent);
            _textBox.Text = text.Replace("\r\n", "\n").Replace("\n", "\r\n");
            if (CoreWebView2 != null)
                CoreWebView2.PageText = text;
            NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs(true));
        }

        /// <summary>No script engine here: every script answers null.</summary>
        public Task<string> ExecuteScriptAsync(string javaScript) => Task.FromResult<string>(null);

        /// <summary>The page without scripts, styles and markup, entities decoded.</summary>
        internal static string PageText(string html)
        {
            string text = Regex.Replace(html ?? "", @"<(script|style|head)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<br\s*/?>|</(p|div|h\d|li|pre|tr)>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]*>", "");
            text = WebUtility.HtmlDecode(text);
            return Regex.Replace(text, @"\n\s*\n(\s*\n)+", "\n\n").Trim();
        }
    }
}

namespace Microsoft.Web.WebView2.Core
{
    /// <summary>Stand-in: nothing to configure without a runtime.</summary>
    public class CoreWebView2Environment
    {
    }

    /// <summary>Stand-in settings; the values are kept and have no effect.</summary>
    public class CoreWebView2Settings
    {
        public bool AreDefaultContextMenusEnabled { get; set; } = true;
        public bool IsStatusBarEnabled { get; set; } = true;
    }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        public CoreWebView2NavigationCompletedEventArgs(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        public bool IsSuccess { get; }
    }

    /// <summary>Stand-in core: answers the viewport and screenshot DevTools calls.</summary>
    public class CoreWebView2
    {
        private int _width = 1000;
        private int _height = 600;
        private int _scale = 1;

        public CoreWebView2Settings Settings { get; } = new CoreWebView2Settings();

        internal string PageText { get; set; } = "";

        public Task<string> CallDevToolsProtocolMethodAsync(string methodName, string parametersAsJson)
        {
            if (methodName == "Emulation.setDeviceMetricsOverride")
            {
                _width = ReadNumber(parametersAsJson, "width", _width);
                _height = ReadNumber(parametersAsJson, "height", _height);
                _scale = ReadNumber(parametersAsJson, "deviceScaleFactor", _scale);
            }
            else if (methodName == "Page.captureScreenshot")
            {
                return Task.FromResult("{\"data\":\"" + Convert.ToBase64String(Capture()) + "\"}");
            }
            return Task.FromResult("{}");
        }

        /// <summary>A PNG of the viewport times the scale: the page's text drawn on white.</summary>
        private byte[] Capture()
        {
            using (var bitmap = new Bitmap(_width * _scale, _height * _scale))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 14 * _scale, GraphicsUnit.Pixel))
            using (var stream = new MemoryStream())
            {
                graphics.Clear(Color.White);
                var bounds = new RectangleF(16 * _scale, 16 * _scale, bitmap.Width - 32 * _scale, bitmap.Height - 32 * _scale);
                graphics.DrawString(PageText, font, Brushes.Black, bounds);
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        private static int ReadNumber(string json, string name, int fallback)
        {
            var match = Regex.Match(json ?? "", "\"" + name + "\"\\s*:\\s*([0-9.]+)");
            return match.Success ? (int)double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) : fallback;
        }
    }
}
