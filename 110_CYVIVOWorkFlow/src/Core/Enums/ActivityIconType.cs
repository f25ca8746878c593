/*
 * A flags enum of icon kinds. Most values are single bits, so they can be combined. None is 0, and
 * FormFinish = 3 equals Form | FillIn, so a FormFinish value also tests true for HasFlag(Form) and
 * HasFlag(FillIn). The Audit activity uses Audit, which is 4.
 */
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
        UserTask = 1 << 3,
        Confirm = 1 << 4,
        ActivityTask = 1 << 5,
        Default = 1 << 6,
        Entity = 1 << 7,
        Execute = 1 << 8,
        Final = 1 << 9,
        Goto = 1 << 10,
        Group = 1 << 11,
        Handler = 1 << 12,
        Initial = 1 << 13,
        Inspection = 1 << 14,
        List = 1 << 15,
        Package = 1 << 16,
        Panel = 1 << 17,
        Primary = 1 << 18,
        Text = 1 << 19,
        Variant1 = 1 << 20,
        _1 = 1 << 21,
        _2 = 1 << 22,
        代码块 = 1 << 23,
    }

}
