/*
 * Holds a user name, password, access token and token expiry, with checks for which of these are
 * filled in.
 */
using System;

namespace Core.Models
{
	public class IdentityModel
	{
		public string UserName { get; set; }
		public string Password { get; set; }
		public string AccessToken { get; set; }

		public DateTime TokenExpires { get; set; }

		public IdentityModel ()
		{
		}

		/// <summary>
		/// True only when all three strings are non-blank; TokenExpires is not checked at all.
		/// </summary>
		public bool HasGoodInfo()
		{
			return string.IsNullOrWhiteSpace (UserName) == false 
						&& string.IsNullOrWhiteSpace (Password) == false
						&& string.IsNullOrWhiteSpace (AccessToken) == false;
		}
		/// <summary>
		/// Same as HasGoodInfo but ignores AccessToken, so it suits the state before a token is
		/// obtained.
		/// </summary>
		public bool HasValidCredentials()
		{
			return string.IsNullOrWhiteSpace (UserName) == false && string.IsNullOrWhiteSpace (Password) == false;
    }
	}
}
