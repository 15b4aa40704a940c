/*
 * Wraps the current WCF OperationContext behind accessors that return null instead of failing when
 * no context is present. GetCurrent yields null outside a WCF operation, and each property returns
 * null if the wrapped context is null, so callers need only check results for null.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace Framework.ServiceBehaviors.Adapters
{
    internal class OperationContextAdapter
    {
        internal static OperationContextAdapter GetCurrent()
        {
            return OperationContext.Current == null ? null : new OperationContextAdapter(OperationContext.Current);
        }

        internal OperationContext OperationContext { get; set; }
        /// <summary>
        /// Leaves OperationContext null, so every property then returns null.
        /// </summary>
        internal OperationContextAdapter() { }
  
        internal OperationContextAdapter(OperationContext context)
        {
            OperationContext = context;
        }

        internal MessageProperties IncomingMessageProperties
        {
            get { return OperationContext == null ? null : OperationContext.IncomingMessageProperties; }
        }

        internal MessageHeaders IncomingMessageHeaders
        {
            get { return OperationContext == null ? null : OperationContext.IncomingMessageHeaders; }
        }


        internal EndpointDispatcher EndpointDispatcher
        {
            get { return OperationContext == null ? null : OperationContext.EndpointDispatcher; }
        }
    }
}
