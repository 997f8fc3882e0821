using System;
using System.Runtime.Serialization;

namespace IdentityServer4.WsFederation.License
{
    /// <summary>
    /// Exception to indicate that a license is invalid
    /// </summary>
    public class InvalidLicenseException : Exception
    {
        /// <summary>The exception that is thrown when an invalid license is used.</summary>
        public InvalidLicenseException() { }

        /// <summary>
        ///   Initializes a new instance of the <see cref="InvalidLicenseException" /> class with a specified error
        ///   message.
        /// </summary>
        public InvalidLicenseException(string message) : base(message) { }

        /// <summary>
        ///   Initializes a new instance of the <see cref="InvalidLicenseException" /> class with a specified error
        ///   message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        public InvalidLicenseException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// The serialization constructor.
        /// </summary>
        protected InvalidLicenseException(SerializationInfo info, StreamingContext context) 
            : base(info, context) { }

    }
}
