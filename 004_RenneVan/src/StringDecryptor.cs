/*
 * Turns a Base64 string back into text by TripleDES-decrypting it with the MD5 hash of a fixed
 * passphrase as the key.
 */
namespace RenneVan
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    public class StringDecryptor
    {
        private static string Key = "284kst3pwdHCUMgx4qczJw7kkPv8bukfqnZWcnST5YHbL2WUKujQCjbnHkCbgUUx";

        /// <summary>
        /// The MD5 hash is 16 bytes, which TripleDES takes as a two-part key. ECB mode needs no IV,
        /// and PKCS7 padding is removed before the bytes are read as UTF-8. Bad Base64 throws
        /// FormatException, and bad padding throws CryptographicException.
        /// </summary>
        public static string Decrypt(string encrypted)
        {
            byte[] array = Convert.FromBase64String(encrypted);
            byte[] array2;
            using (MD5CryptoServiceProvider mD5CryptoServiceProvider = new MD5CryptoServiceProvider())
            {
                array2 = mD5CryptoServiceProvider.ComputeHash(Encoding.UTF8.GetBytes(Key));
                mD5CryptoServiceProvider.Clear();
            }
            byte[] result;
            using (TripleDESCryptoServiceProvider tripleDESCryptoServiceProvider = new TripleDESCryptoServiceProvider())
            {
                tripleDESCryptoServiceProvider.Key = array2;
                tripleDESCryptoServiceProvider.Mode = CipherMode.ECB;
                tripleDESCryptoServiceProvider.Padding = PaddingMode.PKCS7;
                byte[] array3 = tripleDESCryptoServiceProvider.CreateDecryptor().TransformFinalBlock(array, 0, array.Length);
                tripleDESCryptoServiceProvider.Clear();
                result = array3;
            }
            return Encoding.UTF8.GetString(result);
        }
    }
}
