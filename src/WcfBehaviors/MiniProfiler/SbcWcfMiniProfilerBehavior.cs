/*
 * WCF endpoint behavior that attaches MiniProfiler message inspectors to both the client side and
 * the service side of an endpoint, including the callback direction of duplex contracts. Because
 * it is a BehaviorExtensionElement, it can be registered in configuration, and CreateBehavior
 * returns the element itself as the behavior.
 */
using System;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Alrinor.Spider.BusinessCenter.Utils.WcfBehaviors.MiniProfiler
{
    public class SbcWcfMiniProfilerBehavior : BehaviorExtensionElement, IEndpointBehavior
    {
        /// <summary>
        /// Returns the runtime type, so a subclass is registered under its own type.
        /// </summary>
        public override Type BehaviorType => GetType();

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        { }

        /// <summary>
        /// Each apply call builds a fresh inspector pair, so no inspector instance is shared
        /// between runtimes or endpoints.
        /// </summary>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            var dispatchInspector = new WcfMiniProfilerDispatchInspector();
            var clientInspector = new WcfMiniProfilerClientInspector();

            // handle request in client
            clientRuntime.MessageInspectors.Add(clientInspector);

            // handle response in client
            clientRuntime.CallbackDispatchRuntime.MessageInspectors.Add(dispatchInspector);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            var dispatchInspector = new WcfMiniProfilerDispatchInspector();
            var clientInspector = new WcfMiniProfilerClientInspector();

            // handle request in server
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(dispatchInspector);

            // handle response in server
            // which response? the response from client's Callback
            // will be captured by client's messageInspector like clientInspector.
            endpointDispatcher.DispatchRuntime.CallbackClientRuntime.MessageInspectors.Add(clientInspector);
        }

        public void Validate(ServiceEndpoint endpoint)
        { }

        protected override object CreateBehavior()
        {
            return this;
        }
    }
}
