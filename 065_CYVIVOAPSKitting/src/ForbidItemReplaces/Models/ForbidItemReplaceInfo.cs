using CYVIVO.Items.ProductBoms.Models;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.ForbidItemReplaces.Models
{
    /// <summary>
    /// Marked serializable so loaded rules can be copied or cached together with the pool.
    /// </summary>
    [Serializable]
    public class ForbidItemReplaceInfo
    {
        /// <summary>
        /// 抻猂 <氤? 鲆戉?夈?
        /// </summary>
        public double? PlantId { get; set; }

        /// <summary>
        /// 翲戉 <氤? 鲆戉?夈?
        /// </summary>
        public double? CustomerId { get; set; }

        /// <summary>
        /// 欴璸 <氤? 鲆戉?夈?
        /// </summary>
        public double? ProductId { get; set; }

        /// <summary>
        /// 꿥剒 <氤? 鲆戉?夈?
        /// </summary>
        public double? ItemId { get; set; }

        /// <summary>
        /// 꿥剒椭趴 <氤? 鲆戉?夈?
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 椭趴耜 <氤? 鲆戉?夈?
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 椭趴公 <氤? 鲆戉?夈?
        /// </summary>
        public List<ItemPropertyInfo> PropertyInfoList { get; set; }
    }
}
