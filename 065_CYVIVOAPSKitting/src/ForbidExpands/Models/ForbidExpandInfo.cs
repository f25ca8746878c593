using System;
using System.Collections.Generic;
using CYVIVO.Items.ProductBoms.Models;

namespace CYVIVO.APS.Kitting.ForbidExpands.Models
{
    /// <summary>
    /// 禁止扩产信息
    /// </summary>
    [Serializable]
    public class ForbidExpandInfo
    {
        /// <summary> 禁止扩产工厂ID /// </summary> 
       public double? EnterpriseId { get; set; }

        /// <summary> 禁止扩产客户ID /// </summary> 
       public double? CustomerId { get; set; }

        /// <summary> 禁止扩产产品ID /// </summary> 
       public double? ProductId { get; set; }

        /// <summary> 禁止扩产物料 /// </summary> 
       public double? ItemId { get; set; }

        /// <summary> 禁止扩产物料特性 /// </summary> 
       public string ItemExtProp { get; set; }

        /// <summary> 禁止扩产物料特性名称 /// </summary> 
       public string ItemExtPropName { get; set; }

        /// <summary>
        /// 禁止扩产属性列表
        /// </summary>
        public List<ItemPropertyInfo> PropertyInfoList { get; set; }
    }
}
