/*
 * Checks that EnablePreShutdown sets the preshutdown control in ServiceBase's private
 * accepted-command flags, or throws ApplicationException where that field does not exist.
 */
using System;
using System.Reflection;
using System.ServiceProcess;
using Alrinor.Spider.BusinessCenter.Utils.Extensions;
using Xunit;

namespace Alrinor.Spider.BusinessCenter.Utils.Tests
{
    public class SbcServiceBaseTests
    {
        [Fact]
        public void EnablePreShutdownAddsTheControlOrFailsLoudly()
        {
            var service = new ServiceBase { CanStop = true, CanShutdown = true };
            var field = typeof(ServiceBase).GetField("acceptedCommands", BindingFlags.Instance | BindingFlags.NonPublic);
            if (field == null)
            {
                // Mono's ServiceBase has no such field.
                Assert.Throws<ApplicationException>(() => SbcServiceBase.EnablePreShutdown(service));
                return;
            }

            var before = (int)field.GetValue(service);
            SbcServiceBase.EnablePreShutdown(service);
            // 0x100 is the Win32 preshutdown accept flag; or-ing it into the old value shows that
            // the stop and shutdown bits already set stay.
            Assert.Equal(before | 0x100, (int)field.GetValue(service));
        }
    }
}
