using System;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Framework.ServiceBehaviors
{
    /// <summary>
    ///     Abstract class for IOperationInvoker implementations which must be synchronous.
    /// </summary>
    public abstract class AbstractSyncOperationInvoker : IOperationInvoker
    {
        /// <summary>
        /// The wrapped invoker. Both the operation call and input allocation are delegated to it.
        /// </summary>
        protected IOperationInvoker Invoker { get; set; }
        protected bool Rethrows { get; set; }
        protected OperationDescription Description { get; set; }

        protected AbstractSyncOperationInvoker(IOperationInvoker invoker, OperationDescription description, bool rethrows)
        {
            Invoker = invoker;
            Description = description;
            Rethrows = rethrows;
        }

        /// <summary>
        /// Runs outside the try block. An exception thrown here skips OnException and AfterInvoke
        /// and always reaches the caller.
        /// </summary>
        protected virtual void BeforeInvoke(Object[] inputs) { }

        protected virtual void AfterInvoke(object result) { }

        /// <summary>
        /// Receives any exception from the inner invoker before the Rethrows decision is made,
        /// whichever way that decision goes.
        /// </summary>
        protected virtual void OnException(Exception ex) { }

        #region Implementation of IOperationInvoker

        /// <summary>
        /// Provides a value indicating if the invoker is synchronous. This implementation ensures that the invoker will be synchronous
        /// </summary>
        public bool IsSynchronous { get {return true;} }

        /// <summary>
        /// Returns an object and the set of output objects from an instance and set of input objects.
        /// </summary>
        /// <param name="instance">The object to be invoked.</param>
        /// <param name="inputs">The inputs to the method.</param>
        /// <param name="outputs">The outputs from the method.</param>
        /// <returns>The return value.</returns>
        public object Invoke(object instance, object[] inputs, out object[] outputs)
        {
            BeforeInvoke( inputs); 
            object ret = null;
            // The out parameter must be set on every path. When an exception is swallowed, the
            // caller gets null outputs and a null result.
            outputs = null;
            try
            {
                ret = Invoker.Invoke(instance, inputs, out outputs);
                
            }
            catch (Exception ex)
            {
                OnException(ex);
                if (Rethrows)
                    throw;
            }
            finally
            {
                // Runs on success, on a swallowed failure and on a rethrow. The result is null
                // whenever the inner call threw.
                AfterInvoke(ret);
            }
            return ret;
        }

        /// <summary>
        /// Not supported - using IsSynchronous returns True
        /// </summary>
        /// <exception cref="NotSupportedException"></exception>
        public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
        {
            // Never reached through the dispatcher, because IsSynchronous always returns true and
            // calls therefore go through Invoke.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported - using IsSynchronous returns True
        /// </summary>
        /// <exception cref="NotSupportedException"></exception>
        public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns a newly allocated array for the input parameters.
        /// </summary>
        /// <returns></returns>
        public object[] AllocateInputs()
        {
            return Invoker.AllocateInputs();
        }
		#endregion
    }
}
