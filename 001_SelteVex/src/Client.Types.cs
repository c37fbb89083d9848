/*
 * Nested credential-callback and HTTP-verb types for the partial Client class.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace SelteVex {
    public partial class Client {
        public delegate void AuthRequestHandler(out string username, out string password, out Guid? mfa, out bool cancel);
        /// <summary>
        /// Inside Client this name hides System.Net.Http.HttpMethod; values run GET=0 to PUT=3.
        /// </summary>
        public enum HttpMethod : int { GET, DELETE, POST, PUT }
    }
}
