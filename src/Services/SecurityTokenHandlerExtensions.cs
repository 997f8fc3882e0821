using Microsoft.IdentityModel.Tokens;
using System.Text;
using System.Xml;

namespace IdentityServer4.WsFederation.Services
{
    /// <summary>
    /// Writes tokens into WS-Trust responses
    /// </summary>
    public static class SecurityTokenHandlerExtensions
    {
        private const string TrustNamespace = "http://schemas.xmlsoap.org/ws/2005/02/trust";
        private const string PolicyNamespace = "http://schemas.xmlsoap.org/ws/2004/09/policy";
        private const string AddressingNamespace = "http://www.w3.org/2005/08/addressing";

        /// <summary>
        /// Wraps the token in a WS-Trust RequestSecurityTokenResponse.
        /// </summary>
        /// <param name="handler">The handler that writes the token.</param>
        /// <param name="token">The token.</param>
        /// <param name="appliesTo">The address the token applies to.</param>
        /// <param name="context">The context attribute, left out when null.</param>
        /// <returns>The response XML, without an XML declaration.</returns>
        public static string CreateRequestSecurityTokenResponse(this SecurityTokenHandler handler, SecurityToken token, string appliesTo, string context)
        {
            var xml = new StringBuilder();
            using (var writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("t", "RequestSecurityTokenResponse", TrustNamespace);
                if (context != null)
                {
                    writer.WriteAttributeString("Context", context);
                }

                writer.WriteStartElement("wsp", "AppliesTo", PolicyNamespace);
                writer.WriteStartElement("wsa", "EndpointReference", AddressingNamespace);
                writer.WriteElementString("wsa", "Address", AddressingNamespace, appliesTo);
                writer.WriteEndElement();
                writer.WriteEndElement();

                writer.WriteStartElement("t", "RequestedSecurityToken", TrustNamespace);
                handler.WriteToken(writer, token);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            return xml.ToString();
        }
    }
}
