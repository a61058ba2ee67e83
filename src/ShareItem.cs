/*
 * Data carriers for sharing. ShareItem holds the content to share, and ShareResult reports
 * success, cancellation, an error text and extra key-value results.
 */
using System.Collections.Generic;

namespace Core
{
	public class ShareItem
	{
		public ShareItem()
		{
		}

		public string Message { get; set; }
		public string Caption { get; set; }
		public string Name { get; set; }
		public string Url { get; set; }
		public string ImageUrl { get; set; }
	}
	public class ShareResult
	{
		public ShareResult()
		{
			// Starts non-null so that callers can add entries without a check.
			Results = new Dictionary<string, string>();
		}
		public bool Success { get; set; }
		public bool Canceled { get; set; }
		public string ErrorDescription { get; set; }
		public Dictionary<string, string> Results { get; set; }
		public override string ToString()
		{
			// Results prints as the dictionary's type name, not as its entries.
			return $"[ShareResult: Success={Success}, Canceled={Canceled}, ErrorDescription={ErrorDescription}, Results={Results}]";
		}
	}
}
