// Stand-in for Xamarin.Essentials' SecureStorage (the package's portable build throws off a device): the
// values are kept in a file in the app's data folder under the user's profile, so they survive a restart.
// Nothing is encrypted; each line holds a key and its value, both base64 encoded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly object Gate = new object();

        static string StoreFile => Path.Combine(FileSystem.AppDataDirectory, "securestorage");

        public static Task<string> GetAsync(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));
            lock (Gate)
                return Task.FromResult(Read().TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            lock (Gate)
            {
                var values = Read();
                values[key] = value;
                Write(values);
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (Gate)
            {
                var values = Read();
                if (!values.Remove(key))
                    return false;
                Write(values);
                return true;
            }
        }

        static Dictionary<string, string> Read()
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(StoreFile))
                foreach (var line in File.ReadAllLines(StoreFile))
                {
                    var parts = line.Split(' ');
                    if (parts.Length == 2)
                        values[Decode(parts[0])] = Decode(parts[1]);
                }
            return values;
        }

        static void Write(Dictionary<string, string> values) =>
            File.WriteAllLines(StoreFile, values.Select(v => Encode(v.Key) + " " + Encode(v.Value)));

        static string Encode(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        static string Decode(string text) => Encoding.UTF8.GetString(Convert.FromBase64String(text));
    }
}
