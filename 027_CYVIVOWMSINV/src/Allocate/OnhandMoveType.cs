using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 库存转移类型（通知单配置的拆包/转库类型）
    /// </summary>
    public enum OnhandMoveType
    {
        /// <summary>
        /// 机台台账
        /// </summary>
        [Label("机台台账")]
        MaterialLedger = 0,
        /// <summary>
        /// 成品入库调拨
        /// </summary>
        [Label("成品入库调拨")]
        FinInAllocate = 1,
        /// <summary>
        /// 成品调拨（不指定产线线边仓）
        /// </summary>
        [Label("成品调拨")]
        FinProductAllocate = 2,
        /// <summary>
        /// 产品入库
        /// </summary>
        [Label("产品入库")]
        ProductWarehousing = 3,
        /// <summary>
        /// 原料入库（新卷）
        /// </summary>
        [Label("原料入库(新卷)")]
        RawItemInNew = 4,
        /// <summary>
        /// 原料入库（返修卷）
        /// </summary>
        [Label("原料入库(返修卷)")]
        RawItemInRepair = 5,
        /// <summary>
        /// 备料退料
        /// </summary>
        [Label("备料退料")]
        MaterialPrepRefund = 6,
        /// <summary>
        /// 退料
        /// </summary>
        [Label("退料")]
        MaterialRefund = 7,
        /// <summary>
        /// 调拨退料
        /// </summary>
        [Label("调拨退料")]
        AllocateMaterialReturns = 8,
        /// <summary>
        /// 线边退回原料仓
        /// </summary>
        [Label("线边退原料仓")]
        LinesToMaterial = 9,
        /// <summary>
        /// 原料仓到线边
        /// </summary>
        [Label("原料仓到线边")]
        MaterialsToLines = 10,
        /// <summary>
        /// 原料仓到回收厅
        /// </summary>
        [Label("原料仓到回收厅")]
        MaterialsToSalvageHall = 11,
        /// <summary>
        /// 保内单退回
        /// </summary>
        [Label("保内单退回")]
        GuaranteeInOrderBack = 12,
        /// <summary>
        /// 直接退回（左卷）
        /// </summary>
        [Label("直接退回")]
        DirectBack = 13,
        /// <summary>
        /// 右卷转移
        /// </summary>
        [Label("右卷转移")]
        RightWoundMove = 14,
        /// <summary>
        /// 调拨至成品仓
        /// </summary>
        [Label("调拨至成品仓")]
        AllocateAFW = 15,
        /// <summary>
        /// 调拨至待处理仓
        /// </summary>
        [Label("调拨至待处理仓")]
        ODWHYM = 16,
    }
}
