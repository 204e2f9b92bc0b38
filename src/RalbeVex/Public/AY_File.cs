using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RalbeVex.Public
{
    public static class AY_File
    {
        /// <summary>
        /// Lower-case hex MD5 of the UTF-8 bytes of input.
        /// </summary>
        public static string MD5Encrypt(string input)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns null when the file does not exist.
        /// </summary>
        public static string ReadText(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        public static void WriteText(string path, string text)
        {
            File.WriteAllText(path, text);
        }
    }
}
