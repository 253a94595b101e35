/*
 * Static entry point that lets a host plug in error reporting, logging and message-resource lookup
 * through static events, and builds logged-in web clients. Each raising method checks for a
 * subscriber first, so with none attached ApiError and LogSilent do nothing and GetMessageResource
 * hands back the resource name itself. Login fills a SpiceworksWebClient with host and credentials
 * and wraps it in a SpiceworksLoginResult, whose constructor performs the actual login.
 */
using System;

using Daldevel.SpiceworksManagement.Business;

namespace Daldevel.SpiceworksManagement
{
	public static class SpiceworksManager
	{
		#region Type Declarations

		public class ApiEventArgs : EventArgs
		{
			private string xml;

			public ApiEventArgs(string xml)
			{
				Xml = xml;
			}

			#region Properties

			public string Xml
			{
				get { return this.xml; }
				set { this.xml = value; }
			}

			#endregion Properties
		}

		public class LogEventArgs : EventArgs
		{
			private Exception exception;
			private string message;

			public LogEventArgs(Exception ex)
			{
				Exception = ex;
				Message = ex.ToString();
			}

			#region Properties

			public Exception Exception
			{
				get { return this.exception; }
				set { this.exception = value; }
			}

			public string Message
			{
				get { return this.message; }
				set { this.message = value; }
			}

			#endregion Properties
		}

		public class ResourceEventArgs : EventArgs
		{
			private string resource;
			private string value;

			public ResourceEventArgs(string resource)
			{
				Resource = resource;
			}

			#region Properties

			public string Resource
			{
				get { return this.resource; }
				set { this.resource = value; }
			}

			public string Value
			{
				get { return this.value; }
				set { this.value = value; }
			}

			#endregion Properties
		}

		public delegate void ApiEventHandler(object sender, ApiEventArgs e);

		public delegate void LogEventHandler(object sender, LogEventArgs e);

		public delegate void ResourceEventHandler(object sender, ResourceEventArgs e);

		#endregion Type Declarations

		#region Events

		public static event ApiEventHandler OnApiError;

		public static event ResourceEventHandler OnGetMessageResource;

		public static event LogEventHandler OnLogSilent;

		#endregion Events

		#region Methods

		public static void ApiError(string apiResult)
		{
			if (OnApiError == null) return;

			OnApiError(null, new ApiEventArgs(apiResult));
		}

		public static string[] GetDeviceGroups(SpiceworksDevice device)
		{
			// Joins usertag and AutoTag with a comma, lower-cases the result and splits on commas,
			// dropping empty entries, so usertag "A,B" with AutoTag "" gives ["a","b"]; entries
			// are not trimmed, so "a, b" keeps " b".
			return (device.usertag.ToLower() + "," + device.AutoTag.ToLower()).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
		}

		public static string GetMessageResource(string resourceName)
		{
			if (OnGetMessageResource != null)
			{
				ResourceEventArgs messageEventArgs = new ResourceEventArgs(resourceName);
				OnGetMessageResource(null, messageEventArgs);

				// Returns whatever a subscriber stored in Value, which is null if no handler set
				// it.
				return messageEventArgs.Value;
			}

			return resourceName;
		}

		public static SpiceworksLoginResult Login(string spiceworksHost, string username, string password)
		{
			SpiceworksLoginResult loginResult = null;

			SpiceworksWebClient webClient = new SpiceworksWebClient();

			try
			{
				webClient.BaseAddress = spiceworksHost;
				webClient.Username = username;
				webClient.Password = password;

				loginResult = new SpiceworksLoginResult(webClient);
			}
			catch (Exception)
			{
				// If setting the properties or logging in throws, login is attempted again with
				// the same client, and an exception from that attempt propagates to the caller.
				loginResult = new SpiceworksLoginResult(webClient);
			}

			return loginResult;
		}

		public static void LogSilent(Exception ex)
		{
			if (OnLogSilent == null) return;

			// The exception itself is passed as the sender.
			OnLogSilent(ex, new LogEventArgs(ex));
		}

		#endregion Methods
	}
}
