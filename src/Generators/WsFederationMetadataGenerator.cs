/*
 * Builds the WS-Federation metadata that describes this server to relying parties: its issuer, its
 * token endpoint and the X.509 certificate that signs its tokens. The constructor keeps the key
 * service and options, and each GenerateMetadata call asks the key service for signing credentials
 * and combines them with the caller's base URL and issuer.
 */
using IdentityServer4.WsFederation.Configuration;
using IdentityServer4.WsFederation.Services;
using Microsoft.IdentityModel.Protocols.WsFederation;
using Microsoft.IdentityModel.Tokens;
using Microsoft.IdentityModel.Xml;
using System;
using System.Threading.Tasks;

namespace IdentityServer4.WsFederation.Generators
{
    /// <summary>
    /// Default ws metadata generator
    /// </summary>
    public class WsFederationMetadataGenerator : IWsFederationMetadataGenerator
    {
        private readonly IWsFederationKeyService keys;
        private readonly WsFederationOptions options;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="keys">The key service.</param>
        /// <param name="options">The options.</param>
        public WsFederationMetadataGenerator(IWsFederationKeyService keys, WsFederationOptions options)
        {
            this.keys = keys ?? throw new ArgumentNullException(nameof(keys));
            this.options = options ?? throw new ArgumentNullException(nameof(options));
        }

        /// <inheritdoc />
        public async Task<WsFederationConfiguration> GenerateMetadata(string baseUrl, string issuerUri)
        {
            if (string.IsNullOrWhiteSpace(baseUrl)) throw new ArgumentException($"Value cannot be null or whitespace.", nameof(baseUrl));
            if (string.IsNullOrWhiteSpace(issuerUri)) throw new ArgumentException($"Value cannot be null or whitespace.", nameof(issuerUri));

            var cfg = new WsFederationConfiguration();

            var signing = await keys.GetSigningCredentials();
            // Only an X509SecurityKey is usable because the metadata publishes its certificate;
            // missing credentials and a key of any other type both end in the exception below.
            var signingKey = signing?.Key as X509SecurityKey;
            if (signingKey == null)
            {
                throw new NullReferenceException("Signing keys missing");
            }

            cfg.Issuer = issuerUri;
            cfg.TokenEndpoint = baseUrl + "/" + options.WsFederationEndpoint;
            // The signature and digest algorithms always come from the options here, whereas
            // sign-in responses let each relying party override them.
            cfg.SigningCredentials = new SigningCredentials(signingKey, options.DefaultSignatureAlgorithm, options.DefaultDigestAlgorithm);
            cfg.KeyInfos.Add(new KeyInfo(signingKey.Certificate));

            return cfg;
        }
    }
}
