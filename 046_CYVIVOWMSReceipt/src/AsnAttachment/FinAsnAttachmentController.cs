/*
 * Fetches ASN detail attachment locations and encodes photo bytes as Base64. GetAsnDtlAttachPath
 * finds the attachment record by id and joins a URL prefix read from configuration with its
 * FilePath. GetAsnDtlAttachPhoto runs GetImageFormat on the bytes, then encodes them.
 */
using CYVIVO.Domain;
using System;
using System.Linq;
using CYVIVO.Core.Common;
using CYVIVO.WMS.Receipt.FinReceipt;

namespace CYVIVO.WMS.Receipt.AsnAttachment
{
    public class FinAsnAttachmentController : DomainController
    {
        public virtual string GetAsnDtlAttachPath(double dltId)
        {
            var attachment = Query<FinAsnDetailAttachment>().Where(p => p.Id == dltId).FirstOrDefault();
            if (attachment != null)
            {
                var url= AppConfig.GetConfig<string>("FeiShu:AccessFeishuDevUrlPre") + attachment.FilePath;
                return url;
            }
            // Reached when no attachment matches dltId, so callers get null rather than an empty
            // string.
            return null;
        }

        /// <summary>
        /// 图片转换
        /// </summary>
        /// <param name="photo"></param>
        /// <returns></returns>
        public virtual string GetAsnDtlAttachPhoto(byte[] photo)
        {
            string format = GetImageFormat(photo);
            string htmlImageFormat = $"data:image/{format};base64,";
            string strBase64 = Convert.ToBase64String(photo);
            return strBase64;
        }

        private string GetImageFormat(byte[] bytes)
        {
            // Compares the first two bytes with the JPEG, PNG, GIF and BMP signatures. Shorter
            // input or no match gives jpeg.
            if (bytes.Length >= 2)
            {
                if (bytes[0] == 255 && bytes[1] == 216) return "jpeg";
                if (bytes[0] == 137 && bytes[1] == 80) return "png";
                if (bytes[0] == 71 && bytes[1] == 73) return "gif";
                if (bytes[0] == 66 && bytes[1] == 77) return "bmp";
            }
            return "jpeg";
        }
    }
}
