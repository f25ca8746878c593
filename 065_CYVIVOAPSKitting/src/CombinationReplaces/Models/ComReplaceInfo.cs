/*
 * Holds display data for a packaging combination substitution header. It covers an optional plant
 * and customer, the product, the product's extended property text and name, a maximum item count
 * and the item property list.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Core.Common.Service;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.CombinationReplaces.Models
{
    /// <summary>
    ///  包装组合替代显示信息
    /// </summary>
    [Serializable]
    public class ComReplaceInfo
    {
        public double Id { get; set; }

        public double? PlantId { get; set; }
        public double? CustomerId { get; set; }
        public double ProductId { get; set; }

        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
        public int MaxItemCount { get; set; }
        public List<ItemPropertyInfo> PropertyInfoList { get; set; } 
    }
}
