/*
 * Lists the business types a lineside warehouse setting can carry, each tagged with a Label
 * attribute that holds its display text. Values 0 to 21 are distinct. The members after Customer
 * are aliases that reuse earlier values, so WorkFeeding, ShippingSO, WO_Allocation and
 * ManufactureObtain all equal 7.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.LES.LinesideWarehouses.Enums
{
    /// <summary>
    /// 生产入库，生产退料，副产品入库，工单退料，虚仓入库，虚仓出库，成本中心入库，工单投料，样品草丝入库
    /// </summary>
    public enum BusinessType
    {
        [Label("生产入库")]
        ProductIn = 0,
        [Label("生产退料")]
        MaterialReturn = 1,
        [Label("副产品入库")]
        ByProductIn = 2, 
        [Label("工单退料")]
        WorkOrderReturn = 3, 
        [Label("虚仓入库")]
        VirtualWhIn = 4, 
        [Label("虚仓出库")]
        VirtualOut = 5,
        [Label("成本中心入库")]
        CostCenterIn = 6,
        [Label("工单投料")]
        OutWorkFeedSO = 7,
        [Label("样品草丝入库")]
        SampleGrassIn = 8,
        [Label("不良品入库")]
        NgProductIn = 9,
        [Label("检验")]
        Inspection = 10,
        [Label("背胶")]
        Glue = 11,
        [Label("采购入库")]
        PurchaseIn = 12,
        [Label("领用")]
        Utilize = 13,
        [Label("领料")]
        Picking = 14,
        [Label("备料")]
        Material = 15,
        [Label("VS线边仓")]
        VsSideWarehouse = 16,
        [Label("拉丝入库")]
        WIRE_DRAWING_IN = 17,
        [Label("水洗废料入库")]
        水洗废料入库 = 18,
        [Label("漏料")]
        Leak = 19,
        [Label("首检")]
        FirstDetection = 20,
        [Label("客户")]
        Customer = 21,
        /// <summary>
        /// The aliases below have no Label and add no new numeric values. Converting 7 back to a
        /// name may return any of the names that share it, because Enum.ToString does not promise
        /// which duplicate it picks.
        /// </summary>
        INBOUND = ProductIn,
        MATERIAL_RETURN = MaterialReturn,
        GRASS_SILK_SAMPLE = SampleGrassIn,
        ProcessLineFeed = OutWorkFeedSO,
        WorkFeeding = OutWorkFeedSO,
        工单投料仓 = OutWorkFeedSO,
        WorkOrerDelivery = OutWorkFeedSO,
        MaterialReturns = MaterialReturn,
        WO_Allocation = OutWorkFeedSO,
        ShippingSO = OutWorkFeedSO,
        拉丝 = WIRE_DRAWING_IN,
        ManufactureObtain = OutWorkFeedSO
    }
}
