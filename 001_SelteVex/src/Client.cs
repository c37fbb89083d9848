using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using TorneVex.Types.Models.Api;
using TorneVex.Types.Models;

namespace SelteVex {
    // Client to allow login/relogin with additional http headers
    public partial class Client {

        // Logged in response (updated and called on login)
        public static LogInResponse LogInResponse;
        public static event EventHandler<string> OnAuthSuccess;
        public static event EventHandler<string> OnAuthFail;
        public static event EventHandler<string> OnApiError;
        public static event EventHandler<IEnumerable<string>> OnUserRoles;
        public static event EventHandler<string> OnRequiresMFA;

        public event AuthRequestHandler OnAuthRequest;

        private const int MaxAuthAttempts = 5;

        /// <summary>
        /// Times a request that fails to reach the server is sent again.
        /// </summary>
        public static int MaxRetries = 3;

        /// <summary>
        /// Largest response body read, in bytes; scans and PDFs arrive base64-encoded in JSON.
        /// </summary>
        public long MaxBufferSize { get; set; } = int.MaxValue;

        /// <summary>
        /// Headers sent with every request.
        /// </summary>
        public IDictionary<string, string> AdditionalHeaders { get; } = new Dictionary<string, string>();

        private static MediaTypeWithQualityHeaderValue JsonMediaType => new MediaTypeWithQualityHeaderValue("application/json");

        // Auth cookie per host, shared by every client.
        private static readonly IDictionary<Uri, Cookie> authCookies = new System.Collections.Concurrent.ConcurrentDictionary<Uri, Cookie>();

        private Uri HostURI;
        private Uri MethodURI;
        private Uri AuthURI;
        private Uri PasscodeURI;
        private String ClientName;
        private Version currentVersion;

