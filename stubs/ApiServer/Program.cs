// Stands in for the mail service's web API (ServiceUrl/api/v2, as ElveRo.MobileClient and SelteVex's
// sign-in call it), which cannot be had here: a small in-memory replacement, loaded at start from
// seed/seed.json and the image and PDF files beside it. The code of a second factor is printed on
// the console in place of the email or text message that would carry it.
// Start: dotnet run --project stubs/ApiServer -- --urls http://127.0.0.1:5080
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using TorneVex.Models;
using TorneVex.Models.Api;
using TorneVex.Types.Models.Api;
using TorneVex.Types.Models.Api.accountInfoResponses;
using TorneVex.Types.Models.Requests;
using TorneVex.Types.Models.Requests.AddressRequests;

namespace ApiServer
{
    public static class Program
    {
        public static void Main(string[] args) => Build(args).Run();

        /// <summary>
        /// Starts a server with a fresh seed on the given address, e.g. http://127.0.0.1:5123.
        /// </summary>
        public static async Task<WebApplication> Start(string url)
        {
            var app = Build(new[] { "--urls", url, "--Logging:LogLevel:Default", "Warning" });
            await app.StartAsync();
            return app;
        }

        /// <summary>
        /// Builds the server with a fresh copy of the seed; it listens where --urls says.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var store = Store.Load();
            builder.Services.AddSingleton(store);
            var app = builder.Build();

            // Ids are sent as one escaped segment (inbox%2Fmore); routing sees them as paths.
            app.Use((context, next) =>
            {
                var path = context.Request.Path.Value.Replace("%2F", "/").Replace("%2f", "/");
                if (path.Length > 1 && path.EndsWith("/"))
                    path = path.TrimEnd('/');
                context.Request.Path = path;
                return next(context);
            });
            // Every call but the sign-in steps needs the session cookie.
            app.Use(async (context, next) =>
            {
                var path = context.Request.Path.Value;
                if (!path.StartsWith("/api/v2/login", StringComparison.OrdinalIgnoreCase))
                {
                    var account = store.Session(context.Request.Cookies["eid"]);
                    if (account == null)
                    {
                        await Write(context, 401, new { Message = "Authorization has been denied for this request." });
                        return;
                    }
                    context.Items["account"] = account;
                }
                await next(context);
            });
            app.UseRouting();

            MapLogin(app, store);
            MapMail(app);
            MapAccount(app);
            MapShipments(app);
            MapChecks(app);
            return app;
        }

        static void MapLogin(WebApplication app, Store store)
        {
            app.MapPost("/api/v2/login", async context =>
            {
                var request = await Read<LogInRequest>(context);
                await Write(context, 200, store.LogIn(request));
            });
            // The password step goes to the url the first step names; both take the password or a code.
            foreach (var path in new[] { "/api/v2/login/passcode", "/api/v2/login/password" })
                app.MapPost(path, async context =>
                {
                    var request = await Read<LogInRequest>(context);
                    var response = store.Passcode(request, out string session);
                    if (session != null)
                        context.Response.Headers.Append("Set-Cookie", $"eid={session}; Path=/; HttpOnly");
                    await Write(context, 200, response);
                });
            app.MapPost("/api/v2/login/resendcode", context =>
                Write(context, 200, store.ResendCode(context.Request.Query["accountId"])));
        }

