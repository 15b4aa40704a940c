/*
 * Wraps a WCF IncomingWebRequestContext so callers read its UriTemplateMatch through a replaceable
 * class.
 */
using System.ServiceModel.Web;

namespace Framework.ServiceBehaviors.Adapters
{
    public class IncomingWebRequestContextAdapter
    {
        private IncomingWebRequestContext Context { get; set; }

        public IncomingWebRequestContextAdapter()
        {
        }

        public IncomingWebRequestContextAdapter(IncomingWebRequestContext context)
        {
            Context = context;
        }

        /// <summary>
        /// Throws NullReferenceException after the parameterless constructor, because Context stays
        /// null.
        /// </summary>
        public System.UriTemplateMatch UriTemplateMatch
        {
            get { return Context.UriTemplateMatch; }
        }
    }
}
