/*
 * Tests the abstract operation-behavior and invoker bases through a recording pair:
 * RecordingBehaviorAttribute gives each operation a RecordingInvoker, and that invoker's hooks
 * append to a shared static log that the tests read back. The SOAP test checks the order of the
 * hooks, and that an exception is swallowed, returning null, unless the attribute was built with
 * rethrows. The second test checks that both asynchronous entry points refuse.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Xunit;

namespace Framework.ServiceBehaviors.Tests
{
    public class RecordingBehaviorAttribute : AbstractOperationBehaviorAttribute
    {
        public RecordingBehaviorAttribute(bool rethrows) : base(rethrows)
        {
        }

        protected override IOperationInvoker GetInvoker(OperationDescription description, IOperationInvoker invoker, bool rethrows)
        {
            return new RecordingInvoker(invoker, description, rethrows);
        }
    }

    public class RecordingInvoker : AbstractSyncOperationInvoker
    {
        /// <summary>
        /// The log is static and shared by every invoker, so a test must clear it before it makes
        /// calls; the assembly attribute keeps tests from running in parallel.
        /// </summary>
        public static readonly List<string> Calls = new List<string>();

        public RecordingInvoker(IOperationInvoker invoker, OperationDescription description, bool rethrows) : base(invoker, description, rethrows)
        {
        }

        protected override void BeforeInvoke(object[] inputs)
        {
            Calls.Add("before " + string.Join(",", inputs));
        }

        protected override void AfterInvoke(object result)
        {
            Calls.Add("after " + result);
        }

        protected override void OnException(Exception ex)
        {
            // GetBaseException unwraps any wrapping exceptions, so the log holds the service's own
            // message, "fail".
            Calls.Add("exception " + ex.GetBaseException().Message);
        }
    }

    public class AbstractBasesTests
    {
        [Fact]
        public void HooksSeeInputsResultAndExceptionWhichIsRethrownOnlyWithRethrows()
        {
            using (Hosting.Open(new ServiceHost(typeof(SoapService))))
            {
                var client = Hosting.SoapClient();
                RecordingInvoker.Calls.Clear();

                Assert.Equal("OK", client.Hooked("ok"));
                Assert.Null(client.Hooked("fail"));
                Assert.Throws<FaultException>(() => client.HookedRethrows("fail"));

                // The after hook runs even on failure, and its null result concatenates to "after
                // "; the rethrowing call logs all three entries before the fault reaches the
                // client.
                Assert.Equal(new[] { "before ok", "after OK", "before fail", "exception fail", "after ", "before fail", "exception fail", "after " }, RecordingInvoker.Calls);
            }
        }

        [Fact]
        public void AsynchronousInvocationIsNotSupported()
        {
            object[] outputs;
            var invoker = new RecordingInvoker(null, null, false);
            Assert.Throws<NotSupportedException>(() => invoker.InvokeBegin(null, null, null, null));
            Assert.Throws<NotSupportedException>(() => invoker.InvokeEnd(null, out outputs, null));
        }
    }
}
