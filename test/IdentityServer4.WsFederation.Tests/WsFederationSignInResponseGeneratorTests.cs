/*
 * Signs in through the response generator and checks the result by validating the posted token
 * with a SAML handler and the shared certificate. The tests cover the claims, the lifetime, the
 * form fields, and relying party settings taking precedence over the options.
 */
using IdentityServer4.WsFederation.Generators;
using IdentityServer4.WsFederation.Models;
using Microsoft.IdentityModel.Tokens;
using Microsoft.IdentityModel.Tokens.Saml;
using Microsoft.IdentityModel.Tokens.Saml2;
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using Xunit;

namespace IdentityServer4.WsFederation.Tests
{
    public class WsFederationSignInResponseGeneratorTests
    {
        /// <summary>
        /// The SAML handlers put the name identifier format on the NameIdentifier claim under this
        /// property key.
        /// </summary>
        private const string FormatProperty = "http://schemas.xmlsoap.org/ws/2005/05/identity/claimproperties/format";
        private const string EmailFormat = "urn:oasis:names:tc:SAML:1.1:nameid-format:emailAddress";

        /// <summary>
        /// The audience is the client id and realm, and only a signature made by the shared
        /// certificate validates.
        /// </summary>
        private static readonly TokenValidationParameters Validation = new TokenValidationParameters
        {
            ValidIssuer = TestHost.Issuer,
            ValidAudience = "urn:test:rp",
            IssuerSigningKey = new X509SecurityKey(TestHost.Certificate)
        };

        /// <summary>
        /// The handler must match the token type the generator picked, or validation fails.
        /// GetToken takes the token out of the response message.
        /// </summary>
        private static async Task<(GeneratedPostMessage Response, ClaimsPrincipal User, SecurityToken Token)> SignIn(SecurityTokenHandler handler, RelyingParty relyingParty = null, params string[] scopes)
        {
            var response = await TestHost.Get<IWsFederationSignInResponseGenerator>().CreatePostResponseAsync(TestHost.Request(relyingParty, scopes), TestHost.Issuer);
            var user = handler.ValidateToken(response.Message.GetToken(), Validation, out var token);
            return (response, user, token);
        }

        [Fact]
        public async Task CreatePostResponseAsync_posts_a_signed_saml_token_to_the_reply_url()
        {
            var (response, user, token) = await SignIn(new SamlSecurityTokenHandler());

            // With the unspecified format, the name identifier is the subject id "1".
            Assert.Equal("1", user.FindFirst(ClaimTypes.NameIdentifier).Value);
            Assert.Equal("Alice", user.FindFirst(ClaimTypes.Name).Value);
            // The lifetime comes from the client's IdentityTokenLifetime of 600 seconds.
            Assert.Equal(TimeSpan.FromSeconds(600), token.ValidTo - ((SamlSecurityToken)token).Assertion.IssueInstant);
            Assert.Equal("wsignin1.0", response.Message.Wa);
            Assert.Contains($"action=\"{TestHost.ReplyUrl}\"", response.FormPostHtml);
            // wctx is echoed unchanged from the request's Wctx so the relying party gets its state
            // back.
            Assert.Contains("name=\"wctx\" value=\"ctx-1\"", response.FormPostHtml);
        }

        [Fact]
        public async Task CreatePostResponseAsync_takes_relying_party_settings_over_the_options()
        {
            // SignatureAlgorithm and DigestAlgorithm are left null, so the options' RSA-SHA256 and
            // SHA-256 apply.
            var relyingParty = new RelyingParty { TokenType = "urn:oasis:names:tc:SAML:2.0:assertion", SamlNameIdentifierFormat = EmailFormat };

            // SAML 2.0 from the relying party, signed with the options' algorithm, named by the email claim.
            var (_, user, token) = await SignIn(new Saml2SecurityTokenHandler(), relyingParty, "openid", "profile", "email");
            Assert.Equal(SecurityAlgorithms.RsaSha256Signature, Assert.IsType<Saml2SecurityToken>(token).Assertion.Signature.SignedInfo.SignatureMethod);
            var byEmail = user.FindFirst(ClaimTypes.NameIdentifier);
            // With the email scope allowed, the name identifier is the email value, tagged with
            // the email format.
            Assert.Equal(("alice@test", EmailFormat), (byEmail.Value, byEmail.Properties[FormatProperty]));

            // Without an email claim the subject id stands, with the unspecified format.
            var bySubject = (await SignIn(new Saml2SecurityTokenHandler(), relyingParty)).User.FindFirst(ClaimTypes.NameIdentifier);
            // Here the default scopes are openid and profile, so there is no email claim. The
            // format reverts to unspecified even though the relying party asked for the email
            // format.
            Assert.Equal(("1", "urn:oasis:names:tc:SAML:1.1:nameid-format:unspecified"), (bySubject.Value, bySubject.Properties[FormatProperty]));
        }
    }
}
