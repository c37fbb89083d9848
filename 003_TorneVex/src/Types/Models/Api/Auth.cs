using System.Security.Cryptography;
using System.Text;

namespace TorneVex.Types.Models.Api
{
    public static class Auth
    {
        /// <summary>
        /// Lower-case hex SHA-256 of the UTF-8 text; passwords and passcodes are sent only in this
        /// form, and the server compares hashes. A field left empty (null) hashes as "".
        /// </summary>
        public static string ComputePasswordHash(string password)
        {
            using (var sha = SHA256.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? "")))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
