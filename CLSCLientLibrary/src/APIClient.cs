/*
 * Holds the API gateway client settings read from the configuration file: the client name, the
 * decrypted key, the header name, a header-value template and the gateway URL. The values are set
 * once by the constructor and only exposed through getters. RequestHeaderValue fills the key into
 * the template each time it is read.
 */
using System;
using System.Xml.Serialization;
namespace CLSCLientLibrary
{
	/// <summary>
	/// API Gateway Client Object Model
	/// </summary>
	[Serializable()]
	[System.Diagnostics.DebuggerStepThrough]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	internal class APIClient {
 
			private string name;
			private string apiKey;
			private string requestHeader;
			private string requestHeaderValue;
			private string apiGatewayUrl;
            /// <summary>
            /// The placeholder text in the header-value template that RequestHeaderValue replaces
            /// with the key.
            /// </summary>
            private const string ApiKeyConst = "{APIKey}";

			public APIClient(string clientName, string clientKey, string header, string headerValue, string url) {
				this.name = clientName;
				this.apiKey = clientKey;
				this.requestHeader = header;
				this.requestHeaderValue = headerValue;
				this.apiGatewayUrl = url;
			}

			[XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Name {
			get {
				return this.name;
			}
		}

			[XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ApiKey {
			get {
				return apiKey;
			}
		}

			[XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string RequestHeader {
			get {
				return this.requestHeader;
			}
		}

			[XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string RequestHeaderValue {
			get {
                    // An empty key gives an empty value, which APIGatewayWebRequest rejects.
                    // Otherwise the key is substituted. For example, "Key={APIKey}" with key "abc"
                    // becomes "Key=abc".
                    return string.IsNullOrEmpty(apiKey) ? string.Empty : requestHeaderValue.Replace(ApiKeyConst, apiKey);
				}
		}

			[XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ApiGatewayUrl {
			get {
				return this.apiGatewayUrl;
			}
		}
	}
}
