using System;
using System.Collections.Generic;
using CYVIVO.Common.WorkFlow.Models;

namespace CYVIVO.WorkFlow.Base.CustomForms
{
    /// <summary>
    /// 自定义形变量（流程执行时的一些上下文）
    /// </summary>
    [Serializable]
    public class CustomFormVariable : VariableBase
    {
        /// <summary>
        /// 表单字段
        /// </summary>
        public List<FormField> FieldList { get; set; }
        /// <summary>
        /// 发起的表单
        /// </summary>
        public double? BillFormTaskId { get; set; }
    }
}
