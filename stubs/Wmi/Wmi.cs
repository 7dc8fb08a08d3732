// Stand-in for Windows' WMI (System.Management), which Mono does not implement. It holds only
// what SpecInfo.Q calls. A query answers the instances of the class named after FROM, read from
// the JSON file that the environment variable WMI_DATA names: one object whose keys are class
// names and whose values are arrays of instances. No variable or no file: no instances.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace System.Management {
    public class ManagementScope {
        public ManagementScope(string path) {}
    }

    public class ObjectQuery {
        public string QueryString;
        public ObjectQuery(string query) { QueryString = query; }
    }

    public class EnumerationOptions {
        public TimeSpan Timeout;
        public bool ReturnImmediately, Rewindable;
    }

    public class ManagementBaseObject {
        readonly Dictionary<string, object> props;
        public ManagementBaseObject(Dictionary<string, object> props) { this.props = props; }
        // A JSON array of numbers stands for a CIM uint16[], such as ChassisTypes.
        public object this[string name] {
            get {
                object v;
                if (!props.TryGetValue(name, out v)) return null;
                object[] a = v as object[];
                return a == null ? v : Array.ConvertAll(a, x => Convert.ToUInt16(x));
            }
        }
    }

    public class ManagementObjectSearcher : IDisposable {
        readonly string query;
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query, EnumerationOptions options) { this.query = query.QueryString; }

        public List<ManagementBaseObject> Get() {
            List<ManagementBaseObject> list = new List<ManagementBaseObject>();
            string file = Environment.GetEnvironmentVariable("WMI_DATA");
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return list;
            Dictionary<string, object> all = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(File.ReadAllText(file));
            object found;
            if (all.TryGetValue(Regex.Match(query, @"\bFROM\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value, out found))
                foreach (object o in (object[])found) list.Add(new ManagementBaseObject((Dictionary<string, object>)o));
            return list;
        }

        public void Dispose() {}
    }
}
