/*
 * Maps a log record to the SQLite table "Logs", storing the time as DateTime.ToBinary output and
 * the level as the enum's name text. Properties marked Ignore convert these stored columns back
 * into a DateTime, an enum value and a display string.
 */
using System;
using SQLite;

namespace Core.Models
{
	public enum LogLevelEnum
	{
		Info,Debug,Warning,Error
	}
	[Table(LogEntry.Table_Name)]
	public class LogEntry
	{
		public const string Table_Name = "Logs";
		public LogEntry ()
		{
		}
		public LogEntry (string message)
		{
			Time = System.DateTime.Now.ToBinary ();
			this.logLevel = LogLevelEnum.Info;
			this.Message = message;
		}
		/// <summary>
		/// Gives the time ten days before now in the same ToBinary form as the Time column.
		/// </summary>
		public static long getRetentionSince()
		{
			return System.DateTime.Now.AddDays (-10).ToBinary ();
		}

		[PrimaryKey,AutoIncrement, Column("id")]
		public int Id { get; set; }
		[Column("time")]
		public Int64 Time { get; set; }
		[Column("logLevel")]
		public string logLevelStr { get; set;}

		[Ignore]
		public LogLevelEnum logLevel{ 
			// Parses the stored name back into the enum; logLevelStr must be set first, since
			// Enum.Parse throws on null, as after the parameterless constructor.
			get{ return (LogLevelEnum) Enum.Parse (typeof(LogLevelEnum), this.logLevelStr); }
			set{ this.logLevelStr = value.ToString (); }
		}

		[Column("message")]
		public string Message {get;set;}
		[Column("additional")]
		public string Additional { get; set; }

		[Ignore]
		public DateTime Created { 
			get { return System.DateTime.FromBinary (this.Time); } }

		[Ignore]
		public string DisplayCreated { get {
				// "G" is the general date with long time pattern of the current culture.
				return Created.ToString ("G"); }
		}
	}
}
