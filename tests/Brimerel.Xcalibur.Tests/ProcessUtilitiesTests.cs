/*
 * Starts a shell whose background child sleeps, kills the shell through ProcessUtilities, and
 * expects both processes to end within five seconds. A second test passes an already exited
 * process and expects no exception.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using Brimerel.Xcalibur.Service.Utilities;
using Xunit;

namespace Brimerel.Xcalibur.Tests
{
    public class ProcessUtilitiesTests
    {
        [Fact]
        public void KillsTheProcessAndItsChild()
        {
            // The shell prints the background job's process id, and its wait keeps the shell alive
            // as that child's parent until the kill.
            var shell = Process.Start(new ProcessStartInfo("/bin/sh", "-c \"sleep 60 & echo $!; wait\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            var child = int.Parse(shell.StandardOutput.ReadLine());

            ProcessUtilities.KillProcessAndChildren(shell.Id);

            Assert.True(shell.WaitForExit(5000));
            // The child may linger as a zombie until it is reaped, so IsGone counts that state as
            // ended.
            Assert.True(SpinWait.SpinUntil(() => IsGone(child), 5000));
        }

        [Fact]
        public void ExitedProcessIsIgnored()
        {
            var process = Process.Start(new ProcessStartInfo("/bin/true") { UseShellExecute = false });
            process.WaitForExit();

            ProcessUtilities.KillProcessAndChildren(process.Id);
        }

        /// <summary>
        /// A zombie that its parent has not reaped yet counts as gone.
        /// </summary>
        private static bool IsGone(int pid)
        {
            var stat = $"/proc/{pid}/stat";
            try
            {
                // The state letter is the first field after the command name's closing
                // parenthesis.
                return File.ReadAllText(stat).Split(')')[1].Trim().StartsWith("Z");
            }
            catch (IOException)
            {
                // Reading a missing /proc entry throws an IOException subtype, which means the
                // process no longer exists.
                return true;
            }
        }
    }
}
