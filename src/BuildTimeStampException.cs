using System;

namespace IdentityServer4.WsFederation
{
    /// <summary>
    /// Wraps build time stamp exceptions
    /// </summary>
    public class BuildTimeStampException : Exception
    {
        /// <summary>
        ///   Initializes a new instance of the <see cref="BuildTimeStampException" /> class.
        /// </summary>
        public BuildTimeStampException() { }

        /// <summary>
        ///   Initializes a new instance of the <see cref="BuildTimeStampException" /> class with a specified error
        ///   message.
        /// </summary>
        public BuildTimeStampException(string message) : base(message) { }

        /// <summary>
        ///   Initializes a new instance of the <see cref="BuildTimeStampException" /> class with a specified error
        ///   message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        public BuildTimeStampException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
