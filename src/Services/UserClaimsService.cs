/*
 * Builds the claims issued to a WS-Federation relying party. GetMappedClaims first collects the
 * claim types of the enabled identity resources named in the client's allowed scopes and asks the
 * profile service for those claims. It then renames each claim's type through a mapping. The
 * relying party's own mapping is used when it has entries, otherwise the options' default mapping.
 * Claims without a mapping entry are dropped, and an empty mapping yields no claims.
 */
using IdentityModel;
using IdentityServer4.Models;
using IdentityServer4.Services;
using IdentityServer4.WsFederation.Configuration;
using IdentityServer4.WsFederation.Stores;
using IdentityServer4.WsFederation.Validation;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace IdentityServer4.WsFederation.Services
{
    /// <summary>
    /// The default user claims service
    /// </summary>
    public class UserClaimsService : IUserClaimsService
    {
        private readonly IWsFederationResourceStore resourceStore;
        private readonly IProfileService profileService;
        private readonly WsFederationOptions options;
        private readonly ILogger<UserClaimsService> logger;

        /// <summary>
        /// Constructor for UserClaimsService.
        /// </summary>
        /// <param name="resourceStore"></param>
        /// <param name="profileService"></param>
        /// <param name="options"></param>
        /// <param name="logger"></param>
        public UserClaimsService(
            IWsFederationResourceStore resourceStore,
            IProfileService profileService,
            WsFederationOptions options,
            ILogger<UserClaimsService> logger)
        {
            // Each dependency is required, so a null argument fails at construction rather than
            // later while claims are being built.
            this.resourceStore = resourceStore ?? throw new ArgumentNullException(nameof(resourceStore));
            this.profileService = profileService ?? throw new ArgumentNullException(nameof(profileService));
            this.options = options ?? throw new ArgumentNullException(nameof(options));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Asynchronously returns mapped claims
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">request</exception>
        public async Task<IEnumerable<Claim>> GetMappedClaims(ValidatedWsFederationMessage request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            // Claims must be fetched before mapping, because MapClaims only renames claims the
            // profile service actually issued.
            var scopeClaims = await GetScopeClaims(request);

            return MapClaims(request, scopeClaims).ToList();
        }

        /// <summary>
        /// Asynchronously returns scoped claims
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        protected virtual async Task<IEnumerable<Claim>> GetScopeClaims(ValidatedWsFederationMessage request)
        {
            // The scope names come from the client's AllowedScopes, not from the request.
            // Overlapping resources can repeat a claim type, because SelectMany keeps duplicates.
            var scopes = await resourceStore.FindEnabledIdentityResourcesByScopeNames(request.Client.AllowedScopes);
            var requestedClaimTypes = scopes.SelectMany(resource => resource.UserClaims).ToList();

            var ctx = new ProfileDataRequestContext
            {
                Subject = request.Subject,
                RequestedClaimTypes = requestedClaimTypes,
                Client = request.Client,
                Caller = "WS-Federation"
            };
            // The profile service fills ctx.IssuedClaims. Which claims come back depends on its
            // implementation, not only on RequestedClaimTypes.
            await profileService.GetProfileDataAsync(ctx);

            return ctx.IssuedClaims;
        }

        /// <summary>
        /// Maps a user's claims.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="claims"></param>
        /// <returns></returns>
        protected virtual IEnumerable<Claim> MapClaims(ValidatedWsFederationMessage request, IEnumerable<Claim> claims)
        {
            List<Claim> mappedClaims = new List<Claim>();

            // A null RelyingParty gives a null mapping here, which takes the same fallback as an
            // empty one.
            IDictionary<string, string> claimMapping = request.RelyingParty?.ClaimMapping;
            if (claimMapping == null || !claimMapping.Any())
            {
                claimMapping = options.DefaultClaimMapping;
            }
            // Reached when both the relying party and the default mapping are empty, so no claims
            // are released at all.
            if (!claimMapping.Any())
            {
                logger.LogWarning("No claim mappings configured for client ID " + request.Client.ClientId);
                return mappedClaims;
            }

            foreach (var claim in claims)
            {
                // Example: with mapping {"sub" → "nameid"}, a claim sub=42 becomes nameid=42,
                // while an unmapped "role" claim is logged and skipped.
                if (claimMapping.ContainsKey(claim.Type))
                {
                    // Only the mapped type and the original value are carried into the new claim.
                    mappedClaims.Add(new Claim(claimMapping[claim.Type], claim.Value));
                }
                else
                {
                    logger.LogInformation("No explicit claim type mapping for {claimType} configured. Skipping.", claim.Type);
                }
            }

            return mappedClaims;
        }
    }
}
