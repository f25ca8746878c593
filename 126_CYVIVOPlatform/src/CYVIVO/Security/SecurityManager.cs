/*
 * Encrypts data-portal content with AES under a key hashed from configuration, and builds and
 * checks comma-separated login tickets in that encrypted form. CreateTicket packs the expiry and
 * identity into text and Encrypt seals it. IsAuthorized runs Decrypt, checks the fields and, on
 * success, replaces AppRuntime.Principal, so a valid ticket changes the current user as a side
 * effect.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using CYVIVO.DataPortal;

namespace CYVIVO.Security
{
    /// <summary>
    /// 安全管理：数据门户内容的加解密与票据校验
    /// </summary>
    public static class SecurityManager
    {
        /// <summary>
        /// Recomputed on every access. SHA-256 of the configured secret yields the 32 bytes that
        /// AES-256 needs, and a changed setting takes effect on the next call.
        /// </summary>
        private static byte[] Key => SHA256.HashData(Encoding.UTF8.GetBytes(AppRuntime.Config.Get("Security.SecretKey", "CYVIVO")));

        /// <summary>
        /// 加密为Base64字符串
        /// </summary>
        public static string Encrypt(byte[] data)
        {
            using var aes = Aes.Create();
            aes.Key = Key;
            // A fresh random IV on each call makes equal plaintexts encrypt differently. The IV is
            // stored in front of the cipher text so that Decrypt can recover it.
            aes.GenerateIV();
            using var encryptor = aes.CreateEncryptor();
            var cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
            var result = new byte[aes.IV.Length + cipher.Length];
            aes.IV.CopyTo(result, 0);
            cipher.CopyTo(result, aes.IV.Length);
            return Convert.ToBase64String(result);
        }

        /// <summary>
        /// 解密Base64字符串
        /// </summary>
        public static byte[] Decrypt(string value)
        {
            var bytes = Convert.FromBase64String(value);
            using var aes = Aes.Create();
            aes.Key = Key;
            // The first 16 bytes (one AES block) are the IV that Encrypt wrote; the rest is the
            // cipher text.
            aes.IV = bytes.Take(16).ToArray();
            using var decryptor = aes.CreateDecryptor();
            return decryptor.TransformFinalBlock(bytes, 16, bytes.Length - 16);
        }

        /// <summary>
        /// 给已登录的身份发票据（过期时间,身份Id,用户Id,用户名），12 小时后过期
        /// </summary>
        public static string CreateTicket(IPlatformIdentity identity)
            => Encrypt(Encoding.UTF8.GetBytes(string.Join(",", DateTime.Now.AddHours(12).ToString("o"),
                identity.Id.ToString(CultureInfo.InvariantCulture), identity.UserId.ToString(CultureInfo.InvariantCulture), identity.Name)));

        /// <summary>
        /// 当前登录身份的票据（如单点登录到 Web 时带上），没有登录时为空
        /// </summary>
        public static string GetTicket() => AppRuntime.Identity == null ? null : CreateTicket(AppRuntime.Identity);

        /// <summary>
        /// 校验票据（过期时间,身份Id,用户Id,用户名），有效时以票据的身份作为当前用户
        /// </summary>
        public static bool IsAuthorized(string ticket)
        {
            string[] parts;
            try
            {
                parts = Encoding.UTF8.GetString(Decrypt(ticket)).Split(',');
            }
            catch (FormatException)
            {
                return false;
            }
            catch (CryptographicException)
            {
                return false;
            }

            // A ticket fails when it has fewer than four fields, an expiry that doesn't parse, or
            // an expiry already past. The expiry was written in round-trip format "o", so
            // RoundtripKind reads it back as the same local time for the comparison with
            // DateTime.Now.
            if (parts.Length < 4 ||
                !DateTime.TryParse(parts[0], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var expired) ||
                expired < DateTime.Now)
                return false;

            AppRuntime.Principal = new DataPortalPrincipal(double.Parse(parts[1], CultureInfo.InvariantCulture),
                double.Parse(parts[2], CultureInfo.InvariantCulture), parts[3]);
            return true;
        }
    }
}
