/*
 * Pins how user claims are chosen. Only claims of identity resources in the client's allowed
 * scopes are taken. Each is renamed by the relying party's mapping when one is set, else by the
 * options' default mapping. Claims with no mapping entry are dropped.
 */
using IdentityServer4.WsFederation.Configuration;
using IdentityServer4.WsFederation.Models;
using IdentityServer4.WsFederation.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Xunit;

namespace IdentityServer4.WsFederation.Tests
{
    public class UserClaimsServiceTests
    {
        [Fact]
        public async Task GetMappedClaims_maps_the_claims_of_the_allowed_identity_scopes()
        {
            // sub (openid) has no mapping and is skipped; email is not an allowed scope.
            var claims = await TestHost.Get<IUserClaimsService>().GetMappedClaims(TestHost.Request());

            // With openid and profile, sub has no default mapping and email is not allowed, so
            // only the name remains, as ClaimTypes.Name.
            var claim = Assert.Single(claims);
            Assert.Equal(ClaimTypes.Name, claim.Type);
            Assert.Equal("Alice", claim.Value);
        }

        [Fact]
        public async Task GetMappedClaims_prefers_a_relying_party_mapping_and_yields_nothing_without_one()
        {
            var service = TestHost.Get<IUserClaimsService>();
            // This mapping replaces the default instead of merging with it: the profile scope's
            // name claim has no entry here and is dropped, leaving only email mapped to "mail".
            var mapping = new RelyingParty { ClaimMapping = new Dictionary<string, string> { { "email", "mail" } } };
            var claim = Assert.Single(await service.GetMappedClaims(TestHost.Request(mapping, "openid", "profile", "email")));
            Assert.Equal(("mail", "alice@test"), (claim.Type, claim.Value));

            // With the default mapping and the relying party mapping both empty, nothing maps, so
            // the result is empty.
            var unmapped = TestHost.Get<IUserClaimsService>(new WsFederationOptions { DefaultClaimMapping = new Dictionary<string, string>() });
            Assert.Empty(await unmapped.GetMappedClaims(TestHost.Request(new RelyingParty { ClaimMapping = new Dictionary<string, string>() })));

            // A null request is rejected with ArgumentNullException.
            await Assert.ThrowsAsync<ArgumentNullException>(() => service.GetMappedClaims(null));
        }
    }
}
