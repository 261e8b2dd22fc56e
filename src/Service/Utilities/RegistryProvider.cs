/*
 * Reads installation values from one key under HKEY_LOCAL_MACHINE behind an interface that callers
 * can substitute. Each call opens and disposes its own key handle.
 */
using Microsoft.Win32;

namespace Brimerel.Xcalibur.Service.Utilities
{
    public class RegistryProvider : IRegistryProvider
    {
        private const string DefaultXcaliburFolder = @"C:\Xcalibur";
        private const string RegXcaliburInstallLocation = @"SOFTWARE\WOW6432Node\Daltelix\XCalibur\Global";
        private const string RegXcaliburPathKey = @"Xcalibur Path";
        private const string LpeEnginePathKey = @"LPEAcquireXEnginePath";
        private const string LpePortKey = @"LPEPort";

        public string GetXcaliburPath()
        {
            using (var key = Registry.LocalMachine?.OpenSubKey(RegXcaliburInstallLocation))
            {
                // A missing key, a missing value or a null value all fall back to
                // DefaultXcaliburFolder.
                return key?.GetValue(RegXcaliburPathKey)?.ToString() ?? DefaultXcaliburFolder;
            }
        }

        public (string enginePath, string port) GetLpeInfo()
        {
            using (var key = Registry.LocalMachine?.OpenSubKey(RegXcaliburInstallLocation))
            {
                if (key == null)
                {
                    // Unlike GetXcaliburPath, this has no default, so callers get two nulls when
                    // the key is absent. Each item is also null on its own when only that value is
                    // missing.
                    return (null, null);
                }

                var enginePath = key.GetValue(LpeEnginePathKey)?.ToString();
                var port = key.GetValue(LpePortKey)?.ToString();
                return (enginePath, port);
            }
        }
    }

    public interface IRegistryProvider
    {
        /// <summary>
        /// Get the path of the Xcalibur installation from the registry.
        /// </summary>
        string GetXcaliburPath();

        (string enginePath, string port) GetLpeInfo();
    }
}
