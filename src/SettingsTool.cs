using System;
using System.IO;
using Microsoft.Extensions.Configuration;
using Microsoft.Win32;

namespace Alrinor.Spider.BusinessCenter.Utils
{
    /// <summary>
    /// Adds an application's appsettings.json, from the root folder the registry names for it, and
    /// then the command line, so an argument overrides the file.
    /// </summary>
    public static class SettingsTool
    {
        /// <param name="applicationRootPath">Whose root folder to read; null stands for Sbc.</param>
        public static IConfigurationBuilder AddSbcConfiguration(IConfigurationBuilder configurationBuilder, string[] args,
            RegistryApplicationRootPath? applicationRootPath)
        {
            var rootPath = GetRootPath(applicationRootPath ?? RegistryApplicationRootPath.Sbc);
            return configurationBuilder
                .AddJsonFile(Path.Combine(rootPath, "appsettings.json"), optional: true)
                .AddCommandLine(args);
        }

        /// <summary>
        /// The RootPath value of HKLM\SOFTWARE\Alrinor\{application}; the program's own folder where
        /// the key or the value is missing.
        /// </summary>
        private static string GetRootPath(RegistryApplicationRootPath applicationRootPath)
        {
            using (var key = Registry.LocalMachine.OpenSubKey($@"SOFTWARE\Alrinor\{applicationRootPath}"))
            {
                return key?.GetValue("RootPath") as string ?? AppDomain.CurrentDomain.BaseDirectory;
            }
        }
    }
}
