// Stand-in for WMI's System.Management, which Mono lacks. It answers each query with the
// instances of the class named after FROM in the UTF-8 file that WMI_DATA names: a line
// "[ClassName]" starts an instance, "Property=value" lines follow, "{8,10}" gives a ushort[].
// Without that file every query has no instances.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementBaseObject
    {
        internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object this[string propertyName]
        {
            // An unknown property gives null in this stub, whereas the real class throws
            // ManagementException.
            get { object v; return Properties.TryGetValue(propertyName, out v) ? v : null; }
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementBaseObject> items;

        internal ManagementObjectCollection(List<ManagementBaseObject> items) { this.items = items; }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public void Dispose() { }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string query;

        /// <summary>
        /// The scope is ignored here; the real searcher queries that WMI namespace.
        /// </summary>
        public ManagementObjectSearcher(string scope, string query) { this.query = query; }

        public ManagementObjectCollection Get()
        {
            string cls = Regex.Match(query, @"\bFROM\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
            List<ManagementBaseObject> found = new List<ManagementBaseObject>();
            string path = Environment.GetEnvironmentVariable("WMI_DATA");
            if (String.IsNullOrEmpty(path) || !File.Exists(path)) return new ManagementObjectCollection(found);
            ManagementBaseObject current = null;
            foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim().Equals(cls, StringComparison.OrdinalIgnoreCase) ? new ManagementBaseObject() : null;
                    if (current != null) found.Add(current);
                    continue;
                }
                int eq = line.IndexOf('=');
                if (current == null || eq <= 0) continue;
                string value = line.Substring(eq + 1);
                // Values stay strings or ushort[], while real WMI returns typed values such as
                // integers.
                current.Properties[line.Substring(0, eq).Trim()] = value.StartsWith("{") && value.EndsWith("}")
                    ? (object)Array.ConvertAll(value.Trim('{', '}').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), UInt16.Parse)
                    : value;
            }
            return new ManagementObjectCollection(found);
        }

        public void Dispose() { }
    }
}
