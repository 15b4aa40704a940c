/*
 * Hosts ExampleService on a WebServiceHost, adds the service class's behavior attributes before
 * Open, prints the first endpoint's address and serves until Enter; leaving the using block then
 * disposes the host.
 */
using System;
using System.Linq;
using System.ServiceModel.Description;
using System.ServiceModel.Web;

namespace Framework.ServiceBehaviors.Example
{
    public static class Program
    {
        public static void Main()
        {
            using (var host = new WebServiceHost(typeof(ExampleService)))
            {
                // Mono's ServiceHost leaves the service class's own IServiceBehavior attributes out of its description.
                foreach (var behavior in typeof(ExampleService).GetCustomAttributes(true).OfType<IServiceBehavior>())
                {
                    // The behaviors collection is keyed by type, so a behavior type that is
                    // already present is skipped rather than added a second time.
                    if (!host.Description.Behaviors.Contains(behavior.GetType()))
                        host.Description.Behaviors.Add(behavior);
                }
                host.Open();
                Console.WriteLine("Listening on " + host.Description.Endpoints[0].Address.Uri);
                Console.WriteLine("Press Enter to stop.");
                Console.ReadLine();
            }
        }
    }
}
