using System;

namespace IdentityServer4.WsFederation.Services
{
    /// <summary>
    /// Supplies the current time
    /// </summary>
    public interface IDateTimeService
    {
        /// <summary>
        /// Gets the current UTC time.
        /// </summary>
        DateTime GetCurrentUtcDateTime();
    }
}
