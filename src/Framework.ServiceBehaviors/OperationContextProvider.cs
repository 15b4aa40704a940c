using System;
using System.Configuration;
using System.Linq;
using System.ServiceModel.Configuration;
using System.ServiceModel.Web;
using Framework.ServiceBehaviors.Adapters;

namespace Framework.ServiceBehaviors
{
    /// <summary>
    /// Static helpers that read message and endpoint details from the current WCF context or from
    /// configuration. Each returns null when any piece is missing.
    /// </summary>
    public static class OperationContextProvider
    {
        /// <summary>
        /// Both caches are set by the first non-null read and are shared by all threads. A null
        /// result is never stored, so a failed lookup runs again on the next read.
        /// </summary>
        private static Uri _cachedConfiguredFirstUri;
        private static Uri _cachedEndpointUri;

        /// <summary>
        /// The message ID header of the current request as text. It is null outside an operation or
        /// when the message carries no ID.
        /// </summary>
        public static string IncomingMessageId
        {
            get
            {
                OperationContextAdapter context = OperationContextAdapter.GetCurrent();
                if(context == null) return null;
                var headers = context.IncomingMessageHeaders;
                if(headers == null) return null;
                var id = headers.MessageId;
                if(id == null) return null;
                return id.ToString();
            }
        }

        public static MsmqMessagePropertyAdapter IncomingMessageProperty
        {
            get { return MsmqMessagePropertyAdapter.GetCurrent(); }
        }

        /// <summary>
        /// The base URI of the matched URI template. It is available only for web requests that
        /// matched a template.
        /// </summary>
        public static Uri WebEndpointDispatcherUri
        {
            get
            {
                var context = WebOperationContextAdapter.GetCurrent();
                if(context == null) return null;
                if(context.IncomingRequest == null) return null;
                if(context.IncomingRequest.UriTemplateMatch == null) return null;
                return context.IncomingRequest.UriTemplateMatch.BaseUri;
            }
        }

        public static Uri EndpointDispatcherUri
        {
            get
            {
                OperationContextAdapter context = OperationContextAdapter.GetCurrent();
                if (context == null) return null;
                if(context.EndpointDispatcher == null) return null;
                if(context.EndpointDispatcher.EndpointAddress == null) return null;
                return context.EndpointDispatcher.EndpointAddress.Uri;
            }
        }

        /// <summary>
        ///     Provide the uri of the first configured endpoint address to
        ///     avoid expensive configuration lookups. 
        /// </summary>
        public static Uri CachedConfiguredFirstUri
        {
            // Configuration is read on every call until it yields a URI. From then on that first
            // value is kept for the life of the process, and later configuration changes are
            // ignored.
            get { return _cachedConfiguredFirstUri ?? (_cachedConfiguredFirstUri = ConfiguredFirstUri); }
        }

        /// <summary>
        ///     Provide the first endpoint uri configured in system.serviceModel/service 
        ///     configuration
        /// </summary>
        public static Uri ConfiguredFirstUri
        {
            get
            {
                ServicesSection services = ConfigurationManager.GetSection("system.serviceModel/services") as ServicesSection;
                if(services == null || services.Services == null) return null;
                if(services.Services.Count == 0) return null;
  
                // Takes the first service that has any endpoint. Later services are never checked,
                // even when every endpoint of this one lacks an address.
                var service = services.Services.Cast<ServiceElement>().FirstOrDefault(x => x.Endpoints.Count > 0);
                if(service == null) return null;  

                var endpoint = service.Endpoints.Cast<ServiceEndpointElement>().FirstOrDefault(x => x.Address != null);
                if(endpoint == null) return null;

                if(endpoint.Address == null) return null;
                // An address whose text is empty counts as not configured.
                if(String.IsNullOrEmpty(endpoint.Address.ToString())) return null;

                return endpoint.Address;
            }
        }

        ///<summary>
        ///     Provide the url for the ServiceContract T. This can be used if 
        ///     the name is unspecified as only one contract <paramref name="T"/> will
        ///     be explicitly configured.
        ///</summary>
        public static Uri ConfiguredUri<T>(string name = null)
        {
            ServicesSection services = ConfigurationManager.GetSection("system.serviceModel/services") as ServicesSection;
            if (services == null || services.Services == null) return null;

            // Compared exactly with the endpoint's contract attribute, so the configuration must
            // use the full namespace-qualified type name.
            string contractName = typeof(T).FullName;
            foreach(ServiceElement service in services.Services)
            {
                foreach(ServiceEndpointElement endpoint in service.Endpoints)
                {
                    if(endpoint.Contract == contractName)
                    {
                        // With no name given, the first endpoint for the contract across all
                        // services is returned.
                        if(name == null || endpoint.Name == name)
                        {
                            return endpoint.Address;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        ///     Provide the uri of the endpoint which was accessed to invoke this operation. The initial
        ///     value is cached to reduce future lookups - use this if your service is expected to be
        ///     alive for an extended period of time and expected to run off only one endpoint during
        ///     it's life.
        /// 
        ///     Warning: This will result in a Configure lookup - use only if truly necessary.
        /// </summary>
        public static Uri CachedEndpointUri
        {
            // Cached for the process after the first non-null value. A service reached through
            // several endpoints reports the first one seen on every later call.
            get { return _cachedEndpointUri ?? (_cachedEndpointUri = EndpointUri); }
        }

        /// <summary>
        ///     Provide the uri of the endpoint which was accessed to invoke this operation.
        /// 
        ///     Warning: This will result in a Configure lookup - use only if truly necessary.
        /// </summary>

        public static Uri EndpointUri
        {
            get
            {
                // Tries the web request's base URI first, then the dispatcher's address, then the
                // first configured address. Only the last step reads configuration, and its result
                // is cached.
                return WebEndpointDispatcherUri ?? EndpointDispatcherUri ?? CachedConfiguredFirstUri;
            }
        }
   }
}
