using IdentityServer4.Models;
using IdentityServer4.WsFederation.Models;
using Microsoft.IdentityModel.Protocols.WsFederation;
using System.Security.Claims;

namespace IdentityServer4.WsFederation.Validation
{
    /// <summary>
    /// A validated WS-Federation request
    /// </summary>
    public class ValidatedWsFederationMessage
    {
        /// <summary>
        /// The request message.
        /// </summary>
        public WsFederationMessage Request { get; set; }

        /// <summary>
        /// The client.
        /// </summary>
        public Client Client { get; set; }

        /// <summary>
        /// The user.
        /// </summary>
        public ClaimsPrincipal Subject { get; set; }

        /// <summary>
        /// The relying party settings, if any.
        /// </summary>
        public RelyingParty RelyingParty { get; set; }

        /// <summary>
        /// The URL the response is posted to.
        /// </summary>
        public string ReplyUrl { get; set; }
    }
}
