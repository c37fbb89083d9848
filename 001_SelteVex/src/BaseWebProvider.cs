/*
 * Wraps a REST client into typed load, query, delete and post calls for one entity type, turning
 * transport and parsing failures into response objects instead of exceptions. Loads and queries go
 * straight through the inherited Client, while Delete and the post helpers catch errors in two
 * stages: first the request itself, then reading the reply. PostResponse carries a success flag
 * and message, and PostResponseV2 keeps the HTTP status code and model-state errors.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
using TorneVex.TypesUser;

namespace SelteVex
{
    public abstract class BaseWebProvider<T> : WebProvider, IDataProvider<T>
    {
        public BaseWebProvider(string serviceurl = null, string servicepath = "api") : base(serviceurl, servicepath)
        {

        }

        public async Task<IEnumerable<T>> Load()
        {
            return await Client.Get<IEnumerable<T>>();
        }

        public async Task<T> Load(string id)
        {
            return await Client.Get<T>(id);
        }

        /// <summary>
        /// The numeric id goes to the same string-keyed Get, so Load(42) requests the same resource
        /// as Load("42").
        /// </summary>
        public async Task<T> Load(int id)
        {
            return await Client.Get<T>(id.ToString());
        }

        public async Task<IEnumerable<T>> Query(string id = null, dynamic args = null)
        {
            return await Client.Get<IEnumerable<T>>(id, args);
        }

        public async Task<PostResponse> Delete(string id = null, dynamic args = null)
        {
            System.Net.Http.HttpResponseMessage response;
            // Only request failures are caught here, so other exceptions from the call still reach
            // the caller.
            try
            {
                response = await Client.Delete(id, args);
            }
            catch(System.Net.Http.HttpRequestException ex)
            {
                return new PostResponse { Success = false, Message = ex.Message };
            }
            try
            {
                // A non-success status throws here, so a 404 returns Success false with the
                // exception text, not the body; a 200 returns the body as Message.
                response.EnsureSuccessStatusCode();
                var result = await response.Content.ReadAsStringAsync();
                return new PostResponse { Success = true, Message = result };
            }
            catch(System.Exception ex)
            {
                return new PostResponse { Success = false, Message = ex.Message };
            }
        }

        protected async Task<System.Net.Http.HttpResponseMessage> Post(dynamic jsonData, string action = null)
        {
            // A null action selects the overload without an action argument rather than passing
            // null through.
            if (action == null) return await Client.PostJson(jsonData);
            else return await Client.PostJson(jsonData, action);
        }

        protected async Task<PostResponse> PostTaskRequest(dynamic json, string action = null)
        {
            System.Net.Http.HttpResponseMessage response;
            try
            {
                response = await Post(json, action);
            }
            catch(System.Net.Http.HttpRequestException ex)
            {
                return new PostResponse { Success = false, Message = ex.Message };
            }
            try
            {
                // The status code is not checked, so Success and Message come from the reply body
                // as parsed.
                return await Client.GetJsonFromContent<PostResponse>(response.Content);
            }
            catch(System.Exception ex)
            {
                return new PostResponse { Success = false, Message = ex.Message };
            }
        }

        /// <summary>
        /// Response from web server after a Post, the result and a message
        /// </summary>
        public struct PostResponse
        {
            public bool Success { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// Converting lets callers assign a PostResponse directly to a PostResult, using the
            /// conversion for this provider's T.
            /// </summary>
            public static implicit operator PostResult(PostResponse response)
            {
                return PostResult.FromPostResponse<T>(response);
            }
        }

        protected async Task<PostResponseV2> PostTaskRequestV2(dynamic json, string action = null)
        {
            System.Net.Http.HttpResponseMessage response;
            try
            {
                response = await Post(json, action);
            }
            catch(System.Net.Http.HttpRequestException ex)
            {
                // A request that never gets a reply is reported as BadRequest carrying the
                // exception message.
                return new PostResponseV2(System.Net.HttpStatusCode.BadRequest, ex.Message);
            }
            try
            {
                // The real status is kept even when it is an error, so callers must inspect Code
                // themselves.
                var code = response.StatusCode;
                var content = await response.Content.ReadAsStringAsync();
                return new PostResponseV2(code, content);
            }
            catch(System.Exception ex)
            {
                return new PostResponseV2(System.Net.HttpStatusCode.BadRequest, ex.Message);
            }
        }
        public class PostResponseV2
        {
            public System.Net.HttpStatusCode Code { get; set; }
            public string Message { get; set; }
            public Dictionary<string, string[]> ModelState { get; set; }
            public PostResponseV2(System.Net.HttpStatusCode code, string content)
            {
                Code = code;
                try
                {
                    var result = JsonConvert.DeserializeObject<PostResponseV2>(content);
                    // If the body parses but has no Message, or parses to null, the raw text is
                    // used instead.
                    Message = result?.Message ?? content;
                    ModelState = result?.ModelState;
                }
                catch
                {
                    // A plain-text body such as "Not found" cannot parse as JSON, so it becomes
                    // the Message and ModelState stays null.
                    Message = content;
                }
                // Only 200 counts here, so a 201 or 204 reply does not trigger the handler.
                if (Code == System.Net.HttpStatusCode.OK)
                {
                    // Runs once Message and ModelState are set, so the handler sees the reply.
                    OnPostResponseV2Success(this);
                }
            }

        }
    }
}
