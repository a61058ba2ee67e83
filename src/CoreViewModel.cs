/*
 * Base view model that adds to the Labs ViewModel a name-keyed property store, commands cached per
 * property, localized dialog helpers and page-view analytics. InitPage and Refresh each log a view
 * under AnalyticsScreenName through the IAnalytics service resolved in the constructor. Dialog
 * helpers show on Application.Current.MainPage, translate text through L (an injected translator
 * first, then TranslateCommon) and set a static flag while a dialog is open. The static
 * constructor registers the log viewer with its view model so that ViewLogPage can open it by view
 * model type.
 */
using System;
using Xam.Forms.Labs.Mvvm;
using Core.Services;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Threading.Tasks;
using Core.Resx;
using System.Linq;


namespace Core
{
	public class CoreViewModel : ViewModel
	{
		/// <summary>
		/// Comes from DependencyService in the constructor. When it is null, page views are simply
		/// not sent.
		/// </summary>
		protected IAnalytics Analytics;

		public bool IsRoot { get; set; }
		public static void SetTranslator(ITranslate translator)
		{
			_translator = translator;
		}
		/// <summary>
		/// Values are boxed here by name, so reading a name with a type other than the stored one
		/// throws InvalidCastException.
		/// </summary>
		private Dictionary<string, object> propertyDictionary = new Dictionary<string, object>();
		/// <summary>
		/// Keyed by the calling property name, so a command property returns the same instance on
		/// every get.
		/// </summary>
		protected Dictionary<string, Command> commands = new Dictionary<string, Command>();
		protected readonly Core.Services.IRealtimeService _realtimeService;
		/// <summary>
		/// Shared by all instances. While it is null, L falls back to TranslateCommon only.
		/// </summary>
		private static ITranslate _translator;
		static CoreViewModel()
		{
			// Runs once, before CoreViewModel is first used, and pairs LogViewer with
			// LoggingPageViewModel.
			ViewFactory.Register<Views.LogViewer, LoggingPageViewModel>();
		}
		public CoreViewModel()
		{
			Analytics = DependencyService.Get<IAnalytics>();
		}
		public virtual void Refresh()
		{
			Analytics_LogPageView();
		}
		/// <summary>
		/// The first set of a name stores the value without raising PropertyChanged. Later sets
		/// raise it only when the value differs; null is a value like any other.
		/// </summary>
		protected void SetProperty<T>(string propertyName, T newValue)
		{
			if (propertyDictionary.ContainsKey(propertyName))
			{
				var item = (T)propertyDictionary[propertyName];
				if (Equals(newValue, item))
					return;
				propertyDictionary[propertyName] = newValue;
				OnPropertyChanged(propertyName);
			}
			else
			{
				propertyDictionary.Add(propertyName, newValue);
			}
		}

		protected T GetProperty<T>(string propertyName)
		{
			if (propertyDictionary.ContainsKey(propertyName))
			{
				return (T)propertyDictionary[propertyName];
			}
			// Names never set read as default(T), e.g. 0 for int or null for string.
			return default(T);
		}

		public virtual bool HandleBackPressed(Page page)
		{
			return false;
		}

		string _Title;
		public string Title
		{
			get
			{
				return _Title;
			}
			set
			{
				// Uses the base class's ref-field SetProperty, not the dictionary store above.
				SetProperty(ref _Title, value, "Title");
			}
		}

		public bool IsModal { get; set; }

		/// <summary>
		/// CallerMemberName fills propertyName, so a call with no argument from a setter raises the
		/// change for that property.
		/// </summary>
		protected virtual void raisePropertyChanged([CallerMemberNameAttribute] string propertyName = null)
		{
			this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}

		protected virtual void OnPropertyChanged(string propertyName)
		{
			var changed = new System.ComponentModel.PropertyChangedEventArgs(propertyName);
			base.OnPropertyChanged(changed);
		}
		protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
		}

		public void RunOnUIThread(Action a)
		{
			Device.BeginInvokeOnMainThread(a);
		} 
		/// <summary>
		/// Static for all view models. It is true from just before a dialog is shown until the
		/// dialog returns.
		/// </summary>
		public static bool alertOrPromptIsDisplaying;
		public static async Task<bool> DisplayAlertPrompt(string title, string message, string accept = "alertOK", string cancel = "cancel")
		{
			alertOrPromptIsDisplaying = true;
			// All four strings pass through L. The defaults "alertOK" and "cancel" are lookup
			// keys, not display text.
			var rtn = await Application.Current.MainPage.DisplayAlert(L(title), L(message), L(accept), L(cancel));
			alertOrPromptIsDisplaying = false;
			return rtn;
		}

