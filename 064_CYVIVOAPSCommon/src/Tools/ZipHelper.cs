/*
 * Packs a list of objects into GZip-compressed Base64 text and unpacks it again.
 * GZipCompressString joins each object's ConvertHelper text with ObjectDivision, encodes it as
 * UTF-8 and compresses it. DeConvert reverses those steps and rebuilds each object with
 * ConvertHelper.DeConvert, so both sides need the same separators and property sets.
 */
namespace CYVIVO.APS.Common.Tools
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Text;

    /// <summary>
    /// 列表数据的压缩传输：对象按属性用 ConvertHelper 转成文本（属性、对象各用一个分隔符），
    /// 整体 GZip 压缩后以 Base64 字符串传给客户端，客户端用 DeConvert 还原。
    /// </summary>
    public static class ZipHelper
    {
        /// <summary>
        /// 属性分隔符（两个字符，子级分隔符在中间插入层级数字）
        /// </summary>
        public const string PropertyDivision = "\u0001\u0002";

        /// <summary>
        /// 对象分隔符（两个字符，子级分隔符在中间插入层级数字）
        /// </summary>
        public const string ObjectDivision = "\u0003\u0004";

        /// <summary>
        /// 把列表转成文本并压缩为 Base64 字符串
        /// </summary>
        public static string GZipCompressString<T>(this List<T> list) where T : class, new()
        {
            var sb = new StringBuilder();
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // ObjectDivision goes only between objects, unlike the trailing property
                    // separator, so splitting yields one piece per object. Nested levels use
                    // derived separators that don't contain this pair.
                    if (i > 0) sb.Append(ObjectDivision);
                    sb.Append(ConvertHelper.ConvertString(list[i], PropertyDivision, ObjectDivision));
                }
            }
            var bytes = Encoding.UTF8.GetBytes(sb.ToString());
            using (var output = new MemoryStream())
            {
                // The GZip stream is disposed before ToArray so that its final block is flushed
                // into output. ToArray still works after the MemoryStream is closed.
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        /// <summary>
        /// 解压 GZipCompressString 生成的字符串并还原为列表
        /// </summary>
        public static List<T> DeConvert<T>(string str) where T : class, new()
        {
            var result = new List<T>();
            if (string.IsNullOrEmpty(str)) return result;
            string content;
            using (var input = new MemoryStream(Convert.FromBase64String(str)))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var reader = new StreamReader(gzip, Encoding.UTF8))
            {
                content = reader.ReadToEnd();
            }
            // An empty or null list compresses to empty text, which comes back as an empty list
            // rather than as one default object.
            if (content.Length == 0) return result;
            foreach (var item in content.Split(new[] { ObjectDivision }, StringSplitOptions.None))
            {
                result.Add(ConvertHelper.DeConvert<T>(item, PropertyDivision, ObjectDivision));
            }
            return result;
        }
    }
}
