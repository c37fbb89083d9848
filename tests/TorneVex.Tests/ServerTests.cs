using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using SelteVex;
using TorneVex.Types.Models.Api;
using Xunit;

namespace TorneVex.Tests
{
    // Signs in through SelteVex.Client, made as MobileClient makes it, against the service's
    // replacement (stubs/ApiServer) started with a fresh seed for each test.
    public class ServerTests : IAsyncLifetime
    {
        WebApplication server;
        Client client;

        public async Task InitializeAsync()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = await ApiServer.Program.Start(url);
            client = new Client("", "1.0.0", "ElveRoApp", url, "api/v2", "login", "login/passcode");
        }

        public async Task DisposeAsync() => await server.DisposeAsync();

        Task<HttpResponseMessage> Inbox() => client.ExecHttpResponse("inbox/", new { folderId = (Guid?)null });

        [Fact]
        public async Task Password_SignsIn_ThenTheCookieOpensTheInbox()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, (await Inbox()).StatusCode);

            var result = await client.DoLogin("alex@example.com", "Springfield1!");

            Assert.Equal(LogInState.LoggedIn, result.State);
            var inbox = await Inbox();
            Assert.Equal(HttpStatusCode.OK, inbox.StatusCode);
            Assert.Contains("a0000000-0000-0000-0000-000000000001", await inbox.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task WrongPassword_FailsWithAMessage_AndOpensNothing()
        {
            var result = await client.DoLogin("alex@example.com", "wrong");

            Assert.Equal(LogInState.FAIL, result.State);
            Assert.Equal("Invalid username or password.", result.Message);
            Assert.Equal(HttpStatusCode.Unauthorized, (await Inbox()).StatusCode);
        }

        [Fact]
        public async Task SecondFactor_AsksForTheCode_ThenARememberedDeviceSkipsIt()
        {
            var store = server.Services.GetRequiredService<ApiServer.Store>();

            var first = await client.DoLogin("sam@example.com", "Springfield2!");
            Assert.Equal(LogInState.TWOFACTORNEEDED, first.State);
            Assert.Equal(LogInState.FAIL, (await client.DoPasscode("sam@example.com", "Springfield2!", true)).State);

            var second = await client.DoPasscode("sam@example.com", store.SentCode("sam@example.com"), true);
            Assert.Equal(LogInState.LoggedIn, second.State);
            Assert.NotEqual(Guid.Empty, second.MFA);
            Assert.Equal(HttpStatusCode.OK, (await Inbox()).StatusCode);

            Assert.Equal(LogInState.LoggedIn, (await client.DoLogin("sam@example.com", "Springfield2!", second.MFA)).State);
        }
    }
}
