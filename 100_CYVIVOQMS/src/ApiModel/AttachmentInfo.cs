/*
 * Extends the shared attachment model with a detail id, a defect id and a defect name; both ids
 * are doubles.
 */
using CYVIVO.Common.Attachments.ApiModels;
namespace CYVIVO.QMS.ApiModel
{
    using CYVIVO.Core.ApiModels;
    using System;

    [Serializable]
    public class AttachmentInfo : AttachmentModel
    {
        public double DetailId { get; set; }

        public double DefectId { get; set; }

        public string DefectName { get; set; }
    }
}
