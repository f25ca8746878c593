using System;

namespace CYVIVO.Items.ProductBoms.Models
{
    /// <summary>
    /// 物料扩展属性信息：一个属性定义与其取值
    /// </summary>
    [Serializable]
    public class ItemPropertyInfo
    {
        /// <summary>
        /// 物料 Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 关联记录 Id（物料属性值或BOM明细属性值的 Id）
        /// </summary>
        public double RelationId { get; set; }

        /// <summary>
        /// 明细 Id
        /// </summary>
        public string DetailId { get; set; }

        /// <summary>
        /// 属性定义 Id
        /// </summary>
        public double DefinitionId { get; set; }

        /// <summary>
        /// 属性定义编码
        /// </summary>
        public string DefinitionCode { get; set; }

        /// <summary>
        /// 属性定义名称
        /// </summary>
        public string DefinitionName { get; set; }

        /// <summary>
        /// 属性值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 属性组
        /// </summary>
        public string PropertyGroup { get; set; }

        /// <summary>
        /// 复制一份
        /// </summary>
        public ItemPropertyInfo Copy()
        {
            return (ItemPropertyInfo)this.MemberwiseClone();
        }
    }
}
