using System;
using System.Collections.Generic;
using System.Linq;
using Core.Models;
using Core.Services;
using SQLite;
using Xamarin.Forms;

namespace Core.Logging
{
	/// <summary>
	/// Stores log entries in the Logs table of the app's ISQLite database and drops those older
	/// than LogEntry.getRetentionSince(). Until an ISQLite is registered nothing is stored.
	/// </summary>
	public static class Logger
	{
		static readonly object sync = new object();
		static SQLiteConnection db;

		public static void Write(string message)
		{
			Add(message, LogLevelEnum.Info, null);
		}

		public static void Trace(string message, string tag = null)
		{
			Add(Tagged(message, tag), LogLevelEnum.Debug, null);
		}

		/// <summary>
		/// Stored as an Error, with the stack trace in Additional.
		/// </summary>
		public static void LogException(Exception ex, string tag)
		{
			Add(Tagged(ex.Message, tag), LogLevelEnum.Error, ex.StackTrace);
		}

		/// <summary>
		/// The stored entries, oldest first.
		/// </summary>
		public static List<LogEntry> Entries
		{
			get
			{
				lock (sync)
				{
					var conn = Connection();
					return conn == null ? new List<LogEntry>() : conn.Table<LogEntry>().OrderBy(e => e.Id).ToList();
				}
			}
		}

		/// <summary>
		/// One line per entry, oldest first: time, level and message.
		/// </summary>
		public static List<string> Logs
		{
			get { return Entries.Select(e => string.Format("{0} {1} {2}", e.DisplayCreated, e.logLevelStr, e.Message)).ToList(); }
		}

		public static void Clear()
		{
			lock (sync)
			{
				Connection()?.DeleteAll<LogEntry>();
			}
		}

		static string Tagged(string message, string tag)
		{
			return string.IsNullOrEmpty(tag) ? message : tag + ": " + message;
		}

		static void Add(string message, LogLevelEnum level, string additional)
		{
			lock (sync)
			{
				var conn = Connection();
				if (conn == null)
					return;
				conn.Insert(new LogEntry(message) { logLevel = level, Additional = additional });
				conn.Execute("DELETE FROM " + LogEntry.Table_Name + " WHERE time < ?", LogEntry.getRetentionSince());
			}
		}

		static SQLiteConnection Connection()
		{
			if (db == null)
			{
				var sqlite = DependencyService.Get<ISQLite>();
				if (sqlite == null)
					return null;
				db = sqlite.GetConnection();
				db.CreateTable<LogEntry>();
			}
			return db;
		}
	}
}
