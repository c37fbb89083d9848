/*
 * Exercises the library's JSON models, its HTTP client and its address rules. The client cases run
 * against OneShotServer, a loopback HttpListener that serves one reply per Reply call and hands
 * back the URL, cookie and body the client sent. Each Reply must be called before the client call
 * it answers is awaited, because the client waits for the response that Reply writes.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelteVex;
using TorneVex.Models;
using TorneVex.Models.Api;
using TorneVex.Types.Models.Api;
using Xunit;

namespace TorneVex.Tests
{
    public class LibTests
    {
        /// <summary>
        /// An entry of Type 1 is read as a UserApiMailItem with concrete image objects, an entry of
        /// Type 2 comes back as null in Items, and MoreToLoad is copied from the top level.
        /// </summary>
        [Fact]
        public void ItemsResponse_ReadsItemsByTypeWithConcreteImages()
        {
            var json = @"{""MoreToLoad"":true,""Items"":[
                {""Type"":1,""ID"":""6f9619ff-8b86-d011-b42d-00cf4fc964ff"",""Status"":3,""Images"":[{""ID"":""00000000-0000-0000-0000-000000000001"",""isEnvelope"":true,""Order"":0}]},
                {""Type"":2,""ID"":""6f9619ff-8b86-d011-b42d-00cf4fc964fe""}]}";

            var response = JsonConvert.DeserializeObject<ApiItemsResponse>(json);

            var items = response.Items.ToList();
            Assert.True(response.MoreToLoad);
            Assert.Equal(2, items.Count);
            var mail = Assert.IsType<UserApiMailItem>(items[0]);
            // The numeric Status 3 is read as EnvelopeScanned and InternalsScanned combined.
            Assert.Equal(MailStatus.EnvelopeScanned | MailStatus.InternalsScanned, mail.Status);
            Assert.True(mail.MailImages.Single().isEnvelope);
            Assert.Null(items[1]);
        }

        /// <summary>
        /// The relative path is escaped into one segment after the api/v2 prefix, so its slash
        /// becomes %2F, and the query object's properties become name=value pairs in declaration
        /// order, with the enum written by name.
        /// </summary>
        [Fact]
        public async Task Client_SendsQueryObjectAndIdAsOneEscapedSegment()
        {
            using var server = new OneShotServer();
            // A product version may carry a pre-release or build suffix.
            var client = new Client("", "1.0.0-beta+5", "Tests", server.BaseUrl, "api/v2");
            var compareID = Guid.NewGuid();

            // The reply is queued before the request goes out and awaited only afterwards;
            // otherwise the client would wait for a response nobody writes.
            var reply = server.Reply("{\"ok\":true}");
            // An array property left null adds nothing to the query.
            var result = await client.Get<JObject>("inbox/more", new { compareID, type = ItemType.New, MailId = (Guid[])null });

            Assert.Equal($"/api/v2/inbox%2Fmore?compareID={compareID}&type=New", (await reply).RawUrl);
            Assert.True(result.Value<bool>("ok"));
        }

        /// <summary>
        /// DoPasscode posts to the passcode path a LogInRequest carrying Auth.ComputePasswordHash
        /// of the password instead of the password itself, and State 2 is read as
        /// LogInState.SUCCESS.
        /// </summary>
        [Fact]
        public async Task Passcode_SendsTheHash_AndKeepsEidCookieUntilPurged()
        {
            using var server = new OneShotServer();
            var client = new Client("", "1.0", "Tests", server.BaseUrl, "api/v2", "login", "login/passcode");

            var login = server.Reply("{\"State\":2}", "eid=session1; Path=/");
            var result = await client.DoPasscode("user", "secret", true);
            var loginRequest = await login;
            Assert.Equal("/api/v2/login/passcode", loginRequest.RawUrl);
            var sent = JsonConvert.DeserializeObject<LogInRequest>(loginRequest.Body);
            Assert.Equal(Auth.ComputePasswordHash("secret"), sent.PasswordHash);
            Assert.NotEqual("secret", sent.PasswordHash);
            Assert.True(result.Success);
            Assert.Equal(LogInState.SUCCESS, result.State);

            // The eid cookie from Set-Cookie goes back on later requests without its Path
            // attribute, until PurgeAuth drops it and no Cookie header is sent at all.
            var next = server.Reply("{}");
            await client.Get<JObject>("accountInfo");
            Assert.Equal("eid=session1", (await next).Cookie);

            client.PurgeAuth();
            var afterLogOut = server.Reply("{}");
            await client.Get<JObject>("accountInfo");
            Assert.Null((await afterLogOut).Cookie);
        }

        /// <summary>
        /// The first answer asks for a password step but names no URL, so the client sends the
        /// password to /login/password at the server root, outside the api/v2 prefix.
        /// </summary>
        [Fact]
        public async Task Login_APasswordStepWithoutUrl_SendsThePasswordToTheDefaultPath()
        {
            using var server = new OneShotServer();
            var client = new Client("", "1.0", "Tests", server.BaseUrl, "api/v2", "login", "login/passcode");

            var first = server.Reply("{\"State\":0,\"auth\":{\"method\":\"password\"}}");
            // Left unawaited because the login makes two requests, and both replies must be served
            // before it can finish.
            var login = client.DoLogin("user", "secret");
            Assert.Equal("/api/v2/login", (await first).RawUrl);
            var password = await server.Reply("{\"State\":2}");

            Assert.Equal("/login/password", password.RawUrl);
            Assert.True((await login).Success);
        }

        /// <summary>
        /// With Country US the state may be a code or a full name; the rows cover neither flag,
        /// both flags, and customs without international.
        /// </summary>
        [Theory]
        [InlineData("CA", false, false)]
        [InlineData("Puerto Rico", true, true)]
        [InlineData("AE", false, true)]
        public void Address_StateByNameOrDescription_DecidesInternationalAndCustoms(string state, bool international, bool customs)
        {
            var address = new BaseAddress { Country = Country.US, State = state };

            Assert.Equal(international, address.isInternational);
            Assert.Equal(customs, address.requiresCustoms);
        }

        /// <summary>
        /// Answers each request with the next queued reply and records what was sent.
        /// </summary>
        private sealed class OneShotServer : IDisposable
        {
            public record Request(string RawUrl, string Cookie, string Body);

            private readonly HttpListener listener = new HttpListener();
            public string BaseUrl { get; }

            public OneShotServer()
            {
                // Binding a TcpListener to port 0 lets the OS pick a free loopback port, which is
                // released so HttpListener can listen on it.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                BaseUrl = $"http://127.0.0.1:{port}/";
                listener.Prefixes.Add(BaseUrl);
                listener.Start();
            }

            /// <summary>
            /// Waits for the next request, records its raw URL, Cookie header (null when none was
            /// sent) and body, then writes json as the response and closes it.
            /// </summary>
            public async Task<Request> Reply(string json, string setCookie = null)
            {
                var context = await listener.GetContextAsync();
                var body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
                var request = new Request(context.Request.RawUrl, context.Request.Headers["Cookie"], body);
                // The header must be added before the body is written, since headers go out with
                // the first write.
                if (setCookie != null)
                    context.Response.Headers.Add("Set-Cookie", setCookie);
                context.Response.ContentType = "application/json";
                var bytes = System.Text.Encoding.UTF8.GetBytes(json);
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
                return request;
            }

            public void Dispose() => listener.Close();
        }
    }
}
