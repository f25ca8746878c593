/*
 * Hashes a string with MD5 into a short lowercase hex code.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CYVIVO.ERPInterface.Common.Helper
{
    /// <summary>
    /// 加密码MD5
    /// </summary>
    public static class MD5Hash
    {
        public static string CalculateMD5Hash(string input)
        {
            //MD5  
            MD5CryptoServiceProvider MD5 = new   MD5CryptoServiceProvider();
            // Keeps digest bytes 4 to 11, which gives 16 hex characters; the input bytes come from
            // the system default encoding.
            return BitConverter.ToString(MD5.ComputeHash(Encoding.Default.GetBytes(input)), 4, 8).Replace("-", "").ToLower();
        }
    }
}
