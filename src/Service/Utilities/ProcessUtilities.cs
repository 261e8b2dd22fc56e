using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Management;

namespace Brimerel.Xcalibur.Service.Utilities
{
    [ExcludeFromCodeCoverage]
    public sealed class ProcessUtilities
    {
        public static void KillProcessAndChildren(int pid)
        {
            if (pid == 0)
            {
                // Cannot close 'system idle process'.
                return;
            }

            // Children are killed before the parent, recursing depth first, so every descendant is
            // reached through its parent's process id.
            using (var searcher = new ManagementObjectSearcher
                ("Select * From Win32_Process Where ParentProcessID=" + pid))
            using (var managementObjects = searcher.Get())
            {
                foreach (var managementObject in managementObjects)
                {
                    using (managementObject)
                    {
                        KillProcessAndChildren(Convert.ToInt32(managementObject["ProcessID"]));
                    }
                }
            }

            // A process that has already exited makes GetProcessById throw ArgumentException, and
            // one that exits before Kill makes Kill throw InvalidOperationException; both are ignored.
            try
            {
                Process.GetProcessById(pid).Kill();
            }
            catch (ArgumentException)
            {
                // Process already exited.
            }
            catch (InvalidOperationException)
            {
                // Process exited before it was killed.
            }
        }
    }
}
