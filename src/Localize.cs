/*
 * Looks up localized strings in this assembly's resource sets, using the culture reported by the
 * platform's ILocalize service.
 */
using System.Reflection;
using System.Resources;
using System.Globalization;
using Xamarin.Forms;

namespace Core
{
    public class Localize
    {
        /// <summary>
        /// Resolved once, when the class is first used.
        /// </summary>
        static readonly CultureInfo ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();

        public static string GetString(string resourceId, string key) {
            ResourceManager resources = new ResourceManager(resourceId, typeof(Localize).GetTypeInfo().Assembly);
            return resources.GetString(key, ci);
        }
    }
}
