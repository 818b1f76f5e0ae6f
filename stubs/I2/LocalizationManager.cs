// Stand-in for I2 Localization (I2.Loc): the current language (kept in PlayerPrefs) and term lookup in Resources/I2Languages.csv.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        const string PrefKey = "I2 Language";
        const string DefaultLanguage = "English";

        static List<string> languages;                        // header columns after "Key"
        static Dictionary<string, List<string>> terms;         // term -> its row (column 0 = the key)

        public static string CurrentLanguage
        {
            get => PlayerPrefs.GetString(PrefKey, DefaultLanguage);
            set => PlayerPrefs.SetString(PrefKey, value);
        }

        // The text of the term in the current language; an unknown term (or an empty cell) gives the term itself.
        public static string GetTranslation(string term)
        {
            Load();
            int col = languages.IndexOf(CurrentLanguage) + 1;
            if (term != null && col > 0 && terms.TryGetValue(term, out var row) && col < row.Count && row[col].Length > 0)
                return row[col];
            return term;
        }

        static void Load()
        {
            if (terms != null) return;
            var rows = ParseCsv(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv")));
            languages = rows.Count > 0 ? rows[0].GetRange(1, rows[0].Count - 1) : new List<string>();
            terms = new Dictionary<string, List<string>>();
            for (int i = 1; i < rows.Count; i++)
                if (rows[i].Count > 0 && rows[i][0].Length > 0) terms[rows[i][0]] = rows[i];
        }

        // RFC 4180: fields separated by commas, quoted fields may hold commas, "" and line breaks.
        static List<List<string>> ParseCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false, any = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                    else quoted = false;
                    continue;
                }
                any = true;
                if (c == '"') quoted = true;
                else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
                else if (c == '\r') { }
                else if (c == '\n') { row.Add(field.ToString()); field.Clear(); rows.Add(row); row = new List<string>(); any = false; }
                else field.Append(c);
            }
            if (any) { row.Add(field.ToString()); rows.Add(row); }
            return rows;
        }
    }
}
