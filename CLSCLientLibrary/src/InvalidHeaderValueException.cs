/*
 * The exception APIGatewayWebRequest throws when the header value is empty, carrying the header
 * name. CloudLoggingService catches it for each payload, logs it and marks the summary Failed
 * without stopping the other payloads.
 */
using System;
using System.Runtime.Serialization;

namespace CLSClientLibrary
{
	internal class InvalidHeaderValueException : Exception
	{
		private string headerName; 
		private const string HeaderNameString = "HeaderName";

		/// <summary>
		/// InvalidHeaderValueException
		/// </summary>
		public InvalidHeaderValueException()
		: base()
		{
		}

		/// <summary>
		/// InvalidHeaderValueException
		/// </summary>
		public InvalidHeaderValueException(string headerName, string message)
		: base(message)
		{
			this.headerName = headerName;
		}

		/// <summary>
		/// InvalidHeaderValueException
		/// </summary>
		public InvalidHeaderValueException(string headerName, string message, Exception innerException)
		: base(message, innerException)
		{
			this.headerName = headerName;
		}

		/// <summary>
		/// InvalidHeaderValueException
		/// </summary>
		protected InvalidHeaderValueException(SerializationInfo info, StreamingContext context)
		: base(info, context)
		{
			// Reads the name that GetObjectData stored under the HeaderName key. Both must use the
			// same key for the name to survive serialization.
			this.headerName = info.GetString(HeaderNameString);
		}

		/// <summary>
		/// InvalidHeaderValueException
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(HeaderNameString, this.headerName);
			base.GetObjectData(info, context);
		}

		/// <summary>
		/// InvalidHeaderName
		/// </summary>
		public string HeaderName
		{
			get { return headerName; }
		}
	}
}
