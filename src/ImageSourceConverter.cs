/*
 * Converts strings, such as XAML attribute values, to image sources. Absolute URIs with a non-file
 * scheme load from the URI, and anything else is treated as a file name.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Core
{
	public class ImageSourceConverter : TypeConverter
	{
		public override bool CanConvertFrom(Type sourceType)
		{
			return sourceType == typeof(string);
		}

		public override object ConvertFrom(CultureInfo culture, object value)
		{
			return this.ConvertFromInvariantString(value.ToString());
		}

		public object ConvertFromInvariantString(string value)
		{
			if (value == null)
				return null;
			Uri uri;

			var validURI = Uri.TryCreate(value, UriKind.Absolute, out uri);

			if(validURI && uri.Scheme!="file")
				return ImageSource.FromUri(uri);
			return ImageSource.FromFile(value);
		}
	}
}
