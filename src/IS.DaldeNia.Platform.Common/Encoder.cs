/*
 * Encrypts and decrypts strings with DES under a fixed key and IV held in static fields. Text
 * passes through UTF-8 bytes and the ciphertext through Base64, so DESDecrypt reverses DESEncrypt
 * exactly.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace IS.DaldeNia.Platform.Common
{
    /// <summary>
    /// Шифрование паролей (DES, режим CBC, текст в Base64)
    /// </summary>
    public static class Encoder
    {
        /// <summary>
        /// DES needs an 8-byte key and IV, and ASCII gives one byte per character; the same pair
        /// serves both directions.
        /// </summary>
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("DaLdeNiA");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("PlAtFoRm");

        public static string DESEncrypt(string text)
        {
            // DES.Create defaults to CBC with PKCS7 padding, so output is padded to the next
            // 8-byte multiple, e.g. 10 input bytes give 16.
            using (var des = DES.Create())
            using (var transform = des.CreateEncryptor(Key, IV))
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(transform.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        public static string DESDecrypt(string cipherText)
        {
            using (var des = DES.Create())
            using (var transform = des.CreateDecryptor(Key, IV))
            {
                // Input that is not Base64 throws FormatException, and bad padding from a wrong
                // key or truncated text throws CryptographicException.
                var bytes = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(transform.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }
    }
}
