/*
 * A serializable data holder for an attachment: its id, file name and a source string.
 */
using System;

namespace CYVIVO.WMS.Interfaces.Datas
{
    [Serializable]
    public class AttachmentData
    {
        public double Id { get; set; }
        public string FileName { get; set; }
        public string Src { get; set; }
    }
}
