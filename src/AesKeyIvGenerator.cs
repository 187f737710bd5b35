/*
 * Encrypts and decrypts text with AES, keeping the ciphertext as base64. Both the 16-byte key and
 * the 16-byte IV come from MD5 hashes of strings the caller supplies. Encrypt and Decrypt build
 * their Aes object through the same Create helper, so text only decrypts with the same key and iv
 * strings it was encrypted with.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace BasicData
{
    /// <summary>
    /// AES 加解密，密钥和向量由给定文本的 MD5 得到，密文为 base64
    /// </summary>
    public class AesKeyIvGenerator
    {
        public static string Encrypt(string text, string key, string iv)
        {
            using (Aes aes = Create(key, iv))
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string Decrypt(string text, string key, string iv)
        {
            using (Aes aes = Create(key, iv))
            {
                byte[] data = Convert.FromBase64String(text);
                // A bad base64 string makes FromBase64String throw FormatException. A wrong key,
                // iv or padding makes TransformFinalBlock throw CryptographicException. Neither
                // exception is caught here.
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// MD5 always yields 16 bytes, so the key is always 128-bit AES and the IV matches the
        /// 16-byte AES block. Mode and padding keep the Aes defaults, CBC and PKCS7.
        /// </summary>
        private static Aes Create(string key, string iv)
        {
            Aes aes = Aes.Create();
            using (MD5 md5 = MD5.Create())
            {
                aes.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
                aes.IV = md5.ComputeHash(Encoding.UTF8.GetBytes(iv));
            }
            return aes;
        }
    }
}
