/*
 * Query shape that selects attachments by a detail id and a defect id.
 */
using System;

namespace CYVIVO.QMS.ApiModel
{
    [Serializable]
    public class AttachmentQueryInfo
    {
        public double DetailId { get; set; }

        public double DefectId { get; set; }
    }
}
