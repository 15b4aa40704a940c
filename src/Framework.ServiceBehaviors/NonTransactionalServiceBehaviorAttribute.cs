using System;
using System.ServiceModel.Description;

namespace Framework.ServiceBehaviors
{
    /// <summary>
    ///     Applies explicit transaction suppression to every operation of the enclosing service. Exceptions
    ///     are rethrown only when Rethrows is set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class NonTransactionalServiceBehaviorAttribute : AbstractServiceBehaviorAttribute
    {
        /// <summary>
        /// Adds one of these to each operation. An operation that already has its own
        /// NonTransactionalOperationBehaviorAttribute keeps it, along with its Rethrows setting.
        /// </summary>
        protected override IOperationBehavior GetOperationBehavior(bool rethrows) 
        {
            return new NonTransactionalOperationBehaviorAttribute(rethrows);
        }

        /// <summary>
        /// The type used for the duplicate check must match the type built above.
        /// </summary>
        protected override Type GetOperationBehaviorType() 
        {
            return typeof(NonTransactionalOperationBehaviorAttribute);
        }
    }

}
