using System;

namespace SelteVex
{
	public abstract class WebProvider
	{
		#region Protecteds

		/// <summary>
		/// Wraps the static client_OnAuthRequest, so every Client built by any provider forwards
		/// its credential prompts to the one static OnAuthRequest event.
		/// </summary>
		protected readonly Client.AuthRequestHandler _authrequesthandler;

		#endregion

		#region Privates

		string _ServiceURL;
		string _ServicePath;
		Client _Client;

		#endregion

		#region Handlers

		public delegate void AuthRequestHandler(out string username, out string password, out Guid? mfa, out bool cancel);

		#endregion

		#region Events

		/// <summary>
		/// Static, so a single subscriber hears successful posts from every provider instance.
		/// </summary>
		public static event EventHandler OnPostSuccess;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor to build the provider object
		/// </summary>
		public WebProvider(string serviceurl = null, string servicepath = "api")
		{
			_authrequesthandler = new Client.AuthRequestHandler(client_OnAuthRequest);

			// DefaultInstanceURL is read only here, so changing it later does not affect providers
			// already built.
			if (serviceurl == null)
				_ServiceURL = DefaultInstanceURL;
			else
				_ServiceURL = serviceurl;
			_ServicePath = servicepath;
		}

		#endregion

		#region Properties

		protected abstract string Service { get; }
		public static string DefaultInstanceURL { get; set; }

		public string ServiceURL
		{ get { return _ServiceURL; } }
		public string ServicePath
		{ get { return _ServicePath; } }

		protected Client Client
		{
			get
			{
				// The Client is created on first access and then reused for the life of this
				// provider.
				if (_Client == null)
				{
					string userAgent = null;
					var assy = System.Reflection.Assembly.GetEntryAssembly();
					// GetEntryAssembly can return null, and then the user agent passed to Client
					// stays null.
					if (assy != null)
					{
						var fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(assy.Location);
						userAgent = fvi.ProductVersion;
					}
					_Client = new Client(Service, userAgent, "RALNELIAApp", ServiceURL, ServicePath, "v2/login", "v2/login/passcode");
					if (_authrequesthandler != null)
						_Client.OnAuthRequest += _authrequesthandler;
				}
				return _Client;
			}
		}

		public static event AuthRequestHandler OnAuthRequest;

		/// <summary>
		/// With no subscriber, the request is cancelled with null credentials and no MFA value.
		/// </summary>
		static void client_OnAuthRequest(out string username, out string password, out Guid? mfa, out bool cancel)
		{
			if (OnAuthRequest != null)
				OnAuthRequest(out username, out password, out mfa, out cancel);
			else
			{
				username = null;
				password = null;
				mfa = null;
				cancel = true;
			}
		}

		/// <summary>
		/// Passes the caller through as sender so OnPostSuccess subscribers can tell which object
		/// reported success.
		/// </summary>
		internal static void OnPostResponseV2Success(object sender)
		{
			if (OnPostSuccess != null)
				OnPostSuccess(sender, new EventArgs());
		}

		#endregion
	}

	/// <summary>
	/// A default PostResult has success false and message null.
	/// </summary>
	public struct PostResult
	{
		public static PostResult Success(string message)
		{ return new PostResult() { success = true, message = message }; }

		public static PostResult Fail(string message)
		{ return new PostResult() { success = false, message = message }; }

		public bool success { get; private set; }

		public string message { get; private set; }

		internal static PostResult FromPostResponse<T>(BaseWebProvider<T>.PostResponse response)
		{ return new PostResult() { success = response.Success, message = response.Message }; }
	}
}
