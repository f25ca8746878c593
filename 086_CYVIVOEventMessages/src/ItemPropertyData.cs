using System;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 物料扩展属性数据
    /// </summary>
    [Serializable]
    public class ItemPropertyData
    {
        /// <summary>
        /// 属性定义Id
        /// </summary>
        public double DefinitionId { get; set; }

        /// <summary>
        /// 属性定义名称
        /// </summary>
        public string DefinitionName { get; set; }

        /// <summary>
        /// 属性值
        /// </summary>
        public string DefinitionValue { get; set; }
    }
}
