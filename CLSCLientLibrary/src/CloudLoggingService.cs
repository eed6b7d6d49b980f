/*
 * Turns one log call into one or more form-encoded payload strings and passes each to an
 * ICLSWebRequest. The constructor first checks the token against the configured list. It then
 * picks the target URL: the API client's gateway URL, else a matching context, else the default
 * context, else a built-in URL. It rejects any host outside two allowed domain suffixes. LogSync
 * and LogAsync both call GetPayloads, which builds one shared basic payload and splits the
 * additional data into chunks sized against 4096 characters. Each chunk is sent separately with
 * the basic payload in front.
 */
using CLSClientLibrary;
using CLSCLientLibrary.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace CLSCLientLibrary
{
	internal class CloudLoggingService : ICloudLoggingService
	{
		/// <summary>
		/// Every field is written as key=value&amp; so fields can be joined directly. The senders
		/// trim the outer '&amp;' before joining.
		/// </summary>
		private const string KeyValueFormat = "{0}={1}&";
        private const string DoubleQuote = "\"";

		private const string AppName = "appname";
		private const string AppContext = "appcontext";
		private const string DefaultName = "default";
		/// <summary>
		/// Compared against string lengths of the URL-encoded text, not against byte counts.
		/// </summary>
		private const int MaxHttpLimitInBytes = 4096;
		/// <summary>
		/// The chosen URL's host must end with one of these two suffixes, or the constructor
		/// throws.
		/// </summary>
		private const string DefaultDotComDomainName = ".cloudlogging.example";
		private const string DefaultDotNetDomainName = ".cloudlogging-net.example";

		private readonly string m_appcontext;
		private readonly string m_appname;
		private readonly string m_configurationFilepath;
		private readonly Uri m_defaultCloudLoggingServiceUrl;
		private readonly string m_token;
		private readonly ICLSWebRequest m_webRequester;

		private Configuration m_configuration;


		/// <summary>
		/// The order matters. Init sets a fallback URL. ValidateToken throws InvalidTokenException
		/// before any URL work. SetCurrentCloudLoggingServiceUrl then sets the URL in every branch.
		/// ValidateServiceDomain throws CLSClientLibraryException for a disallowed host, so a
		/// constructed instance always has a URL in an allowed domain.
		/// </summary>
		public CloudLoggingService(string appname, string appcontext, string token, Configuration configuration, ICLSWebRequest webRequester)
		{
			m_appname = appname;
			m_appcontext = appcontext;
			m_token = token;
			m_configuration = configuration;
			m_configurationFilepath = configuration.FilePath;
			m_webRequester = webRequester;
			m_defaultCloudLoggingServiceUrl = new Uri("https://support.qbdt.cloudlogging.example/Supportability/MilestoneLoggerServlet");

			Init();

			ValidateToken();
            SetCurrentCloudLoggingServiceUrl();
            ValidateServiceDomain();
        }

        private void Init()
        {
            // File.Exists returns false for a null path, so a configuration that was never loaded
            // also takes this branch. SetCurrentCloudLoggingServiceUrl replaces this value
            // afterwards in every case.
            if (!File.Exists(m_configurationFilepath))
			{
				SetDefaultCloudLoggingServiceUrl();
			}
		}

		public Uri CurrentCloudLoggingServiceUrl
		{
			get;
			private set;
		}

		public string ConfigurationFilepath
		{
			get
			{
				return m_configurationFilepath;
			}
		}

		/// <summary>
		/// Blocks while each chunk is sent in turn. The summary becomes Failed if any send returns
		/// a non-Succeeded status or throws WebException or InvalidHeaderValueException; those
		/// failures do not stop later chunks. Any other exception, such as one from a null
		/// dictionary, is logged and rethrown.
		/// </summary>
		public CLSResponse LogSync(
			string scenario, 
			string message, 
			MessageType type, 
			IDictionary<string, string> basicLogData, 
			IDictionary<string, string> additionalLogData)
		{
			try
			{ 
				string basicPayload;
				var incrementalPayloadList = GetPayloads(scenario, message, type, basicLogData, additionalLogData, out basicPayload);
				var summaryStatus = Status.Succeeded;
				StringBuilder fullPayloadBuilder = new StringBuilder();
				// Collects the basic payload plus every chunk for the returned Payload. That
				// Payload is therefore the decoded union of all bodies, not any single body that
				// was sent.
				fullPayloadBuilder.Append(basicPayload.Trim('&'));

				CLSLogger.LogDebugMessage("Basic Payload :{0}", GetUrlDecodedMessage(fullPayloadBuilder.ToString()));
				CLSLogger.LogMessage(MessageType.Info, "Started sync- Payload upload");

				foreach (var incrementalPayload in incrementalPayloadList)
				{
					CLSLogger.LogDebugMessage("Incremental Payload to be sent: {0}", GetUrlDecodedMessage(incrementalPayload));
					// For example, basic "appname=%22x%22&…&tid=%22g%22&" and chunk "k=%22v%22&"
					// join as "appname=%22x%22&…&tid=%22g%22&k=%22v%22". The trims prevent "&&" at
					// the join. An empty chunk leaves one trailing '&'.
					string finalPayload = basicPayload.Trim('&') + "&" + incrementalPayload.Trim('&');
					fullPayloadBuilder.Append("&" + incrementalPayload.Trim('&'));

					try
					{
						var status = m_webRequester.SendDataSync(CurrentCloudLoggingServiceUrl, finalPayload);
						if (status != Status.Succeeded)
						{
							summaryStatus = Status.Failed;
						}

						// This runs after every chunk with the status so far, so an early line can
						// show Succeeded before a later chunk fails.
						CLSLogger.LogMessage(
						MessageType.Info,
						"Completed sync- Payload upload. Status : {0}. Payload Count : {1}",
						summaryStatus,
						incrementalPayloadList.Count);

					}
					catch (WebException ex)
					{
						string error = $"Error sync- Payload upload. Details: {ex}.";
						CLSLogger.LogErrorMessage(error);
						summaryStatus = Status.Failed;
					}

					catch (InvalidHeaderValueException ex)
					{
						string error = $"Request not sent. Details: {ex}";
						CLSLogger.LogErrorMessage(error);
						summaryStatus = Status.Failed;
					}
				}

				var response = new CLSResponse
				{
					CLSStatus = summaryStatus,
					Payload = GetUrlDecodedMessage(fullPayloadBuilder.ToString())
				};

				return response;
			}
			catch(Exception ex)
			{
				string error = $"Error sync- Payload upload. Details: {ex}";
				CLSLogger.LogErrorMessage(error);
				throw;
			}			
		}

		/// <summary>
		/// The scenario is sent as an empty string, which is encoded as scenario=%22%22.
		/// </summary>
		public CLSResponse LogSync(string message, MessageType type, IDictionary<string, string> basicLogData, IDictionary<string, string> additionalLogData)
		{
			return LogSync(string.Empty, message, type, basicLogData, additionalLogData);
		}

		public void LogAsync(string message, MessageType type, IDictionary<string, string> basicLogData, IDictionary<string, string> additionalLogData, Action<CLSResponse> callBack = null)
		{
			LogAsync(string.Empty, message, type, basicLogData, additionalLogData, callBack);
		}

		/// <summary>
		/// Starts every send without waiting and returns at once. The callback gets the summary
		/// when the last chunk is accounted for. pendingPayloadCount starts at the chunk count.
		/// Each completion, and each send that throws, decrements it, and the decrement that
		/// reaches zero reports.
		/// </summary>
		public void LogAsync(
			string scenario,
			string message,
			MessageType type,
			IDictionary<string, string> basicLogData,
			IDictionary<string, string> additionalLogData,
			Action<CLSResponse> callBack = null)
		{
			try
			{
				string basicPayload;
				var incrementalPayloadList = GetPayloads(scenario, message, type, basicLogData, additionalLogData, out basicPayload);
				var summaryStatus = Status.Succeeded;
				int pendingPayloadCount = incrementalPayloadList.Count;
				int resultReported = 0;
				StringBuilder fullPayloadBuilder = new StringBuilder();
				fullPayloadBuilder.Append(basicPayload.Trim('&'));

				CLSLogger.LogDebugMessage("Basic Payload :{0}", GetUrlDecodedMessage(fullPayloadBuilder.ToString()));
				CLSLogger.LogMessage(MessageType.Info, "Started Async- Payload upload");

				foreach (var incrementalPayload in incrementalPayloadList)
				{
					CLSLogger.LogDebugMessage("Incremental Payload to be sent: {0}", GetUrlDecodedMessage(incrementalPayload));
					string finalPayload = basicPayload.Trim('&') + "&" + incrementalPayload.Trim('&');
					fullPayloadBuilder.Append("&" + incrementalPayload.Trim('&'));

					try
					{
						// The lambda captures summaryStatus, pendingPayloadCount and
						// fullPayloadBuilder, so it shares them with the loop and with the other
						// completions.
						m_webRequester.SendDataAsync(CurrentCloudLoggingServiceUrl, finalPayload, (status) =>
						{
							if (status != Status.Succeeded)
							{
								summaryStatus = Status.Failed;
							}

							if (Interlocked.Decrement(ref pendingPayloadCount) == 0)
							{
								// Exchange turns resultReported into a one-shot flag, so the
								// completion path reports at most once.
								if (Interlocked.Exchange(ref resultReported, 1) == 0)
								{
									var payload = GetUrlDecodedMessage(fullPayloadBuilder.ToString());
									InvokeCallBack(summaryStatus, payload, callBack);
									CLSLogger.LogMessage(
										MessageType.Info,
										"Completed Async - Payload upload. Status : {0}. Payload Count : {1}",
										summaryStatus,
										incrementalPayloadList.Count);
								}
							}
						});

					}
					catch (WebException ex)
					{
						string error = $"Error Async- Payload upload. Details: {ex}.";
						CLSLogger.LogMessage(MessageType.Error, error);
						summaryStatus = Status.Failed;
						// A send that threw still counts as finished. For example, with 3 chunks,
						// two completions take the count to 1, and a third send that throws takes
						// it to 0, so the callback gets Failed here. The
						// InvalidHeaderValueException branch below does the same.
						if (Interlocked.Decrement(ref pendingPayloadCount) == 0)
						{
							var payload = GetUrlDecodedMessage(fullPayloadBuilder.ToString());
							InvokeCallBack(Status.Failed, payload, callBack);
						}
					}

					catch (InvalidHeaderValueException ex)
					{
						string error = $"Request not sent. Details: {ex}";
						CLSLogger.LogMessage(MessageType.Error, error);
						summaryStatus = Status.Failed;
						if (Interlocked.Decrement(ref pendingPayloadCount) == 0)
						{
							var payload = GetUrlDecodedMessage(fullPayloadBuilder.ToString());
							InvokeCallBack(Status.Failed, payload, callBack);
						}
					}
				}
			}
			catch (Exception ex)
			{
				string error = $"Error Async- Payload upload. Details: {ex}";
				CLSLogger.LogErrorMessage(error);
				throw;
			}
		}

		/// <summary>
		/// With a null callBack, nothing is reported to the caller, and the outcome appears only in
		/// the log.
		/// </summary>
		private void InvokeCallBack(Status status, string payload, Action<CLSResponse> callBack)
		{
			if (callBack != null)
			{
				var response = new CLSResponse
				{
					CLSStatus = status,
					Payload = payload,
				};

				callBack(response);
			}
		}
        
        /// <summary>
        /// An API client takes precedence: its gateway URL is used and the contexts are ignored.
        /// Otherwise an exact appname/appcontext entry wins over a default/default entry. Both
        /// comparisons ignore case. The built-in URL is used when neither entry exists or there are
        /// no contexts.
        /// </summary>
        private void SetCurrentCloudLoggingServiceUrl()
        {
            if (m_configuration.Client != null)
            {
                CurrentCloudLoggingServiceUrl = new Uri(m_configuration.Client.ApiGatewayUrl);
            } else
            {

                var contexts = m_configuration.Contexts;
                if (contexts.Count > 0)
                {
                    ConfigurationContext defaultContext = null;
                    ConfigurationContext currentContext = null;
                    foreach (var context in contexts)
                    {
                        // Stops once both kinds have been found. Until then, a later exact match
                        // replaces an earlier one. For example, entries A and B both matching,
                        // then D as the default, end with B.
                        if (defaultContext != null && currentContext != null)
                        {
                            break;
                        }

                        if (string.Equals(context.Appname, m_appname, StringComparison.OrdinalIgnoreCase)
                            && string.Equals(context.Appcontext, m_appcontext, StringComparison.OrdinalIgnoreCase))
                        {
                            currentContext = context;
                        }
                        else if (string.Equals(context.Appname, DefaultName, StringComparison.OrdinalIgnoreCase)
                        && string.Equals(context.Appcontext, DefaultName, StringComparison.OrdinalIgnoreCase))
                        {
                            defaultContext = context;
                        }
                    }

                    if (currentContext != null)
                    {
                        // new Uri throws UriFormatException for a malformed configured URL, and
                        // that exception leaves the constructor.
                        CurrentCloudLoggingServiceUrl = new Uri(currentContext.LoggingServiceUrl);
                    }
                    else if (defaultContext != null)
                    {
                        CurrentCloudLoggingServiceUrl = new Uri(defaultContext.LoggingServiceUrl);
                    }
                    else
                    {
                        SetDefaultCloudLoggingServiceUrl();
                    }
                }
                else
                {
                    SetDefaultCloudLoggingServiceUrl();
                }
            }
        }

        private void ValidateToken()
		{
			var tokens = m_configuration.TokenList;
			// Ordinal comparison makes tokens case-sensitive. A null caller token matches nothing
			// and so throws.
			var matchedToken = tokens.FirstOrDefault<string>(token => string.Equals(m_token, token, StringComparison.Ordinal));

			if (matchedToken == null)
			{
				throw new InvalidTokenException($"Invalid token - {m_token}");
			}
		}

		private void ValidateServiceDomain()
		{
			if(CurrentCloudLoggingServiceUrl != null)
			{
				var host = CurrentCloudLoggingServiceUrl.Host;
				// Each suffix includes its leading dot, so a host equal to the bare domain, with
				// no subdomain, is rejected.
				if(!(host.EndsWith(DefaultDotComDomainName, StringComparison.OrdinalIgnoreCase) 
					|| host.EndsWith(DefaultDotNetDomainName, StringComparison.OrdinalIgnoreCase)))
				{
					CurrentCloudLoggingServiceUrl = null;
					var message = $"Ignoring Cloud Logging Server URL. Incorrect URL: {host}";
					CLSLogger.LogMessage(MessageType.Warning, message);
					throw new CLSClientLibraryException(message);
				}
			}
		}

		private void SetDefaultCloudLoggingServiceUrl()
		{
			CurrentCloudLoggingServiceUrl = m_defaultCloudLoggingServiceUrl;
		}

		/// <summary>
		/// Returns at least one chunk, possibly an empty one, so a log call always sends at least
		/// once. Basic fields that did not fit are moved into a copy of additionalLogData. Each
		/// additional entry, encoded as key=%22value%22&amp;, then joins the current chunk while
		/// basic + chunk + entry stays within 4096.
		/// </summary>
		private IList<string> GetPayloads(string scenario, string message, MessageType type, IDictionary<string, string> basicLogData, IDictionary<string, string> additionalLogData, out string basicPayload)
		{
			List<string> payloads = new List<string>();

			IDictionary<string, string> overflowBasicPayload;
			basicPayload = GetBasicPayload(scenario, message, type, basicLogData, out overflowBasicPayload);
			// The copy keeps the caller's dictionary unchanged when overflow entries are added. A
			// null dictionary throws here.
			additionalLogData = new Dictionary<string, string>(additionalLogData);
			AddOverFlowBasicPayLoadToAdditionalLogData(overflowBasicPayload, additionalLogData);

			var basicPayloadLength = basicPayload.Length;

			StringBuilder factDataBuilder = new StringBuilder();
			foreach (KeyValuePair<string, string> item in additionalLogData)
			{
				StringBuilder currentEventLogDataBuilder = new StringBuilder();
				var key = GetUrlEncodedMessage(item.Key);
				var value = GetUrlEncodedMessage(DoubleQuote + item.Value + DoubleQuote);
				currentEventLogDataBuilder.AppendFormat(KeyValueFormat, key, value);
				int factDataLength = factDataBuilder.Length;
				int currentEventLogDataLength = currentEventLogDataBuilder.Length;
				// For example, basic 1000, chunk 2500 and entry 700 total 4200, which is over the
				// limit. Basic plus entry is 1700, which fits, so the 2500 chunk is emitted and
				// the entry starts a new chunk.
				if ((basicPayloadLength + factDataLength + currentEventLogDataLength) > MaxHttpLimitInBytes)
				{
					// The entry is too big even on its own next to the basic payload. The pending
					// chunk is flushed, and the truncated entry becomes its own chunk.
					if ((basicPayloadLength + currentEventLogDataLength) > MaxHttpLimitInBytes)
					{
						if (factDataLength > 0)
						{
							payloads.Add(factDataBuilder.ToString());
							ClearStringBuilder(factDataBuilder);
						}

						var truncatedValue = GetTruncatedPayload(currentEventLogDataBuilder, basicPayloadLength);
						factDataBuilder.Append(truncatedValue);
						ClearStringBuilder(currentEventLogDataBuilder);
					}

					// After truncation this emits the truncated entry. Otherwise it emits the
					// chunk built so far, and the entry is appended below as the start of the next
					// chunk.
					payloads.Add(factDataBuilder.ToString());
					ClearStringBuilder(factDataBuilder);
				}

				factDataBuilder.Append(currentEventLogDataBuilder);
			}

			// The length test keeps the final partial chunk. The count test adds an empty chunk
			// when there was no additional data.
			if (factDataBuilder.Length > 0 || payloads.Count == 0)
			{
				payloads.Add(factDataBuilder.ToString());
			}

			return payloads;
		}

		/// <summary>
		/// Keeps the leading characters of the encoded key=value text, then appends "...", an
		/// encoded quote and "&amp;".
		/// </summary>
		private string GetTruncatedPayload(StringBuilder factDataBuilder, int basicPayloadLength)
		{
			var factData = factDataBuilder.ToString();
			// For example, basic length 1000 keeps 3091 characters, giving a 3098-character
			// result. Math.Max keeps the count at 0 when the basic payload is within 5 of the
			// limit.
			var truncatedSize = Math.Max(0, MaxHttpLimitInBytes - basicPayloadLength - 5);//[5 -reserved for quotes and & sign] 
			var truncatedValue = string.Format("{0}...{1}&", factData.Substring(0, truncatedSize), GetUrlEncodedMessage(DoubleQuote));
			return truncatedValue;
		}

		/// <summary>
		/// When a key exists in both dictionaries, the additional value is kept and the overflowing
		/// basic value is dropped, with an info log.
		/// </summary>
		private void AddOverFlowBasicPayLoadToAdditionalLogData(IDictionary<string, string> overFlowBasicPayload, IDictionary<string, string> additionalLogData)
		{
			foreach (var item in overFlowBasicPayload)
			{
				if (!additionalLogData.ContainsKey(item.Key))
				{
					additionalLogData.Add(item.Key, item.Value);
				}
				else
				{
					CLSLogger.LogMessage(MessageType.Info, "additionalLogData already has data with key : {0}", item.Key);
				}
			}
		}

		private void ClearStringBuilder(StringBuilder builder)
		{
			// Setting Length to 0 empties the builder in place, so the same instance can be
			// reused.
			builder.Length = 0;
		}

		/// <summary>
		/// Writes seven fixed fields, then adds basicLogData entries while the total stays strictly
		/// below 4096. An entry that doesn't fit goes to overflowBasicPayload, but later ones may
		/// still fit. For example, at length 4000 a 200-character entry overflows, while a later
		/// 50-character entry is added.
		/// </summary>
		private string GetBasicPayload(string scenario, string message, MessageType type, IDictionary<string, string> basicLogData, out IDictionary<string, string> overflowBasicPayload)
		{
			overflowBasicPayload = new Dictionary<string, string>();
			StringBuilder payloadBuilder = new StringBuilder();
			
			payloadBuilder.AppendFormat(KeyValueFormat, AppName, GetUrlEncodedMessage(DoubleQuote + m_appname + DoubleQuote));
			payloadBuilder.AppendFormat(KeyValueFormat, AppContext, GetUrlEncodedMessage(DoubleQuote + m_appcontext + DoubleQuote));
			payloadBuilder.AppendFormat(KeyValueFormat, "scenario", GetUrlEncodedMessage(DoubleQuote + scenario + DoubleQuote));
			payloadBuilder.AppendFormat(KeyValueFormat, "message", GetUrlEncodedMessage(DoubleQuote + message + DoubleQuote));
			// messagetype and token are not URL-encoded. The token is also written without quotes.
			payloadBuilder.AppendFormat(KeyValueFormat, "messagetype", DoubleQuote + type + DoubleQuote);
			payloadBuilder.AppendFormat(KeyValueFormat, "token", m_token);
			// A new GUID is made per call, so every chunk of one log call shares the same tid.
			payloadBuilder.AppendFormat(KeyValueFormat, "tid", DoubleQuote + GetTransactionId() + DoubleQuote);

			var length = payloadBuilder.ToString().Length;
			foreach (KeyValuePair<string, string> item in basicLogData)
			{
				var encodedValue = GetUrlEncodedMessage(DoubleQuote + item.Value + DoubleQuote);
				var payload = string.Format(KeyValueFormat, GetUrlEncodedMessage(item.Key), encodedValue);

				if ((length + payload.Length) < MaxHttpLimitInBytes)
				{
					payloadBuilder.Append(payload);
					// This recompute equals adding payload.Length to length.
					length = payloadBuilder.ToString().Length;
				}
				else
				{
					overflowBasicPayload.Add(item.Key, item.Value);
				}
			}

			return payloadBuilder.ToString();
		}

		private string GetTransactionId()
		{
			return Guid.NewGuid().ToString("D", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// HttpUtility.UrlEncode turns quotes into %22 and spaces into +, so each quoted value
		/// appears as %22…%22.
		/// </summary>
		private string GetUrlEncodedMessage(string input)
		{
			return HttpUtility.UrlEncode(input);
		}

		/// <summary>
		/// Decoding is used only for log lines and for the Payload returned to callers.
		/// </summary>
		private string GetUrlDecodedMessage(string input)
		{
			return HttpUtility.UrlDecode(input);
		}
	}
}
