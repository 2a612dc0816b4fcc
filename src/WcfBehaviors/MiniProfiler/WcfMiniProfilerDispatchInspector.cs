using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

using StackExchange.Profiling.Internal;

namespace Alrinor.Spider.BusinessCenter.Utils.WcfBehaviors.MiniProfiler
{
    /// <summary>
    /// Profiles each request this side receives and returns the profiler in a header of the reply.
    /// </summary>
    public class WcfMiniProfilerDispatchInspector : IDispatchMessageInspector
    {
        /// <summary>
        /// The reply header that carries the profiler as JSON; the client inspector reads it.
        /// </summary>
        public const string HeaderName = "MiniProfiler";
        public const string HeaderNamespace = "urn:Alrinor.Spider.BusinessCenter.Utils:MiniProfiler";

        /// <summary>
        /// Where set, names the user of each profiler instead of the caller's address.
        /// </summary>
        public static IWcfUserProvider UserProvider { get; set; }

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            var profiler = StackExchange.Profiling.MiniProfiler.StartNew(request.Headers.Action);
            if (UserProvider != null)
            {
                profiler.User = UserProvider.GetUser();
            }
            else if (request.Properties.TryGetValue(RemoteEndpointMessageProperty.Name, out var property))
            {
                profiler.User = ((RemoteEndpointMessageProperty)property).Address;
            }

            return profiler;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            var profiler = (StackExchange.Profiling.MiniProfiler)correlationState;
            // Stop saves the profiler through MiniProfiler's storage.
            profiler.Stop();
            reply?.Headers.Add(MessageHeader.CreateHeader(HeaderName, HeaderNamespace, profiler.ToJson()));
        }
    }
}
