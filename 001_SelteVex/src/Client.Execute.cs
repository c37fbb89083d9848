using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Net;
using TorneVex.Types;

namespace SelteVex
{
    /// <summary>
    /// Client for the data service
    /// </summary>
    public partial class Client {

        #region Base HttpClient Stuff

        /// <summary>
        /// Execute an http method against the method uri, optionally with an id and query arguments
        /// </summary>
        /// <param name="method">The http method to execute</param>
        /// <param name="id">id appended to the method uri, or null</param>
        /// <param name="queryArgsStringGuidOrEnum">query arguments to add to the uri</param>
        /// <param name="json">json body to send</param>
        /// <returns>HttpResponseMessage</returns>
        public async Task<HttpResponseMessage> Execute(HttpMethod method, string id, dynamic queryArgsStringGuidOrEnum, dynamic json) {
            Uri uri = id == null ? MethodURI : CombineURI(MethodURI, id);
            uri = AddQueryToUri(uri, queryArgsStringGuidOrEnum);
            return await ExecuteHttpUri(method, uri, json);
        }

        /// <summary>
        /// Execute an http method with an authenticated client
        /// </summary>
        /// <param name="method">The http method to execute</param>
        /// <param name="uri">uri to execute with</param>
        /// <param name="json">json body to send</param>
        /// <returns>HttpResponseMessage</returns>
        public async Task<HttpResponseMessage> ExecuteHttpUri(HttpMethod method, Uri uri, object json = null) {
            if (uri == null) 
                uri = MethodURI;
            var httpClient = CreateHttpClientWithAuth();
            try {
                HttpResponseMessage result = await execute(method, httpClient, uri, json, 0);
                if (result != null) {
                    int retryCount = 0;
                    bool handled = false;
                    // The loop runs at most five times: retryCount is tested before incrementing,
                    // so the sixth check fails. It also stops once the handler reports the request
                    // handled, or a response is no longer Unauthorized.
                    while (result != null && result.StatusCode == System.Net.HttpStatusCode.Unauthorized && !handled && retryCount++ < MaxAuthAttempts) {
                        handled = InvokeOnAuthRequest(out var username, out var password, out var mfa);
                        // A true result from InvokeOnAuthRequest means the host dealt with the
                        // refusal itself, so no login is tried and the Unauthorized response is
                        // returned as is.
                        if (!handled) {
                            var logInResponse = await DoLogin(username, password, mfa);
                            switch (logInResponse.State) {
                                case TorneVex.Types.Models.Api.LogInState.LoggedIn:
                                    // The old client carries the stale credentials; a fresh client
                                    // is built after login so the retry sends the new
                                    // authentication.
                                    httpClient.Dispose();
                                    httpClient = CreateHttpClientWithAuth();
                                    result = await execute(method, httpClient, uri, json, 0);
                                    break;
                                // No retry is sent here; the loop checks the same Unauthorized
                                // result again and may ask the host for credentials once more.
                                case TorneVex.Types.Models.Api.LogInState.MFA_Required:
                                    OnRequiresMFA?.Invoke(this, username);
                                    break;
                            }
                        }
                        username = null;
                    }
                }
                return result;
            }
            finally {
                // Disposes whichever client is current, including one replaced during a retry.
                httpClient.Dispose();
            }
        }
        #endregion
    }
}
