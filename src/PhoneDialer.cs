/*
 * Opens a tel: URI built from only the digits of the input, so "(555) 123-4567" becomes
 * "tel:5551234567". Null or empty input does nothing.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace Core
{
	public static class PhoneDialer
	{
		public static void Dial(string phone)
		{
			if (!string.IsNullOrEmpty(phone))
				Device.OpenUri(new Uri("tel:" + string.Join("", phone.ToCharArray().Where(Char.IsDigit))));
		}
	}
}
