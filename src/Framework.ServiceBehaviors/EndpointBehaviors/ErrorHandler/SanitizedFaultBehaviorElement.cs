/*
 * A configuration extension element that lets SanitizedFaultBehavior be named in an endpoint
 * behavior section. WCF calls CreateBehavior to build a new instance.
 */
using System;
using System.ServiceModel.Configuration;

namespace Framework.ServiceBehaviors.EndpointBehaviors.ErrorHandler
{
    public class SanitizedFaultBehaviorElement : BehaviorExtensionElement
    {
        #region BehaviorExtensionElement Members
        protected override object CreateBehavior()
        {
            return new SanitizedFaultBehavior();
        }
        public override Type BehaviorType
        {
            get { return typeof(SanitizedFaultBehavior);}
        }

        #endregion
    }
}