        static void MapMail(WebApplication app)
        {
            Get(app, "inbox", (b, q) => b.Inbox(QueryGuid(q, "folderId")));
            Get(app, "inbox/more", (b, q) => b.More(QueryGuid(q, "compareID") ?? System.Guid.Empty));
            Get(app, "inbox/item", (b, q) => b.Find(QueryGuid(q, "id") ?? System.Guid.Empty));
            Get(app, "inbox/deleted", (b, q) => b.Page(b.Mail.Where(m => m.deleted), 0));
            Get(app, "inbox/holds", (b, q) => b.Page(b.Mail.Where(m => !m.deleted && m.Status.HasFlag(MailStatus.Hold)), 0));
            Post<MailRequest>(app, "inbox/delete", (b, r) => b.Delete(r.MailId));
            Post<MailRequest>(app, "inbox/undelete", (b, r) => { b.Find(r.MailId).deleted = false; return true; });
            Post<MoveToFolderRequest>(app, "inbox/move", (b, r) => b.Move(r));
            Get(app, "image", (b, q) => b.Image(QueryGuid(q, "id") ?? System.Guid.Empty));
            Get(app, "documents", (b, q) => b.Document(QueryGuid(q, "Id") ?? System.Guid.Empty));
            Post<TaskRequestModel>(app, "task/create", (b, r) => b.AddTask(r.MailId, r.TaskType, null));
            Post<TaskRequestWithNotesModel>(app, "task/createwithnotes", (b, r) => b.AddTask(r.MailId, r.TaskType, r.Notes));
            Post<RescanRequestModel>(app, "task/rescan", (b, r) => b.AddTask(r.MailId, TaskNameId.Rescan, r.CreditCard ? "Contains a credit card. " + r.Notes : r.Notes));
            Post<PackageReturnRequestModel>(app, "task/packagereturn", (b, r) => b.PackageReturn(r));
            Post<TaskCancelModel>(app, "task/cancel", (b, r) => b.CancelTask(r.TaskId));
            Post<CheckImagesRequest>(app, "checks/images", (b, r) => b.SetCheckImages(r));
            Get(app, "folders", (b, q) => b.GetFolders());
            Post<FolderCreateRequest>(app, "folders/create", (b, r) => b.CreateFolder(r));
            Post<FolderRenameRequest>(app, "folders/rename", (b, r) => b.RenameFolder(r));
            Post<FolderDeleteRequest>(app, "folders/delete", (b, r) => b.DeleteFolder(r.id));
            Post<ShareToEmail>(app, "pdf/email", (b, r) => b.ShareToEmail(r));
            Post<ShareToIntegration>(app, "pdf/integration", (b, r) => b.ShareToIntegration(r));
        }

        static void MapAccount(WebApplication app)
        {
            Get(app, "address", (b, q) => b.Addresses);
            Post<AddressEdit>(app, "address/add", (b, r) => b.SaveAddress(r, true));
            Post<AddressEdit>(app, "address/edit", (b, r) => b.SaveAddress(r, false));
            Post<AddressDeleteRequest>(app, "address/delete", (b, r) => b.DeleteAddress(r.id));
            Get(app, "address/options", (b, q) => Mailbox.AddressOptions());
            Get(app, "accountInfo", (b, q) => b.GetAll());
            Post<NotificationOptionsViewModel>(app, "accountInfo/settings", (b, r) => { b.SaveSettings(r); return Empty; });
            Post<DeviceAddRequest>(app, "device/add", (b, r) => { b.Devices.Add(r.DeviceToken ?? throw Mailbox.Bad("No device token was sent.")); return Empty; });
            Post<DeviceRemoveRequest>(app, "device/remove", (b, r) => { b.Devices.Remove(r.DeviceToken ?? ""); return Empty; });
        }

