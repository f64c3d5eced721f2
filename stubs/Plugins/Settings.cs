// Stand-in for Plugin.Settings: the app's preferences, kept as key<TAB>value lines in <LocalStorage>/Settings.txt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);
        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    class FileSettings : ISettings
    {
        readonly object gate = new object();

        /// <summary>
        /// The real plugin keeps values in the platform's preferences store, not in a text file
        /// under local storage.
        /// </summary>
        static string FilePath => Path.Combine(PCLStorage.FileSystem.Current.LocalStorage.Path, "Settings.txt");

        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                string text;
                if (!read().TryGetValue(key, out text))
                    return defaultValue;
                return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// A null value removes the key, so the next read gives the default. Returns whether the
        /// stored value changed.
        /// </summary>
        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (gate)
            {
                var values = read();
                string old;
                values.TryGetValue(key, out old);
                string text = value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
                if (text == null)
                    values.Remove(key);
                else
                    values[key] = text;
                File.WriteAllLines(FilePath, values.Select(p => escape(p.Key) + "\t" + escape(p.Value)));
                return old != text;
            }
        }

        static Dictionary<string, string> read()
        {
            var values = new Dictionary<string, string>();
            var path = FilePath;
            if (!File.Exists(path))
                return values;
            foreach (var line in File.ReadAllLines(path))
            {
                int tab = line.IndexOf('\t');
                if (tab >= 0)
                    values[unescape(line.Substring(0, tab))] = unescape(line.Substring(tab + 1));
            }
            return values;
        }

        static string escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        static string unescape(string text)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    c = text[++i];
                    c = c == 't' ? '\t' : c == 'r' ? '\r' : c == 'n' ? '\n' : c;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
