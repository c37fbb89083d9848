/*
 * Posts a JSON payload to the client's method address, optionally extended by an action. Each call
 * creates its own authorized client, passes it to a shared helper that runs the request, and
 * disposes it once the response arrives.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using TorneVex.TypesUser;

namespace SelteVex
{
    public partial class Client
    {
        public async Task<HttpResponseMessage> JsonPOST(
            string action, dynamic json)
        {
            using (HttpClient httpClient = CreateHttpJsonMediaClientWithAuth())
            {
                var uri = CombineURI(MethodURI, action);
                // Awaiting inside the using block keeps the client alive until the response
                // completes; returning the task unawaited would dispose it mid-request.
                return await PostJsonWithAuth(httpClient, uri, json);
            }
        }

        public async Task<HttpResponseMessage> JsonPOST(dynamic json)
        {
            using (HttpClient httpClient = CreateHttpJsonMediaClientWithAuth())
            {
                return await PostJsonWithAuth(httpClient, MethodURI, json);
            }
        }

        private static Task<HttpResponseMessage> PostJsonWithAuth(HttpClient httpClient, Uri uri, object json)
        {
            return execute(HttpMethod.POST, httpClient, uri, json, 0);
        }
    }
}
