/*
 * Wraps HTTP calls from the shared base client so that each reply becomes a typed Response<T>.
 * MobileGet and MobilePost both run ExecHttpResponse, read the body as a string, and hand the
 * status code and body to the Response constructor. On a 200 reply the constructor turns the body
 * into T. On any other reply it turns the body into BadResponseInfo.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using SelteVex;

namespace ElveRo
{
    public class ElveRoClient : Client
    {

        public class BadResponseInfo
        {
            public HttpStatusCode Status { get; set; }
            public string Message { get; set; }
            public Dictionary<string, string[]> ModelState { get; set; }
            /// <summary>
            /// Removes double quotes before the prefix test, so a message sent as a JSON string
            /// literal still matches. A null Message gives false.
            /// </summary>
            public bool PaymentIssue => Message?.Replace("\"", "").StartsWith("Payment failed") == true;


        }

        public class Response<T>
        {
            public HttpStatusCode Status;
            public BadResponseInfo BadResponse = new BadResponseInfo();

            public bool OK => Status == HttpStatusCode.OK;

            public T Content;

            public Response(HttpStatusCode status, string content)
            {
                Status = status;
                // A null body with status OK takes the error branch, so Content stays default and
                // BadResponse carries the OK status.
                if (content != null && status == HttpStatusCode.OK)
                {
                    try
                    {
                        Content = JsonConvert.DeserializeObject<T>(content);
                    }
                    catch (Exception e)
                    {
                        // A body that fails to parse leaves Content at default while OK stays
                        // true, so callers must check Content as well as OK.
                        Console.WriteLine(e.ToString());
                    }
                }
                else
                {
                    Content = default;
                    try
                    {
                        // A body that is not JSON falls to the catch and is kept whole as Message.
                        BadResponse = JsonConvert.DeserializeObject<BadResponseInfo>(content);

                    }
                    catch
                    {
                        BadResponse.Message = content;
                    }
                    // A body such as "null" parses to null, so a fresh object is put in its place
                    // before Status is set on it.
                    if (BadResponse == null) BadResponse = new BadResponseInfo();
                    BadResponse.Status = status;
                }
            }
        }

        public ElveRoClient(string clientName, string method, string clientVersion = null, string hosturl = "https://portal.example", string path = "api", string authmethod = "login", string passcodemethod = "login/passcode") : base(method, clientVersion, clientName, hosturl, path, authmethod, passcodemethod)
        {
        }

        public async Task<Response<T>> MobileGet<T>(string id = null, dynamic queryArgsStringGuidOrEnum = null)
        {
            HttpResponseMessage httpResponse = await this.ExecHttpResponse(id, queryArgsStringGuidOrEnum, HttpMethod.GET).ConfigureAwait(false);
            var status = httpResponse.StatusCode;
            var content = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
            return new Response<T>(status, content);
        }
        /// <summary>
        /// Like MobileGet but sends model with a POST, and it is visible only inside this assembly.
        /// </summary>
        internal async Task<Response<T>> MobilePost<T>(string id = null, dynamic queryArgsStringGuidOrEnum = null, dynamic model = null)
        {
            HttpResponseMessage httpResponse = await this.ExecHttpResponse(id, queryArgsStringGuidOrEnum, HttpMethod.POST, model).ConfigureAwait(false);
            var status = httpResponse.StatusCode;
            var content = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
            return new Response<T>(status, content);
        }
    }
}
