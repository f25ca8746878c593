using System;
using System.Collections.Generic;
using CYVIVO.Common.WorkFlow.Models;

namespace CYVIVO.WorkFlow.Base.CustomForms
{
    /// <summary>
    /// 自定义表单（带从表数据）
    /// </summary>
    [Serializable]
    public class CustomFormWithList : CustomFormVariable
    {
        /// <summary>
        /// 自定义表单从表
        /// </summary>
        public List<CustomList> CustomLists { get; set; }
    }
}