        public Client(string method, string clientVersion = null, string clientName = "RALNELIAApp", string hosturl = "https://www.letterhub.example", string path = "api", string authmethod = "v2/login", string passcodemethod = "v2/login/passcode")
        {
            if (clientVersion == null)
            {
                // Without a version given, the entry assembly's product version is used, falling
                // back to this library when there is no entry assembly.
                clientVersion = FileVersionInfo.GetVersionInfo((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location).ProductVersion;
            }

            HostURI = new Uri(hosturl);
            Uri uri;
            // Joined relative to the host, so a path starting with "/" or a full URL replaces
            // rather than extends it.
            if (!Uri.TryCreate(HostURI, path + "/" + method, out uri))
                throw new ArgumentException("Path: " + path + " or Method:" + method + " has bad format.");
            MethodURI = uri;

            if (!Uri.TryCreate(HostURI, path + "/" + authmethod, out uri))
                throw new ArgumentException("authmethod:" + method + " has bad format.");
            AuthURI = uri;

            if (!Uri.TryCreate(HostURI, path + "/" + passcodemethod, out uri))
                throw new ArgumentException("passcodemethod:" + method + " has bad format.");
            PasscodeURI = uri;

            ClientName = clientName;
            // Version parsing takes numeric parts separated by dots, such as "1.2.3"; a suffix
            // like "-beta" or "+build" on a product version is left out.
            currentVersion = new Version(clientVersion.Split('-', '+')[0]);
        }

        /// <summary>
        /// Call API method with GET.  Specify ID to call with specific object ID, else return all available objects.
        /// </summary>
        /// <param name="id">Guid of object</param>
        /// <returns>Object array</returns>
        public async Task<T> Get<T>(string id = null, object queryArgsStringGuidOrEnum = null)
        {
            return await Exec<T>(id, queryArgsStringGuidOrEnum, HttpMethod.GET);
        }

        /// <summary>
        /// Call API method with POST.
        /// </summary>
        /// <param name="id">Id of location to put content, url will append,not required</param>
        /// <param name="content">Content of object to post.  REQUIRED</param>
        /// <returns>Object Created</returns>
        public async Task<T> Post<T>(string id = null, object queryArgsStringGuidOrEnum = null, object content = null)
        {
            return await Exec<T>(id, queryArgsStringGuidOrEnum, HttpMethod.POST, content);
        }

        /// <summary>
        /// Call API method with PUT.
        /// </summary>
        /// <param name="id">Id to put object into</param>
        /// <param name="content">Content of object to put into location.  Required</param>
        /// <returns>HttpMessageResponse</returns>
        public async Task<T> Put<T>(string id = null, object queryArgsStringGuidOrEnum = null, object content = null)
        {
            return await Exec<T>(id, queryArgsStringGuidOrEnum, HttpMethod.PUT, content);
        }

        /// <summary>
        /// Call API method with the given HTTP method.
        /// </summary>
        /// <param name="id">Id of object</param>
        /// <param name="json">Content to send</param>
        /// <returns>HttpMessageResponse</returns>
        public async Task<HttpResponseMessage> ExecHttpResponse(string id = null, object queryArgsStringGuidOrEnum = null, HttpMethod method = HttpMethod.GET, object json = null)
        {
            Uri uri = AddQueryToUri(id == null ? MethodURI : CombineURI(MethodURI, id), queryArgsStringGuidOrEnum);

            return await ExecuteHttpUri(method, uri, json);
        }



        /// <summary>
        /// Call API method with the given HTTP method.
        /// </summary>
        /// <param name="id">Id of object</param>
        /// <param name="json">Content to send</param>
        /// <returns>Deserialized response</returns>
        protected internal async Task<T> Exec<T>(string id = null, object queryArgsStringGuidOrEnum = null, HttpMethod method = HttpMethod.GET, object json = null)
        {
            HttpResponseMessage response = await ExecHttpResponse(id, queryArgsStringGuidOrEnum, method, json);

            // The body is parsed whatever the status code, so an error reply is deserialized into
            // T as well.
            return await GetJsonFromContent<T>(response.Content);

        }

        /// <summary>
        /// Call API method with DELETE.
        /// </summary>
        /// <param name="id">Id of location to delete</param>
        /// <returns>Status code</returns>
        public async Task<HttpResponseMessage> Delete(string id = null, object queryArgsStringGuidOrEnum = null)
        {
            Uri uri = AddQueryToUri(id == null ? MethodURI : CombineURI(MethodURI, id), queryArgsStringGuidOrEnum);

            return await ExecuteHttpUri(HttpMethod.DELETE, uri);
        }

        private static Uri AddQueryToUri(Uri uri, object queryArgsStringGuidOrEnum)
        {
            // The base URI must carry no query of its own, because the built query is appended as
            // text and a second '?' would corrupt it.
            if (!String.IsNullOrEmpty(uri.Query))
            {
                throw new ArgumentException("Uri query must be null, was " + uri.Query);
            }

            if (queryArgsStringGuidOrEnum != null)
            {
                // Only properties of these scalar types become query pairs; other types are
                // skipped without error. A null value yields an empty string, which still adds a
                // separator, so { A = null, B = 1 } gives "?&B=1".
                List<String> args = queryArgsStringGuidOrEnum.GetType().GetProperties()
                        .Where(m => m.PropertyType == typeof(String) ||
                            m.PropertyType == typeof(Int32) ||
                            m.PropertyType == typeof(Decimal) ||
                            m.PropertyType == typeof(DateTime) ||
                            m.PropertyType == typeof(Guid) ||
                            m.PropertyType == typeof(Guid?) ||
                            typeof(Enum).GetTypeInfo().IsAssignableFrom(m.PropertyType.GetTypeInfo())
                        ).Select(m => (m.GetValue(queryArgsStringGuidOrEnum, null) == null) ? "" : String.Format("{0}={1}", WebUtility.UrlEncode(m.Name), WebUtility.UrlEncode(m.GetValue(queryArgsStringGuidOrEnum, null).ToString()))).ToList<String>();

                foreach (var v in queryArgsStringGuidOrEnum.GetType().GetProperties()
                        .Where(m => m.PropertyType == typeof(Guid[]) ||
                            m.PropertyType == typeof(String[])))
                {
                    // A property of either array type left null adds nothing; each element becomes
                    // its own name=value pair, so ["a","b"] on Ids gives Ids=a&Ids=b.
                    Array items = (Array)v.GetValue(queryArgsStringGuidOrEnum);
                    if (items == null)
                        continue;
                    for (var i = 0; i < items.Length; ++i)
                    {
                        args.Add((items.GetValue(i) == null) ? "" : (String.Format("{0}={1}", WebUtility.UrlEncode(v.Name), WebUtility.UrlEncode(items.GetValue(i).ToString()))));
                    }
                }
                // With an object that has no matching properties the query is a bare "?", and the
                // URI is still rebuilt.
                string queryText = '?' + String.Join("&", args);

                uri = new Uri(uri + queryText);
            }

            return uri;
        }

        private Uri CombineURI(Uri uri, string id)
        {
            string text = uri.ToString();
            // Without the slash a base like ".../api/items" would get the id joined straight onto
            // "items".
            if (!text.EndsWith("/"))
            {
                text += "/";
            }
            // The id is percent-escaped as a single segment, so a slash inside it is sent as %2F
            // and does not add a path level.
            text += Uri.EscapeDataString(id);
            return new Uri(text);
        }

        public static async Task<T> GetJsonFromContent<T>(HttpContent content)
        {
            return JsonConvert.DeserializeObject<T>(await content.ReadAsStringAsync());
        }

        public static async Task<T> GetFaxFromContent<T>(HttpContent content)
        {
            return JsonConvert.DeserializeObject<T>(await content.ReadAsStringAsync());
        }

        private static HttpContent CreateHttpContent(object json)
        {
            // The body is always JSON-serialized, so a null body is sent as the text "null".
            return new StringContent(JsonConvert.SerializeObject(json), Encoding.UTF8, "application/json");
        }

        private HttpClient CreateHttpJsonMediaClientWithAuth()
        {
            var httpClient = CreateHttpClientWithAuth();
            httpClient.DefaultRequestHeaders.Accept.Add(JsonMediaType);
            return httpClient;
        }

        private HttpClient CreateHttpClientWithAuth()
        {
            HttpClientHandler httpClientHandler = new HttpClientHandler();

            // Figure out which cookie we should use based on the host this client will contact
            var cookie = GetAuthCookie();

            // If there is a cookie, add it to the handler
            if (cookie != null)
            {
                var cookieContainer = new CookieContainer();
                // The cookie is bound to the host URI, so it is sent only to that host.
                cookieContainer.Add(HostURI, cookie);
                httpClientHandler.CookieContainer = cookieContainer;
            }

            var httpClient = new HttpClient(httpClientHandler);
            // Responses larger than MaxBufferSize fail instead of being read.
            httpClient.MaxResponseContentBufferSize = MaxBufferSize;
            httpClient.DefaultRequestHeaders.Add("user-agent", CreateUserAgent());

            foreach (var header in AdditionalHeaders)
            {
                httpClient.DefaultRequestHeaders.Add(header.Key, header.Value);
            }

            // The long timeout allows slow uploads and downloads to finish.
            httpClient.Timeout = TimeSpan.FromMinutes(10);

            return httpClient;

        }

        private string CreateUserAgent()
        {
            return String.Format("{0}/{1} (compatible; MSIE 10.0; Windows NT 6.2; WOW64; Trident/6.0)",
                ClientName, currentVersion);
        }

        /// <summary>
        /// Get or setup the auth cookie for this particular server
        /// </summary>
        /// <returns>Auth cookie</returns>
        private Cookie GetAuthCookie()
        {
            Cookie cookie;
            authCookies.TryGetValue(HostURI, out cookie);
            return cookie;
        }

        /// <summary>
        /// Forgets the auth cookie for this client's host, so later requests go without it.
        /// </summary>
        public void PurgeAuth()
        {
            authCookies.Remove(HostURI);
        }

        /// <summary>
        /// Asks the OnAuthRequest handler for credentials; true (handled) when it cancels or when
        /// there is no handler, so no login is tried.
        /// </summary>
        private bool InvokeOnAuthRequest(out string username, out string password, out Guid? mfa)
        {
            username = null;
            password = null;
            mfa = null;
            bool cancel = true;
            OnAuthRequest?.Invoke(out username, out password, out mfa, out cancel);
            return cancel;
        }

        private void InvokeOnApiError(string message)
        {
            OnApiError?.Invoke(this, message);
        }
        

        // Setup async Task function to run externally, but request an auth in the case of server requesting login
        public async Task<LogInResponse> DoLogin(string user, string pass, Guid? mfa = null)
        {
            // Request authorization
            var authRequestData = new LogInRequest(user, Auth.ComputePasswordHash(pass), mfa);

            var response = await ExecuteHttpUri(HttpMethod.POST, AuthURI, authRequestData);
            var loginResponse = await GetJsonFromContent<LogInResponse>(response.Content);

            // A successful first step returns without storing any cookie or updating the static
            // LogInResponse; only DoPasscode does that.
            if (loginResponse.Success)
            {
                return loginResponse;
            }

            if (loginResponse.auth == null)
            {
                OnAuthFail?.Invoke(this, loginResponse.Message);
                return loginResponse;
            }

            // With exactly one MFA choice the login is repeated with that choice; with several,
            // the caller is told through OnRequiresMFA and must call again with the chosen Guid.
            if (loginResponse.auth.method == "mfa")
            {
                Guid? deliveryMethod = null;
                // An "mfa" reply without mfa_choices throws here.
                if (loginResponse.auth.mfa_choices.Count == 1)
                {
                    deliveryMethod = loginResponse.auth.mfa_choices.First().Value;
                }
                else
                {
                    OnRequiresMFA?.Invoke(this, loginResponse.Message);
                    return loginResponse;
                }
                // Each retry depends on the server answer, so this recursion has no attempt limit
                // of its own.
                return await DoLogin(user, pass, deliveryMethod);
            }

            if (loginResponse.auth.method == "password")
            {
                // A server-given url is a path resolved against the host, its slashes kept.
                var url = loginResponse.auth.url;
                if (url == null)
                    url = "/login/password";
                // The passcode endpoint is replaced per login, so later DoPasscode calls on this
                // client go to the server-given URL rather than the constructor one.
                PasscodeURI = new Uri(HostURI, url);
                return await DoPasscode(user, pass, false);
            }

            return loginResponse;
        }

        // Setup async Task function to run externally, but request an auth in the case of server requesting login
        public async Task<LogInResponse> DoPasscode(string user, string pass, bool remember)
        {
            // Request authorization
            var authRequestData = new LogInRequest(user, Auth.ComputePasswordHash(pass), remember);
            
            var response = await ExecuteHttpUri(HttpMethod.POST, PasscodeURI, authRequestData);
            var authResponse = await GetJsonFromContent<LogInResponse>(response.Content);

            // Set cookie from response
            if (authResponse.Success)
            {
                HttpResponseHeaders headers = response.Headers;
                IEnumerable<string> values;
                // Only the first Set-Cookie header is read, and only its "eid" cookie is kept; if
                // that cookie is absent, null is stored for this host and later requests go
                // without a cookie.
                if (headers.TryGetValues("set-cookie", out values))
                {
                    string cookie = values.First();
                    var cookieContainer = new CookieContainer();
                    cookieContainer.SetCookies(HostURI, cookie);
                    // Cookies are kept per host, so clients for different servers do not share a
                    // session.
                    authCookies[HostURI] = cookieContainer.GetCookies(HostURI)["eid"];
                }
            }
            else
            {
                OnAuthFail?.Invoke(this, authResponse.Message);
            }

            // Roles are reported whether the passcode step succeeded or failed.
            if (authResponse.Roles != null)
                OnUserRoles?.Invoke(this, authResponse.Roles);

            // The static field is shared by all clients and holds the last passcode answer, failed
            // ones included.
            LogInResponse = authResponse;
            return authResponse;
        }

        public async Task<HttpResponseMessage> PostJson(object json)
        {
            return await execute(HttpMethod.POST, CreateHttpJsonMediaClientWithAuth(), MethodURI, json, 0);
        }

        public async Task<HttpResponseMessage> PostJson(object json, string action)
        {
            // An empty action is not checked here and makes CombineURI post to the method URI with
            // a trailing slash.
            if (action != "" && action.StartsWith("/"))
                throw new Exception("No slash alone at beginning of action string");

            return await execute(HttpMethod.POST, CreateHttpJsonMediaClientWithAuth(), CombineURI(MethodURI, action), json, 0);
        }
        
    }

    /// <summary>
    /// Error reply of the service.
    /// </summary>
    public class ApiResponse
    {
        public string Message { get; set; }
    }
}
