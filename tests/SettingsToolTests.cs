/*
 * Checks where AddSbcConfiguration finds appsettings.json (the registry root for Sbc, or else the
 * program folder) and that command-line values override the file.
 */
using System;
using System.IO;
using Microsoft.Extensions.Configuration;
using Microsoft.Win32;
using Xunit;

namespace Alrinor.Spider.BusinessCenter.Utils.Tests
{
    public class SettingsToolTests
    {
        private static IConfiguration Build(RegistryApplicationRootPath? root, params string[] args)
        {
            return SettingsTool.AddSbcConfiguration(new ConfigurationBuilder(), args, root).Build();
        }

        [Fact]
        public void ReadsAppSettingsFromTheRegistryRootAndArgumentsOverrideIt()
        {
            // A fresh folder per run keeps runs from sharing a file; writing under HKLM needs
            // administrator rights.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "appsettings.json"), "{ \"Name\": \"file\", \"Other\": \"kept\" }");
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Alrinor\Sbc"))
            {
                key.SetValue("RootPath", folder);
            }

            try
            {
                // A null root reads the Sbc key; the two-token argument replaces Name, while Other
                // still comes from the file.
                var configuration = Build(null, "--Name", "argument");
                Assert.Equal("argument", configuration["Name"]);
                Assert.Equal("kept", configuration["Other"]);
            }
            finally
            {
                // Only the RootPath value is removed; the Sbc key itself stays.
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Alrinor\Sbc", true))
                {
                    key.DeleteValue("RootPath");
                }

                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void WithoutARegistryKeyReadsTheProgramFolder()
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appsettings.json");
            File.WriteAllText(file, "{ \"Other\": \"program folder\" }");
            try
            {
                // RTDM is used on the expectation that its key has no RootPath value; if it had
                // one, the program folder's file would not be read.
                var configuration = Build(RegistryApplicationRootPath.RTDM, "--Name=argument");
                Assert.Equal("program folder", configuration["Other"]);
                Assert.Equal("argument", configuration["Name"]);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
