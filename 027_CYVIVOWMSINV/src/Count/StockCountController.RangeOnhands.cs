/*
 * Supplies range stock and lot-code lookups for stock counts, plus small holders of shared state
 * for building surplus ASN lines, which chain from builder to scope to source.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Packages;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.WMS.INV.Count
{
    public partial class StockCountController
    {
        /// <summary>
        /// 盘点范围内的批次LPN库存：仓库、库区、库位、物料分类、物料、货主、项目号、ABC类型、消耗类型（为空不限），不含零库存时只取数量大于零的库存
        /// </summary>
        private EntityList<LotLpnOnhand> GetLotLpnOnhandsNew(StockCountRange range)
        {
            // All range filtering is handed to the count rule controller.
            return Resolve<StockCountRuleController>().GetRangeLotLpnOnhands(range);
        }

        /// <summary>
        /// 库存批次的批号：按批次Id取批次编码，批次不存在时为空
        /// </summary>
        public virtual string GetStockLots(double? lotId)
        {
            // Both a null id and an id with no matching lot give null instead of throwing.
            if (lotId == null) return null;
            return RF.GetById<Lot>(lotId.Value)?.Code;
        }

        /// <summary>
        /// 盘盈生成ASN明细时共用的状态：暂存库位、ASN、当前行号，以及单据与包装控制器
        /// </summary>
        private sealed partial class LostStageAsnBuilder
        {
            /// <summary>
            /// The builder reaches the bill and package controller only through scope.source, so
            /// that chain must be filled first.
            /// </summary>
            internal LostStageAsnScope scope;
            internal StorageLocation slStage;
            internal Asn asn;
            internal int lineNo;
        }

        /// <summary>
        /// 盘盈生成ASN的外层状态
        /// </summary>
        private sealed class LostStageAsnScope
        {
            internal LostStageAsnSource source;
        }

        /// <summary>
        /// 盘盈生成ASN的来源：盘点单与包装控制器
        /// </summary>
        private sealed class LostStageAsnSource
        {
            internal PackageController packCtl;
            internal StockCount bill;
        }
    }
}
