using System;

namespace IdentityServer4.WsFederation.Services
{
    /// <summary>
    /// The default date time service
    /// </summary>
    public class DateTimeService : IDateTimeService
    {
        /// <inheritdoc />
        public DateTime GetCurrentUtcDateTime()
        {
            return DateTime.UtcNow;
        }
    }
}
