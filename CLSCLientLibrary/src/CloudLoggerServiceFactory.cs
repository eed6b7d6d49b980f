using CLSClientLibrary;
using CLSCLientLibrary.Interface;

namespace CLSCLientLibrary
{
	/// <summary>
	/// Cloud logger Instance creator
	/// </summary>
	public class CloudLoggerServiceFactory
	{
		/// <summary>
		/// Gets the Cloud logging service with parameter
		/// </summary>
		/// <param name="token">appcontext token</param>
		/// <param name="appname">appname</param>
		/// <param name="appcontext">appcontext</param>
		/// <param name="configurationFilepath">configuration file path</param>
		/// <returns>Cloud logging Service based on configuration file mapping</returns>
		public static ICloudLoggingService GetLoggingService(string token, string appname, string appcontext, string configurationFilepath)
		{
			return GetLoggingService(token, appname, appcontext, configurationFilepath, logger: null);			
		}

		/// <summary>
		/// Gets the Cloud logging service with parameter
		/// </summary>
		/// <param name="token">appcontext token</param>
		/// <param name="appname">appname</param>
		/// <param name="appcontext">appcontext</param>
		/// <param name="configurationFilepath">configuration file path</param>
		/// <param name="logger"><see cref="ICLSLogger"/> Implementor instance to handle errors thrown from Cloud Logger</param>
		/// <returns>Cloud logging Service based on configuration file mapping</returns>
		public static ICloudLoggingService GetLoggingService(
			string token, 
			string appname, 
			string appcontext, 
			string configurationFilepath,
			ICLSLogger logger)
		{
			if(logger != null)
			{
				CLSLogger.AddLogger(logger);
			}

			var configuration = CreateConfiguration(configurationFilepath);

			var webRequester = CreateWebRequestor(configuration);
			CLSLogger.LogMessage(MessageType.Info, "WebRequestor type - {0}", webRequester.GetType());

			return new CloudLoggingService(appname, appcontext, token, configuration, webRequester);
		}

		private static Configuration CreateConfiguration(string configurationFilepath)
		{
			var configuration = new Configuration();
			configuration.Load(configurationFilepath);
			return configuration;
		}

		private static CLSWebRequest CreateWebRequestor(Configuration configuration)
		{
			CLSWebRequest webRequester;
			if (configuration.Client == null)
			{
				webRequester = new TernWebRequest(configuration);
			}
			else
			{
				webRequester = new APIGatewayWebRequest(configuration);
			}
			return webRequester;
		}
	}
}