		public static async Task DisplayAlert(string title, string message, string alertOk = "alertOK", bool skipTranslate = false)
		{
			// With skipTranslate the strings are shown as given, which suits text that is already
			// localized.
			string titleT = skipTranslate ? title : L(title);
			string messageT = skipTranslate ? message : L(message);
			string alertOkT = skipTranslate ? alertOk : L(alertOk);
			alertOrPromptIsDisplaying = true;
			await Application.Current.MainPage.DisplayAlert(titleT, messageT, alertOkT);
			alertOrPromptIsDisplaying = false;
		}

		public static async Task<bool> DisplayYesNoQuestion(string title, string message)
		{
			return await DisplayYesNoQuestion(title, message, "Yes", "No");
		}

		public static async Task<bool> DisplayYesNoQuestion(string title, string message, string yes, string no)
		{
			return await DisplayAlertPrompt(title, message, yes, no);
		}

		public static async Task<string> DisplayActions(string title, string cancel, string destruction, params string[] buttons)
		{
			string newTitle = L(title);
			string newCancel = L(cancel);
			string newDestruction = L(destruction);
			var newButtons = new System.Collections.Generic.List<string>();
			for (int i = 0; i < buttons.Length; i++)
			{
				var newButton = L(buttons[i]);
				newButtons.Add(newButton);
			}

			alertOrPromptIsDisplaying = true;
			string newResult = await Application.Current.MainPage.DisplayActionSheet(newTitle, newCancel, newDestruction, newButtons.ToArray());
			alertOrPromptIsDisplaying = false;
			// Maps the tapped translated label back to its key. Tapping the label made from
			// buttons[1] returns buttons[1], so callers compare against their own strings. If two
			// keys translate alike, the first one wins.
			int retrivalIndex = newButtons.IndexOf(newResult);
			if (retrivalIndex >= 0)
			{
				return buttons[retrivalIndex];
			}
			// Cancel and destruction also come back as the untranslated arguments. Any other
			// result, such as null, is passed through unchanged.
			if (newResult == newCancel || newResult == cancel) return cancel;
			if (newResult == newDestruction || newResult == destruction) return destruction;
			return newResult;
		}

		public static string L(string key)
		{
			if (key == null)
			{
				return key;
			}

			if (_translator != null)
			{
				var rtn = _translator.GetLocalizedString(key);
				// A blank result, or one equal to the key, counts as a miss and falls back to
				// TranslateCommon, which returns the key itself when nothing matches.
				if (string.IsNullOrWhiteSpace(rtn) || rtn == key)
				{
					rtn = TranslateCommon.GetString(key);
				}
				return rtn;
			}

			return TranslateCommon.GetString(key);
		}


		#region Command Getters
		protected Command GetCommand(Action action, [CallerMemberName] string propertyName = null)
		{
			if (!commands.ContainsKey(propertyName))
			{
				// The action is captured only on the first call. Later calls with a different
				// action still return the first command.
				commands.Add(propertyName, new Command(() => { action(); }));
			}
			return commands[propertyName];
		}

		protected Command GetCommand(Action action, Func<bool> canExecute, [CallerMemberName] string propertyName = null)
		{
			if (!commands.ContainsKey(propertyName))
			{
				// canExecute runs only when the command is queried, and bound controls query it
				// again only after ChangeCanExecute is called on the command.
				var com = new Command(() => action(), () => canExecute());
				commands.Add(propertyName, com);
			}
			return commands[propertyName];
		}

		protected Command GetCommand<T>(Action<T> action, [CallerMemberName] string propertyName = null)
		{
			if (!commands.ContainsKey(propertyName))
			{
				// Cached by property name like the other overloads. The execution parameter is
				// passed on to action.
				commands.Add(propertyName, new Command<T>((o) => { action(o); }));
			}
			return commands[propertyName];
		}
		#endregion

		protected void ViewLogPage()
		{
			// Works by view model type because of the registration in the static constructor.
			Navigation.PushModalAsync<LoggingPageViewModel>();
		}

		public override void InitPage()
		{
			// Logs the view before base initialization runs.
			Analytics_LogPageView();
			base.InitPage();
		}
		public void Analytics_LogPageView()
		{
			if (Analytics != null)
				Analytics.SendView(AnalyticsScreenName);
		}

		public virtual string AnalyticsScreenName { 
			get 
			{ 
				// Without a Title, the runtime class name is used, e.g. the name of the subclass.
				return Title ?? GetType().Name; 
			} 
		}



	}
}
