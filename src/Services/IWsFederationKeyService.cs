using Microsoft.IdentityModel.Tokens;
using System.Threading.Tasks;

namespace IdentityServer4.WsFederation.Services
{
    /// <summary>
    /// Supplies the signing credentials
    /// </summary>
    public interface IWsFederationKeyService
    {
        /// <summary>
        /// Gets the signing credentials.
        /// </summary>
        Task<SigningCredentials> GetSigningCredentials();
    }
}
