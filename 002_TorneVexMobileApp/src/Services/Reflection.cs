using System.Linq;

namespace TorneVex.MobileApp.Services
{
    public static class Reflection
    {
        /// <summary>
        /// Copies every readable property of src to the writable property of the same name and a
        /// compatible type on dst, except the names in exclude.
        /// </summary>
        public static void CopyProperties(object src, object dst, string[] exclude = null)
        {
            foreach (var from in src.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                if (exclude != null && exclude.Contains(from.Name))
                    continue;
                var to = dst.GetType().GetProperties().FirstOrDefault(p => p.Name == from.Name && p.CanWrite && p.PropertyType.IsAssignableFrom(from.PropertyType));
                to?.SetValue(dst, from.GetValue(src));
            }
        }
    }
}
