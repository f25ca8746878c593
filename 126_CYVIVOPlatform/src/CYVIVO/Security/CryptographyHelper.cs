/*
 * Text hashing and AES helpers. MD5 hashes UTF-8 text into dash-separated hex. Encrypt and Decrypt
 * share Create, Iv and Fit, so the same key and IV strings give the same AES key and IV bytes in
 * both directions. Ciphertext travels as Base64.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CYVIVO.Security
{
    /// <summary>
    /// 加密帮助方法
    /// </summary>
    public static class CryptographyHelper
    {
        /// <summary>
        /// 文本（UTF-8）的 MD5 摘要，格式为以“-”分隔的大写十六进制（如 E1-0A-DC-...）
        /// </summary>
        public static string MD5(string text)
        {
            // Null text is hashed as the empty string. BitConverter.ToString gives uppercase pairs
            // joined by "-".
            var hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty));
            return BitConverter.ToString(hash);
        }

        /// <summary>
        /// 以 AES（CBC，PKCS7）加密，返回 Base64 字符串。密钥与向量是文本，按 UTF-8 取字节后补齐或截取到所需长度
        /// </summary>
        public static string Encrypt(byte[] data, string key, string iv)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            using var aes = Create(key);
            // The IV length follows the block size: 128 bits / 8 = 16 bytes for AES.
            using var encryptor = aes.CreateEncryptor(aes.Key, Iv(iv, aes.BlockSize / 8));
            return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
        }

        /// <summary>
        /// 解密 <see cref="Encrypt"/> 得到的 Base64 字符串
        /// </summary>
        public static byte[] Decrypt(string data, string key, string iv)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            using var aes = Create(key);
            using var decryptor = aes.CreateDecryptor(aes.Key, Iv(iv, aes.BlockSize / 8));
            // Input that is not valid Base64 throws a FormatException before any decryption.
            var bytes = Convert.FromBase64String(data);
            return decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
        }

        private static Aes Create(string key)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentNullException(nameof(key));
            var aes = Aes.Create();
            var bytes = Encoding.UTF8.GetBytes(key);
            // The key's UTF-8 length picks the AES key size. For example, a 10-byte key is
            // zero-padded to 16 bytes, 20 bytes become 24, and 40 bytes are cut to 32.
            var size = bytes.Length <= 16 ? 16 : bytes.Length <= 24 ? 24 : 32;
            aes.Key = Fit(bytes, size);
            return aes;
        }

        /// <summary>
        /// A null iv is treated like the empty string before fitting.
        /// </summary>
        private static byte[] Iv(string iv, int size) => Fit(Encoding.UTF8.GetBytes(iv ?? string.Empty), size);

        private static byte[] Fit(byte[] bytes, int size)
        {
            var result = new byte[size];
            // Copies min(length, size) bytes and leaves the rest zero, so shorter input is padded
            // and longer input is truncated; 20 bytes fitted to 16 keep the first 16.
            Array.Copy(bytes, result, Math.Min(bytes.Length, size));
            return result;
        }
    }
}
