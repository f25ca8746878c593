using System;
using System.Collections.Generic;

namespace CYVIVO.Items.ProductBoms.Models
{
    /// <summary>
    /// 物料唯一信息：物料Id与一组扩展属性（同一物料不同属性组各为一项）
    /// </summary>
    [Serializable]
    public class ItemUniqueInfo
    {
        /// <summary>
        /// 物料 Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 扩展属性
        /// </summary>
        public List<ItemPropertyInfo> ItemPropertyInfoList { get; set; } = new List<ItemPropertyInfo>();
    }
}
