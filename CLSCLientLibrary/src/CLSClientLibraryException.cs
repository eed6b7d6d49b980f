using System;
using System.Runtime.Serialization;

namespace CLSClientLibrary
{
	/// <summary>
	/// Cloud Logging Client Custom Exception
	/// </summary>
	public class CLSClientLibraryException :
		 System.Exception
	{
		/// <summary>
		/// Cloud Logging Client Custom Exception
		/// </summary>
        public CLSClientLibraryException() { }

        /// <summary>
        /// Cloud Logging Client Custom Exception Constructor
        /// </summary>
        /// <param name="message">message</param>
        public CLSClientLibraryException(string message) : base(message) { }

        /// <summary>
        /// Cloud Logging Client Custom Exception Constructor
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="innerException">System.Exception</param>
        public CLSClientLibraryException(string message, System.Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Cloud Logging Client Constructor
        /// </summary>
        /// <param name="info">info</param>
        /// <param name="context">context</param>
        protected CLSClientLibraryException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
