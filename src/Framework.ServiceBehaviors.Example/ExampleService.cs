/*
 * Exposes a small WCF contract over HTTP GET to show the framework's behaviors at work. Echo
 * returns its text with the ambient transaction's local identifier. Swallowed and Rethrown throw
 * the same InvalidOperationException and differ only in that Rethrown carries
 * NonTransactionalOperationBehavior(true). Uris lists the three addresses OperationContextProvider
 * reports.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Transactions;

namespace Framework.ServiceBehaviors.Example
{
    [ServiceContract]
    public interface IExampleService
    {
        [OperationContract, WebGet(UriTemplate = "echo?text={text}")]
        string Echo(string text);

        [OperationContract, WebGet(UriTemplate = "swallowed?text={text}")]
        string Swallowed(string text);

        [OperationContract, WebGet(UriTemplate = "rethrown?text={text}")]
        [NonTransactionalOperationBehavior(true)]
        string Rethrown(string text);

        [OperationContract, WebGet(UriTemplate = "uris")]
        string[] Uris();
    }

    [NonTransactionalServiceBehavior]
    public class ExampleService : IExampleService
    {
        public string Echo(string text)
        {
            // Transaction.Current is null-checked before its identifier is read, so a call outside
            // any transaction yields e.g. "hi, transaction: none".
            return text + ", transaction: " + (Transaction.Current == null ? "none" : Transaction.Current.TransactionInformation.LocalIdentifier);
        }

        public string Swallowed(string text)
        {
            throw new InvalidOperationException(text);
        }

        public string Rethrown(string text)
        {
            throw new InvalidOperationException(text);
        }

        public string[] Uris()
        {
            return new[]
            {
                "EndpointUri: " + OperationContextProvider.EndpointUri,
                "ConfiguredFirstUri: " + OperationContextProvider.ConfiguredFirstUri,
                "ConfiguredUri<IExampleService>: " + OperationContextProvider.ConfiguredUri<IExampleService>()
            };
        }
    }
}
