using System.Security.Cryptography;
using System.Text;

namespace TorneVex.MobileApp.Helpers
{
    public static class StringExtensions
    {
        /// <summary>
        /// MD5 of the UTF-8 bytes as upper-case hex, e.g. for avatar lookups by email.
        /// </summary>
        public static string CalculateMD5Hash(this string input)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                var sb = new StringBuilder();
                foreach (var b in hash)
                    sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }
    }
}
