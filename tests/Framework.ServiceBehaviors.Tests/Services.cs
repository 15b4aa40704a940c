using System;
using System.Linq;
using System.Net.Http;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Framework.ServiceBehaviors.Tests
{
    [ServiceContract]
    public interface IWebService
    {
        [OperationContract, WebGet(UriTemplate = "fail-loudly?text={text}")]
        [NonTransactionalOperationBehavior(true)]
        string FailLoudly(string text);
    }

    [NonTransactionalServiceBehavior]
    public class WebService : IWebService
    {
        public string FailLoudly(string text)
        {
            throw new InvalidOperationException(text);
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
                if (!host.Description.Behaviors.Contains(behavior.GetType()))
                    host.Description.Behaviors.Add(behavior);
            }
            host.Open();
            return host;
        }

        public static string Get(string url, out string mediaType)
        {
            using (var client = new HttpClient())
            {
                var response = client.GetAsync(url).Result;
                mediaType = response.Content.Headers.ContentType == null ? null : response.Content.Headers.ContentType.MediaType;
                return response.Content.ReadAsStringAsync().Result;
            }
        }
    }
}
