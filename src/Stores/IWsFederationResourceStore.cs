using IdentityServer4.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IdentityServer4.WsFederation.Stores
{
    /// <summary>
    /// Resource store for WS-Federation
    /// </summary>
    public interface IWsFederationResourceStore
    {
        /// <summary>
        /// Finds the enabled identity resources of the given scope names.
        /// </summary>
        /// <param name="scopeNames">The scope names.</param>
        Task<IEnumerable<IdentityResource>> FindEnabledIdentityResourcesByScopeNames(IEnumerable<string> scopeNames);
    }
}
