/*
 * Covers OperationContextProvider's URI and message lookups in three settings: outside any call,
 * inside a REST call and inside a SOAP call. Outside a call, EndpointUri gives the first
 * configured web address. The configured lookups find endpoint addresses by contract and optional
 * name, and return null when no endpoint matches.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Xml;
using Xunit;

namespace Framework.ServiceBehaviors.Tests
{
    public class OperationContextProviderTests
    {
        [Fact]
        public void EndpointUriComesFromTheWebMatchTheSoapDispatcherOrTheFirstConfiguredEndpoint()
        {
            Assert.Equal(new Uri("http://localhost:8731/web"), OperationContextProvider.EndpointUri);
            using (Hosting.Open(new WebServiceHost(typeof(WebService))))
            {
                string mediaType;
                // The string is matched between the serialized element's angle brackets; inside a
                // web call the base address comes back with a trailing slash.
                Assert.Contains(">http://localhost:8731/web/<", Hosting.Get("http://localhost:8731/web/endpoint-uri", out mediaType));
            }
            using (Hosting.Open(new ServiceHost(typeof(SoapService))))
            {
                Assert.Equal("http://localhost:8731/soap", Hosting.SoapClient().Context()[1]);
            }
        }

        [Fact]
        public void ConfiguredUrisComeFromTheServicesSection()
        {
            Assert.Equal(new Uri("http://localhost:8731/web"), OperationContextProvider.ConfiguredFirstUri);
            Assert.Equal(new Uri("http://localhost:8731/web"), OperationContextProvider.ConfiguredUri<IWebService>());
            Assert.Equal(new Uri("http://localhost:8731/rethrow"), OperationContextProvider.ConfiguredUri<IWebService>("rethrow"));
            Assert.Null(OperationContextProvider.ConfiguredUri<IWebService>("missing"));
            Assert.Null(OperationContextProvider.ConfiguredUri<IDisposable>());
        }

        [Fact]
        public void IncomingMessageIdIsTheClientsAndThereIsNoMsmqProperty()
        {
            Assert.Null(OperationContextProvider.IncomingMessageId);
            using (Hosting.Open(new ServiceHost(typeof(SoapService))))
            {
                var client = Hosting.SoapClient();
                var id = new UniqueId();
                // The scope makes the client's outgoing headers editable, so the message ID set
                // here goes out with the call and is echoed back as context[0]; "True" in
                // context[2] means the incoming property was null.
                using (new OperationContextScope((IContextChannel)client))
                {
                    OperationContext.Current.OutgoingMessageHeaders.MessageId = id;
                    var context = client.Context();
                    Assert.Equal(id.ToString(), context[0]);
                    Assert.Equal("True", context[2]);
                }
            }
        }
    }
}
