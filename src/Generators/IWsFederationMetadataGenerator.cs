using Microsoft.IdentityModel.Protocols.WsFederation;
using System.Threading.Tasks;

namespace IdentityServer4.WsFederation.Generators
{
    /// <summary>
    /// Generates WS-Federation metadata
    /// </summary>
    public interface IWsFederationMetadataGenerator
    {
        /// <summary>
        /// Generates the metadata.
        /// </summary>
        /// <param name="baseUrl">The base URL of the host.</param>
        /// <param name="issuerUri">The issuer URI.</param>
        Task<WsFederationConfiguration> GenerateMetadata(string baseUrl, string issuerUri);
    }
}
