/*
 * Sends HTTP requests for the Client with retries. The two public Exec overloads choose GET when
 * no content is given and POST when it is, then forward to a wider Exec overload. execute
 * dispatches on the method to the matching HttpClient call and, on HttpRequestException, calls
 * itself again after a pause.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace SelteVex
{
    public partial class Client
    {
        public async Task<T> Exec<T>(string id, dynamic queryArgsStringGuidOrEnum)
        {
            // With no content argument the request is sent as GET.
            return await Exec<T>(id, queryArgsStringGuidOrEnum, HttpMethod.GET);
        }

        public async Task<T> Exec<T>(string id, dynamic queryArgsStringGuidOrEnum, dynamic content)
        {
            // Supplying content makes the request a POST.
            return await Exec<T>(id, queryArgsStringGuidOrEnum, HttpMethod.POST, content);
        }

#pragma warning disable IDE1006 // Naming Styles
        /// <summary>
        /// retryCount is supplied by the caller and grows by one per failed attempt until it
        /// reaches MaxRetries.
        /// </summary>
        private static async Task<HttpResponseMessage> execute(HttpMethod method, HttpClient httpClient, Uri uri, dynamic json, int retryCount)
#pragma warning restore IDE1006 // Naming Styles
        {
            try
            {
                switch (method)
                {
                    case HttpMethod.DELETE:
                        {
                            return await httpClient.DeleteAsync(uri);
                        }
                    case HttpMethod.POST:
                        {
                            // Only POST and PUT build a body from json; DELETE and GET ignore it.
                            HttpContent content = CreateHttpContent(json);
                            return await httpClient.PostAsync(uri, content);
                        }
                    case HttpMethod.PUT:
                        {
                            HttpContent content = CreateHttpContent(json);
                            return await httpClient.PutAsync(uri, content);
                        }
                    case HttpMethod.GET:
                        return await httpClient.GetAsync(uri);
                    default:
                        // Any other method value returns null rather than a response.
                        return null;
                }
            }
            catch (HttpRequestException re)
            {
                if (retryCount < MaxRetries)
                {
                    // Waits one second before each retry; for example, starting at retryCount 0
                    // with MaxRetries 2 allows three attempts in all.
                    await Task.Delay(1000);
                    return await execute(method, httpClient, uri, json, retryCount + 1);
                }
                else
                {
                    // Once retries are used up, a BadRequest response is returned instead of the
                    // exception propagating.
                    return new HttpResponseMessage(HttpStatusCode.BadRequest);
                }
            }
        }
    }
}
