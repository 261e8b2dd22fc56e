/*
 * Reads three named settings from the application's appSettings configuration section. Two are
 * returned as raw strings, which are null when the setting is absent. The mass list limit is
 * parsed to an int, with a default used when it cannot be parsed.
 */
using System.Configuration;

namespace Brimerel.Xcalibur.Common.Models.Experiment
{
    public static class DataDirectoryFinder
    {
        private const string CombinedTemplateInstrumentMethod = "CombinedTemplateInstrumentMethod";
        private const string IsInjectionRunModeAsync = "IsInjectionRunModeAsync";
        private const string MassListLimit = "MassListLimit";
        private const int DefaultMassListLimit = 150_000;

        private static string GetAppSetting(string appSettingName) => ConfigurationManager.AppSettings[appSettingName];

        public static string GetCombinedTemplateInstrumentMethod() =>
            GetAppSetting(CombinedTemplateInstrumentMethod);
        
        public static string GetIsInjectionRunModeAsync() => ConfigurationManager.AppSettings[IsInjectionRunModeAsync];

        /// <summary>
        /// A blank, missing or non-integer value gives DefaultMassListLimit. For example, "abc"
        /// fails TryParse and returns the default, while "-5" parses and is returned unchanged
        /// because no range check is made.
        /// </summary>
        public static int GetMassListLimit()
        {
            var massListLimitString = ConfigurationManager.AppSettings[MassListLimit];
            if (!string.IsNullOrWhiteSpace(massListLimitString))
            {
                if (!int.TryParse(massListLimitString, out int result))
                {
                    result = DefaultMassListLimit;
                }

                return result;
            }

            return DefaultMassListLimit;
        }
    }
}
