using System;

namespace CYVIVO.Common.Signature
{
    /// <summary>
    /// 模块视图配置数据
    /// </summary>
    [Serializable]
    public class ModuleViewConfigData
    {
        /// <summary>
        /// 模块ID
        /// </summary>
        public double ModuleConfigId { get; set; }
        /// <summary>
        /// ID
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// CLR/URI
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 应用层名称
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// 元数据对象
        /// </summary>
        public string EntityType { get; set; }
    }
}
