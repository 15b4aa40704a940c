/*
 * Checks the non-transactional service and operation behaviors, both through a live WebServiceHost
 * and by calling dispatch invokers directly. The first test expects exactly one operation behavior
 * per operation, with Rethrows only on FailLoudly, and a swallowed failure serialized as nil. It
 * also expects a service-level Rethrows to turn Fail into an error body. The second test runs
 * invokers inside a TransactionScope; the third checks which argument null validation reports
 * first.
 */
using System;
using System.Linq;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Transactions;
using Xunit;

namespace Framework.ServiceBehaviors.Tests
{
    public class NonTransactionalTests
    {
        [Fact]
        public void ServiceBehaviorGivesEveryOperationOneBehaviorAndSwallowsUnlessRethrows()
        {
            string mediaType;
            using (var host = Hosting.Open(new WebServiceHost(typeof(WebService))))
            {
                foreach (var operation in host.Description.Endpoints[0].Contract.Operations)
                {
                    var behavior = Assert.Single(operation.Behaviors.OfType<NonTransactionalOperationBehaviorAttribute>());
                    // Assert.Single shows that the service behavior adds none where the contract
                    // already declares one, so FailLoudly keeps its true flag.
                    Assert.Equal(operation.Name == "FailLoudly", behavior.Rethrows);
                }
                Assert.Contains("i:nil=\"true\"", Hosting.Get("http://localhost:8731/web/fail?text=oops", out mediaType));
            }
            using (Hosting.Open(new WebServiceHost(typeof(RethrowingWebService))))
            {
                // The derived class's Rethrows = true reaches Fail as well, so its exception comes
                // back as the JSON error body.
                Assert.Equal("{\"ErrorMessage\":\"oops\"}", Hosting.Get("http://localhost:8731/rethrow/fail?text=oops", out mediaType));
            }
        }

        [Fact]
        public void OperationInvokerSuppressesTheAmbientTransactionAndRethrowsByItsFlag()
        {
            using (var host = Hosting.Open(new WebServiceHost(typeof(WebService))))
            using (new TransactionScope())
            {
                var operations = ((ChannelDispatcher)host.ChannelDispatchers[0]).Endpoints[0].DispatchRuntime.Operations;
                object[] outputs;
                // The result is false although a TransactionScope is active, because the invoker
                // keeps the ambient transaction away from the operation.
                Assert.Equal(false, operations["InTransaction"].Invoker.Invoke(new WebService(), new object[0], out outputs));
                Assert.Null(operations["Fail"].Invoker.Invoke(new WebService(), new object[] { "oops" }, out outputs));
                var error = Assert.ThrowsAny<Exception>(() => operations["FailLoudly"].Invoker.Invoke(new WebService(), new object[] { "oops" }, out outputs));
                Assert.Equal("oops", error.GetBaseException().Message);
            }
        }

        [Fact]
        public void ApplyDispatchBehaviorRejectsNullArguments()
        {
            var behavior = new NonTransactionalOperationBehaviorAttribute(false);
            var description = new OperationDescription("Operation", new ContractDescription("Contract"));
            Assert.Equal("operationDescription", Assert.Throws<ArgumentNullException>(() => behavior.ApplyDispatchBehavior(null, null)).ParamName);
            Assert.Equal("dispatchOperation", Assert.Throws<ArgumentNullException>(() => behavior.ApplyDispatchBehavior(description, null)).ParamName);
        }
    }
}
