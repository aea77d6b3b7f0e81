// Stand-in for app data and resources (Windows.Storage, Windows.ApplicationModel.Resources): settings kept as JSON in the local folder, strings read from .resw files.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Xml.Linq;
using Windows.Foundation.Collections;

namespace Windows.Storage
{
    public sealed class ApplicationData
    {
        static readonly Lazy<ApplicationData> _current = new Lazy<ApplicationData>(() => new ApplicationData());

        ApplicationData()
        {
            var root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            if (string.IsNullOrEmpty(root)) root = Path.GetTempPath();
            var dir = Path.Combine(root, Assembly.GetEntryAssembly()?.GetName().Name ?? "Windows");
            Directory.CreateDirectory(dir);
            LocalFolder = new StorageFolder(dir);
            LocalSettings = new ApplicationDataContainer(new SettingsValues(Path.Combine(dir, "settings.json")));
        }

        public static ApplicationData Current => _current.Value;

        /// <summary>LocalApplicationData/&lt;entry assembly name&gt;/</summary>
        public StorageFolder LocalFolder { get; }
        public ApplicationDataContainer LocalSettings { get; }
    }

    public sealed class ApplicationDataContainer
    {
        internal ApplicationDataContainer(IPropertySet values) { Values = values; }
        public IPropertySet Values { get; }
    }

    /// <summary>The settings values, written through to a JSON file (type name and invariant text of each value).</summary>
    sealed class SettingsValues : IPropertySet
    {
        readonly string _file;
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal SettingsValues(string file)
        {
            _file = file;
            if (!File.Exists(file)) return;
            foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)))
                _values[pair.Key] = pair.Value[0] == "String" ? pair.Value[1]
                    : Convert.ChangeType(pair.Value[1], Type.GetType("System." + pair.Value[0]), CultureInfo.InvariantCulture);
        }

        void Save()
        {
            var data = _values.ToDictionary(p => p.Key, p => new[] { p.Value.GetType().Name, Convert.ToString(p.Value, CultureInfo.InvariantCulture) });
            File.WriteAllText(_file, JsonSerializer.Serialize(data));
        }

        /// <summary>A missing key reads as null.</summary>
        public object this[string key]
        {
            get { lock (_values) return _values.TryGetValue(key, out var v) ? v : null; }
            set
            {
                // Anything but strings and primitive types throws here, while UWP settings also
                // store DateTimeOffset, Guid, TimeSpan, arrays and composite values.
                if (value != null && !(value is string || value.GetType().IsPrimitive))
                    throw new ArgumentException("Unsupported settings value type: " + value.GetType());
                lock (_values) { _values[key] = value; Save(); }
            }
        }

        public bool Remove(string key) { lock (_values) { var r = _values.Remove(key); if (r) Save(); return r; } }
        public void Add(string key, object value) { lock (_values) if (_values.ContainsKey(key)) throw new ArgumentException(key); this[key] = value; }
        public bool ContainsKey(string key) { lock (_values) return _values.ContainsKey(key); }
        public bool TryGetValue(string key, out object value) { lock (_values) return _values.TryGetValue(key, out value); }
        public void Clear() { lock (_values) { _values.Clear(); Save(); } }
        public int Count { get { lock (_values) return _values.Count; } }
        public ICollection<string> Keys { get { lock (_values) return _values.Keys.ToList(); } }
        public ICollection<object> Values { get { lock (_values) return _values.Values.ToList(); } }
        public bool IsReadOnly => false;
        public void Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);
        public bool Contains(KeyValuePair<string, object> item) { lock (_values) return ((ICollection<KeyValuePair<string, object>>)_values).Contains(item); }
        public bool Remove(KeyValuePair<string, object> item) => Contains(item) && Remove(item.Key);
        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) { lock (_values) ((ICollection<KeyValuePair<string, object>>)_values).CopyTo(array, arrayIndex); }
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() { lock (_values) return _values.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class StorageFolder
    {
        internal StorageFolder(string path) { Path = path; }
        public string Path { get; }
    }
}

namespace Windows.ApplicationModel.Resources
{
    /// <summary>Reads Strings/&lt;UI culture&gt;/Resources.resw beside the program, falling back to en-US.</summary>
    public sealed class ResourceLoader
    {
        static readonly ConcurrentDictionary<string, Dictionary<string, string>> _files = new ConcurrentDictionary<string, Dictionary<string, string>>();

        static Dictionary<string, string> Load(string culture) => _files.GetOrAdd(culture, c =>
        {
            // Strings come from .resw XML files read at run time, unlike UWP, which reads them
            // from the compiled resource index.
            var file = Path.Combine(AppContext.BaseDirectory, "Strings", c, "Resources.resw");
            if (c.Length == 0 || !File.Exists(file))
                return new Dictionary<string, string>();
            return XDocument.Load(file).Root.Elements("data")
                .GroupBy(e => (string)e.Attribute("name"))
                .ToDictionary(g => g.Key, g => (string)g.Last().Element("value") ?? "");
        });

        public string GetString(string resource)
        {
            var key = resource.Replace('/', '.');
            string value;
            if (Load(CultureInfo.CurrentUICulture.Name).TryGetValue(key, out value) || Load("en-US").TryGetValue(key, out value))
                return value;
            return "";
        }
    }
}
