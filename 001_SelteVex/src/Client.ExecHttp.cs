/*
 * Sends a request through ExecHttpResponse and reads the body as T; if that read fails, it reports
 * the body's ApiResponse message instead.
 */
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace SelteVex
{
    public partial class Client
    {
        public async Task<T> ExecHttp<T>(string id, dynamic queryArgsStringGuidOrEnum, HttpMethod method, dynamic json)
        {
            dynamic response = await ExecHttpResponse(id, queryArgsStringGuidOrEnum, method, json);

            // A null response returns default(T) without any status check.
            if (response == null)
                return default(T);

            response.EnsureSuccessStatusCode();

            try
            {
                return await GetJsonFromContent<T>(response.Content);
            }
            catch (Exception err)
            {
                try
                {
                    // Rereads the same content as ApiResponse so its Message can be passed to the
                    // error handler.
                    ApiResponse serverResponse = await GetJsonFromContent<ApiResponse>(response.Content);
                    InvokeOnApiError(serverResponse?.Message);
                }
                catch (RuntimeBinderException)
                {
                    // If the error body can't be bound or parsed either, the first failure is
                    // rethrown.
                    throw err;
                }
                catch (JsonException)
                {
                    throw err;
                }

                // Once the API error is reported, the caller gets default(T) instead of an
                // exception.
                return default(T);
            }
        }
    }
}