        static void MapShipments(WebApplication app)
        {
            Get(app, "forwardingOptions", (b, q) => b.ForwardingOptions(q["MailId"].Select(v => System.Guid.Parse(v)).ToList()));
            Get(app, "forwardingOptions/checks", (b, q) => b.CheckOptions());
            Get(app, "forwardingOptions/estimateinsurance", (b, q) => b.EstimateInsurance(QueryGuid(q, "MailId") ?? System.Guid.Empty, decimal.Parse(q["NewValue"].FirstOrDefault() ?? "0", System.Globalization.CultureInfo.InvariantCulture)));
            Get(app, "forwardingOptions/sameday", (b, q) => b.SameDayAvailable);
            Get(app, "shipments", (b, q) => b.OpenShipment);
            Get(app, "shipments/history", (b, q) => b.Shipments.Where(s => s.Submitted != null).OrderByDescending(s => s.Submitted).ToList());
            Post<CreateShipmentModel>(app, "shipments/create", (b, r) => b.CreateShipment(r));
            Post<UpdateShipmentModel>(app, "shipments/update", (b, r) => b.UpdateShipment(b.Open(b.Shipments, r.ShipmentId), r));
            Post<AddToShipmentModel>(app, "shipments/add", (b, r) => b.AddToShipment(r));
            Post<RemoveFromShipmentModel>(app, "shipments/remove", (b, r) => b.RemoveFromShipment(r));
            Post<UpdateShipmentItemModel>(app, "shipments/updateitem", (b, r) => b.UpdateShipmentItem(r));
            Post<ConsolidateShipmentModel>(app, "shipments/consolidate", (b, r) => { var s = b.Open(b.Shipments, r.Id); s.ConsolidatePackages = r.Consolidate; return s; });
            Post<SameDayShippingModel>(app, "shipments/sameday", (b, r) => b.SetSameDay(r));
            Post<CheckShipmentSubmitModel>(app, "shipments/submit", (b, r) => b.Submit(b.Open(b.Shipments, r.ShipmentId)));
            Post<ShipmentOwnershipModel>(app, "shipments/unsubmit", (b, r) => b.Unsubmit(b.Shipments, r.Id));
            Post<object>(app, "shipments/delete", (b, r) => b.DeleteShipment(b.Shipments));
            Get(app, "shipments/labels", (b, q) => b.Labels(int.TryParse(q["Id"], out int id) ? id : 0));
        }

        static void MapChecks(WebApplication app)
        {
            Get(app, "checks/accounts", (b, q) => b.DepositAccounts);
            Post<UserDepositAccountEditor>(app, "checks/addaccount", (b, r) => b.SaveDepositAccount(r, true));
            Post<UserDepositAccountEditor>(app, "checks/editaccount", (b, r) => b.SaveDepositAccount(r, false));
            Post<CheckAccountOwnershipModel>(app, "checks/deleteaccount", (b, r) => b.DeleteDepositAccount(r.Id));
            Post<CreateCheckShipmentRequest>(app, "checks/create", (b, r) => b.CreateCheckShipment(r));
            Get(app, "checks", (b, q) => b.OpenCheckShipment);
            Post<UpdateShipmentModel>(app, "checks/update", (b, r) => b.UpdateShipment(b.Open(b.CheckShipments, r.ShipmentId), r));
            Post<UpdateChecksRequest>(app, "checks/updatechecks", (b, r) => b.SetChecks(b.Open(b.CheckShipments, r.ShipmentId), r.CheckEditModels, false));
            Post<AddCheckToShipmentRequest>(app, "checks/addtoshipment", (b, r) => b.SetChecks(b.OpenCheckShipment ?? throw Mailbox.Bad("You have no open check shipment."), r.CheckEditModels, true));
            Post<CheckShipmentSubmitModel>(app, "checks/submit", (b, r) => b.Submit(b.Open(b.CheckShipments, r.ShipmentId)));
            Post<ShipmentOwnershipModel>(app, "checks/unsubmit", (b, r) => b.Unsubmit(b.CheckShipments, r.Id));
            Post<object>(app, "checks/delete", (b, r) => b.DeleteShipment(b.CheckShipments));
            Get(app, "checks/history", (b, q) => b.CheckShipments.Where(s => s.Submitted != null).OrderByDescending(s => s.Submitted).ToList());
        }

        static Guid? QueryGuid(IQueryCollection query, string name) =>
            System.Guid.TryParse(query[name].FirstOrDefault(), out var id) ? id : (Guid?)null;

        static void Get(WebApplication app, string path, Func<Mailbox, IQueryCollection, object> handler) =>
            app.MapGet("/api/v2/" + path, context => Run(context, box => handler(box, context.Request.Query)));

