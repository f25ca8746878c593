using System;

namespace CYVIVO.Common.Signature
{
    /// <summary>
    /// 菜单数据
    /// </summary>
    [Serializable]
    public class AppMenuData
    {
        /// <summary>
        /// 应用编码
        /// </summary>
        public string AppCode { get; set; }
        /// <summary>
        /// 菜单编码
        /// </summary>
        public string MenuCode { get; set; }
        /// <summary>
        /// 菜单名称
        /// </summary>
        public string MenuName { get; set; }
        /// <summary>
        /// 菜单ID
        /// </summary>
        public double MenuId { get; set; }
        /// <summary>
        /// 菜单父ID
        /// </summary>
        public double TreePid { get; set; }
    }
}
