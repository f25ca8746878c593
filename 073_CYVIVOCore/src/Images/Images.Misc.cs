/*
 * Turns raw image bytes into Base64 text; for example, three bytes become four characters.
 */
using System;

namespace CYVIVO.Core.Images
{
    /// <summary>
    /// 图片数据的扩展方法
    /// </summary>
    public static class MiscImageExtension
    {
        /// <summary>
        /// 图片内容的 Base64 字符串；没有图片时为空串。
        /// </summary>
        public static string ImageBase64String(this byte[] image)
        {
            // Convert.ToBase64String throws on null, so null is handled here first.
            if (image == null || image.Length == 0) return string.Empty;
            return Convert.ToBase64String(image);
        }
    }
}
