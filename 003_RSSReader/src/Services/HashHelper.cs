/*
 * Turns a string into the lowercase hex form of its MD5 hash, 32 characters for the 16 hash bytes,
 * after encoding the text with Encoding.Default; FeedCrawler uses it to name image files.
 */
using System.Security.Cryptography;
using System.Text;

namespace RSSReader.Services
{
    public class HashHelper
    {
        public static string getHash(string text)
        {
            using (MD5 md5Hash = MD5.Create())
            {
                byte[] bytes = md5Hash.ComputeHash(Encoding.Default.GetBytes(text));
                StringBuilder stringBuilder = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    stringBuilder.Append(bytes[i].ToString("x2"));
                }
                return stringBuilder.ToString();
            }
        }
    }
}
