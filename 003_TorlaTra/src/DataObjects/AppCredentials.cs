/*
 * Builds the web-service credentials once, on first request, from the two constants and caches
 * them in a static field that every later call returns.
 */
using System;
using TorlaTra.RenneLorWebServices;

namespace TorlaTra.DataObjects
{
	internal class AppCredentials
	{
		private const string TorlaTra_AppId = "YOUR_APP_ID";
		private const string TorlaTra_DeveloperId = "YOUR_DEVELOPER_ID";
		private static CredentialsType Credentials;
		
		/// <summary>
		/// Gets Credentials for accessing web services
		/// </summary>
		internal static CredentialsType GetCredentials()
		{
			// A new object is made only while the cache is empty, so all callers share one
			// instance.
			if (Credentials == null)
			{
				Credentials = new CredentialsType();
				Credentials.ApplicationId = TorlaTra_AppId;
				Credentials.DeveloperId = TorlaTra_DeveloperId;
			}
			return Credentials;
		}
	}
}
