/*
 * Declares the share channels, a completion callback that receives the channel and a completed
 * flag, and contracts for plain-text sharing and email drafts.
 */
namespace Core
{
	public enum ShareChannel
	{
		Email,
		Sms,
		Facebook,
		Twitter,
		Generic,
	}

	public delegate void ShareServiceCompletedDelegate(ShareChannel shareType, bool completed);

	public interface IShareService
	{
		/// <summary>
		/// Hands the text to the platform's share sheet.
		/// </summary>
		void Share(string text);
	}

	public interface IEmailService
	{
		bool CanSend { get;  } 
		void ShowDraft(string subject, string body, bool html, string to);
		/// <summary>
		/// Overload that takes arrays of to, cc and bcc addresses instead of a single recipient.
		/// </summary>
		void ShowDraft(string subject, string body, bool html, string[] to, string[] cc, string[] bcc);
	}
}
