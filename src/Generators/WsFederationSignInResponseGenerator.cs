/*
 * Produces the WS-Federation sign-in response posted back to a relying party after login.
 * CreatePostResponseAsync gets the X.509 signing key and takes the token type and algorithms from
 * the relying party, falling back to the options. It then maps the user's claims and swaps any
 * name identifier for the one built by GetNameIdentifier. A handler from the factory creates the
 * signed token and wraps it. The result is a wsignin1.0 message together with an HTML form post
 * aimed at the reply URL. GetNameIdentifier is virtual, so a subclass can change how the subject
 * is named.
 */
using IdentityServer4.Extensions;
using IdentityServer4.WsFederation.Configuration;
using IdentityServer4.WsFederation.Models;
using IdentityServer4.WsFederation.Services;
using IdentityServer4.WsFederation.Validation;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Protocols.WsFederation;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace IdentityServer4.WsFederation.Generators
{
    /// <summary>
    /// Default implementation for the WS-Fed token response generator
    /// </summary>
    /// <seealso cref="IdentityServer4.WsFederation.Generators.IWsFederationSignInResponseGenerator" />
    public class WsFederationSignInResponseGenerator : IWsFederationSignInResponseGenerator
    {
        /// <summary>
        /// SAML 1.1 name identifier formats; only the email format makes GetNameIdentifier look for
        /// an email claim.
        /// </summary>
        private const string EmailAddressFormat = "urn:oasis:names:tc:SAML:1.1:nameid-format:emailAddress";
        private const string UnspecifiedFormat = "urn:oasis:names:tc:SAML:1.1:nameid-format:unspecified";
        /// <summary>
        /// Property key under which the chosen format is attached to the name identifier claim.
        /// </summary>
        private const string FormatClaimProperty = "http://schemas.xmlsoap.org/ws/2005/05/identity/claimproperties/format";

        private readonly IDateTimeService dateTimeService;
        private readonly IUserClaimsService userClaimsService;
        private readonly IWsFederationKeyService keys;
        private readonly ISecurityTokenHandlerFactory securityTokenHandlerFactory;
        private readonly WsFederationOptions options;
        private readonly ILogger<WsFederationSignInResponseGenerator> logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="WsFederationSignInResponseGenerator"/> class.
        /// </summary>
        /// <param name="dateTimeService">The date time service.</param>
        /// <param name="userClaimsService">The user claims service.</param>
        /// <param name="keys">The key service.</param>
        /// <param name="securityTokenHandlerFactory">The security token factory.</param>
        /// <param name="options">The WS-Fed options.</param>
        /// <param name="logger">The logger.</param>
        /// <exception cref="ArgumentNullException">
        /// dateTimeService
        /// or
        /// userClaimsService
        /// or
        /// keys
        /// or
        /// securityTokenHandlerFactory
        /// or
        /// options
        /// or
        /// logger
        /// </exception>
        public WsFederationSignInResponseGenerator(
            IDateTimeService dateTimeService,
            IUserClaimsService userClaimsService,
            IWsFederationKeyService keys,
            ISecurityTokenHandlerFactory securityTokenHandlerFactory,
            WsFederationOptions options,
            ILogger<WsFederationSignInResponseGenerator> logger)
        {
            this.dateTimeService = dateTimeService ?? throw new ArgumentNullException(nameof(dateTimeService));
            this.userClaimsService = userClaimsService ?? throw new ArgumentNullException(nameof(userClaimsService));
            this.keys = keys ?? throw new ArgumentNullException(nameof(keys));
            this.securityTokenHandlerFactory = securityTokenHandlerFactory ?? throw new ArgumentNullException(nameof(securityTokenHandlerFactory));
            this.options = options ?? throw new ArgumentNullException(nameof(options));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <inheritdoc />
        public async Task<GeneratedPostMessage> CreatePostResponseAsync(ValidatedWsFederationMessage request, string issuerUri)
        {
            var signing = await keys.GetSigningCredentials();
            // Null credentials or a non-X.509 key stop the response before any claims are read.
            var signingKey = signing?.Key as X509SecurityKey;
            if (signingKey == null)
            {
                throw new NullReferenceException("Signing keys missing");
            }

            // One clock reading is shared by the issued, not-before and expiry times; for example,
            // a lifetime of 300 seconds at 12:00:00 expires at 12:05:00.
            var baseTime = dateTimeService.GetCurrentUtcDateTime();

            // Each setting falls back on its own, so a relying party that sets only a token type
            // still gets the default algorithms, and a request with no relying party takes all
            // three from the options.
            var tokenType = request.RelyingParty?.TokenType ?? options.DefaultTokenType;
            var signatureAlg = request.RelyingParty?.SignatureAlgorithm ?? options.DefaultSignatureAlgorithm;
            var digestAlg = request.RelyingParty?.DigestAlgorithm ?? options.DefaultDigestAlgorithm;

            var claims = (await userClaimsService.GetMappedClaims(request)).ToList();
            // Existing name identifiers are removed so that the claim added next is the only one
            // of that type in the token.
            claims.RemoveAll(x => x.Type == ClaimTypes.NameIdentifier);
            // GetNameIdentifier receives the list after the removal, so it picks its value from
            // the other claims or from the subject.
            claims.Add(GetNameIdentifier(request, claims));

            var descriptor = new SecurityTokenDescriptor
            {
                Issuer = issuerUri,
                Audience = request.Client.ClientId,
                Subject = new ClaimsIdentity(claims),
                IssuedAt = baseTime,
                NotBefore = baseTime,
                Expires = baseTime.AddSeconds(request.Client.IdentityTokenLifetime),
                SigningCredentials = new SigningCredentials(signingKey, signatureAlg, digestAlg)
            };

            // The token type string chooses which handler builds and serializes the token.
            var handler = securityTokenHandlerFactory.CreateHandler(tokenType);
            var token = handler.CreateToken(descriptor);

            var wresult = handler.CreateRequestSecurityTokenResponse(token, descriptor.Audience, null);

            var message = new WsFederationMessage
            {
                Wa = "wsignin1.0",
                Wresult = wresult,
                Wctx = request.Request.Wctx,
                IssuerAddress = request.ReplyUrl
            };

            return new GeneratedPostMessage
            {
                Message = message,
                FormPostHtml = message.BuildFormPost()
            };
        }

        /// <summary>
        /// Gets the name identifier.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="claims">The current claims.</param>
        /// <returns></returns>
        protected virtual Claim GetNameIdentifier(ValidatedWsFederationMessage request, IList<Claim> claims)
        {
            string sub = null;
            // A format set on the relying party wins over the default from the options.
            var format = request.RelyingParty?.SamlNameIdentifierFormat ?? options.DefaultSamlNameIdentifierFormat;

            if (format == EmailAddressFormat)
            {
                // A claim typed "email" is tried before the ClaimTypes.Email URI type.
                sub = claims.FirstOrDefault(x => x.Type == "email")?.Value ??
                        claims.FirstOrDefault(x => x.Type == ClaimTypes.Email)?.Value;
            }

            // This branch runs for every non-email format, and for the email format when no email
            // claim exists.
            if (sub == null)
            {
                // A null subject id ends the response with an exception.
                sub = request.Subject.GetSubjectId() ?? throw new NullReferenceException("Missing subject");
                if (format == EmailAddressFormat)
                {
                    // The subject id is not an email address, so the format reported falls back to
                    // unspecified; for example, subject "123" under the email format is sent as
                    // "123" with the unspecified format.
                    format = UnspecifiedFormat;
                }
            }

            var claim = new Claim(ClaimTypes.NameIdentifier, sub);
            claim.Properties[FormatClaimProperty] = format;

            return claim;
        }
    }
}
