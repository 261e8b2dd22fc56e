/*
 * Writes values under a HKEY_LOCAL_MACHINE key and checks that the provider reads them. When the
 * key or a value is absent, the install path falls back to C:\Xcalibur and each missing LPE value
 * is null. Creating this key needs write access to that hive.
 */
using System;
using Brimerel.Xcalibur.Service.Utilities;
using Microsoft.Win32;
using Xunit;

namespace Brimerel.Xcalibur.Tests
{
    public class RegistryProviderTests
    {
        private const string Key = @"SOFTWARE\WOW6432Node\Daltelix\XCalibur\Global";

        private readonly IRegistryProvider _provider = new RegistryProvider();

        [Fact]
        public void ValuesComeFromTheKey()
        {
            WithKey(key =>
            {
                key.SetValue("Xcalibur Path", @"D:\Xcal");
                key.SetValue("LPEAcquireXEnginePath", @"D:\Xcal\engine.exe");
                key.SetValue("LPEPort", "8123");

                Assert.Equal(@"D:\Xcal", _provider.GetXcaliburPath());
                Assert.Equal((@"D:\Xcal\engine.exe", "8123"), _provider.GetLpeInfo());
            });
        }

        [Fact]
        public void MissingKeyOrValueGivesDefaults()
        {
            // These first asserts expect the key to be absent, so nothing else may have left it
            // behind.
            Assert.Equal(@"C:\Xcalibur", _provider.GetXcaliburPath());
            Assert.Equal(((string)null, (string)null), _provider.GetLpeInfo());

            WithKey(key =>
            {
                key.SetValue("LPEAcquireXEnginePath", @"D:\Xcal\engine.exe");

                Assert.Equal(@"C:\Xcalibur", _provider.GetXcaliburPath());
                // Only the engine path was written, so the path default applies and just the port
                // comes back null.
                Assert.Equal((@"D:\Xcal\engine.exe", (string)null), _provider.GetLpeInfo());
            });
        }

        /// <summary>
        /// Creates the key under HKEY_LOCAL_MACHINE for the check and removes what it created.
        /// </summary>
        private static void WithKey(Action<RegistryKey> check)
        {
            try
            {
                using (var key = Registry.LocalMachine.CreateSubKey(Key))
                {
                    check(key);
                }
            }
            finally
            {
                // Deleting from the Daltelix level removes every key WithKey created; passing
                // false means no exception if it is already gone.
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\WOW6432Node\Daltelix", false);
            }
        }
    }
}
