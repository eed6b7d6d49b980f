using System;

namespace CLSCLientLibrary
{
	/// <summary>
	/// Cloud Logging Client Response object
	/// </summary>
	public class CLSResponse
	{
		/// <summary>
		/// Cloud Logging Client Status - Succeeded, Failed, etc.,
		/// </summary>
		public Status CLSStatus
		{
			get;
			set;
		}

		/// <summary>
		/// sent data 
		/// </summary>
		public string Payload
		{
			get;
			set;
		}
	}

	/// <summary>
	/// AppName Constants for Feature Teams
	/// </summary>
	public class AppName
	{
		/// <summary>
		/// QBDT Product
		/// </summary>
		public const string Qbdt = "qbdt";
		/// <summary>
		/// QB POS Product
		/// </summary>
		public const string Pos = "pos";
	}

	/// <summary>
	/// Cloud Logging Service Constants for Use Cases
	/// </summary>
	public class AppContext
	{
		/// <summary>
		/// Trial Version Launch notification
		/// </summary>
		public const string Support = "support";
		/// <summary>
		/// Study my business
		/// </summary>
		public const string Study = "tracking";
		/// <summary>
		/// Fact Project Constant
		/// </summary>
		public const string Fact = "fact";
		/// <summary>
		/// LED Project Constant
		/// </summary>
		public const string LED = "led";
	}
}
