using IdentityServer4.WsFederation.Validation;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;

namespace IdentityServer4.WsFederation.Services
{
    /// <summary>
    /// Supplies the user's claims for a token
    /// </summary>
    public interface IUserClaimsService
    {
        /// <summary>
        /// Gets the user's claims under their mapped types.
        /// </summary>
        /// <param name="request">The request.</param>
        Task<IEnumerable<Claim>> GetMappedClaims(ValidatedWsFederationMessage request);
    }
}
