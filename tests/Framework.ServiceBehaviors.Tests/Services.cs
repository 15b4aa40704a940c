/*
 * Defines the services the tests host and the helpers that open and call them. WebService carries
 * the non-transactional service behavior. RethrowingWebService inherits WebService but sets
 * Rethrows at service level, and SoapService puts recording behaviors on two operations. All tests
 * share port 8731 and a static log, so the assembly attribute runs them one at a time.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Text;
using System.Transactions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Framework.ServiceBehaviors.Tests
{
    [ServiceContract]
    public interface IWebService
    {
        [OperationContract, WebGet(UriTemplate = "in-transaction")]
        bool InTransaction();

        [OperationContract, WebGet(UriTemplate = "fail?text={text}")]
        string Fail(string text);

        [OperationContract, WebGet(UriTemplate = "fail-loudly?text={text}")]
        [NonTransactionalOperationBehavior(true)]
        string FailLoudly(string text);

        [OperationContract, WebGet(UriTemplate = "endpoint-uri")]
        string EndpointUri();
    }

    [NonTransactionalServiceBehavior]
    public class WebService : IWebService
    {
        public bool InTransaction()
        {
            // This is true only when an ambient transaction reaches the method; the tests expect
            // false under a TransactionScope.
            return Transaction.Current != null;
        }

        public string Fail(string text)
        {
            throw new InvalidOperationException(text);
        }

        public string FailLoudly(string text)
        {
            throw new InvalidOperationException(text);
        }

        public string EndpointUri()
        {
            return OperationContextProvider.EndpointUri.ToString();
        }
    }

    /// <summary>
    /// Rethrows is set here as a named attribute property, whereas the operation attributes take
    /// their flag through the constructor.
    /// </summary>
    [NonTransactionalServiceBehavior(Rethrows = true)]
    public class RethrowingWebService : WebService
    {
    }

    [ServiceContract]
    public interface ISoapService
    {
        [OperationContract]
        string[] Context();

        [OperationContract, RecordingBehavior(false)]
        string Hooked(string text);

        [OperationContract, RecordingBehavior(true)]
        string HookedRethrows(string text);
    }

    public class SoapService : ISoapService
    {
        public string[] Context()
        {
            // The three strings come in a fixed order that the tests read by index: message ID,
            // endpoint URI, and whether the incoming property is null.
            return new[] { OperationContextProvider.IncomingMessageId, OperationContextProvider.EndpointUri.ToString(), (OperationContextProvider.IncomingMessageProperty == null).ToString() };
        }

        public string Hooked(string text)
        {
            // Only the exact text "fail" throws; any other text comes back upper-cased, e.g. "ok"
            // becomes "OK".
            if (text == "fail")
                throw new InvalidOperationException(text);
            return text.ToUpperInvariant();
        }

        public string HookedRethrows(string text)
        {
            // The body is the same as Hooked, so the two operations differ only in their
            // behavior's rethrow flag.
            return Hooked(text);
        }
    }

    internal static class Hosting
    {
        /// <summary>
        ///     Opens the host after adding the service class's IServiceBehavior attributes, which Mono leaves out.
        /// </summary>
        public static T Open<T>(T host) where T : ServiceHost
        {
            foreach (var behavior in host.Description.ServiceType.GetCustomAttributes(true).OfType<IServiceBehavior>())
            {
                // The behaviors collection is keyed by type, so a behavior type that is already
                // present is not added twice.
                if (!host.Description.Behaviors.Contains(behavior.GetType()))
                    host.Description.Behaviors.Add(behavior);
            }
            host.Open();
            return host;
        }

        public static ISoapService SoapClient()
        {
            // SOAP 1.2 with WS-Addressing 1.0 makes outgoing messages carry addressing headers,
            // including the MessageId the ID test sets.
            var binding = new CustomBinding(new TextMessageEncodingBindingElement(MessageVersion.Soap12WSAddressing10, Encoding.UTF8), new HttpTransportBindingElement());
            return ChannelFactory<ISoapService>.CreateChannel(binding, new EndpointAddress("http://localhost:8731/soap"));
        }

        public static string Get(string url, out string mediaType)
        {
            using (var client = new HttpClient())
            {
                // The call blocks on Result; the media type is null when the response has no
                // Content-Type header.
                var response = client.GetAsync(url).Result;
                mediaType = response.Content.Headers.ContentType == null ? null : response.Content.Headers.ContentType.MediaType;
                return response.Content.ReadAsStringAsync().Result;
            }
        }
    }
}
