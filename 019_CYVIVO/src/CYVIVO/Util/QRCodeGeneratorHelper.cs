/*
 * Encodes text as a QR code with error-correction level Q, renders it to PNG bytes and returns
 * them as a plain Base64 string with no data-URI prefix.
 */
using System;
using QRCoder;

namespace CYVIVO.Util
{
    /// <summary>
    /// 二维码帮助类
    /// </summary>
    public class QRCodeGeneratorHelper
    {
        /// <summary>
        /// 根据数据生成二维码图像并返回Base64字符串
        /// </summary>
        /// <param name="text">数据内容</param>
        /// <param name="pixelsPerModule">每个二维码小方块的像素大小，默认20</param>
        public static string GenerateQRCodeBase64(string text, int pixelsPerModule = 20)
        {
            using QRCodeGenerator qrGenerator = new QRCodeGenerator();
            using QRCodeData qrCodeData = qrGenerator.CreateQrCode(text, QRCodeGenerator.ECCLevel.Q);
            // Each module is drawn pixelsPerModule pixels wide, so the default of 20 makes every
            // module a 20-pixel square.
            PngByteQRCode qrCode = new PngByteQRCode(qrCodeData);

            // 生成二维码的字节数组
            byte[] bytes = qrCode.GetGraphic(pixelsPerModule);

            // 将字节数组转换为Base64字符串
            return Convert.ToBase64String(bytes);
        }
    }
}
