/*
 * Checks that GetFullPathWithoutExtension removes only the last extension ("run.1.raw" becomes
 * "run.1"), returns an empty string for a blank path, and throws InvalidOperationException for a
 * root path.
 */
using System;
using System.IO;
using Brimerel.Xcalibur.Service.Utilities;
using Xunit;

namespace Brimerel.Xcalibur.Tests
{
    public class FileUtilitiesTests
    {
        [Fact]
        public void DropsOnlyTheExtension()
        {
            var path = Path.Combine("data", "run.1.raw");

            Assert.Equal(Path.Combine("data", "run.1"), FileUtilities.GetFullPathWithoutExtension(path));
        }

        [Fact]
        public void BlankGivesEmptyAndRootThrows()
        {
            Assert.Equal(string.Empty, FileUtilities.GetFullPathWithoutExtension(" "));
            Assert.Throws<InvalidOperationException>(() =>
                FileUtilities.GetFullPathWithoutExtension(Path.GetPathRoot(Path.GetTempPath())));
        }
    }
}
