/*
 * Tests the Pulse client plugin against the shared StandIn server. It covers sign-in and token
 * handling over HTTP, the JSON converter for event-socket messages, the token refresh timer, the
 * path from a rung call to the notifiers, and dialing out with a chosen caller ID. Sign-in stores
 * the token and API URL in static GlobalVar fields, and the timer and dial tests read them there,
 * so those tests call SignIn first. Because the fields are static, the tests must not run at once;
 * the assembly attribute in StandInFixture.cs prevents that.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using CTI.Core;
using CTI.Plugins.PulseClient;
using CTI.Plugins.PulseClient.Configuration;
using CTI.Plugins.PulseClient.IncomingCalls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CTI.Tests
{
    [Collection("StandIn")]
    public class PulseClientTests
    {
        private readonly StandInFixture _standIn;

        public PulseClientTests(StandInFixture standIn)
        {
            _standIn = standIn;
        }

        /// <summary>
        /// Signs in with the fixed credentials, stores the token and URL in GlobalVar, then loads
        /// the configuration with that token; apiUrl lets a test point it at a second server.
        /// </summary>
        private PulseClientConfiguration SignIn(string apiUrl = null)
        {
            apiUrl = apiUrl ?? _standIn.ApiUrl;
            // Sends PUT v2/user_auth; the server checks credentials and account name against
            // data.json and answers 201 with a new token, which it remembers for later requests.
            GlobalVar.pulseClientToken = new HttpApiClientInit(apiUrl, StandInFixture.Credentials).RequestPulseToken();
            GlobalVar.pulseApiUrl = apiUrl;
            return new HttpApiClient(apiUrl, GlobalVar.pulseClientToken.auth_token).GetClientConfiguration();
        }

        [Fact]
        public void CredentialsNeedAnAccountAfterTheAt()
        {
            // Null, empty, and a key with no @ account part are rejected by the constructor
            // itself. A well-formed value with an unknown key fails only at RequestPulseToken,
            // where the server answers 401.
            Assert.Throws<InvalidCredentialsException>(() => new HttpApiClientInit(_standIn.ApiUrl, null));
            Assert.Throws<InvalidCredentialsException>(() => new HttpApiClientInit(_standIn.ApiUrl, ""));
            Assert.Throws<InvalidCredentialsException>(() => new HttpApiClientInit(_standIn.ApiUrl, "be92eebdbaf43afcd62aae1206d4c7f5"));
            var unknown = new HttpApiClientInit(_standIn.ApiUrl, "00000000000000000000000000000000@demo");
            Assert.Throws<InvalidCredentialsException>(() => unknown.RequestPulseToken());
        }

        [Fact]
        public void ConverterPicksTheMessageTypeAndRefusesAnUnknownEvent()
        {
            // The action field picks Reply or an event, and for events the name field picks the
            // event type.
            var reply = JsonConvert.DeserializeObject<BlackholeMessage>("{\"action\":\"reply\",\"status\":\"success\",\"data\":{\"subscribed\":[\"call.CHANNEL_CREATE.*\"]}}");
            var created = JsonConvert.DeserializeObject<BlackholeMessage>("{\"action\":\"event\",\"name\":\"CHANNEL_CREATE\",\"data\":{\"caller_id_number\":\"0201234567\"}}");
            var destroyed = JsonConvert.DeserializeObject<BlackholeMessage>("{\"action\":\"event\",\"name\":\"CHANNEL_DESTROY\",\"data\":{}}");

            Assert.Equal("call.CHANNEL_CREATE.*", Assert.IsType<Reply>(reply).data.subscribed.Single());
            Assert.Equal("0201234567", Assert.IsType<ChannelCreateEvent>(created).data.caller_id_number);
            Assert.IsType<ChannelDestroyEvent>(destroyed);
            // CHANNEL_BRIDGE maps to no message type, so deserialization is expected to throw.
            Assert.ThrowsAny<Exception>(() => JsonConvert.DeserializeObject<BlackholeMessage>("{\"action\":\"event\",\"name\":\"CHANNEL_BRIDGE\",\"data\":{}}"));
        }

        [Fact]
        public void SignInLoadsTheCallerIdGroups()
        {
            var configuration = SignIn();

            // The account ID and presence ID come from data.json through the token and the user
            // record.
            Assert.Equal("acc0000000000000000000000000001", configuration.AccountId);
            Assert.Equal("201", configuration.PulseUser.data.presence_id);
            // The two fixed groups, 100 and 101, are followed by 200 and 300 from the user's
            // caller-ID list in data.json.
            Assert.Equal(new[] { "100 Jan de Vries +31201234501", "101 Demo BV +31201234500", "200 Verkoop +31201234502", "300 Support +31201234503" },
                configuration.Groups.Select(g => $"{g.Id} {g.Name} {g.Number}"));

            // A user without a caller-ID list gets the fixed groups alone.
            var data = JObject.Parse(File.ReadAllText(Path.Combine(StandInFixture.Folder, "data.json")));
            ((JObject)data["user"]).Remove("dynamic_cid_list");
            // The edited data goes to a temporary file read by a second server on fresh ports, so
            // the shared fixture keeps its data.
            var file = Path.GetTempFileName();
            File.WriteAllText(file, data.ToString());
            var port = StandInFixture.FreePort();
            using (new PbxStandIn.StandIn(port, StandInFixture.FreePort(), file))
            {
                Assert.Equal(new[] { "100", "101" }, SignIn("http://127.0.0.1:" + port).Groups.Select(g => g.Id));
            }
            File.Delete(file);
        }

        [Fact]
        public void UnknownTokenIsAnInvalidToken()
        {
            // SignIn first so that valid tokens exist; the server still answers 401 for this
            // unknown one, which the client is expected to turn into InvalidTokenException.
            SignIn();
            Assert.Throws<InvalidTokenException>(() => new HttpApiClient(_standIn.ApiUrl, "unknown").GetClientConfiguration());
        }

        [Fact]
        public void TimerKeepsTheRefreshedToken()
        {
            SignIn();
            var first = GlobalVar.pulseClientToken.auth_token;

            // OnTimedEvent is private and static, so reflection calls it with a null sender and
            // null event args, as a timer tick would.
            typeof(PulseClientPlugin).GetMethod("OnTimedEvent", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null, null });

            // The server issues a new GUID on every token_auth request, so a refreshed token
            // always differs from the first.
            Assert.NotEqual(first, GlobalVar.pulseClientToken.auth_token);
            Assert.Equal("acc0000000000000000000000000001", GlobalVar.pulseClientToken.data.account_id);
        }

        [Fact]
        public void RungCallReachesTheNotifiersOnceForTheUsersExtension()
        {
            var recorder = new CoreTests.FakePlugin();
            // The Pulse plugin is the call source and the recorder is a notifier; after Start the
            // test waits for the socket's CHANNEL_DESTROY subscription.
            var client = new SolveviaCtiClient(new ISolveviaCtiPlugin[] { new PulseClientPlugin(_standIn.ApiUrl, StandInFixture.Credentials, _standIn.WebSocketUrl), recorder });
            try
            {
                client.Start();
                var started = Stopwatch.StartNew();
                // One such subscription is sent per connection, so counting them counts the first
                // connect plus each reconnect.
                bool IsResubscription(string line) => line.StartsWith("subscribe call.CHANNEL_DESTROY");
                Assert.True(_standIn.Received("subscribe call.CHANNEL_DESTROY.*"));
                var callId = Guid.NewGuid();

                // Extension 202 differs from the signed-in user's presence ID 201, so this ring
                // must not reach the notifiers.
                _standIn.Get("/ring?number=0207654321&extension=202");
                // The same call ID rings twice, and only one notification may follow.
                _standIn.Get($"/ring?number=0201234567&extension=201&call_id={callId}");
                _standIn.Get($"/ring?number=0201234567&extension=201&call_id={callId}");

                Assert.True(StandInFixture.WaitFor(() => recorder.Notifier.Calls.Count > 0));
                // Gives any duplicate or stray notification a second to arrive before exactly one
                // is asserted.
                System.Threading.Thread.Sleep(1000);
                var call = Assert.Single(recorder.Notifier.Calls);
                Assert.Equal(callId, call.Id);
                Assert.Equal("0201234567", call.PhoneNumber);

                // An unexpected close is followed by a reconnect with the subscriptions.
                _standIn.Get("/drop");
                // Two subscriptions mean the first connection plus one reconnect.
                Assert.True(StandInFixture.WaitFor(() => _standIn.StandIn.Received.Count(IsResubscription) == 2));
                _standIn.Get("/ring?number=0201234567&extension=201");
                Assert.True(StandInFixture.WaitFor(() => recorder.Notifier.Calls.Count == 2));

                // Every reconnect starts the count of tries anew, so a sixth drop is reconnected too.
                // The last drop spans the ping at 30 s after Start; pinging goes on after it.
                for (var drops = 2; drops <= 6; drops++)
                {
                    // Sleeps until 27 s after Start so this drop falls near the 30 s ping: at 20 s
                    // elapsed it sleeps 7 s, and past 27 s it does not sleep.
                    if (drops == 6)
                        System.Threading.Thread.Sleep(Math.Max(0, 27000 - (int)started.ElapsedMilliseconds));
                    _standIn.Get("/drop");
                    // After drop n there are n + 1 subscriptions, one for the first connection and
                    // one per reconnect.
                    Assert.True(StandInFixture.WaitFor(() => _standIn.StandIn.Received.Count(IsResubscription) == drops + 1));
                }
                _standIn.Get("/ring?number=0201234567&extension=201");
                Assert.True(StandInFixture.WaitFor(() => recorder.Notifier.Calls.Count == 3));
                // Array.FindLastIndex locates the newest subscription, so only a ping sent on the
                // latest connection counts; the wait lasts up to 40 s.
                Assert.True(System.Threading.SpinWait.SpinUntil(() =>
                {
                    var received = _standIn.StandIn.Received.ToArray();
                    return received.Skip(Array.FindLastIndex(received, IsResubscription)).Contains("ping");
                }, 40000));
            }
            finally
            {
                // Runs even when an assertion fails, so no client stays connected into later
                // tests.
                client.Dispose();
            }

            // A disposed client stays closed: no reconnect after HandleClose's five seconds.
            System.Threading.Thread.Sleep(6000);
            // The ring reply reports how many subscribed sockets got the event, and zero shows
            // that no reconnect happened.
            Assert.Contains("\"sockets\":0", _standIn.Get("/ring?number=0201234567&extension=201"));
        }

        [Fact]
        public async System.Threading.Tasks.Task DialReachesQuickcallWithTheChosenCallerId()
        {
            SignIn();
            // Group 200 comes from the caller-ID list, which SignIn is expected to leave in
            // GlobalVar.pulseClientConfiguration.
            var group = GlobalVar.pulseClientConfiguration.Groups.Single(g => g.Id == "200");

            // The expected server line shows the tel: prefix, dashes and spaces stripped to
            // 0201234567, with the group's name and number used as caller ID.
            await new HttpApiClient(_standIn.ApiUrl, GlobalVar.pulseClientToken.auth_token).DoDialNumber("tel:020-123 45 67", group.Name, group.Number);

            Assert.True(_standIn.Received("quickcall 0201234567 from 201 as Verkoop (+31201234502)"));
        }
    }
}
