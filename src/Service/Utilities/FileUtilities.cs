/*
 * Removes the extension from a path but keeps its directory, so "C:\data\run.raw" becomes
 * "C:\data\run".
 */
using System;
using System.IO;

namespace Brimerel.Xcalibur.Service.Utilities
{
    public static class FileUtilities
    {
        public static string GetFullPathWithoutExtension(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return string.Empty;
            }

            // GetDirectoryName returns null for a root path, which becomes an
            // InvalidOperationException.
            return Path.Combine(Path.GetDirectoryName(path) ?? throw new InvalidOperationException(), Path.GetFileNameWithoutExtension(path));
        }
    }
}
