using Microsoft.IdentityModel.Tokens;

namespace IdentityServer4.WsFederation.Services
{
    /// <summary>
    /// Creates the token handler for a token type
    /// </summary>
    public interface ISecurityTokenHandlerFactory
    {
        /// <summary>
        /// Creates the handler for the token type.
        /// </summary>
        /// <param name="tokenType">The token type.</param>
        SecurityTokenHandler CreateHandler(string tokenType);
    }
}
