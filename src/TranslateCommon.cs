/*
 * Looks up localized strings first in resource managers added at run time, then in the built-in
 * CommonStrings resource. Lookups use the culture read once from the platform ILocalize service,
 * and a key that is not found comes back as itself.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Linq;
using System.Text;
using System.Reflection;
using Core.Resx;
using System.Globalization;
using Xamarin.Forms;
using Core.Logging;


namespace Core
{
	public class TranslateCommon : ITranslate
	{
		/// <summary>
		/// Stays null when no ILocalize is registered, and ResourceManager.GetString then uses the
		/// current UI culture.
		/// </summary>
		static readonly CultureInfo ci;
		
		public const string ResourceId = "Core.Resx.CommonStrings";
		static List<ResourceManager> ResourceManagers;
		static TranslateCommon()
		{
			// Created before the ILocalize check so that AddResourceManager works even after the
			// early return.
			ResourceManagers = new List<ResourceManager>();
			var localize = DependencyService.Get<ILocalize>();

			if (localize == null)
			{
				Logger.Trace("Cannot find DependencyService.Get<ILocalize> ()");
				return;
			}

			ci = localize.GetCurrentCultureInfo();
		}
		public static void AddResourceManager(ResourceManager resourceManager)
		{
			// Duplicates are ignored. Managers added earlier take priority in lookups.
			if (!ResourceManagers.Contains(resourceManager))
			{
				ResourceManagers.Add(resourceManager);
			}
		}

		public string GetLocalizedString(string key)
		{
			return GetString(key);
		}
		public static string GetString(string key)
		{
			// Null or blank keys are returned unchanged, with no lookup.
			if (string.IsNullOrWhiteSpace(key))
				return key;
			string val = null;
			// Stops at the first manager that returns non-null, so the order of AddResourceManager
			// calls sets precedence.
			for (var i = 0; i < ResourceManagers.Count && val == null; i++)
			{
				val = ResourceManagers[i].GetString(key, ci);
			}
			if (val == null)
				val = new ResourceManager(ResourceId, typeof(TranslateCommon).GetTypeInfo().Assembly).GetString(key, ci);

			return val ?? key;
		}
	}
}
