/*
 * Writes a fault body in the XML layout WCF's JSON writer maps to JSON: a root object with one
 * string member, ErrorMessage, holding the sanitized message.
 */
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;

namespace Framework.ServiceBehaviors.EndpointBehaviors.ErrorHandler
{
    internal class JsonErrorBodyWriter : BodyWriter
    {
        private string ErrorMessage;
        private Encoding Utf8Encoding = new UTF8Encoding(false);

        /// <summary>
        /// Passing true marks the body as buffered, so WCF may write it more than once.
        /// </summary>
        public JsonErrorBodyWriter(string errorMessage) : base(true)
        {
            ErrorMessage = errorMessage;
        }

        protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
        {
            writer.WriteStartElement("root");
            // The type attributes tell the JSON mapping to emit an object and a string value.
            writer.WriteAttributeString("type", "object");

            writer.WriteStartElement("ErrorMessage");
            writer.WriteAttributeString("type", "string");
            writer.WriteString(ErrorMessage.Sanitize());
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }
}
