/*
 * Reads the library's XML configuration into three parts used by the factory and
 * CloudLoggingService: the appname/appcontext/URL contexts, the accepted tokens and an optional
 * API gateway client. The constructor seeds the token list from DefaultTokenList. Load then parses
 * the root element with LINQ to XML, adding decrypted tokens and building the client with a
 * decrypted key. Until Load runs, Contexts is empty, Client and FilePath are null, and only the
 * default tokens are present.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Text;
using CLSCLientLibrary.Crypto;
using System.Linq;

namespace CLSCLientLibrary
{
    /// <remarks />
    /// <summary>
    /// Configuration class that stores properties from Configuration File
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    internal class Configuration
    {
        private const string ContextsConst = "Contexts";
        private const string AppnameConst = "Appname";
        private const string AppcontextConst = "Appcontext";
        private const string LoggingServiceUrlConst = "LoggingServiceUrl";
        private const string TokenListConst = "TokenList";
        private const string APIClientConst = "Client";
        private const string APIClientNameConst = "Name";
        private const string APIKeyConst = "APIKey";
        private const string APIRequestHeaderConst = "RequestHeader";
        private const string APIRequestHeaderValueConst = "RequestHeaderValue";
        private const string APIGatewayUrlConst = "APIGatewayUrl";
        /// <summary>
        /// Tokens longer than this many characters are skipped with a warning.
        /// </summary>
        private const int MaxTokenLength = 100;
		
        /// <summary>
        /// This stays null when the file has no Client element or that element is incomplete. In
        /// that case the factory picks TernWebRequest and the service resolves its URL from the
        /// contexts.
        /// </summary>
        private APIClient m_apiClient = null;
        private List<string> m_tokenList;
        private string m_configurationFilePath;
        /// <summary>
        /// Configuration class
        /// </summary>
        public Configuration()
        {
            m_contexts = new List<ConfigurationContext>();
            // The cast works because GetTokens returns a new List<string>. This instance then owns
            // that list and appends to it.
            m_tokenList = (List<string>)DefaultTokenList.GetTokens();
        }

        /// <summary>
        /// Loads the configuration file as Configuration class
        /// </summary>
        /// <param name="configurationFilePath"></param>
        /// <returns></returns>
        public void Load(string configurationFilePath)
        {
            m_configurationFilePath = configurationFilePath;

            if (!File.Exists(configurationFilePath))
            {
                // A missing file throws instead of falling back. XDocument.Load below throws on
                // malformed XML, and neither exception is caught here.
                throw new FileNotFoundException($"Configuration file - {configurationFilePath} not found");
            }
            var document = XDocument.Load(configurationFilePath);
            var contextsElement = document.Root;
            // Each loader reads its own element directly under the root, so a missing section only
            // leaves that part at its default.
            LoadContexts(contextsElement);
            LoadTokenList(contextsElement);
            LoadAPIClient(contextsElement);
        }
        private void LoadContexts(XElement libraryConfigurationElement)
        {
            var contextsElement = libraryConfigurationElement.Element(ContextsConst);
            if (contextsElement != null)
            {
                IEnumerable<XElement> contextElements = contextsElement.Elements();
                // Every child of Contexts needs Appname, Appcontext and LoggingServiceUrl
                // elements. A missing one throws NullReferenceException while the list is built
                // below, and that exception leaves Load. The children's own element names are not
                // checked.
                IEnumerable<ConfigurationContext> contexts = contextElements.Select(context => new ConfigurationContext(context.Element(AppnameConst).Value, context.Element(AppcontextConst).Value, context.Element(LoggingServiceUrlConst).Value));
                // The contexts from the file replace the empty list.
                m_contexts = new List<ConfigurationContext>(contexts);
            }
        }

		private void LoadAPIClient(XElement libraryConfigurationElement)
		{
			try
			{
                // If any of the five child elements is missing, .Value throws
                // NullReferenceException. The catch below handles it, so the client is dropped
                // instead of being built with missing parts.
                var apiClientElement = libraryConfigurationElement.Element(APIClientConst);
				if (apiClientElement != null)
				{
                    var name = apiClientElement.Element(APIClientNameConst).Value;
                    var apiKey = apiClientElement.Element(APIKeyConst).Value;
                    var header = apiClientElement.Element(APIRequestHeaderConst).Value;
                    var headerValue = apiClientElement.Element(APIRequestHeaderValueConst).Value;
                    var gatewayUrl = apiClientElement.Element(APIGatewayUrlConst).Value;
                    // A key that fails to decode or decrypt becomes an empty string. Load still
                    // succeeds, and each later gateway send fails with InvalidHeaderValueException
                    // instead.
                    m_apiClient = new APIClient(
                        clientName: name,
                        clientKey: DecryptKey(apiKey),
                        header: header,
                        headerValue: headerValue,
                        url: gatewayUrl);
                }
			}

            catch (NullReferenceException ex)
			{
				var message = $"API Gateway Client node is incomplete";
				CLSLogger.LogMessage(MessageType.Warning, message);
				m_apiClient = null;
			}
		}

        /// <summary>
        /// Expects Base64 text of encrypted bytes whose plaintext is UTF-8. A FormatException or
        /// CryptographicException is logged and gives an empty string. Any other exception
        /// propagates.
        /// </summary>
        private string DecryptKey(string encryptedKey)
        {
            var key = string.Empty;
            try
            {
                var encryptedText = Convert.FromBase64String(encryptedKey);
                var plainText = new CryptUtil().DecryptData(encryptedText);
                key =  Encoding.UTF8.GetString(plainText);
            }
            catch (FormatException ex)
			{
				var message = $"Unable to convert the API Key from config file: {ex}";
				CLSLogger.LogMessage(MessageType.Warning, message);
			}
			catch (System.Security.Cryptography.CryptographicException ex)
			{
				var message = $"Unable to decrypt the API Key from config file: {ex}";
				CLSLogger.LogMessage(MessageType.Warning, message);
			}
            return key;
        }

        private void LoadTokenList(XElement libraryConfigurationElement)
        {
            var tokenElement = libraryConfigurationElement.Element(TokenListConst);
            // An absent or empty TokenList leaves only the default tokens.
            if (tokenElement != null && !string.IsNullOrEmpty(tokenElement.Value))
            {
                var tokenText = tokenElement.Value;
                var tokens = DecryptTokenList(tokenText);
                if (tokens != null && tokens.Count() > 0)
                {
                    foreach (string token in tokens)
                    {
                        // m_tokenList grows as tokens are accepted. So a token repeated in the
                        // file is kept once, and a file token equal to a default one is skipped.
                        if (!ShouldInclude(token))
                        {
                            var message = $"Token length should not exceed : {MaxTokenLength} or Token already exist in default list";
                            CLSLogger.LogMessage(MessageType.Warning, message);
                            // Only asterisks matching the token's length are logged, not the token
                            // text.
                            CLSLogger.LogDebugMessage("Token : {0}", new string('*', token.Length));
                            continue;
                        }
                        m_tokenList.Add(token);
                    }
                }
            }
        }
        private bool ShouldInclude(string token) {
            return (token.Length<=MaxTokenLength && !m_tokenList.Contains(token));

		}
        private static string[] DecryptTokenList(string tokenList)
        {
            string[] tokens = null;
            try
            {
                var encryptedText = Convert.FromBase64String(tokenList);
                var plainText = new CryptUtil().DecryptData(encryptedText);
                string plainToken = Encoding.UTF8.GetString(plainText);
                // The decrypted text holds tokens separated by ';'. For example, "a;b" yields two
                // tokens.
                tokens = plainToken.Split(';');
            }
            catch (FormatException ex)
            {
                var message = $"Unable to covert the token list from config file: {ex}";
                CLSLogger.LogMessage(MessageType.Warning, message);
            }
			catch (System.Security.Cryptography.CryptographicException ex)
			{
				var message = $"Unable to covert the token list from config file: {ex}";
				CLSLogger.LogMessage(MessageType.Warning, message);
			}
            // Returns null on failure, and LoadTokenList checks for that.
            return tokens;
        }

        /// <summary>
        /// Configuration Contexts
        /// </summary>
        private List<ConfigurationContext> m_contexts;
        [XmlArray(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [XmlArrayItem("Context", typeof(ConfigurationContext), Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ICollection<ConfigurationContext> Contexts
        {
            // Returns the internal list itself, not a copy.
            get { return m_contexts; }
        }

		[XmlElement("Client", typeof(APIClient), Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
		public APIClient Client
		{
			get { return m_apiClient; }
		}


        /// <summary>
        /// TokenList
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public List<string> TokenList
        {
            get { return m_tokenList; }
        }

        /// <summary>
        /// Configuration File Path
        /// </summary>
        public string FilePath
        {
            get { return m_configurationFilePath; }
        }
    }
}
