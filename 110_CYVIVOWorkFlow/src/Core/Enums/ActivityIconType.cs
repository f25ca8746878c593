using System;

namespace CYVIVO.WorkFlow.Core.Enums
{
    /// <summary>
    /// 活动节点标签图标类型
    /// </summary>
    [Flags]
    public enum ActivityIconType
    {
        None = 0,
        /// <summary>
        /// 表单
        /// </summary>
        Form = 1,
        /// <summary>
        /// 填写
        /// </summary>
        FillIn = 1 << 1,
        /// <summary>
        /// 表单结束
        /// </summary>
        FormFinish = 3,
        /// <summary>
        /// 审核
        /// </summary>
        Audit =1<<2,
    }

}
