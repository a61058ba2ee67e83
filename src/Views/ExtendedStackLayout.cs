/*
 * Extends a stack layout with bindable colour, border, corner and swipe-command values, plus a
 * pressed-state effect that the public touch methods drive. OnTouchStart and OnTouchEnd are meant
 * to be called as a pair. The first dims the layout to half opacity and the second restores it to
 * full, but only while the layout is enabled and PressedStateEnabled is true. Nothing in this
 * class reads the colour, border, corner or swipe values; they are only stored.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Core.Views
{
	public class ExtendedStackLayout : StackLayout
	{
		/// <summary>
		/// Colours default to transparent, thickness and radius to 0, commands to null and the
		/// pressed state to off.
		/// </summary>
		public static readonly BindableProperty InternalColorProperty =
			BindableProperty.Create("InternalColor", typeof(Color), typeof(ExtendedView), Color.Transparent);
		public static readonly BindableProperty BorderColorProperty =
			BindableProperty.Create("BorderColor", typeof(Color), typeof(ExtendedView), Color.Transparent);
		public static readonly BindableProperty BorderThicknessProperty =
			BindableProperty.Create("BorderThickness", typeof(int), typeof(ExtendedView), 0);
		public static readonly BindableProperty CornerRadiusProperty =
			BindableProperty.Create("CornerRadius", typeof(int), typeof(ExtendedView), 0);
		public static readonly BindableProperty SwipeLeftCommandProperty =
			BindableProperty.Create<ExtendedStackLayout, ICommand>(p => p.SwipeLeftCommand, null);
		public static readonly BindableProperty SwipeRightCommandProperty =
			BindableProperty.Create<ExtendedStackLayout, ICommand>(p => p.SwipeRightCommand, null);
		public static readonly BindableProperty PressedStateEnabledProperty =
			BindableProperty.Create("PressedStateEnabled", typeof(bool), typeof(ExtendedView), false);

		public ExtendedStackLayout()	{	}

		public Color InternalColor
		{
			get { return (Color)GetValue(InternalColorProperty); }
			set { SetValue(InternalColorProperty, value); }
		}

		public Color BorderColor
		{
			get { return (Color)GetValue(BorderColorProperty); }
			set { SetValue(BorderColorProperty, value); }
		}

		public int BorderThickness
		{
			get { return (int)GetValue(BorderThicknessProperty); }
			set { SetValue(BorderThicknessProperty, value); }
		}

		public int CornerRadius
		{
			get { return (int)GetValue(CornerRadiusProperty); }
			set { SetValue(CornerRadiusProperty, value); }
		}

		public ICommand SwipeLeftCommand
		{
			get { return (ICommand)GetValue(SwipeLeftCommandProperty); }
			set { SetValue(SwipeLeftCommandProperty, value); }
		}

		public ICommand SwipeRightCommand
		{
			get { return (ICommand)GetValue(SwipeRightCommandProperty); }
			set { SetValue(SwipeRightCommandProperty, value); }
		}

		public bool PressedStateEnabled
		{
			get{ return (bool)GetValue(PressedStateEnabledProperty); }
			set{ SetValue(PressedStateEnabledProperty, value); }
		}

		/// <summary>
		/// Both touch methods test the same condition. If IsEnabled or PressedStateEnabled changes
		/// between the calls, Opacity stays at whatever OnTouchStart left, such as 0.5.
		/// </summary>
		public void OnTouchStart()
		{
			if (IsEnabled && PressedStateEnabled)
				Opacity = 0.5;
		}

		public void OnTouchEnd()
		{
			if (IsEnabled && PressedStateEnabled)
				Opacity = 1;
		}
	}
}
