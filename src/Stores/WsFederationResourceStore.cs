using IdentityServer4.Models;
using IdentityServer4.Stores;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IdentityServer4.WsFederation.Stores
{
    /// <summary>
    /// The default resource store, on IdentityServer's resource store
    /// </summary>
    public class WsFederationResourceStore : IWsFederationResourceStore
    {
        private readonly IResourceStore resourceStore;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="resourceStore">IdentityServer's resource store.</param>
        public WsFederationResourceStore(IResourceStore resourceStore)
        {
            this.resourceStore = resourceStore ?? throw new ArgumentNullException(nameof(resourceStore));
        }

        /// <inheritdoc />
        public Task<IEnumerable<IdentityResource>> FindEnabledIdentityResourcesByScopeNames(IEnumerable<string> scopeNames)
        {
            return resourceStore.FindEnabledIdentityResourcesByScopeAsync(scopeNames);
        }
    }
}
