/*
 * Encrypts and decrypts with AES, using a key derived from a text password. The string methods
 * encode text as UTF-16 (Encoding.Unicode) and carry the ciphertext as Base64, while the byte
 * methods work on raw arrays. Each call builds a fresh transform through CreateTransform and
 * disposes it afterwards. Encrypt pairs with Decrypt and EncryptBytes pairs with DecryptBytes,
 * provided both sides use the same key string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace RenneVan
{
    public class Cipher
    {
        /// <summary>
        /// The text abc becomes 6 bytes, is padded to one 16-byte block, and comes out as 24 Base64
        /// characters.
        /// </summary>
        public static string Encrypt(string text, string key)
        {
            byte[] valueBytes = Encoding.Unicode.GetBytes(text);


            using (ICryptoTransform encryptor = CreateTransform(key, false))
            {
                return Convert.ToBase64String(encryptor.TransformFinalBlock(valueBytes, 0, valueBytes.Length));
            }
        }
        public static byte[] EncryptBytes(byte[] bytes, string key)
        {

            using (ICryptoTransform encryptor = CreateTransform(key, false))
            {
                return encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
            }
        }
        public static byte[] DecryptBytes(byte[] bytes, string key)
        {

            using (ICryptoTransform decryptor = CreateTransform(key, true))
            {
                return decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
            }
        }
        /// <summary>
        /// Expects the Base64 text that Encrypt produces, and text that is not Base64 makes
        /// Convert.FromBase64String throw.
        /// </summary>
        public static string Decrypt(string text, string key)
        {
            byte[] valueBytes = Convert.FromBase64String(text);


            using (ICryptoTransform decryptor = CreateTransform(key, true))
            {
                byte[] decryptedBytes = decryptor.TransformFinalBlock(valueBytes, 0, valueBytes.Length);
                return Encoding.Unicode.GetString(decryptedBytes);
            }

        }



        /// <summary>
        /// Hashes the key text with SHA-256 and keeps the first 16 of the 32 bytes as an AES-128
        /// key. The IV array is never filled, so the same key string always yields the same Key and
        /// IV, which lets the decryptor undo the encryptor. Mode and padding are the provider
        /// defaults, CBC and PKCS7.
        /// </summary>
        static ICryptoTransform CreateTransform(string aesKey, bool decrypt)
        {
            var sha256 = new SHA256CryptoServiceProvider();
            byte[] keyBytes = sha256.ComputeHash(Encoding.Unicode.GetBytes(aesKey));

            var Key = new byte[16];
            var IV = new byte[16];

            Buffer.BlockCopy(keyBytes, 0, Key, 0, 16);



            if (decrypt)
            {
                return new AesCryptoServiceProvider().CreateDecryptor(Key, IV);

            }
            return new AesCryptoServiceProvider().CreateEncryptor(Key, IV);
        }
    }
}
