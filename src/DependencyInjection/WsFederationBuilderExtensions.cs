/*
 * Registers WS-Federation on an IdentityServer builder by adding one options object and the
 * generator and helper services to the builder's service collection, then returning the builder so
 * calls can chain. The key service and the resource store forward to IdentityServer's key material
 * and resource stores, so the host must also call AddIdentityServer and add a signing credential.
 * A host then resolves the two generators, for metadata and for sign-in responses.
 */
using IdentityServer4.WsFederation.Configuration;
using IdentityServer4.WsFederation.Generators;
using IdentityServer4.WsFederation.Services;
using IdentityServer4.WsFederation.Stores;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// Registers WS-Federation with IdentityServer
    /// </summary>
    public static class WsFederationBuilderExtensions
    {
        /// <summary>
        /// Adds the WS-Federation generators and their services.
        /// </summary>
        /// <param name="builder">The IdentityServer builder.</param>
        /// <param name="options">The options; new options when null.</param>
        /// <returns>The builder.</returns>
        public static IIdentityServerBuilder AddWsFederation(this IIdentityServerBuilder builder, WsFederationOptions options = null)
        {
            // One options instance is shared by every service resolved from this container, and
            // null gives the defaults. Calling this method twice adds two registrations, and
            // single resolution returns the later one.
            builder.Services.AddSingleton(options ?? new WsFederationOptions());
            // Transient, so each resolution builds a new instance. That is cheap because none of
            // these services shown here keeps state of its own beyond what is injected.
            builder.Services.AddTransient<IWsFederationMetadataGenerator, WsFederationMetadataGenerator>();
            builder.Services.AddTransient<IWsFederationSignInResponseGenerator, WsFederationSignInResponseGenerator>();
            builder.Services.AddTransient<IUserClaimsService, UserClaimsService>();
            builder.Services.AddTransient<IWsFederationKeyService, WsFederationKeyService>();
            builder.Services.AddTransient<IDateTimeService, DateTimeService>();
            builder.Services.AddTransient<ISecurityTokenHandlerFactory, SecurityTokenHandlerFactory>();
            builder.Services.AddTransient<IWsFederationResourceStore, WsFederationResourceStore>();

            // Returning the same builder lets the caller chain AddSigningCredential afterwards, as
            // TestHost does; order does not matter because nothing is resolved until
            // BuildServiceProvider.
            return builder;
        }
    }
}
