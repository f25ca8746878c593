using System;

namespace CYVIVO.Common.Signature
{
    /// <summary>
    /// 模块数据
    /// </summary>
    [Serializable]
    public class ModuleConfigData
    {
        /// <summary>
        /// CLR/URI
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// ID
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 平台
        /// </summary>
        public Platform.Platform Platform { get; set; }
        /// <summary>
        /// 应用层名称
        /// </summary>
        public string Label { get; set; }
        /// <summary>
        /// 是否仅管理员可用
        /// </summary>
        public bool? IsOnlyAdmin { get; set; }
        /// <summary>
        /// 元数据对象
        /// </summary>
        public string EntityType { get; set; }
    }
}
