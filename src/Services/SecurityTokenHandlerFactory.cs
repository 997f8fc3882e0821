using Microsoft.IdentityModel.Tokens;
using Microsoft.IdentityModel.Tokens.Saml;
using Microsoft.IdentityModel.Tokens.Saml2;
using System;

namespace IdentityServer4.WsFederation.Services
{
    /// <summary>
    /// The default token handler factory, for SAML 1.1 and SAML 2.0
    /// </summary>
    public class SecurityTokenHandlerFactory : ISecurityTokenHandlerFactory
    {
        /// <inheritdoc />
        /// <exception cref="NotSupportedException">The token type is neither SAML 1.1 nor SAML 2.0.</exception>
        public SecurityTokenHandler CreateHandler(string tokenType)
        {
            switch (tokenType)
            {
                case "urn:oasis:names:tc:SAML:1.0:assertion":
                    return new SamlSecurityTokenHandler();
                case "urn:oasis:names:tc:SAML:2.0:assertion":
                    return new Saml2SecurityTokenHandler();
                default:
                    throw new NotSupportedException($"Token type {tokenType} is not supported.");
            }
        }
    }
}
