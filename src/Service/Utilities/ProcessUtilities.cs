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
            var searcher = new ManagementObjectSearcher
                ("Select * From Win32_Process Where ParentProcessID=" + pid);

            foreach (var managementObject in searcher.Get())
            {
                KillProcessAndChildren(Convert.ToInt32(managementObject["ProcessID"]));
            }

            // A process that has already exited makes GetProcessById throw ArgumentException,
            // which is ignored.
            try
            {
                var proc = Process.GetProcessById(pid);

                proc.Kill();
            }
            catch (ArgumentException)
            {
                // Process already exited.
            }
        }
    }
}
