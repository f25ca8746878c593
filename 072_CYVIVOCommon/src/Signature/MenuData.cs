using System;
using CYVIVO.Common.Platform;

namespace CYVIVO.Common.Signature
{
    /// <summary>
    /// 菜单数据
    /// </summary>
    [Serializable]
    public class MenuData
    {
        /// <summary>
        /// 菜单ID
        /// </summary>
        public double MenuId { get; set; }
        /// <summary>
        /// 树节点父ID
        /// </summary>
        public double? TreePid { get; set; }
        /// <summary>
        /// 菜单名称
        /// </summary>
        public string Label { get; set; }
        /// <summary>
        /// 对应模块联动执行
        /// </summary>
        public string ModuleKey { get; set; }
        /// <summary>
        /// 平台
        /// </summary>
        public Platform.Platform? Platform { get; set; }
        /// <summary>
        /// 显示排序序号
        /// </summary>
        public double Index { get; set; }
    }
}
