// Stand-in for WMI's process query on Linux: only the members that ProcessUtilities calls. It answers
// "Select * From Win32_Process Where ParentProcessID=<pid>" from /proc/<pid>/stat.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly int _parentProcessId;

        public ManagementObjectSearcher(string queryString)
        {
            var match = Regex.Match(queryString, @"ParentProcessID\s*=\s*(\d+)", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                throw new ArgumentException("Only a query by ParentProcessID is supported.", nameof(queryString));
            }

            _parentProcessId = int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Yields one object for each process whose parent is the queried process.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            var children = new ManagementObjectCollection();
            foreach (var directory in Directory.GetDirectories("/proc"))
            {
                if (!int.TryParse(Path.GetFileName(directory), out int processId))
                {
                    continue;
                }

                string stat;
                try
                {
                    stat = File.ReadAllText(Path.Combine(directory, "stat"));
                }
                catch (IOException)
                {
                    // The process exited while the folder was read.
                    continue;
                }

                // "pid (comm) state ppid ...": comm may hold spaces and parentheses, so the fields
                // are counted from the last ')'.
                var fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
                if (int.Parse(fields[1], CultureInfo.InvariantCulture) == _parentProcessId)
                {
                    children.Add(new ManagementObject(processId));
                }
            }

            return children;
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>, IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class ManagementObject : IDisposable
    {
        private readonly int _processId;

        internal ManagementObject(int processId)
        {
            _processId = processId;
        }

        /// <summary>
        /// WMI's property names don't depend on case; only ProcessID is known here.
        /// </summary>
        public object this[string propertyName] =>
            string.Equals(propertyName, "ProcessID", StringComparison.OrdinalIgnoreCase)
                ? (object)_processId
                : throw new ArgumentException("Unknown property.", nameof(propertyName));

        public void Dispose()
        {
        }
    }
}
