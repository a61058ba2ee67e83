/*
 * Adds bindable switches to a stock list view and forwards move and batch-update requests to
 * delegates that other code can assign. The MoveItem and Updating wrappers do nothing until their
 * delegate is set. The constructor hooks ItemSelected, which can clear a fresh selection at once.
 */
using System;
using Xamarin.Forms;

namespace Core.Views
{
	public class ExtendedListView : ListView
	{
		/// <summary>
		/// Each property defaults to an inert value: false flags, a transparent selection colour
		/// and empty strings.
		/// </summary>
		public static readonly BindableProperty DisableScrollProperty =
			BindableProperty.Create<ExtendedListView, bool>(p => p.DisableScroll, false);

		public static readonly BindableProperty DisableSelectionProperty =
			BindableProperty.Create<ExtendedListView, bool>(p => p.DisableSelection, false);

		public static readonly BindableProperty SelectedColorProperty =
			BindableProperty.Create<ExtendedListView, Color>(p => p.SelectedColor, Color.Transparent);

		public static readonly BindableProperty MessageProperty =
			BindableProperty.Create<ExtendedListView, string>(p => p.Message, string.Empty);

		public static readonly BindableProperty FilterTextProperty =
			BindableProperty.Create<ExtendedListView, string>(p => p.FilterText, string.Empty);

		public ExtendedListView()
		{
			ItemSelected += ExtendedListView_ItemSelected;
		}

		public bool DisableScroll
		{
			get { return (bool) GetValue(DisableScrollProperty); }
			set { SetValue(DisableScrollProperty, value); }
		}

		public bool DisableSelection
		{
			get { return (bool) GetValue(DisableSelectionProperty); }
			set { SetValue(DisableSelectionProperty, value); }
		}

		public Color SelectedColor
		{
			get { return (Color) GetValue(SelectedColorProperty); }
			set { SetValue(SelectedColorProperty, value); }
		}

		public string Message
		{
			get { return (string) GetValue(MessageProperty); }
			set { SetValue(MessageProperty, value); }
		}

		public string FilterText
		{
			get { return (string) GetValue(FilterTextProperty); }
			set { SetValue(FilterTextProperty, value); }
		}

		/// <summary>
		/// Receives the source section and row, then the target section and row, in the order
		/// MoveItem passes them.
		/// </summary>
		public Action<int, int, int, int> RendererMoveItem { get; set; }

		public void MoveItem(int fromSection, int fromRow, int toSection, int toRow)
		{
			if (RendererMoveItem != null)
				RendererMoveItem(fromSection, fromRow, toSection, toRow);
		}
		public Action<bool> RendererUpdating { get; set; }

		public void Updating(bool updating)
		{
			if (RendererUpdating != null)
				RendererUpdating(updating);
		}

		/// <summary>
		/// Assigning SelectedItem raises ItemSelected again with a null item, and the outer check
		/// turns that second call into a no-op.
		/// </summary>
		void ExtendedListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem != null)
			{
				// For example, with DisableSelection false but SelectedColor set to red, a tapped
				// row still fires the event and is then deselected.
				if (DisableSelection || SelectedColor != Color.Transparent)
				{
					SelectedItem = null;
				}
			}
		}
	}
}
