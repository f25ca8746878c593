/*
 * Serializable holder pairing an attachment's raw FileContent bytes with its name, type fields and
 * a nullable image id.
 */
using System;

namespace CYVIVO.WMS.Receipt.AsnAttachment
{
    [Serializable]
    public class FinAsnDetailPhotoInfoDto
    {
        public double? ImageId { get; set; }
        public byte[] FileContent { get; set; }
        public string FileName { get; set; }
        public decimal AsnFileType { get; set; }
        public string FileType { get; set; }
    }
}
