/*
 * Lets a method-level attribute swap in its own operation invoker when WCF builds the dispatch
 * runtime. ApplyDispatchBehavior passes the invoker already on the DispatchOperation, plus the
 * Rethrows flag, to the subclass's GetInvoker and installs whatever comes back. The subclass can
 * therefore wrap the previous invoker. The binding-parameter, client and validation hooks do
 * nothing.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Framework.ServiceBehaviors
{
    /// <summary>
    ///     Abstract class repsonsible for applying OperationBehaviors during the Dispatch phase
    ///     of a service (such as Wcf Web Api) 
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public abstract class AbstractOperationBehaviorAttribute : Attribute, IOperationBehavior
    {
        /// <summary>
        /// Gets the dispatcher's current invoker so the returned invoker can delegate to it. The
        /// returned object becomes the operation's invoker.
        /// </summary>
        protected abstract IOperationInvoker GetInvoker(OperationDescription description, IOperationInvoker invoker, bool rethrows);
        public bool Rethrows { get; set; }

        public AbstractOperationBehaviorAttribute(bool rethrows) 
        {
            Rethrows = rethrows;
        }

        #region Implementation of IOperationBehavior
        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters) 
        {
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation) 
        {
        }

        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation) {
            if (operationDescription == null) 
            {
                throw new ArgumentNullException("operationDescription");
            }
            if (dispatchOperation == null) 
            {
                throw new ArgumentNullException("dispatchOperation");
            }
            // The previous invoker is replaced, not chained, so it is only called if the returned
            // invoker calls it.
            dispatchOperation.Invoker = GetInvoker(operationDescription, dispatchOperation.Invoker, Rethrows);
        }

        public void Validate(OperationDescription operationDescription) 
        {
        }

        #endregion
    }
}
