/*
 * Checks DataDirectoryFinder against the current domain's config file. It also checks it against
 * generated config files, each loaded in a fresh AppDomain. Cases: an absent key gives null, and
 * MassListLimit gives 150000 when it is missing, blank or not a number.
 */
using System;
using System.IO;
using Brimerel.Xcalibur.Common.Models.Experiment;
using Xunit;

namespace Brimerel.Xcalibur.Tests
{
    public class DataDirectoryFinderTests
    {
        [Fact]
        public void SettingsComeFromAppSettings()
        {
            // These expected values must match the appSettings in the configuration file the test
            // domain already loaded.
            Assert.Equal(@"C:\Methods\Combined.meth", DataDirectoryFinder.GetCombinedTemplateInstrumentMethod());
            Assert.Equal("true", DataDirectoryFinder.GetIsInjectionRunModeAsync());
            Assert.Equal(2500, DataDirectoryFinder.GetMassListLimit());
        }

        [Fact]
        public void AbsentKeyGivesNull()
        {
            Assert.Null(WithAppSettings(string.Empty, finder => finder.GetCombinedTemplateInstrumentMethod()));
        }

        [Theory]
        [InlineData("")]
        [InlineData("<add key='MassListLimit' value=' ' />")]
        [InlineData("<add key='MassListLimit' value='many' />")]
        public void MassListLimitFallsBackWhenMissingBlankOrUnparsable(string settings)
        {
            // For example, "many" fails to parse, so the finder returns its fallback of 150000,
            // the same as for no key or a blank value.
            Assert.Equal(150000, WithAppSettings(settings, finder => finder.GetMassListLimit()));
        }

        /// <summary>
        /// ConfigurationManager reads its file once per application domain, so other settings are
        /// read in a new domain that has its own config file.
        /// </summary>
        private static T WithAppSettings<T>(string settings, Func<Finder, T> read)
        {
            var configFile = Path.GetTempFileName();
            File.WriteAllText(configFile, $"<configuration><appSettings>{settings}</appSettings></configuration>");
            // ApplicationBase is set to the test's own folder so that the new domain can load this
            // assembly to create the Finder.
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile };
            var domain = AppDomain.CreateDomain("settings", null, setup);
            try
            {
                // Finder derives from MarshalByRefObject, so the returned object is a proxy and
                // each call runs DataDirectoryFinder inside the new domain, against the generated
                // file.
                return read((Finder)domain.CreateInstanceAndUnwrap(typeof(Finder).Assembly.FullName, typeof(Finder).FullName));
            }
            finally
            {
                // The domain is unloaded before the file is deleted, and both happen even when the
                // read throws.
                AppDomain.Unload(domain);
                File.Delete(configFile);
            }
        }

        public class Finder : MarshalByRefObject
        {
            public string GetCombinedTemplateInstrumentMethod() => DataDirectoryFinder.GetCombinedTemplateInstrumentMethod();

            public int GetMassListLimit() => DataDirectoryFinder.GetMassListLimit();
        }
    }
}
