/*
 * Tests ApiClient over real HTTP against the stub backend, through a subclass that adds a default
 * X-App header and fakes the login retry. Each test checks what the backend recorded for its own
 * path, so tests use distinct paths to keep their records apart. Shared state is changed only
 * inside try/finally: the backend's token and CrossConnectivity.Current are put back so later
 * tests meet an open, online server.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Pipelines;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Stubs;
using Xamarin.Forms;
using Xunit;

namespace Core.Tests
{
    public class ApiClientTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this runs before every test.
        /// </summary>
        public ApiClientTests() => Phone.Init();

        class Client : ApiClient
        {
            public int Logins;
            public string NewToken;

            public Client(string token = null, string baseUrl = null) : base(baseUrl)
            {
                AuthToken = token;
            }

            public override Dictionary<string, string> GetDefaultHeaders() => new() { ["X-App"] = "tests" };

            /// <summary>
            /// Counts the attempt and swaps in NewToken; a null NewToken reports failure, which
            /// makes a 401 final.
            /// </summary>
            protected override Task<bool> RetryLogin()
            {
                Logins++;
                AuthToken = NewToken;
                return Task.FromResult(NewToken != null);
            }
        }

        public class Item
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        /// <summary>
        /// Only DataMember properties are sent, so NotSent never reaches the form fields despite
        /// its value "x".
        /// </summary>
        [DataContract]
        public class Login
        {
            [DataMember] public string User { get; set; }
            [DataMember] public string Pin { get; set; }
            public string NotSent { get; set; } = "x";
        }

        class Offline : IConnectivity
        {
            public bool IsConnected => false;
        }

        /// <summary>
        /// The backend's records are shared by all tests; matching the exact path keeps only this
        /// test's requests.
        /// </summary>
        static List<Backend.Received> Requests(string path) => Phone.Backend.Requests.Where(r => r.Path == path).ToList();

        [Fact]
        public async Task JsonCallsRoundTripWithDefaultHeadersAndToken()
        {
            var api = new Client("t1");
            var posted = await api.PostAsync<Item>("items/a", new Item { Name = "a", Count = 1 });
            var put = await api.PutAsync<Item>("items/a", new Item { Name = "a", Count = 2 });
            var got = await api.GetAsync<Item>("items/a");
            // The format argument "a" fills {0}, giving items/a.
            var deleted = await api.DeleteAsync<Item>("items/{0}", "a");
            var gone = await api.GetAsync<Item>("items/a");

            Assert.True(posted.Success && put.Success && got.Success && deleted.Success);
            // POST stores and echoes Count 1, PUT replaces it with 2, GET returns 2, and DELETE
            // returns the removed body, also 2.
            Assert.Equal(new[] { 1, 2, 2 }, new[] { posted.Data.Count, got.Data.Count, deleted.Data.Count });
            Assert.Equal(HttpStatusCode.NotFound, gone.StatusCode);
            Assert.All(Requests("/api/items/a"), r => Assert.Equal(("Bearer t1", "tests"), (r.Headers["Authorization"], r.Headers["X-App"])));
        }

        [Fact]
        public async Task NotFoundIsTriedRetryMaxTimesAndGivesApiExceptionWithTheBody()
        {
            var result = await new Client().GetAsync<Item>("missing");

            // One call to a path that stays 404 reaches the backend RetryMax times.
            Assert.Equal(ApiClient.RetryMax, Requests("/api/missing").Count);
            Assert.False(result.Success);
            Assert.Equal(HttpStatusCode.NotFound, result.APIException.StatusCode);
            Assert.Equal("not found: /api/missing", result.APIException.Content);
        }

        [Fact]
        public async Task UnauthorizedLogsInOnceAndRepeatsTheSameVerbWithTheNewToken()
        {
            // From here the backend answers 401 to any request without "Bearer t2".
            Phone.Backend.Token = "t2";
            try
            {
                var api = new Client("t1") { NewToken = "t2" };
                var put = await api.PutAsync<Item>("relogin/put", new Item { Count = 5 });
                Assert.True(put.Success);
                Assert.Equal(5, put.Data.Count);
                // The first PUT carries t1 and is refused; after RetryLogin the same verb is
                // repeated with t2.
                Assert.Equal(new[] { "PUT Bearer t1", "PUT Bearer t2" }, Requests("/api/relogin/put").Select(r => r.Method + " " + r.Headers["Authorization"]));

                // A body that can be read only once, such as a piped one, is sent whole again.
                var pipe = new Pipe();
                await pipe.Writer.WriteAsync("{\"Count\":6}"u8.ToArray());
                await pipe.Writer.CompleteAsync();
                // The pipe's stream can be read only once, yet the repeated POST must still carry
                // the whole body, which the GET below reads back as Count 6.
                var piped = await new Client("t1") { NewToken = "t2" }.PostWithRetries(Phone.Backend.Url + "/api/relogin/piped", new StreamContent(pipe.Reader.AsStream()));
                Assert.Equal(HttpStatusCode.OK, piped.StatusCode);
                Assert.Equal(6, (await api.GetAsync<Item>("relogin/piped")).Data.Count);

                // A server that still refuses the new token ends it: one login, one repeat.
                var stale = new Client("t1") { NewToken = "t3" };
                // t3 is refused as well, so one login and two requests end in 401.
                var post = await stale.PostAsync<Item>("relogin/post", new Item());
                Assert.Equal(HttpStatusCode.Unauthorized, post.StatusCode);
                Assert.Equal(1, stale.Logins);
                Assert.Equal(2, Requests("/api/relogin/post").Count);
            }
            finally
            {
                Phone.Backend.Token = null;
            }
        }

        [Fact]
        public async Task OfflineGivesNoNetworkWithoutARequest()
        {
            var online = CrossConnectivity.Current;
            // With no network reported, the call must return without sending anything.
            CrossConnectivity.Current = new Offline();
            try
            {
                var result = await new Client().PostAsync<Item>("offline", new Item());
                Assert.True(result.NoNetwork);
                Assert.False(result.Success);
            }
            finally
            {
                CrossConnectivity.Current = online;
            }
            // Checked after restoring connectivity: the backend never saw this path.
            Assert.Empty(Requests("/api/offline"));
        }

        [Fact]
        public async Task SuccessBodyThatDoesNotParseGivesTheMessageOfItsErrorObject()
        {
            var api = new Client();
            // Stores a body that is text followed by a JSON object, not an Item, so the later GET
            // succeeds at HTTP level but fails to parse.
            await api.PostAsync<string>("broken", "Warning: {\"messages\":[\"Account locked\"]}");

            var result = await api.GetAsync<Item>("broken");

            Assert.False(result.Success);
            // The exception's message comes from the messages list inside the body.
            Assert.Equal("Account locked", result.Exception.Message);
        }

        [Fact]
        public async Task FormPostsSendTheDataMembersAndParseTheReply()
        {
            var api = new Client();
            // The space and ampersand in "1 2&3" must be encoded to arrive as one field.
            var encoded = await api.PostFormAsync<Backend.Form>("form", new Login { User = "ann", Pin = "1 2&3" });
            var plain = await api.PostFormNoUrlEncodingAsync<Backend.Form>("form", new Login { User = "bob" });

            Assert.True(encoded.Success && plain.Success);
            Assert.Equal(new Dictionary<string, string> { ["User"] = "ann", ["Pin"] = "1 2&3" }, encoded.Data.Fields);
            // Pin is null here and no Pin field arrives, so null members are left out.
            Assert.Equal(new Dictionary<string, string> { ["User"] = "bob" }, plain.Data.Fields);
        }

        [Fact]
        public async Task MediaGoesToStorageWithoutHeadersAndIsServedBackAsAnImage()
        {
            var bytes = new byte[] { 137, 80, 78, 71, 13, 10, 0, 255 };
            // The recorded path is under /storage/, so media goes to the storage URL rather than
            // the client's API base.
            var sent = await new Client("t1").PostMediaAsync<Backend.Form>("photos", new MemoryStream(bytes), MediaTypes.ImagePng, "photo.png",
                new[] { KeyValuePair.Create("album", "trip") });

            Assert.True(sent.Success);
            Assert.Equal("trip", sent.Data.Fields["album"]);
            // The file goes in a form field named "file" with the content type that ImagePng maps
            // to.
            Assert.Equal(new Backend.FormFile("file", "photo.png", "image/png", bytes.Length), sent.Data.Files.Single());
            // Neither the bearer token nor the default X-App header goes with the upload.
            Assert.DoesNotContain(Requests("/storage/photos").Single().Headers.Keys, h => h == "Authorization" || h == "X-App");

            var storage = new Client(baseUrl: BaseConfig.Instance.StorageUrl);
            var image = (StreamImageSource)await storage.GetImageAsync("photos/{0}", "photo.png");
            var served = new MemoryStream();
            await (await image.Stream(CancellationToken.None)).CopyToAsync(served);
            Assert.Equal(bytes, served.ToArray());
            // A missing image gives null instead of a failed response.
            Assert.Null(await storage.GetImageAsync("photos/none.png"));
        }

        [Fact]
        public void DeviceIdIsLookedUpAgainWhileBlank()
        {
            var api = new Client();
            // A blank id is returned but not kept, so the next read asks again; once "device-1"
            // arrives it stays even after Next changes.
            Phone.DeviceId.Next = " ";
            Assert.Equal(" ", api.DeviceId);
            Phone.DeviceId.Next = "device-1";
            Assert.Equal("device-1", api.DeviceId);
            Phone.DeviceId.Next = "device-2";
            Assert.Equal("device-1", api.DeviceId);
        }
    }
}
