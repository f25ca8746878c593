/*
 * Wraps a list of attachment records in one serializable object; it carries no total count.
 */
using CYVIVO.Core.ApiModels;
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel
{
    [Serializable]
    public class AttachmentInfoList
    {
        public List<AttachmentInfo> AttachmentList { get; set; }
    }
}
