using IdentityServer4.WsFederation.Models;
using IdentityServer4.WsFederation.Validation;
using System.Threading.Tasks;

namespace IdentityServer4.WsFederation.Generators
{
    /// <summary>
    /// Generates WS-Federation sign-in responses
    /// </summary>
    public interface IWsFederationSignInResponseGenerator
    {
        /// <summary>
        /// Creates a signed token response and the form that posts it.
        /// </summary>
        /// <param name="request">The validated request.</param>
        /// <param name="issuerUri">The issuer URI.</param>
        Task<GeneratedPostMessage> CreatePostResponseAsync(ValidatedWsFederationMessage request, string issuerUri);
    }
}
