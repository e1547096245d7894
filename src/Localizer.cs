/*
 * Holds the active UI strings as a flat dictionary of dotted keys and switches the process culture
 * to match. Initialize picks the locale from the LocaleEnvVar environment variable or the OS UI
 * language, while Reload takes an explicit code. Both clear the table, try the requested locale,
 * fall back to en, and throw if neither loads. A locale is read from locale/<code>.json beside the
 * executable first and from an embedded resource second. Reads and loads share one lock, so
 * readers wait while a reload runs.
 */
using System;
using System.Reflection;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace AIChatViewer
{
    public static class Localizer
    {
        /// <summary>
        /// Starts as en, so lookups before Initialize report that code; until a file loads, every
        /// Get returns its key.
        /// </summary>
        public static string CurrentLocale { get; private set; } = "en";
        public static string RequestedLocale { get; private set; } = "en";
        public const string FallbackLocale = "en";
        public const string LocaleEnvVar = "RECOLLECTVIEWER_LOCALE";

        public static string LocaleDirectory => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "locale");
        private static readonly Dictionary<string, object> Strings = new Dictionary<string, object>(StringComparer.Ordinal);
        private static readonly object SyncRoot = new object();

        public static void Initialize()
        {
            lock (SyncRoot)
            {
                Strings.Clear();
                RequestedLocale = ResolveRequestedLocale();
                // When the requested code is already en, a failed first load goes straight to the
                // exception instead of retrying the same file.
                if (TryLoadLocale(RequestedLocale))
                {
                    CurrentLocale = RequestedLocale;
                }
                else if (!string.Equals(RequestedLocale, FallbackLocale, StringComparison.OrdinalIgnoreCase)
                    && TryLoadLocale(FallbackLocale))
                {
                    CurrentLocale = FallbackLocale;
                }
                else
                {
                    throw new InvalidOperationException($"Locale file not found for '{RequestedLocale}' or fallback '{FallbackLocale}'.");
                }

                ApplyCulture();
            }
        }

        /// <summary>Reloads the strings for the given locale code, falling back to the default locale.</summary>
        public static void Reload(string localeCode)
        {
            lock (SyncRoot)
            {
                Strings.Clear();
                RequestedLocale = NormalizeLocaleCode(localeCode);
                if (TryLoadLocale(RequestedLocale))
                {
                    CurrentLocale = RequestedLocale;
                }
                else if (TryLoadLocale(FallbackLocale))
                {
                    CurrentLocale = FallbackLocale;
                }
                else
                {
                    throw new InvalidOperationException($"Locale file not found for '{RequestedLocale}' or fallback '{FallbackLocale}'.");
                }

                ApplyCulture();
            }
        }

        public static string Get(string key)
        {
            // A missing key returns the key itself, so untranslated text shows up as its key.
            // Non-string values such as JSON numbers go through Convert.ToString, and a JSON null
            // yields an empty string.
            if (TryGetValue(key, out var value))
                return value as string ?? Convert.ToString(value);
            return key;
        }

        public static string Format(string key, params object[] args)
        {
            // Placeholders are filled using invariant culture, so numbers in args format the same
            // whatever locale is active.
            return string.Format(CultureInfo.InvariantCulture, Get(key), args);
        }

        public static IReadOnlyList<string> GetStringList(string key)
        {
            // FlattenToken stores arrays as List<string>; a key holding a scalar, or no key at
            // all, yields an empty list.
            if (!TryGetValue(key, out var value))
                return Array.Empty<string>();

            if (value is string[] arr)
                return arr;
            if (value is List<string> list)
                return list;
            if (value is JArray jarr)
                return jarr.ToObject<List<string>>() ?? new List<string>();

            return Array.Empty<string>();
        }

        public static bool Exists(string key)
        {
            return TryGetValue(key, out _);
        }

        private static bool TryGetValue(string key, out object value)
        {
            lock (SyncRoot)
            {
                return Strings.TryGetValue(key, out value);
            }
        }

        private static string ResolveRequestedLocale()
        {
            string envOverride = Environment.GetEnvironmentVariable(LocaleEnvVar);
            if (!string.IsNullOrWhiteSpace(envOverride))
                return NormalizeLocaleCode(envOverride);

            // With no override, only the two-letter language of the UI culture is used, so ja-JP
            // requests ja.
            return NormalizeLocaleCode(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
        }

        private static string NormalizeLocaleCode(string code)
        {
            // Blank input becomes en; otherwise the code is trimmed and lower-cased, so ' JA '
            // becomes ja.
            if (string.IsNullOrWhiteSpace(code))
                return FallbackLocale;
            return code.Trim().ToLowerInvariant();
        }

        private static bool TryLoadLocale(string localeCode)
        {
            // A file beside the executable is checked first, so it overrides the embedded resource
            // of the same code.
            var filePath = Path.Combine(LocaleDirectory, localeCode + ".json");
            if (File.Exists(filePath))
            {
                LoadFromJson(File.ReadAllText(filePath));
                return true;
            }

            string resourceName = "AIChatViewer.locale." + localeCode + ".json";
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                    return false;
                using (var reader = new StreamReader(stream))
                {
                    LoadFromJson(reader.ReadToEnd());
                }
                return true;
            }
        }

        private static void LoadFromJson(string json)
        {
            // Malformed JSON makes the parser throw, while empty text parses to null and is
            // reported here.
            var root = JsonConvert.DeserializeObject<JToken>(json);
            if (root == null)
                throw new InvalidOperationException("Locale JSON is empty or invalid.");

            // The table is replaced only after the whole tree has been flattened.
            var flattened = new Dictionary<string, object>(StringComparer.Ordinal);
            FlattenToken(root, string.Empty, flattened);
            Strings.Clear();
            foreach (var kvp in flattened)
                Strings[kvp.Key] = kvp.Value;
        }

        private static void FlattenToken(JToken token, string prefix, Dictionary<string, object> result)
        {
            // Object names join with dots, so {"html":{"copy":{"button":"Copy"}}} stores Copy
            // under html.copy.button. Arrays become string lists, and scalars keep their raw
            // value.
            if (token is JObject obj)
            {
                foreach (var property in obj.Properties())
                {
                    string nextPrefix = string.IsNullOrEmpty(prefix) ? property.Name : prefix + "." + property.Name;
                    FlattenToken(property.Value, nextPrefix, result);
                }
                return;
            }

            if (token is JArray arr)
            {
                result[prefix] = arr.ToObject<List<string>>() ?? new List<string>();
                return;
            }

            if (token is JValue value)
            {
                result[prefix] = value.Value;
            }
        }

        private static void ApplyCulture()
        {
            CultureInfo culture;
            try
            {
                // CreateSpecificCulture turns a neutral code such as ja into a specific culture
                // such as ja-JP. If that fails, the neutral culture is tried, then en.
                culture = CultureInfo.CreateSpecificCulture(CurrentLocale);
            }
            catch (CultureNotFoundException)
            {
                try
                {
                    culture = CultureInfo.GetCultureInfo(CurrentLocale);
                }
                catch (CultureNotFoundException)
                {
                    culture = CultureInfo.GetCultureInfo(FallbackLocale);
                }
            }
            System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            // Setting the defaults as well makes threads started later use the same culture, which
            // affects current-culture parsing such as the number check in the ListView sorter.
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
        }
    }
}
