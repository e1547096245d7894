/*
 * Shows a small modal dialog, built in code, that asks for a locale code and reports it without
 * applying it; the caller decides whether to pass it to Localizer.Reload.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AIChatViewer
{
    /// <summary>Debug prompt for switching the locale.</summary>
    internal static class LocaleDebugHelper
    {
        public static bool TryPromptLocale(out string localeCode)
        {
            localeCode = null;
            using (var dialog = new Form())
            {
                dialog.Text = "DEBUG: Switch Locale";
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.ClientSize = new Size(360, 120);
                dialog.MaximizeBox = false;
                dialog.MinimizeBox = false;

                // The label shows the locale actually loaded, while the box starts with the
                // requested one; the two differ when loading fell back to the default.
                var label = new Label
                {
                    Text = $"Locale code (loaded: {Localizer.CurrentLocale})",
                    Bounds = new Rectangle(12, 12, 336, 20)
                };
                var textBox = new TextBox
                {
                    Text = Localizer.RequestedLocale,
                    Bounds = new Rectangle(12, 36, 336, 25)
                };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(184, 72, 80, 28) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(268, 72, 80, 28) };
                dialog.Controls.AddRange(new Control[] { label, textBox, ok, cancel });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;

                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;

                // On OK the entered text is returned unchanged even when blank, but the result is
                // true only for non-blank input. Cancel or closing the dialog leaves localeCode
                // null.
                localeCode = textBox.Text;
                return !string.IsNullOrWhiteSpace(localeCode);
            }
        }
    }
}
