/*
 * Encrypts a string with AES and later recovers it. The AES key is the SHA-256 hash of a key
 * string. Encrypt returns Base64 text laid out as the IV, then the ciphertext, then an HMAC-SHA256
 * over the IV and ciphertext. TryDecrypt reverses this. It checks Base64, length and the HMAC
 * before decrypting, so a wrong key or foreign text gives false. Both methods must agree on this
 * layout and on CreateKey.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Lorvolin.Bus.Asx.FW.Util.Converter
{
    /// <summary>
    /// 文字列の暗号化・復号 (AES、キー文字列から鍵を作り、HMACで改ざんと鍵違いを検出する)
    /// </summary>
    public static class CryptConverter
    {
        /// <summary>
        /// IVの長さ
        /// </summary>
        private const int IV_LENGTH = 16;

        /// <summary>
        /// HMACの長さ
        /// </summary>
        private const int MAC_LENGTH = 32;

        /// <summary>
        /// 暗号化
        /// </summary>
        /// <param name="text">平文</param>
        /// <param name="key">暗号化キー</param>
        /// <returns>Base64 文字列 (IV + 暗号文 + HMAC)</returns>
        public static string Encrypt(string text, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = CreateKey(key);
                // A new random IV is made on each call, so the same text and key give different
                // output each time. The IV is stored in front because decryption needs it.
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] cipher;
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                }
                // Example: "abc" is 3 UTF-8 bytes, and the default PKCS7 padding makes one 16-byte
                // block. The buffer is then 16 + 16 + 32 = 64 bytes.
                byte[] data = new byte[IV_LENGTH + cipher.Length + MAC_LENGTH];
                Buffer.BlockCopy(aes.IV, 0, data, 0, IV_LENGTH);
                Buffer.BlockCopy(cipher, 0, data, IV_LENGTH, cipher.Length);
                using (HMACSHA256 hmac = new HMACSHA256(aes.Key))
                {
                    // The HMAC covers the first IV_LENGTH + cipher.Length bytes and is written
                    // into the last 32 bytes.
                    Buffer.BlockCopy(hmac.ComputeHash(data, 0, IV_LENGTH + cipher.Length), 0, data, IV_LENGTH + cipher.Length, MAC_LENGTH);
                }
                return Convert.ToBase64String(data);
            }
        }

        /// <summary>
        /// 復号
        /// </summary>
        /// <param name="data">Encrypt の結果</param>
        /// <param name="key">暗号化キー</param>
        /// <param name="text">平文</param>
        /// <returns>true:復号できた false:別のキー、または暗号文でない</returns>
        public static bool TryDecrypt(string data, string key, out string text)
        {
            text = null;
            byte[] bytes;
            try
            {
                bytes = Convert.FromBase64String(data);
            }
            catch (FormatException)
            {
                return false;
            }
            // Encrypt always writes at least one cipher block, so data of 48 bytes or fewer cannot
            // have come from it.
            int cipherLength = bytes.Length - IV_LENGTH - MAC_LENGTH;
            if (cipherLength <= 0)
            {
                return false;
            }
            byte[] aesKey = CreateKey(key);
            byte[] mac;
            using (HMACSHA256 hmac = new HMACSHA256(aesKey))
            {
                mac = hmac.ComputeHash(bytes, 0, IV_LENGTH + cipherLength);
            }
            // Any byte that differs gives false. A different key string gives a different HMAC
            // key, so it is rejected here before any decryption is tried.
            for (int i = 0; i < MAC_LENGTH; i++)
            {
                if (mac[i] != bytes[IV_LENGTH + cipherLength + i])
                {
                    return false;
                }
            }
            using (Aes aes = Aes.Create())
            {
                aes.Key = aesKey;
                byte[] iv = new byte[IV_LENGTH];
                Buffer.BlockCopy(bytes, 0, iv, 0, IV_LENGTH);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    // Only the middle section is decrypted: from offset IV_LENGTH, for
                    // cipherLength bytes.
                    text = Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, IV_LENGTH, cipherLength));
                }
            }
            return true;
        }

        /// <summary>
        /// キー文字列から AES 鍵 (256bit) を作る
        /// </summary>
        private static byte[] CreateKey(string key)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
        }
    }
}