        static void Post<T>(WebApplication app, string path, Func<Mailbox, T, object> handler) =>
            app.MapPost("/api/v2/" + path, async context =>
            {
                T request;
                try
                {
                    request = await Read<T>(context);
                }
                catch (JsonException e)
                {
                    await Write(context, 400, new { Message = "The request is invalid: " + e.Message });
                    return;
                }
                if (request == null && typeof(T) != typeof(object))
                {
                    await Write(context, 400, new { Message = "The request is invalid: no body was sent." });
                    return;
                }
                await Run(context, box => handler(box, request));
            });

        // The answer of calls whose reply the app ignores: 200 with no body.
        static readonly object Empty = new object();

        // Runs one call on the signed-in account's mailbox; a refusal becomes its error answer.
        static Task Run(HttpContext context, Func<Mailbox, object> handler)
        {
            var box = ((Account)context.Items["account"]).Box;
            object result;
            lock (box)
            {
                try
                {
                    result = handler(box);
                    box.Refresh();
                }
                catch (ApiError e)
                {
                    return Write(context, e.Status, new { e.Message, e.ModelState });
                }
            }
            if (result == Empty)
                return Task.CompletedTask;
            return Write(context, 200, result);
        }

        public static readonly JsonSerializerSettings ReadSettings = new JsonSerializerSettings
        {
            Converters = { new ConcreteConverter<ICheckEditModel, CheckEditModel>() }
        };

        static async Task<T> Read<T>(HttpContext context)
        {
            var text = await new StreamReader(context.Request.Body).ReadToEndAsync();
            return JsonConvert.DeserializeObject<T>(text, ReadSettings);
        }

