/*
 * Turns an HTTP result into either text or raw bytes, reading the response stream once and
 * disposing it afterwards. Text decoding takes the charset from the response headers and falls
 * back when the headers give none or an unknown one.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace CYVIVO.ReportServerCore.Utils.Api
{
    public static class HttpRequestExtensions
    {
        /// <summary>
        ///     从 HttpResult 转化为指定编码的字符串
        /// </summary>
        /// <param name="result"> HttpResult </param>
        /// <returns> 指定编码的字符串 </returns>
        public static string ToStringResult(this HttpHelper.HttpResult result)
        {
            var charSet = HttpHelper.GetEncodingFromHeaders(result.Header);
            Encoding resultEncoding;

            // With no charset in the headers, the helper's default encoding is used rather than
            // UTF-8.
            if (charSet == null)
            {
                resultEncoding = HttpHelper.DefaultEncoding;
            }
            else
            {
                try
                {
                    // Encoding.GetEncoding throws ArgumentException for an unrecognised charset
                    // name, so that case decodes as UTF-8.
                    resultEncoding = Encoding.GetEncoding(charSet);
                }
                catch (ArgumentException)
                {
                    resultEncoding = Encoding.UTF8;
                }
            }

            using (result.Result)
            {
                using (var sr = new StreamReader(result.Result, resultEncoding))
                {
                    return sr.ReadToEnd();
                }
            }
        }

        /// <summary>
        ///     从 HttpResult 转化为 byte[]
        /// </summary>
        /// <param name="result"> HttpResult </param>
        /// <returns> byte[] </returns>
        public static byte[] ToBytesResult(this HttpHelper.HttpResult result)
        {
            // The buffer is sized from the declared content length, so the bytes returned are
            // sized by the header, not by the data actually sent.
            var rawByts = new byte[result.ContentLength];
            using (result.Result)
            {
                var offset = 0;
                int read;
                // Read may return fewer bytes than asked, so the loop keeps reading: for a length
                // of 10, reads of 6 and then 4 fill it. If the stream ends early, the unfilled
                // tail stays zero.
                while (offset < rawByts.Length && (read = result.Result.Read(rawByts, offset, rawByts.Length - offset)) > 0)
                {
                    offset += read;
                }
            }

            return rawByts;
        }
    }
}
