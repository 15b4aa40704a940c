/*
 * Writes a fault body as an ErrorResponse element wrapping one ErrorMessage element, with the
 * message passed through Sanitize.
 */
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;

namespace Framework.ServiceBehaviors.EndpointBehaviors.ErrorHandler
{    
    internal class XmlErrorBodyWriter : BodyWriter
    {
        private string ErrorMessage;
        private Encoding Utf8Encoding = new UTF8Encoding(false);

        /// <summary>
        /// Passing true marks the body as buffered, so WCF may write it more than once.
        /// </summary>
        public XmlErrorBodyWriter(string errorMessage) : base(true)
        {
            ErrorMessage = errorMessage;
        }

        protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
        {
            writer.WriteStartElement("ErrorResponse");

            writer.WriteStartElement("ErrorMessage");
            // A null message makes Sanitize return null, and the element is then written empty.
            writer.WriteString(ErrorMessage.Sanitize());
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }
}
