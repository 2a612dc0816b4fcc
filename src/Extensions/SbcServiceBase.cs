/*
 * Base for Windows services that opts every instance into pre-shutdown notifications, loads
 * configuration and exposes a public start entry point. The constructor calls EnablePreShutdown,
 * which uses reflection to set the pre-shutdown bit in ServiceBase's private accepted-commands
 * field. The nested enums and struct mirror the native service status record passed to the
 * imported SetServiceStatus.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using Microsoft.Extensions.Configuration;
using NLog;

namespace Alrinor.Spider.BusinessCenter.Utils.Extensions
{
    public abstract class SbcServiceBase : ServiceBase
    {
        protected IConfiguration GetConfiguration(string[] args)
        {
            ConfigurationBuilder configurationBuilder = new ConfigurationBuilder();
            // SettingsTool adds the settings; it receives the command-line arguments and a null
            // third argument.
            SettingsTool.AddSbcConfiguration(configurationBuilder, args, null);
            return configurationBuilder.Build();
        }

        protected SbcServiceBase()
        {
            EnablePreShutdown(this);
        }

        protected const int SERVICE_ACCEPT_PRESHUTDOWN = 0x100;
        /// <summary>
        /// Control code for the pre-shutdown notification, paired with the accepted bit above.
        /// </summary>
        public const int SERVICE_CONTROL_PRESHUTDOWN = 0xf;
        [DllImport("advapi32.dll", EntryPoint = "SetServiceStatus")]
        protected static extern bool SetServiceStatus(IntPtr hServiceStatus, ref SERVICE_STATUS lpServiceStatus);

        [Flags]
        protected enum SERVICE_TYPES
        {
            SERVICE_KERNEL_DRIVER = 0x00000001,
            SERVICE_FILE_SYSTEM_DRIVER = 0x00000002,
            SERVICE_WIN32_OWN_PROCESS = 0x00000010,
            SERVICE_WIN32_SHARE_PROCESS = 0x00000020,
            SERVICE_INTERACTIVE_PROCESS = 0x00000100,
        }

        protected enum SERVICE_STATE
        {
            SERVICE_STOPPED = 0x00000001,
            SERVICE_START_PENDING = 0x00000002,
            SERVICE_STOP_PENDING = 0x00000003,
            SERVICE_RUNNING = 0x00000004,
            SERVICE_CONTINUE_PENDING = 0x00000005,
            SERVICE_PAUSE_PENDING = 0x00000006,
            SERVICE_PAUSED = 0x00000007,
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        protected struct SERVICE_STATUS
        {
            public SERVICE_TYPES dwServiceType;
            public SERVICE_STATE dwCurrentState;
            public uint dwControlsAccepted;
            public uint dwWin32ExitCode;
            public uint dwServiceSpecificExitCode;
            public uint dwCheckPoint;
            public uint dwWaitHint;
            /// <summary>
            /// Seven four-byte fields, so the marshaled size is 28 bytes.
            /// </summary>
            public static readonly int SizeOf = Marshal.SizeOf(typeof(SERVICE_STATUS));
        };

        /// <summary>
        /// Public wrapper that lets callers run the protected OnStart with their own arguments.
        /// </summary>
        public void Start(string[] args)
        {
            OnStart(args);
        }

        public static void EnablePreShutdown(ServiceBase service) {
            FieldInfo acceptedCommandsFieldInfo = typeof(ServiceBase).GetField("acceptedCommands",
                                                                               BindingFlags.Instance | BindingFlags.NonPublic);
            if (acceptedCommandsFieldInfo == null) {
                // Throws if the private field is missing from the ServiceBase implementation in
                // use.
                throw new ApplicationException("acceptedCommands field not found on ServiceBase");
            }

            int acceptedCommands = (int)acceptedCommandsFieldInfo.GetValue(service);
            // Bitwise OR keeps the commands already accepted; for example, 0x5 becomes 0x105.
            acceptedCommandsFieldInfo.SetValue(service, acceptedCommands | SERVICE_ACCEPT_PRESHUTDOWN);
        }
    }
}
