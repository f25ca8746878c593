using System;
using System.Collections.Generic;
using CYVIVO.WorkFlow.Base.Common.Models;

namespace CYVIVO.WorkFlow.Base.CustomForms
{
    /// <summary>
    /// 自定义表单
    /// </summary>
    [Serializable]
    public class CustomForm
    {
        /// <summary>
        /// 表单字段
        /// </summary>
        public List<FormField> FieldList { get; set; }

        /// <summary>
        /// 发起用户
        /// </summary>
        public double? StarterId { get; set; }

        /// <summary>
        /// 流程定义ID
        /// </summary>
        public double FlowDefinitionId { get; set; }

        /// <summary>
        /// 从表数据
        /// </summary>
        public List<CustomList> CustomLists { get; set; }

        /// <summary>
        /// 附件
        /// </summary>
        public List<AttachmentInfoModel> Attachments { get; set; }
    }
}
