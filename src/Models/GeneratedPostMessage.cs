using Microsoft.IdentityModel.Protocols.WsFederation;

namespace IdentityServer4.WsFederation.Models
{
    /// <summary>
    /// A WS-Federation response and the HTML form that posts it
    /// </summary>
    public class GeneratedPostMessage
    {
        /// <summary>
        /// The response message.
        /// </summary>
        public WsFederationMessage Message { get; set; }

        /// <summary>
        /// The HTML form that posts the message to the reply URL.
        /// </summary>
        public string FormPostHtml { get; set; }
    }
}
