/*
 * Shared helpers that work independently of one another. They cover JSON serialization through
 * Newtonsoft, screen size in device-independent units, an exception carrying a description and
 * field, fractional month and year spans between dates, permission checks passed to a platform
 * service from DependencyService, and a behavior base that follows its element's binding context.
 * UIHelper keeps zero sizes and a scale of 1 until SetDisplaySize is called.
 */
using System;

using Newtonsoft.Json;
using Xamarin.Forms;

using Core.Models;

namespace Core.Helpers {
	public static class Utils {
		public static string ToJson(object obj) {
			return JsonConvert.SerializeObject(obj);
		}
	}

	#region UIHelper
	public static class UIHelper {
		public static double DPHeight { get; private set; }
		public static double DPWidth { get; private set; }
		public static double Scale { get; private set; } = 1;

		public static void SetDisplaySize(double width, double height, double scale) {
			Scale = scale;

			// The shorter side is always stored as width and the longer as height, so the values
			// do not depend on orientation: 800 by 400 gives DPWidth 400 and DPHeight 800.
			DPWidth = Math.Min(width, height);
			DPHeight = Math.Max(width, height);
		}
	}
	#endregion

	#region NetworkDataException
	public class NetworkDataException: Exception {
		public string description { get; set; }
		public string @field { get; set; }
	}
	#endregion

	#region DateTimeHelper
	public static class DateTimeHelper {
		public static float MonthsBetween(this DateTime start, DateTime end) {

			// convert start to absolute number of months since year 0
			int startMonthsAbsolute = start.Year * 12 + start.Month;
			// convert end to absolute number of months since year 0
			int endMonthsAbsolute = end.Year * 12 + end.Month;

			// start and end can be descimals between month
			float startTotal = startMonthsAbsolute + ((float)start.Day / DateTime.DaysInMonth(start.Year, start.Month));
			// Example: Jan 15 2020 gives 24241 + 15/31 ≈ 24241.48, and Mar 1 2020 gives 24243 +
			// 1/31 ≈ 24243.03, a span of about 1.55 months.
			float endTotal = endMonthsAbsolute + ((float)end.Day / DateTime.DaysInMonth(end.Year, end.Month));
			// Abs makes the result the same whichever date comes first.
			return Math.Abs(endTotal - startTotal);
		}

		public static float YearsBetween(this DateTime start, DateTime end) {
			return MonthsBetween(start, end) / 12f;
		}
	}
	#endregion

	#region Permissions
	public static class PermissionsHelper {
		public static bool RequestPermissions(params ePermission[] permissions) {
            var permissionService = DependencyService.Get<IPermissionService>();
            // With no service registered the permission is treated as granted.
            return permissionService == null ? true : permissionService.RequestPermissions(permissions);
		}

		public static bool HasPermission(ePermission permission) {
            var permissionService = DependencyService.Get<IPermissionService>();
            return permissionService == null ? true : permissionService.HasPermission(permission);
		}
	}
	#endregion

	#region Behavior
	public class BehaviorBase<T> : Behavior<T> where T : BindableObject
	{
		public T AssociatedObject { get; private set; }

		protected override void OnAttachedTo(T bindable)
		{
			base.OnAttachedTo(bindable);
			AssociatedObject = bindable;

			// Copying an existing context lets bindings on the behavior resolve at once, before
			// any change event.
			if (bindable.BindingContext != null)
				BindingContext = bindable.BindingContext;

			bindable.BindingContextChanged += OnBindingContextChanged;
		}

		protected override void OnDetachingFrom(T bindable)
		{
			base.OnDetachingFrom(bindable);
			// Unsubscribing stops the element from holding a reference to this behavior after
			// detach.
			bindable.BindingContextChanged -= OnBindingContextChanged;
			AssociatedObject = null;
		}

		void OnBindingContextChanged(object sender, EventArgs e)
		{
			OnBindingContextChanged();
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// This relies on AssociatedObject being set, which holds only between attach and
			// detach.
			BindingContext = AssociatedObject.BindingContext;
		}
	}
	#endregion
}
