using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

using StackExchange.Profiling;

namespace Alrinor.Spider.BusinessCenter.Utils.WcfBehaviors.MiniProfiler
{
    /// <summary>
    /// Times each request this side sends as a step of the current profiler, and nests the other
    /// side's profiler from the reply under that step.
    /// </summary>
    public class WcfMiniProfilerClientInspector : IClientMessageInspector
    {
        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            return StackExchange.Profiling.MiniProfiler.Current?.Step(request.Headers.Action);
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            var step = correlationState as Timing;
            if (step == null)
            {
                return;
            }

            var index = reply.Headers.FindHeader(WcfMiniProfilerDispatchInspector.HeaderName,
                WcfMiniProfilerDispatchInspector.HeaderNamespace);
            if (index >= 0)
            {
                var remoteProfiler = StackExchange.Profiling.MiniProfiler.FromJson(reply.Headers.GetHeader<string>(index));
                StackExchange.Profiling.MiniProfiler.Current?.AddProfilerResults(remoteProfiler);
            }

            step.Stop();
        }
    }
}
