/*
 * Checks the metadata a host publishes: the issuer, the token endpoint built from the base URL,
 * and the X.509 signing certificate. It also covers the argument checks.
 */
using IdentityServer4.WsFederation.Generators;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace IdentityServer4.WsFederation.Tests
{
    public class WsFederationMetadataGeneratorTests
    {
        [Fact]
        public async Task GenerateMetadata_publishes_issuer_endpoint_and_signing_certificate()
        {
            var metadata = await TestHost.Get<IWsFederationMetadataGenerator>().GenerateMetadata("https://idp.test", TestHost.Issuer);

            Assert.Equal(TestHost.Issuer, metadata.Issuer);
            // Base URL plus "/" plus the default WsFederationEndpoint "wsfed".
            Assert.Equal("https://idp.test/wsfed", metadata.TokenEndpoint);
            // Exactly one key info with one X509Data entry, holding the base64 of the
            // certificate's DER bytes.
            var data = Assert.Single(Assert.Single(metadata.KeyInfos).X509Data);
            Assert.Equal(Convert.ToBase64String(TestHost.Certificate.RawData), data.Certificates.Single());
        }

        [Fact]
        public async Task GenerateMetadata_rejects_blank_arguments_and_non_x509_keys()
        {
            var generator = TestHost.Get<IWsFederationMetadataGenerator>();
            // A base URL of only whitespace fails, and so does an empty issuer.
            await Assert.ThrowsAsync<ArgumentException>(() => generator.GenerateMetadata(" ", TestHost.Issuer));
            await Assert.ThrowsAsync<ArgumentException>(() => generator.GenerateMetadata("https://idp.test", ""));

            var withRsaKey = TestHost.Get<IWsFederationMetadataGenerator>(x509: false);
            var error = await Assert.ThrowsAsync<NullReferenceException>(() => withRsaKey.GenerateMetadata("https://idp.test", TestHost.Issuer));
            Assert.Equal("Signing keys missing", error.Message);
        }
    }
}
