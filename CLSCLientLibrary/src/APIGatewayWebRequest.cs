/*
 * Builds the headers for gateway sends: the form content type, plus the configured client header
 * carrying the key-substituted value.
 */
using CLSCLientLibrary;
using System;
using System.Collections.Specialized;

namespace CLSClientLibrary
{
    internal class APIGatewayWebRequest : CLSWebRequest
    {
        public APIGatewayWebRequest(Configuration configuration) : base(configuration)
         {
         }

        protected override NameValueCollection GetHeaders() {
			NameValueCollection headers = new NameValueCollection();
            headers.Add("Content-Type", "application/x-www-form-urlencoded");

			var headerName = m_configuration.Client.RequestHeader;
			var headerValue = m_configuration.Client.RequestHeaderValue;
			// An empty value throws before any send, and CloudLoggingService counts it as a failed
			// payload.
			if (string.IsNullOrEmpty(m_configuration.Client.RequestHeaderValue))
			{
				throw new InvalidHeaderValueException(headerName, $"Invalid header value. Header name:{headerName}");
			}
			headers.Add(headerName, headerValue);
			return headers;
		}
    }
}
