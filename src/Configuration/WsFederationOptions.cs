using IdentityModel;
using Microsoft.IdentityModel.Tokens;
using System.Collections.Generic;
using System.Security.Claims;

namespace IdentityServer4.WsFederation.Configuration
{
    /// <summary>
    /// Options for WS-Federation
    /// </summary>
    public class WsFederationOptions
    {
        /// <summary>
        /// The path of the WS-Federation endpoint below the base URL.
        /// </summary>
        public string WsFederationEndpoint { get; set; } = "wsfed";

        /// <summary>
        /// The token type used when the relying party sets none (SAML 1.1).
        /// </summary>
        public string DefaultTokenType { get; set; } = "urn:oasis:names:tc:SAML:1.0:assertion";

        /// <summary>
        /// The signature algorithm used when the relying party sets none.
        /// </summary>
        public string DefaultSignatureAlgorithm { get; set; } = SecurityAlgorithms.RsaSha256Signature;

        /// <summary>
        /// The digest algorithm used when the relying party sets none.
        /// </summary>
        public string DefaultDigestAlgorithm { get; set; } = SecurityAlgorithms.Sha256Digest;

        /// <summary>
        /// The name identifier format used when the relying party sets none.
        /// </summary>
        public string DefaultSamlNameIdentifierFormat { get; set; } = "urn:oasis:names:tc:SAML:1.1:nameid-format:unspecified";

        /// <summary>
        /// The claim mapping used when the relying party has none.
        /// </summary>
        public IDictionary<string, string> DefaultClaimMapping { get; set; } = new Dictionary<string, string>
        {
            { JwtClaimTypes.Name, ClaimTypes.Name },
            { JwtClaimTypes.GivenName, ClaimTypes.GivenName },
            { JwtClaimTypes.FamilyName, ClaimTypes.Surname },
            { JwtClaimTypes.Email, ClaimTypes.Email },
            { JwtClaimTypes.Role, ClaimTypes.Role }
        };
    }
}
