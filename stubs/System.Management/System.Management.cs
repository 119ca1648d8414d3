// Stand-in for WMI and the framework's System.Management, for Mono, which has no WMI: only the
// members that WMIMethods uses. The instances are kept in the text file named by STUB_WMI_FILE:
// a line "[namespace class]" opens each instance, then a line "name type value" for each property.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public enum ManagementStatus
    {
        NotSupported = unchecked((int)0x8004100C)
    }

    public class ManagementException : Exception
    {
        internal ManagementException(string message)
            : base(message)
        {
            this.ErrorCode = ManagementStatus.NotSupported;
        }

        public ManagementStatus ErrorCode { get; private set; }
    }

    public class ManagementScope
    {
        public ManagementScope(string path)
        {
            this.Path = path;
        }

        internal string Path { get; private set; }

        /// <summary>
        /// There is nothing to connect to: each query reads the file.
        /// </summary>
        public void Connect()
        {
        }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string query)
        {
            this.QueryString = query;
        }

        internal string QueryString { get; private set; }
    }

    public class ManagementObjectSearcher
    {
        private readonly ManagementScope scope;
        private readonly ObjectQuery query;

        public ManagementObjectSearcher(string query)
            : this(new ManagementScope(@"root\cimv2"), new ObjectQuery(query))
        {
        }

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.scope = scope;
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(this);
        }

        /// <summary>
        /// Answers "SELECT * from class [where property=value]" over the instances in the file.
        /// </summary>
        internal List<ManagementObject> Run()
        {
            Match loc_match = Regex.Match(this.query.QueryString, @"^SELECT \* from (\w+)(?: where (\w+)=(\w+))?$", RegexOptions.IgnoreCase);
            if (!loc_match.Success)
                throw new ManagementException("The stand-in does not answer " + this.query.QueryString);

            List<ManagementObject> loc_result = new List<ManagementObject>();
            foreach (ManagementObject loc_instance in new Repository().Instances)
            {
                if (string.Equals(loc_instance.Namespace, this.scope.Path, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(loc_instance.ClassName, loc_match.Groups[1].Value, StringComparison.OrdinalIgnoreCase)
                    && (!loc_match.Groups[2].Success
                        || string.Equals(Convert.ToString(loc_instance[loc_match.Groups[2].Value]), loc_match.Groups[3].Value, StringComparison.OrdinalIgnoreCase)))
                    loc_result.Add(loc_instance);
            }
            return loc_result;
        }

        /// <summary>
        /// The stand-in holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The query runs when the collection is first read.
    /// </summary>
    public class ManagementObjectCollection
    {
        private readonly ManagementObjectSearcher searcher;
        private List<ManagementObject> items;

        internal ManagementObjectCollection(ManagementObjectSearcher searcher)
        {
            this.searcher = searcher;
        }

        private List<ManagementObject> Items
        {
            get
            {
                if (this.items == null)
                    this.items = this.searcher.Run();
                return this.items;
            }
        }

        public int Count
        {
            get { return this.Items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return this.Items.GetEnumerator();
        }

        public void Dispose()
        {
            this.items = null;
        }
    }

    public class ManagementBaseObject
    {
        /// <summary>
        /// Each property as its name, its type (string, boolean, uint8 or uint8[]) and its value.
        /// </summary>
        internal readonly List<string[]> Properties = new List<string[]>();

        public object this[string propertyName]
        {
            get
            {
                string[] loc_property = this.Find(propertyName);
                if (loc_property == null)
                    return null;
                switch (loc_property[1])
                {
                    case "boolean":
                        return bool.Parse(loc_property[2]);
                    case "uint8":
                        return byte.Parse(loc_property[2]);
                    case "uint8[]":
                        return Array.ConvertAll(loc_property[2].Split(' '), byte.Parse);
                    default:
                        return loc_property[2];
                }
            }
            set
            {
                byte[] loc_bytes = value as byte[];
                this.Find(propertyName)[2] = loc_bytes == null ? value.ToString() : string.Join(" ", loc_bytes);
            }
        }

        private string[] Find(string propertyName)
        {
            return this.Properties.Find(p => string.Equals(p[0], propertyName, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        private readonly Repository repository;

        internal ManagementObject(Repository repository, string nameSpace, string className)
        {
            this.repository = repository;
            this.Namespace = nameSpace;
            this.ClassName = className;
        }

        internal string Namespace { get; private set; }

        internal string ClassName { get; private set; }

        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            return new ManagementBaseObject();
        }

        /// <summary>
        /// Runs the method on this instance and writes the file back.
        /// </summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            switch (methodName)
            {
                case "Enable":
                    this["NetEnabled"] = true;
                    break;
                case "WmiSetBrightness":
                    foreach (ManagementObject loc_monitor in this.repository.Instances)
                    {
                        if (loc_monitor.ClassName == "WmiMonitorBrightness" && Equals(loc_monitor["InstanceName"], this["InstanceName"]))
                            loc_monitor["CurrentBrightness"] = args[1];
                    }
                    break;
                default:
                    throw new ManagementException("The stand-in has no method " + methodName);
            }
            this.repository.Save();
            return 0u;
        }

        public void InvokeMethod(ManagementOperationObserver watcher, string methodName, object[] args)
        {
            this.InvokeMethod(methodName, args);
            watcher.OnCompleted(this);
        }
    }

    public delegate void CompletedEventHandler(object sender, CompletedEventArgs e);

    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

    public class CompletedEventArgs : EventArgs
    {
    }

    public class ProgressEventArgs : EventArgs
    {
    }

    public class ManagementOperationObserver
    {
        public event CompletedEventHandler Completed;

#pragma warning disable 67
        public event ProgressEventHandler Progress;
#pragma warning restore 67

        internal void OnCompleted(object sender)
        {
            if (this.Completed != null)
                this.Completed(sender, new CompletedEventArgs());
        }
    }

    /// <summary>
    /// The instances of the file, read anew for each query.
    /// </summary>
    internal class Repository
    {
        private readonly string path = Environment.GetEnvironmentVariable("STUB_WMI_FILE");
        internal readonly List<ManagementObject> Instances = new List<ManagementObject>();

        internal Repository()
        {
            foreach (string loc_line in File.ReadAllLines(this.path))
            {
                if (loc_line.StartsWith("["))
                {
                    string[] loc_header = loc_line.Trim('[', ']').Split(' ');
                    this.Instances.Add(new ManagementObject(this, loc_header[0], loc_header[1]));
                }
                else if (loc_line.Trim().Length > 0)
                    this.Instances[this.Instances.Count - 1].Properties.Add(loc_line.Split(new char[] { ' ' }, 3));
            }
        }

        internal void Save()
        {
            List<string> loc_lines = new List<string>();
            foreach (ManagementObject loc_instance in this.Instances)
            {
                loc_lines.Add("[" + loc_instance.Namespace + " " + loc_instance.ClassName + "]");
                foreach (string[] loc_property in loc_instance.Properties)
                    loc_lines.Add(string.Join(" ", loc_property));
                loc_lines.Add(string.Empty);
            }
            File.WriteAllLines(this.path, loc_lines.ToArray());
        }
    }
}
