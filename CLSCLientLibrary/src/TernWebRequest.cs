/*
 * Supplies the headers used when no API client is configured: only the form content type, with no
 * client header.
 */
using CLSCLientLibrary;
using System;
using System.Collections.Specialized;

namespace CLSClientLibrary
{
    internal class TernWebRequest : CLSWebRequest
    {
        public TernWebRequest(Configuration configuration) : base(configuration) {
        }

		protected override NameValueCollection GetHeaders()
		{
			NameValueCollection headers = new NameValueCollection();
			headers.Add("Content-Type", "application/x-www-form-urlencoded");
			return headers;
		}
	}
}
