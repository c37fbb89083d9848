using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using TorneVex.TypesUser;
using static SelteVex.Client;

namespace SelteVex
{
    public partial class Client
    {
        /// <summary>
        /// Generic call that delegates to Exec with the POST verb; the second argument may carry
        /// query arguments as a string, Guid or enum, and the result is deserialized as T.
        /// </summary>
        public async Task<T> Post<T>(
          string id, dynamic queryArgsStringGuidOrEnum = null, dynamic content = null)
        {
            return await Exec<T>(
                id, queryArgsStringGuidOrEnum, HttpMethod.POST, content);
        }

        public async Task<HttpResponseMessage> JsonPOST(
            string action, dynamic json)
        {
            // The client is disposed before returning, so the response must not depend on it
            // afterwards.
            using (HttpClient httpClient = CreateHttpJsonMediaClientWithAuth())
            {
                // Action is appended to MethodURI, unlike the overload below, which posts to
                // MethodURI itself.
                var uri = CombineURI(MethodURI, action);
                var resp = await PostJsonWithAuth(httpClient, uri, json);

                return resp;
            }
        }

        public async Task<HttpResponseMessage> JsonPOST(dynamic json)
        {
            using (HttpClient httpClient = CreateHttpJsonMediaClientWithAuth())
            {
                var resp = await PostJsonWithAuth(httpClient, MethodURI, json);

                return resp;
            }
        }
    }
}
