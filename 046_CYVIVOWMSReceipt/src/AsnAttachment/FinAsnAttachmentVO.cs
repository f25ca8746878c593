/*
 * Serializable holder for one ASN attachment: two file type fields, a nullable ImageId, Src and
 * FileName.
 */
using System;

namespace CYVIVO.WMS.Receipt.AsnAttachment
{
    [Serializable]
    public class FinAsnAttachmentVO
    {
        public decimal AsnFileType { get; set; }

        public string FileType { get; set; }

        public double? ImageId { get; set; }

        public string Src { get; set; }

        public string FileName { get; set; }
    }
}
