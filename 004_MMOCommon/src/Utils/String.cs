using System.Security.Cryptography;
using System.Text;

namespace MMO.Common.Utils
{
    public static class String
    {
        /// <summary>
        /// The hash that a password travels as: SHA-256 of its UTF-8 bytes, in lower-case hex.
        /// </summary>
        public static string Hash(string value)
        {
            using (var sha = SHA256.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in sha.ComputeHash(Encoding.UTF8.GetBytes(value ?? "")))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
