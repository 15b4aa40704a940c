/*
 * An endpoint behavior that registers a new SanitizedFaultHandler on the endpoint's channel
 * dispatcher during dispatch setup. Errors from operations then come back as sanitized XML or JSON
 * error messages. Its validation, binding and client hooks do nothing.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Framework.ServiceBehaviors.EndpointBehaviors.ErrorHandler
{
    internal class SanitizedFaultBehavior : IEndpointBehavior
    {
        #region IEndpointBehavior Members

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            var handler = new SanitizedFaultHandler();
            endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(handler);
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        #endregion
    }
}
