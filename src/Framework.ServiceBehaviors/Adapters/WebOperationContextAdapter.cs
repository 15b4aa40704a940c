/*
 * Wraps WebOperationContext.Current for web-style WCF calls. It returns null outside a web
 * operation and exposes the incoming request as an IncomingWebRequestContextAdapter.
 */
using System.ServiceModel.Web;

namespace Framework.ServiceBehaviors.Adapters
{
    internal class WebOperationContextAdapter
    {
        internal static WebOperationContextAdapter GetCurrent()
        {
            return WebOperationContext.Current == null ? null : new WebOperationContextAdapter(WebOperationContext.Current);
        }

        internal WebOperationContext WebOperationContext { get; set; }
        internal WebOperationContextAdapter()
        {
        }

        internal WebOperationContextAdapter(WebOperationContext context)
        {
            WebOperationContext = context;
        }

        internal IncomingWebRequestContextAdapter IncomingRequest
        {
            // A new adapter is built on every read, so two reads give distinct objects over the
            // same request.
            get { return WebOperationContext == null ? null : new IncomingWebRequestContextAdapter(WebOperationContext.IncomingRequest); }
        }
    }
}
