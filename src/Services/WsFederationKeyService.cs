using IdentityServer4.Services;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Threading.Tasks;

namespace IdentityServer4.WsFederation.Services
{
    /// <summary>
    /// The default key service, on IdentityServer's key material
    /// </summary>
    public class WsFederationKeyService : IWsFederationKeyService
    {
        private readonly IKeyMaterialService keyMaterialService;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="keyMaterialService">IdentityServer's key material service.</param>
        public WsFederationKeyService(IKeyMaterialService keyMaterialService)
        {
            this.keyMaterialService = keyMaterialService ?? throw new ArgumentNullException(nameof(keyMaterialService));
        }

        /// <inheritdoc />
        public Task<SigningCredentials> GetSigningCredentials()
        {
            return keyMaterialService.GetSigningCredentialsAsync();
        }
    }
}
