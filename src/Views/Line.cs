/*
 * Declares a view that draws nothing itself and only carries bindable settings for drawing lines
 * along its edges. These are a colour, a per-side thickness, a flag for how thickness is measured,
 * and one flag for each edge.
 */
using Xamarin.Forms;

namespace Core.Views
{
	public class Line : View
	{
		/// <summary>
		/// Registered under the name "Color", matching the property name.
		/// </summary>
		public static readonly BindableProperty ColorProperty =
			BindableProperty.Create(nameof(Color), typeof(Color), typeof(Line), Color.Black);

		public static readonly BindableProperty UsePixelMeasureProperty =
			BindableProperty.Create<Line, bool>(p => p.UsePixelMeasure, true);

		/// <summary>
		/// Thickness holds a separate width for the left, top, right and bottom sides, so each edge
		/// can differ. The default of 1 sets all four sides to 1.
		/// </summary>
		public static readonly BindableProperty ThicknessProperty =
			BindableProperty.Create<Line, Thickness>(p => p.Thickness, new Thickness(1));

		/// <summary>
		/// All four edge flags default to false, so no edge is selected until one is set.
		/// </summary>
		public static readonly BindableProperty DrawLeftProperty =
			BindableProperty.Create<Line, bool>(p => p.DrawLeft, false);

		public static readonly BindableProperty DrawBottomProperty =
			BindableProperty.Create<Line, bool>(p => p.DrawBottom, false);

		public static readonly BindableProperty DrawTopProperty =
			BindableProperty.Create<Line, bool>(p => p.DrawTop, false);

		public static readonly BindableProperty DrawRightProperty =
			BindableProperty.Create<Line, bool>(p => p.DrawRight, false);

		public Line() { }

		public Color Color
		{
			get { return (Color) GetValue(ColorProperty); }
			set { SetValue(ColorProperty, value); }
		}

		public bool UsePixelMeasure
		{
			get { return (bool) GetValue(UsePixelMeasureProperty); }
			set { SetValue(UsePixelMeasureProperty, value); }
		}

		public Thickness Thickness
		{
			get { return (Thickness) GetValue(ThicknessProperty); }
			set { SetValue(ThicknessProperty, value); }
		}

		public bool DrawLeft
		{
			get { return (bool) GetValue(DrawLeftProperty); }
			set { SetValue(DrawLeftProperty, value); }
		}

		public bool DrawBottom
		{
			get { return (bool) GetValue(DrawBottomProperty); }
			set { SetValue(DrawBottomProperty, value); }
		}

		public bool DrawTop
		{
			get { return (bool) GetValue(DrawTopProperty); }
			set { SetValue(DrawTopProperty, value); }
		}

		public bool DrawRight
		{
			get { return (bool) GetValue(DrawRightProperty); }
			set { SetValue(DrawRightProperty, value); }
		}
	}
}
