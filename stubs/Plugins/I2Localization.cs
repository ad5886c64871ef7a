// Replacement for I2 Localization: terms read from CSV (the I2Languages resource and imported sources), current language, Localize on Text.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public enum eSpreadsheetUpdateMode
    {
        None,
        Replace,
        Merge,
        AddNewTerms
    }

    // Terms by key, one translation per language column.
    internal sealed class TermTable
    {
        internal readonly List<string> languages = new List<string>();
        internal readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();

        internal int LanguageIndex(string language)
        {
            for (int i = 0; i < languages.Count; i++)
            {
                if (string.Equals(languages[i], language, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        internal bool TryGet(string term, string language, out string translation)
        {
            translation = null;
            string[] row;
            if (term == null || !terms.TryGetValue(term, out row))
            {
                return false;
            }
            int index = LanguageIndex(language);
            if (index >= 0 && index < row.Length && !string.IsNullOrEmpty(row[index]))
            {
                translation = row[index];
                return true;
            }
            // A missing translation falls back to the first language that has one.
            foreach (string value in row)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    translation = value;
                    return true;
                }
            }
            translation = string.Empty;
            return true;
        }

        internal string Import(string category, string csv, eSpreadsheetUpdateMode mode, char separator)
        {
            if (mode == eSpreadsheetUpdateMode.None)
            {
                return string.Empty;
            }
            List<List<string>> rows = ParseCsv(csv ?? string.Empty, separator);
            if (rows.Count == 0 || rows[0].Count < 2)
            {
                return "Bad CSV: no header with languages";
            }
            List<string> header = rows[0];
            int firstLanguage = 1;
            while (firstLanguage < header.Count &&
                (header[firstLanguage].Trim().Equals("Type", StringComparison.OrdinalIgnoreCase) ||
                 header[firstLanguage].Trim().Equals("Desc", StringComparison.OrdinalIgnoreCase)))
            {
                firstLanguage++;
            }
            if (mode == eSpreadsheetUpdateMode.Replace)
            {
                languages.Clear();
                terms.Clear();
            }
            // Column of each CSV language in this table's language list.
            var columns = new int[header.Count];
            for (int c = firstLanguage; c < header.Count; c++)
            {
                string name = header[c].Trim();
                if (name.Length == 0)
                {
                    columns[c] = -1;
                    continue;
                }
                int index = LanguageIndex(name);
                if (index < 0)
                {
                    languages.Add(name);
                    index = languages.Count - 1;
                }
                columns[c] = index;
            }
            for (int r = 1; r < rows.Count; r++)
            {
                List<string> fields = rows[r];
                if (fields.Count == 0 || string.IsNullOrEmpty(fields[0].Trim()))
                {
                    continue;
                }
                string key = fields[0].Trim();
                if (!string.IsNullOrEmpty(category))
                {
                    key = category + "/" + key;
                }
                string[] row;
                bool exists = terms.TryGetValue(key, out row);
                if (exists && mode == eSpreadsheetUpdateMode.AddNewTerms)
                {
                    continue;
                }
                var values = new string[languages.Count];
                if (exists)
                {
                    Array.Copy(row, values, Math.Min(row.Length, values.Length));
                }
                for (int c = firstLanguage; c < header.Count && c < fields.Count; c++)
                {
                    if (columns[c] >= 0)
                    {
                        values[columns[c]] = fields[c];
                    }
                }
                terms[key] = values;
            }
            return string.Empty;
        }

        // Fields split by the separator; a quoted field may hold separators, line breaks and doubled quotes.
        static List<List<string>> ParseCsv(string text, char separator)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            bool any = false;
            int i = 0;
            if (text.Length > 0 && text[0] == '\uFEFF')
            {
                i = 1;
            }
            for (; i < text.Length; i++)
            {
                char ch = text[i];
                if (quoted)
                {
                    if (ch == '"')
                    {
                        if (i + 1 < text.Length && text[i + 1] == '"')
                        {
                            field.Append('"');
                            i++;
                        }
                        else
                        {
                            quoted = false;
                        }
                    }
                    else
                    {
                        field.Append(ch);
                    }
                    continue;
                }
                if (ch == '"')
                {
                    quoted = true;
                    any = true;
                }
                else if (ch == separator)
                {
                    row.Add(field.ToString());
                    field.Clear();
                    any = true;
                }
                else if (ch == '\r' || ch == '\n')
                {
                    if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    if (any || field.Length > 0)
                    {
                        row.Add(field.ToString());
                        rows.Add(row);
                    }
                    row = new List<string>();
                    field.Clear();
                    any = false;
                }
                else
                {
                    field.Append(ch);
                    any = true;
                }
            }
            if (any || field.Length > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }

    public static partial class LocalizationManager
    {
        static TermTable resourceTable;
        static string currentLanguage;
        internal static readonly List<LanguageSource> sources = new List<LanguageSource>();
        internal static readonly List<Localize> localizers = new List<Localize>();

        static LocalizationManager()
        {
            Engine.Resetting += () =>
            {
                resourceTable = null;
                currentLanguage = null;
                sources.Clear();
                localizers.Clear();
            };
        }

        public static string CurrentLanguage
        {
            get
            {
                InitializeIfNeeded();
                return currentLanguage;
            }
            set
            {
                InitializeIfNeeded();
                string supported = GetSupportedLanguage(value);
                if (string.IsNullOrEmpty(supported))
                {
                    Debug.LogWarning("I2 Localization: language not in the sources: " + value);
                    return;
                }
                if (currentLanguage != supported)
                {
                    currentLanguage = supported;
                    LocalizeAll();
                }
            }
        }

        public static void LocalizeAll()
        {
            foreach (Localize localize in localizers.ToArray())
            {
                if (localize == null)
                {
                    localizers.Remove(localize);
                    continue;
                }
                localize.OnLocalize();
            }
        }

        internal static bool TryGetTranslation(string term, out string translation)
        {
            InitializeIfNeeded();
            foreach (LanguageSource source in sources)
            {
                if (source != null && source.table.TryGet(term, currentLanguage, out translation))
                {
                    return true;
                }
            }
            return ResourceTable.TryGet(term, currentLanguage, out translation);
        }

        static TermTable ResourceTable
        {
            get
            {
                if (resourceTable == null)
                {
                    resourceTable = new TermTable();
                    // Here I2Languages is read as a CSV text asset, unlike I2 Localization, which
                    // keeps its global terms in a language-source asset under Resources.
                    TextAsset asset = Resources.Load("I2Languages") as TextAsset;
                    if (asset == null)
                    {
                        Debug.LogWarning("I2 Localization: no I2Languages resource");
                    }
                    else
                    {
                        string error = resourceTable.Import(string.Empty, asset.text, eSpreadsheetUpdateMode.Replace, ',');
                        if (!string.IsNullOrEmpty(error))
                        {
                            Debug.LogError("I2 Localization: " + error);
                        }
                    }
                }
                return resourceTable;
            }
        }

        static List<string> AllLanguages()
        {
            var list = new List<string>();
            foreach (LanguageSource source in sources)
            {
                if (source == null)
                {
                    continue;
                }
                foreach (string language in source.table.languages)
                {
                    if (!list.Exists(l => string.Equals(l, language, StringComparison.OrdinalIgnoreCase)))
                    {
                        list.Add(language);
                    }
                }
            }
            foreach (string language in ResourceTable.languages)
            {
                if (!list.Exists(l => string.Equals(l, language, StringComparison.OrdinalIgnoreCase)))
                {
                    list.Add(language);
                }
            }
            return list;
        }

        // The exact name, else the name without its region part ("zh_TW" gives "zh").
        static string GetSupportedLanguage(string language)
        {
            if (string.IsNullOrEmpty(language))
            {
                return null;
            }
            List<string> all = AllLanguages();
            string found = all.Find(l => string.Equals(l, language, StringComparison.OrdinalIgnoreCase));
            if (found != null)
            {
                return found;
            }
            int cut = language.IndexOfAny(new[] { '_', '-' });
            if (cut > 0)
            {
                string baseName = language.Substring(0, cut);
                return all.Find(l => string.Equals(l, baseName, StringComparison.OrdinalIgnoreCase));
            }
            return null;
        }

        // The start-up language: the device language when the sources have it, else the first language.
        static void InitializeIfNeeded()
        {
            if (currentLanguage != null)
            {
                return;
            }
            List<string> all = AllLanguages();
            string device = GetSupportedLanguage(DeviceLanguageCode());
            currentLanguage = device ?? (all.Count > 0 ? all[0] : string.Empty);
        }

        static string DeviceLanguageCode()
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    return "zh";
                case SystemLanguage.ChineseTraditional:
                    return "zh_TW";
                case SystemLanguage.English:
                    return "en";
                case SystemLanguage.Spanish:
                    return "es";
                case SystemLanguage.Korean:
                    return "ko";
                case SystemLanguage.Japanese:
                    return "ja";
                case SystemLanguage.German:
                    return "de";
                case SystemLanguage.French:
                    return "fr";
                case SystemLanguage.Italian:
                    return "it";
                case SystemLanguage.Russian:
                    return "ru";
                case SystemLanguage.Portuguese:
                    return "pt";
                default:
                    return Application.systemLanguage.ToString();
            }
        }
    }

    public partial class LanguageSource : MonoBehaviour
    {
        internal TermTable table = new TermTable();

        protected internal override void OnAdded()
        {
            base.OnAdded();
            if (!LocalizationManager.sources.Contains(this))
            {
                LocalizationManager.sources.Add(this);
            }
        }

        protected internal override void OnCloned(UnityEngine.Object original)
        {
            base.OnCloned(original);
            table = new TermTable();
            LanguageSource from = original as LanguageSource;
            if (from != null)
            {
                table.languages.AddRange(from.table.languages);
                foreach (KeyValuePair<string, string[]> pair in from.table.terms)
                {
                    table.terms[pair.Key] = (string[])pair.Value.Clone();
                }
            }
            if (!LocalizationManager.sources.Contains(this))
            {
                LocalizationManager.sources.Add(this);
            }
        }

        void OnDestroy()
        {
            LocalizationManager.sources.Remove(this);
        }

        // Reads the terms of a CSV (first column the term, one column per language); returns an error text or "".
        public string Import_CSV(string Category, string CSVstring, eSpreadsheetUpdateMode UpdateMode = eSpreadsheetUpdateMode.Replace, char Separator = ',')
        {
            return table.Import(Category, CSVstring, UpdateMode, Separator);
        }
    }

    public partial class Localize : MonoBehaviour
    {
        public string mTerm = string.Empty;
        public string mTermSecondary = string.Empty;

        public string Term
        {
            get { return mTerm; }
            set { SetTerm(value); }
        }

        protected internal override void OnAdded()
        {
            base.OnAdded();
            Register();
        }

        protected internal override void OnCloned(UnityEngine.Object original)
        {
            base.OnCloned(original);
            Register();
        }

        void Register()
        {
            if (!LocalizationManager.localizers.Contains(this))
            {
                LocalizationManager.localizers.Add(this);
            }
        }

        void OnEnable()
        {
            OnLocalize();
        }

        void OnDestroy()
        {
            LocalizationManager.localizers.Remove(this);
        }

        public void SetTerm(string primary)
        {
            SetTerm(primary, null);
        }

        public void SetTerm(string primary, string secondary)
        {
            if (!string.IsNullOrEmpty(primary))
            {
                mTerm = primary;
            }
            if (!string.IsNullOrEmpty(secondary))
            {
                mTermSecondary = secondary;
            }
            OnLocalize();
        }

        // Shows the term's translation for the current language on the Text beside it.
        public void OnLocalize()
        {
            if (string.IsNullOrEmpty(mTerm))
            {
                return;
            }
            string translation;
            if (!LocalizationManager.TryGetTranslation(mTerm, out translation))
            {
                Debug.LogWarning("I2 Localization: missing term " + mTerm);
                return;
            }
            // Only a UI Text on the same object gets the translation, unlike I2's Localize, which
            // also drives other kinds of component.
            Text label = GetComponent<Text>();
            if (label != null)
            {
                label.text = translation;
            }
        }
    }
}
