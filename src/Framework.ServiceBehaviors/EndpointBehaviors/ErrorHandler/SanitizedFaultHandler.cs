/*
 * Replaces a fault reply with a small error body holding the sanitized exception message, in XML
 * or JSON. ProvideFault builds that message and sets the HTTP content type and web body format to
 * match, and HandleError reports the error as handled. Exceptions whose type name starts with
 * WebFaultException are skipped by both methods, so their own status and body stay in place.
 */
using System;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Xml;

namespace Framework.ServiceBehaviors.EndpointBehaviors.ErrorHandler
{
    internal class SanitizedFaultHandler : IErrorHandler
    {
        #region IErrorHandler Members

        public bool HandleError(Exception error)
        {
            // Matching by name prefix also catches the generic WebFaultException<T>, whose runtime
            // type name carries a suffix.
            if (error.GetType().Name.StartsWith("WebFaultException"))
                return false;

            return true; // Prevents false exception throwing
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            if (error.GetType().Name.StartsWith("WebFaultException"))
                return;

            var isXml = DetermineXml();
            var httpResponseProperty = new HttpResponseMessageProperty();
            httpResponseProperty.Headers[HttpResponseHeader.ContentType] =  isXml ? "application/xml; charset=utf-8" : "application/json; charset=utf-8";

            fault = isXml
                ? Message.CreateMessage(version, null, new XmlErrorBodyWriter(error.Message))
                : Message.CreateMessage(version, null, new JsonErrorBodyWriter(error.Message));

            fault.Properties.Add(HttpResponseMessageProperty.Name, httpResponseProperty);
            fault.Properties.Add(WebBodyFormatMessageProperty.Name, isXml
                                                                ? new WebBodyFormatMessageProperty(WebContentFormat.Xml) 
                                                                : new WebBodyFormatMessageProperty(WebContentFormat.Json));
        }

        #endregion

        /// <summary>
        /// Chooses XML only when the string form of the first incoming header contains "format=xml"
        /// in any case. A missing context or an empty header list falls back to JSON.
        /// </summary>
        private bool DetermineXml()
        {
            if (OperationContext.Current == null) return false;
            if (OperationContext.Current.IncomingMessageHeaders == null) return false;
            if (OperationContext.Current.IncomingMessageHeaders.Count < 1) return false;
            if (OperationContext.Current.IncomingMessageHeaders[0] == null) return false;

            return OperationContext.Current.IncomingMessageHeaders[0].ToString().ToLowerInvariant().Contains("format=xml");
        }
    }
}
