/*
 * Runs a service host and a client over loopback HTTP, each endpoint carrying
 * SbcWcfMiniProfilerBehavior. The tests check that server timings come back nested under the
 * client's step, how the profiler's user is chosen, and what WcfRequestInstanceStorage keeps.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Alrinor.Spider.BusinessCenter.Utils.WcfBehaviors.MiniProfiler;
using StackExchange.Profiling;
using Xunit;

namespace Alrinor.Spider.BusinessCenter.Utils.Tests
{
    [ServiceContract]
    public interface IProfiledService
    {
        /// <summary>
        /// Makes a step and returns the user of the server's profiler.
        /// </summary>
        [OperationContract]
        string Work();

        /// <summary>
        /// Returns the name and viewed flag of the profiler the storage holds.
        /// </summary>
        [OperationContract]
        string LoadStored();
    }

    /// <summary>
    /// ServiceHost is given an existing instance in the test constructor, which WCF accepts only
    /// with InstanceContextMode.Single.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ProfiledService : IProfiledService
    {
        public string Work()
        {
            // Current here is the profiler the dispatch inspector started for this request, so
            // this step becomes a child of its root.
            using (StackExchange.Profiling.MiniProfiler.Current.Step("operation step"))
            {
                return StackExchange.Profiling.MiniProfiler.Current.User;
            }
        }

        public string LoadStored()
        {
            // In the last test the storage is WcfRequestInstanceStorage, and what it returns here
            // is the profiler saved when Work's reply was sent.
            var stored = StackExchange.Profiling.MiniProfiler.DefaultOptions.Storage.Load(Guid.Empty);
            return stored.Name + " viewed:" + stored.HasUserViewed;
        }
    }

    public class WcfMiniProfilerTests : IDisposable
    {
        /// <summary>
        /// This is the default action WCF gives Work, since the contract sets no namespace; both
        /// profilers name their step or root after it.
        /// </summary>
        private const string WorkAction = "http://tempuri.org/IProfiledService/Work";

        private class FixedUser : IWcfUserProvider
        {
            public string GetUser() => "provided user";
        }

        private readonly ServiceHost _host;
        private readonly ChannelFactory<IProfiledService> _factory;
        /// <summary>
        /// Kept so that Dispose can restore the global default storage, which one test replaces.
        /// </summary>
        private readonly StackExchange.Profiling.Storage.IAsyncStorage _storage = StackExchange.Profiling.MiniProfiler.DefaultOptions.Storage;

        public WcfMiniProfilerTests()
        {
            // Binding port 0 lets the system pick a free port, which is then released for the host
            // to use.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var address = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/profiled";
            listener.Stop();

            _host = new ServiceHost(new ProfiledService());
            _host.AddServiceEndpoint(typeof(IProfiledService), new BasicHttpBinding(), address)
                .EndpointBehaviors.Add(new SbcWcfMiniProfilerBehavior());
            _host.Open();

            _factory = new ChannelFactory<IProfiledService>(new BasicHttpBinding(), address);
            _factory.Endpoint.EndpointBehaviors.Add(new SbcWcfMiniProfilerBehavior());
        }

        public void Dispose()
        {
            // xUnit builds a new instance for each test, so this undoes the static changes after
            // every test.
            StackExchange.Profiling.MiniProfiler.DefaultOptions.Storage = _storage;
            WcfMiniProfilerDispatchInspector.UserProvider = null;
            _factory.Close();
            _host.Close();
        }

        [Fact]
        public void ServerTimingsNestUnderTheClientStep()
        {
            var profiler = StackExchange.Profiling.MiniProfiler.StartNew("client");
            _factory.CreateChannel().Work();
            profiler.Stop();

            // The expected tree is the client root, then the client's step named after the action,
            // then the server's root with the same name, then the operation step.
            var clientStep = Assert.Single(profiler.Root.Children);
            Assert.Equal(WorkAction, clientStep.Name);
            var serverRoot = Assert.Single(clientStep.Children);
            Assert.Equal(WorkAction, serverRoot.Name);
            Assert.Equal("operation step", Assert.Single(serverRoot.Children).Name);
        }

        [Fact]
        public void TheUserIsTheProvidersOrElseTheCallersAddress()
        {
            // With no provider set, the user is the caller's address, here loopback.
            Assert.Equal("127.0.0.1", _factory.CreateChannel().Work());
            WcfMiniProfilerDispatchInspector.UserProvider = new FixedUser();
            Assert.Equal("provided user", _factory.CreateChannel().Work());
        }

        [Fact]
        public void TheInstanceContextKeepsTheLastProfiler()
        {
            var storage = new WcfRequestInstanceStorage();
            storage.Save(new StackExchange.Profiling.MiniProfiler("outside", StackExchange.Profiling.MiniProfiler.DefaultOptions));
            // A profiler saved outside any WCF request cannot be loaded back.
            Assert.Null(storage.Load(Guid.Empty));

            // From here on, the dispatch inspector's Stop saves each server profiler into this
            // storage.
            StackExchange.Profiling.MiniProfiler.DefaultOptions.Storage = storage;
            var channel = _factory.CreateChannel();
            channel.Work();
            Assert.Equal(WorkAction + " viewed:True", channel.LoadStored());
        }
    }
}
