using System;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Transactions;

namespace Framework.ServiceBehaviors
{
    /// <summary>
    /// Applies explicit transaction suppression on the enclosing method
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NonTransactionalOperationBehaviorAttribute : AbstractOperationBehaviorAttribute
    {
        /// <summary>
        /// The rethrows argument decides whether an operation's exception reaches WCF or is
        /// dropped, leaving a null result.
        /// </summary>
        public NonTransactionalOperationBehaviorAttribute(bool rethrows) : base(rethrows) 
        {   
        }

        protected override IOperationInvoker GetInvoker(OperationDescription description, IOperationInvoker invoker, bool rethrows) 
        {
            return new NonTransactionalOperationInvoker(invoker, description, rethrows);
        }

    }

    /// <summary>
    ///     Class responsible for applying a transaction suppression. This pattern is not strictly 
    ///     to WCF so adding interfaces is not necessary and would only save a few lines of code with a cost of tightening 
    ///     the coupling. An alternative architecture is to use asynchronous operation behaviors which end up creating 
    ///     a new thread than can me marked with Transaction.None - we currently don't use this architecture and it could
    ///     potentially mask assumptions.
    /// </summary>
    public class NonTransactionalOperationInvoker : IOperationInvoker
    {
        private IOperationInvoker Invoker { get; set; }
        private bool Rethrows { get; set; }
        private OperationDescription Description { get; set; }


        public NonTransactionalOperationInvoker(IOperationInvoker invoker, OperationDescription description, bool rethrows) 
        {
            Invoker = invoker;
            Description = description;
            Rethrows = rethrows;
        }

        #region Implementation of IOperationInvoker

        /// <summary>
        /// Always synchronous, so the dispatcher only ever calls Invoke.
        /// </summary>
        public bool IsSynchronous { get { return true; } }

        public object Invoke(object instance, object[] inputs, out object[] outputs) 
        {
            object ret = null;
            outputs = null;

            try
            {
                // The operation runs with no ambient transaction, even when one flowed in with the
                // request. Disposing the scope restores the previous ambient transaction before
                // the catch runs. The scope must be disposed on the thread that created it, which
                // holds because the call is synchronous.
                using (new TransactionScope(TransactionScopeOption.Suppress)) 
                {
                    ret = Invoker.Invoke(instance, inputs, out outputs);
                }
            }
            catch (Exception)
            {
                // When Rethrows is false the exception is dropped, and the caller receives a null
                // result and null outputs.
                if (Rethrows)
                    throw;
            }
            return ret;
        }

        public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state) 
        {
            throw new NotSupportedException();
        }

        public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result) 
        {
            throw new NotSupportedException();
        }

        public object[] AllocateInputs() 
        {
            return Invoker.AllocateInputs();
        }
        #endregion
    }

}
