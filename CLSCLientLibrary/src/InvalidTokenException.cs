/*
 * Thrown by the CloudLoggingService constructor when the caller's token matches no configured
 * token under ordinal comparison. Because it is public, callers of the factory can catch it.
 */
using System;
using System.Runtime.Serialization;

namespace CLSCLientLibrary
{
	public class InvalidTokenException : Exception
	{
		/// <summary>
		/// InvalidTokenException
		/// </summary>
		public InvalidTokenException()
		: base()
		{
		}

		/// <summary>
		///  InvalidTokenException
		/// </summary>
		public InvalidTokenException(string message)
		: base(message)
		{
		}

		/// <summary>
		///  InvalidTokenException
		/// </summary>
		public InvalidTokenException(string message, Exception innerException)
		: base(message, innerException)
		{
		}

		/// <summary>
		///  InvalidTokenException
		/// </summary>
		protected InvalidTokenException(SerializationInfo info, StreamingContext context)
		: base(info, context)
		{
		}
	}
}
