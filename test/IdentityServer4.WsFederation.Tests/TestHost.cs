/*
 * Builds an IdentityServer container with WS-Federation, as a host does, and gives the tests a
 * ready-made validated request. Each Get call builds a new provider, so tests share no service
 * state. They do share the static certificate, so they can check metadata against it and verify
 * token signatures with it.
 */
using IdentityModel;
using IdentityServer4.Models;
using IdentityServer4.Test;
using IdentityServer4.WsFederation.Configuration;
using IdentityServer4.WsFederation.Models;
using IdentityServer4.WsFederation.Validation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Protocols.WsFederation;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace IdentityServer4.WsFederation.Tests
{
    /// <summary>
    /// An IdentityServer host's services with WS-Federation added, as a host joins them.
    /// </summary>
    internal static class TestHost
    {
        /// <summary>
        /// Tests expect this value as the metadata issuer and as the token's valid issuer.
        /// </summary>
        public const string Issuer = "urn:test:idp";
        public const string ReplyUrl = "https://rp.test/signin-wsfed";

        /// <summary>
        /// Created once per test run and valid from a day back to a day ahead, so it is valid at
        /// the current time.
        /// </summary>
        public static readonly X509Certificate2 Certificate = new CertificateRequest("CN=test", RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));

        /// <summary>
        /// options null keeps the defaults; x509 false signs with a bare RSA key that has no
        /// certificate.
        /// </summary>
        public static T Get<T>(WsFederationOptions options = null, bool x509 = true)
        {
            var services = new ServiceCollection();
            services.AddLogging();
            var builder = services.AddIdentityServer()
                .AddInMemoryIdentityResources(new IdentityResource[] { new IdentityResources.OpenId(), new IdentityResources.Profile(), new IdentityResources.Email() })
                .AddTestUsers(new List<TestUser>
                {
                    new TestUser { SubjectId = "1", Username = "alice", Claims = { new Claim(JwtClaimTypes.Name, "Alice"), new Claim(JwtClaimTypes.Email, "alice@test") } }
                })
                .AddWsFederation(options);
            // Added after AddWsFederation; this works because services are only resolved once
            // BuildServiceProvider has run.
            if (x509)
            {
                builder.AddSigningCredential(Certificate);
            }
            else
            {
                builder.AddSigningCredential(new RsaSecurityKey(RSA.Create(2048)), IdentityServerConstants.RsaSigningAlgorithm.RS256);
            }

            // The provider is not kept, so a second Get yields unrelated instances.
            return services.BuildServiceProvider().GetRequiredService<T>();
        }

        /// <summary>
        /// No scopes gives openid and profile. IdentityTokenLifetime 600 is the token lifetime
        /// checked in the sign-in tests. The subject carries only sub "1", which is Alice's id, and
        /// a null relyingParty leaves the option defaults in force.
        /// </summary>
        public static ValidatedWsFederationMessage Request(RelyingParty relyingParty = null, params string[] scopes)
        {
            return new ValidatedWsFederationMessage
            {
                Request = new WsFederationMessage { Wa = "wsignin1.0", Wtrealm = "urn:test:rp", Wctx = "ctx-1" },
                Client = new Client { ClientId = "urn:test:rp", IdentityTokenLifetime = 600, AllowedScopes = scopes.Length > 0 ? scopes : new[] { "openid", "profile" } },
                Subject = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(JwtClaimTypes.Subject, "1") }, "pwd")),
                RelyingParty = relyingParty,
                ReplyUrl = ReplyUrl
            };
        }
    }
}
