/*
 * Groups frozen-inventory result rows with the freeze and unfreeze reason lists and the totals of
 * available and frozen quantity.
 */
using System.Collections.Generic;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
   public class DetailDatas
    {
        public int DataCount { get; set; }
        public decimal  Category { get; set; }
        /// <summary>
        /// 总计可用可解冻数量
        /// </summary>
        public decimal  AvailableQtyOfAll { get; set; }
        /// <summary>
        /// 总计已冻可解冻数量
        /// </summary>
        public decimal  FreezingQtyOfAll { get; set; }

        public List<FrozenDatas> Results { get; set; }
        /// <summary>
        /// Freeze and unfreeze reasons share one type but are kept in separate lists.
        /// </summary>
        public List<ReasonDatas> FrozenReasons { get; set; }
        public List<ReasonDatas> UnfrozenReasons { get; set; }
    }
}
