using System;
using System.Collections.ObjectModel;
using System.Linq;
using Core.Logging;
using Core.Models;
using Xamarin.Forms;

namespace Core
{
	/// <summary>
	/// Bound to Views.LogViewer: the log entries, newest first, with Close, Clear and Share.
	/// </summary>
	public class LoggingPageViewModel : CoreViewModel
	{
		public LoggingPageViewModel()
		{
			LogData = new ObservableCollection<LogEntry>(Logger.Entries.AsEnumerable().Reverse());
		}

		public ObservableCollection<LogEntry> LogData { get; private set; }

		public Command CloseCommand
		{
			get { return GetCommand(() => Navigation.PopModalAsync()); }
		}

		public Command ClearCommand
		{
			get
			{
				return GetCommand(() =>
				{
					Logger.Clear();
					LogData.Clear();
				});
			}
		}

		/// <summary>
		/// The "Share" button: hands the log text to the platform's share service.
		/// </summary>
		public Command CopyCommand
		{
			get { return GetCommand(() => DependencyService.Get<IShareService>()?.Share(string.Join(Environment.NewLine, Logger.Logs))); }
		}
	}
}