        static Task Write(HttpContext context, int status, object body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            return context.Response.WriteAsync(JsonConvert.SerializeObject(body));
        }
    }

    /// <summary>
    /// Reads an interface-typed value as the given class.
    /// </summary>
    public class ConcreteConverter<TInterface, TConcrete> : JsonConverter where TConcrete : TInterface
    {
        public override bool CanWrite => false;
        public override bool CanConvert(Type objectType) => objectType == typeof(TInterface);
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) =>
            serializer.Deserialize<TConcrete>(reader);
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
    }

    /// <summary>
    /// A refused call: the status and the {Message, ModelState} body the app reads.
    /// </summary>
    public class ApiError : Exception
    {
        public int Status { get; }
        public Dictionary<string, string[]> ModelState { get; }

        public ApiError(int status, string message, Dictionary<string, string[]> modelState = null) : base(message)
        {
            Status = status;
            ModelState = modelState;
        }
    }

    public class Account
    {
        public string User { get; set; }
        public string Password { get; set; }
        public bool SecondFactor { get; set; }
        public Guid UserId { get; set; }
        public int BoxNumber { get; set; }
        [JsonIgnore] public Mailbox Box { get; set; }
        [JsonIgnore] public string PendingCode { get; set; }
        [JsonIgnore] public bool PasswordStepOpen { get; set; }
        [JsonIgnore] public HashSet<Guid> RememberedDevices { get; } = new HashSet<Guid>();
    }

    /// <summary>
    /// The accounts, each with its own copy of the seeded mailbox, and the sign-in sessions.
    /// </summary>
    public class Store
    {
        public List<Account> Accounts { get; set; }
        readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();

        public static Store Load()
        {
            var seed = Newtonsoft.Json.Linq.JObject.Parse(System.Text.Encoding.UTF8.GetString(File("seed.json")));
            var store = new Store { Accounts = seed["Accounts"].ToObject<List<Account>>() };
            var serializer = JsonSerializer.Create(Program.ReadSettings);
            foreach (var account in store.Accounts)
            {
                account.Box = seed["Mailbox"].ToObject<Mailbox>(serializer);
                account.Box.Init(account);
            }
            return store;
        }

        /// <summary>
        /// A file shipped in seed/ beside the server.
        /// </summary>
        public static byte[] File(string name)
        {
            using (var stream = typeof(Store).Assembly.GetManifestResourceStream("seed/" + name))
            using (var memory = new MemoryStream())
            {
                if (stream == null)
                    throw new FileNotFoundException("Seed file not found", name);
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        Account Find(string user) => Accounts.FirstOrDefault(a => string.Equals(a.User, user, StringComparison.OrdinalIgnoreCase));

        public Account Session(string eid)
        {
            lock (sessions)
                return eid != null && sessions.TryGetValue(eid, out var account) ? account : null;
        }

        /// <summary>
        /// The first step: a user with a second factor gets a code (unless the device is remembered);
        /// everyone else is sent on to the password step.
        /// </summary>
        public LogInResponse LogIn(LogInRequest request)
        {
            lock (sessions)
            {
                var account = Find(request?.Username);
                if (account == null || !account.SecondFactor)
                    return PasswordStep();
                if (request.PasswordHash != Auth.ComputePasswordHash(account.Password))
                    return Failed("Invalid username or password.");
                if (request.MFA.HasValue && account.RememberedDevices.Contains(request.MFA.Value))
                {
                    account.PasswordStepOpen = true;
                    return PasswordStep();
                }
                SendCode(account);
                return new LogInResponse
                {
                    State = LogInState.Need2FA,
                    MFAType = MultiFactorAuthenticationTypes.SMS,
                    Message = "Enter the 6-digit code we sent to your phone."
                };
            }
        }

        /// <summary>
        /// The password or passcode step: on success a session is opened and its id returned.
        /// </summary>
        public LogInResponse Passcode(LogInRequest request, out string session)
        {
            session = null;
            lock (sessions)
            {
                var account = Find(request?.Username);
                if (account == null)
                    return Failed("Invalid username or password.");
                bool byCode = account.PendingCode != null && request.PasswordHash == Auth.ComputePasswordHash(account.PendingCode);
                bool byPassword = (!account.SecondFactor || account.PasswordStepOpen) && request.PasswordHash == Auth.ComputePasswordHash(account.Password);
                if (!byCode && !byPassword)
                    return Failed(account.PendingCode != null ? "The code is not valid." : "Invalid username or password.");

                account.PendingCode = null;
                account.PasswordStepOpen = false;
                var device = Guid.Empty;
                if (byCode && request.Remember)
                {
                    device = Guid.NewGuid();
                    account.RememberedDevices.Add(device);
                }
                session = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
                sessions[session] = account;
                return new LogInResponse
                {
                    State = LogInState.LoggedIn,
                    Message = "Welcome",
                    Roles = new[] { "User" },
                    MFA = device,
                    MFAType = account.SecondFactor ? MultiFactorAuthenticationTypes.SMS : MultiFactorAuthenticationTypes.None,
                    AccountOwnerFirstName = account.Box.Addresses.FirstOrDefault()?.FirstName,
                    AccountOwnerLastName = account.Box.Addresses.FirstOrDefault()?.LastName
                };
            }
        }

        public bool ResendCode(string user)
        {
            lock (sessions)
            {
                var account = Find(user);
                if (account?.PendingCode == null)
                    return false;
                SendCode(account);
                return true;
            }
        }

        static LogInResponse PasswordStep() => new LogInResponse
        {
            State = LogInState.Invalid,
            Message = "Enter your password.",
            auth = new LogInResponse.AuthStep { method = "password", url = "api/v2/login/password" }
        };

        static LogInResponse Failed(string message) => new LogInResponse { State = LogInState.Invalid, Message = message };

        static void SendCode(Account account)
        {
            account.PendingCode = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
            Console.WriteLine($"Sign-in code for {account.User}: {account.PendingCode}");
        }

        /// <summary>
        /// The code last sent to the user, as the message carrying it would show it.
        /// </summary>
        public string SentCode(string user) => Find(user)?.PendingCode;
    }
}
