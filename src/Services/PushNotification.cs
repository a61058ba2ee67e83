/*
 * Builds a push notification model either from a platform payload dictionary or from a JSON string
 * that uses this class's own property names. The dictionary path walks every key and recurses into
 * a nested "aps" dictionary. Known keys (title, message, alert, sound) fill properties, and every
 * other key goes into AdditionalInfo. An "additionaldata" value is also parsed as JSON, and its
 * scalar properties are flattened into AdditionalInfo under lower-case names.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Core.Services
{
	public class PushNotification
	{
		/// <summary>
		/// Matching ignores case: aps is compared with OrdinalIgnoreCase, and loadData lower-cases
		/// the other keys before the switch.
		/// </summary>
		public const string key_title = "title";
		public const string key_message = "message";
		public const string key_alert = "alert";
		public const string key_aps = "aps";
		public const string key_sound = "sound";
		public const string key_addlData = "additionaldata";
		public PushNotification ()
		{
			
		}
		/// <summary>
		/// AdditionalInfo has to exist before loadAllData runs, because loadData writes unknown
		/// keys into it; ReceivedAt is the local time of construction, not a value taken from the
		/// payload.
		/// </summary>
		public PushNotification(System.Collections.IDictionary pushData, bool InBackground = false)
		{
			AdditionalInfo = new Dictionary<string, string> ();
			loadAllData (pushData);
			ReceivedAt = System.DateTime.Now;
			ReceivedInBackground = InBackground;
		}
	    public PushNotification (string serializedPushData)
	    {
		    // A missing ReceivedAt, ReceivedInBackground or AdditionalInfo makes its cast throw,
		    // while missing string fields just become null; Handled is not read and stays false.
		    var jo = JObject.Parse (serializedPushData);
		    Title = (string)jo ["Title"];
		    Message = (string)jo ["Message"];
		    SoundFile = (string)jo ["SoundFile"];
		    ReceivedAt = (System.DateTime)jo ["ReceivedAt"];
		    ReceivedInBackground = (bool)jo ["ReceivedInBackground"];
		    IDictionary<string, JToken> otherData = (JObject)jo ["AdditionalInfo"];
		    // Each value is cast to string, so a nested object or array inside AdditionalInfo
		    // throws instead of converting.
		    AdditionalInfo = otherData.ToDictionary (pair => pair.Key, pair => (string)pair.Value);
	    }
		private void loadAllData (System.Collections.IDictionary pushData)
		{
		    // Entries from a nested aps dictionary go into the same properties, so a key found
		    // both at the top level and inside aps keeps whichever is processed last.
		    foreach (object key in pushData.Keys) {
		        object val = pushData [key];
		        // Only an aps value that is itself a dictionary is walked; any other aps value is
		        // dropped.
		        if (key_aps.Equals (key.ToString (), StringComparison.OrdinalIgnoreCase)) {
		            System.Collections.IDictionary aps = val as System.Collections.IDictionary;
		            if (aps != null) {
		                this.loadAllData (aps);
		            }
		        } else {
		            // Keys and values are passed on as text, and a null value stays null.
		            loadData (key?.ToString (), val?.ToString ());
		        }
		    }
		}

		private void loadData (string key, string val)
		{
		    // Blank keys or values are only traced, not skipped, and processing continues with
		    // them.
		    if (string.IsNullOrWhiteSpace (key) || string.IsNullOrWhiteSpace (val)) {
		        Logging.Logger.Trace ("Invalid key or value found in push notification", "loadData");
		    }
		    // Lower-casing lets "Title" or "TITLE" match the constants, and keys that match none
		    // are stored lower-cased.
		    key = key.ToLower ();
		    switch (key) {
		    case key_title:
		        Title = val;
		        break;
		    case key_message:
		        Message = val;
		        break;
		    // Both message and alert fill Message, so whichever is enumerated later wins.
		    case key_alert:
		        Message = val;
		        break;
		    case key_sound:
		        SoundFile = val;
		        break;
		    case key_addlData:
		        {
		            // The raw JSON text is kept under "additionaldata" and is also flattened
		            // below.
		            AdditionalInfo [key] = val;
		            Logging.Logger.Trace (val, "loadData");
		            using (System.IO.StringReader sr = new System.IO.StringReader (val)) {
		                JsonReader reader = new JsonTextReader (sr);
		                string currentProperty = null;
		                // For {"Id":5,"Meta":{"Tag":"x"}} this adds id=5 and tag=x: each property
		                // name is held until a scalar arrives, and StartObject, StartArray or any
		                // other token clears it, so booleans, nulls and array items are never
		                // stored.
		                while (reader.Read ()) {
		                    switch (reader.TokenType) {
		                    case JsonToken.PropertyName:
		                        // Nested names lose their parent path, so Meta.Tag is stored as
		                        // just tag.
		                        currentProperty = reader.Value.ToString ().ToLower ();
		                        break;
		                    case JsonToken.Integer:
		                    case JsonToken.Float:
		                    case JsonToken.String:
		                        if (!string.IsNullOrWhiteSpace (currentProperty)) {
		                            // A name that appears twice, or matches a key already added,
		                            // keeps the value that comes last.
		                            AdditionalInfo [currentProperty] = reader.Value.ToString ();
		                        }
		                        break;
		                    default:
		                        currentProperty = null;
		                        break;
		                    }
		                }
		            }
		            break;
		        }
		    // Any other key goes into AdditionalInfo, lower-cased, with its text value.
		    default:
		        AdditionalInfo [key] = val;
		        break;

		    }
		}
	    public string Title { get; set; }
		public string Message { get; set; }
		public string SoundFile { get; set; }
		public DateTime ReceivedAt { get; set; }
		public bool ReceivedInBackground { get; set;}
		public bool Handled { get; set; }
		/// <summary>
		/// Filled by both data constructors; null after the parameterless one.
		/// </summary>
		public Dictionary<string, string> AdditionalInfo { get; set; }

		public override string ToString ()
		{
			// AdditionalInfo is formatted by Dictionary's inherited ToString, which prints the
			// type name rather than the entries.
			return string.Format ("[PushNotification: Title={0}, Message={1}, SoundFile={2}, ReceivedAt={3}, ReceivedInBackground={4}, AdditionalInfo={5}]", Title, Message, SoundFile, ReceivedAt, ReceivedInBackground , AdditionalInfo);
		}
	}
	
}
