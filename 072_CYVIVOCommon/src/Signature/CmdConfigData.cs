using System;

namespace CYVIVO.Common.Signature
{
    /// <summary>
    /// 工具条命令数据
    /// </summary>
    [Serializable]
    public class CmdConfigData
    {
        /// <summary>
        /// ID
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 工具条键
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 应用层名称
        /// </summary>
        public string Label { get; set; }
        /// <summary>
        /// 视图配置ID
        /// </summary>
        public double ModuleViewConfigId { get; set; }
        /// <summary>
        /// 是否仅管理员可用
        /// </summary>
        public bool? IsOnlyAdmin { get; set; }
        /// <summary>
        /// 只读权限配置
        /// </summary>
        public bool IsRead { get; set; }
    }
}
