using System.Collections.Generic;

namespace IdentityServer4.WsFederation.Models
{
    /// <summary>
    /// Token settings of a relying party; a null value falls back to the options.
    /// </summary>
    public class RelyingParty
    {
        /// <summary>
        /// The token type.
        /// </summary>
        public string TokenType { get; set; }

        /// <summary>
        /// The signature algorithm.
        /// </summary>
        public string SignatureAlgorithm { get; set; }

        /// <summary>
        /// The digest algorithm.
        /// </summary>
        public string DigestAlgorithm { get; set; }

        /// <summary>
        /// The SAML name identifier format.
        /// </summary>
        public string SamlNameIdentifierFormat { get; set; }

        /// <summary>
        /// The claim mapping.
        /// </summary>
        public IDictionary<string, string> ClaimMapping { get; set; }
    }
}
