/*
 * Abstract configuration reached through the static Instance, which a subclass assigns. Subclasses
 * supply BaseKey, which prefixes the storage key names, and SetEnvironment, to which the
 * Environment setter forwards so that one assignment can switch settings such as the URLs. Static
 * members hold app-wide values such as the data directory and the file manager.
 */
using System;
using Core.Services;
using Xamarin.Forms;

namespace Core
{
	public abstract class BaseConfig
	{
		const string EnvironmentKey = "CR_ConfigEnvironment";
		const string ServiceIdKey = "CR_ConfigService";
		/// <summary>
		/// The Environment setter never writes this field itself, so the getter returns whatever
		/// SetEnvironment stores here.
		/// </summary>
		protected ConfigEnvironment _environment;

		public abstract string BaseKey { get; }


		public static BaseConfig Instance { get; protected set; }


		public string AzureServiceUrl { get; protected set; }
		public string AzureServiceKey { get; protected set; }

		public string AndroidProjectNbr { get; protected set; }

		/// <summary>
		/// Each key joins the subclass BaseKey with a fixed suffix, so different subclasses get
		/// separate key names.
		/// </summary>
		public string UserCredsKey
		{
			get { return BaseKey + "USER_cReDenTIAls"; }
		}
		public string UserProfileKey
		{
			get { return BaseKey + "USER_ProfileKey"; }
		}

		public string ServiceId
		{
			get { return BaseKey + "USER_ServiceId"; }
		}
		public static string GoogleApiKey
		{
			get;
			set;
		}

		public string BaseUrl
		{
			get;
			set;
		}

		public string StorageUrl
		{
			get;
			set;
		}

		public string BaseUrlBase
		{
			get { return BaseUrl.Substring(0, BaseUrl.LastIndexOf('/')); }
		}

		public string RepayUrl { get; set; }

		public string RepayAppToken { get; set; }

		public string LoginHelpUrl { get; set; }

		public ConfigEnvironment Environment
		{
			get { return _environment; }
			set { SetEnvironment(value); }
		}

		protected abstract void SetEnvironment(ConfigEnvironment env);

		public static string AppDataDirectory { get; set; }

		public static IFileManager FileManager { get; set; }

		public string AvailibilityCheckUrl { get; set; }
	}
}
