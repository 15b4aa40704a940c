/*
 * Spreads an operation behavior across a whole service. When WCF applies dispatch behaviors, each
 * operation of each endpoint contract that lacks a behavior of the subclass's chosen type gets a
 * new one from GetOperationBehavior, carrying this attribute's Rethrows value. Operations that
 * already carry that exact type keep theirs, so a method-level attribute with its own Rethrows
 * setting takes precedence over the service-level value.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace Framework.ServiceBehaviors
{
    /// <summary>
    ///     Abstract class responsible for applying ServiceDescription behaviors during the Dispatch
    ///     phase of a service (such as Wcf or Web API).
    /// </summary>
    public abstract class AbstractServiceBehaviorAttribute : Attribute, IServiceBehavior
    {
        protected abstract IOperationBehavior GetOperationBehavior(bool rethrows);
        protected abstract Type GetOperationBehaviorType();
        public bool Rethrows { get; set; }

        #region Implementation of IServiceBehavior

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters) 
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase) 
        {
            if (serviceDescription == null) 
            {
                throw new ArgumentNullException("serviceDescription");
            }

            foreach (var ep in serviceDescription.Endpoints) 
            {
                foreach (var operation in ep.Contract.Operations) 
                {
                    // The comparison is exact type equality, so a behavior of a type derived from
                    // GetOperationBehaviorType does not count as already present.
                    if (!operation.Behaviors.Any(x => x.GetType() == GetOperationBehaviorType())) {
                        operation.Behaviors.Add(GetOperationBehavior(Rethrows));
                    }
                }
            }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase) 
        {
        }

        #endregion
    }
}
