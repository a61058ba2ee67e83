using System;
using System.Collections;
using Core.Helpers;
using Core.Models;
using Core.Services;
using Newtonsoft.Json;
using Stubs;
using Xamarin.Forms;
using Xunit;

namespace Core.Tests
{
    public class HelperTests
    {
        public HelperTests() => Phone.Init();

        [Fact]
        public void ConfigKeysDeriveFromBaseKeyAndEnvironmentGoesThroughSetEnvironment()
        {
            // Instance is the TestConfig built in Phone's static constructor, whose BaseKey is
            // "Tests", and each key is expected to be that prefix plus a fixed suffix.
            var config = BaseConfig.Instance;
            // Reading Environment back checks that the setter goes through the overridden
            // SetEnvironment, which stores into the backing field.
            config.Environment = ConfigEnvironment.Production;
            AppVersion.SetVersion("1.2.3", 45);

            Assert.Equal(("TestsUSER_cReDenTIAls", "TestsUSER_ProfileKey", "TestsUSER_ServiceId"), (config.UserCredsKey, config.UserProfileKey, config.ServiceId));
            Assert.Equal(ConfigEnvironment.Production, config.Environment);
            // TestConfig sets BaseUrl ending in "/api/", so BaseUrlBase is expected to be the same
            // text without the trailing slash.
            Assert.Equal(config.BaseUrl.TrimEnd('/'), config.BaseUrlBase);
            // A numeric build is appended in parentheses, whereas the string overload with
            // identical text yields the version alone.
            Assert.Equal("1.2.3 (45)", AppVersion.GetVersion());
            AppVersion.SetVersion("2.0", "2.0");
            Assert.Equal("2.0", AppVersion.GetVersion());
        }

        [Fact]
        public void StringAndDateHelpersFollowTheirComments()
        {
            // "YES" and "true" count as true but "1" does not.
            Assert.Equal((true, true, false), ("YES".AsBool(), "true".AsBool(), "1".AsBool()));
            Assert.Equal("5512", "(55) 1-2".GetNumbers());
            Assert.Equal((false, true), ("".HasValue(), " ".IsNullOrWhiteSpace()));

            var start = new DateTime(2020, 1, 15);
            var end = new DateTime(2020, 3, 1);
            // The third argument compares to two decimal places; the result must not depend on
            // argument order, and YearsBetween is expected to be months divided by 12.
            Assert.Equal(1.55, start.MonthsBetween(end), 2);
            Assert.Equal(start.MonthsBetween(end), end.MonthsBetween(start));
            Assert.Equal(start.MonthsBetween(end) / 12, start.YearsBetween(end));

            UIHelper.SetDisplaySize(800, 400, 2);
            Assert.Equal((400d, 800d, 2d), (UIHelper.DPWidth, UIHelper.DPHeight, UIHelper.Scale));
        }

        /// <summary>
        /// An empty subclass is enough here because the test only needs a concrete type for
        /// BehaviorBase.
        /// </summary>
        class Follower : BehaviorBase<Label>
        {
        }

        [Fact]
        public void PlatformHelpersHandOnToThePlatform()
        {
            Assert.True(PermissionsHelper.HasPermission(ePermission.Location));
            // The Permissions stub grants only Location, so asking for Location and Camera
            // together fails.
            Assert.False(PermissionsHelper.RequestPermissions(ePermission.Location, ePermission.Camera));

            PhoneDialer.Dial("+1 (555) 123-4567");
            // Dialing keeps only the digits and opens them as a tel URI, read from the last entry
            // of the platform's opened list.
            Assert.Equal(new Uri("tel:15551234567"), PhonePlatform.OpenedUris[^1]);

            var label = new Label { BindingContext = "first" };
            var behavior = new Follower();
            label.Behaviors.Add(behavior);
            // While attached, the behaviour follows its label's BindingContext, and removing it
            // clears AssociatedObject.
            Assert.Equal("first", behavior.BindingContext);
            label.BindingContext = "second";
            Assert.Equal("second", behavior.BindingContext);
            label.Behaviors.Remove(behavior);
            Assert.Null(behavior.AssociatedObject);
        }

        [Fact]
        public void PushPayloadFillsTheFieldsAndItsJsonFormRoundTrips()
        {
            // The mixed-case keys show that fields are found regardless of case. The JSON in
            // additionaldata is flattened into AdditionalInfo with lower-case keys, and the later
            // object's X wins, which gives "2" instead of 1.5.
            var push = new PushNotification(new Hashtable
            {
                ["TITLE"] = "Hello",
                ["Aps"] = new Hashtable { ["alert"] = "Body", ["Sound"] = "ding.wav" },
                ["OrderId"] = "7",
                ["additionaldata"] = "{\"Id\":5,\"Nested\":{\"X\":1.5},\"Other\":{\"X\":2}}",
            });

            Assert.Equal(("Hello", "Body", "ding.wav"), (push.Title, push.Message, push.SoundFile));
            Assert.Equal("7", push.AdditionalInfo["orderid"]);
            Assert.Equal(("5", "2"), (push.AdditionalInfo["id"], push.AdditionalInfo["x"]));
            Assert.StartsWith("{\"Id\"", push.AdditionalInfo["additionaldata"]);

            // The JSON form must rebuild every field, ReceivedAt included.
            var copy = new PushNotification(Utils.ToJson(push));
            Assert.Equal((push.Title, push.Message, push.SoundFile, push.ReceivedAt), (copy.Title, copy.Message, copy.SoundFile, copy.ReceivedAt));
            Assert.Equal(push.AdditionalInfo, copy.AdditionalInfo);
        }

        [Fact]
        public void ModelsCheckAsCommented()
        {
            var model = new LocationModel { Found = true, Location = new PostalCodeLocation { Lat = 45.5, Lng = -73.6 } };
            Location location = model.GetLocation();
            Assert.Equal((45.5, -73.6), (location.Latitude, location.Longitude));
            // A zero latitude makes the model invalid even though Found is still true.
            Assert.True(model.IsValid);
            model.Location.Lat = 0;
            Assert.False(model.IsValid);
            // Without a Location, GetLocation returns null.
            Assert.Null(new LocationModel().GetLocation());

            var identity = new IdentityModel { UserName = "ann", Password = "pw" };
            // A user name and password make valid credentials, but not good info until an access
            // token is set.
            Assert.Equal((true, false), (identity.HasValidCredentials(), identity.HasGoodInfo()));
            identity.AccessToken = "token";
            Assert.True(identity.HasGoodInfo());

            // The enum is serialized as its name, not as a number.
            Assert.Equal("{\"Text\":\"hi\",\"Type\":\"Error\"}", JsonConvert.SerializeObject(new Message { Text = "hi", Type = MessageType.Error }));
            Assert.Contains("Success=True, Canceled=False", new ShareResult { Success = true }.ToString());
        }
    }
}
