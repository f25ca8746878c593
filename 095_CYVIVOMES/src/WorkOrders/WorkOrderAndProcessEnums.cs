/*
 * Enums for work order type, material issue method and material type, most with display labels.
 * FIssueTypeEnum jumps from 4 to 7, so 5 and 6 have no name. Members from BackFlushing to
 * PickingItem and several FMaterialTypeEnum members carry no Label. Any value stored in data must
 * match these explicit numbers.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 生产工单类型
    /// </summary>
    public enum WorkOrderTypeEnum
    {
        [Label("按单生产")]
        Order = 0,

        [Label("备货")]
        Stock = 1,
    }

    /// <summary>
    /// 发料类型
    /// </summary>
    public enum FIssueTypeEnum
    {

        [Label("直接领料")]
        Direct = 1,

        [Label("直接倒冲")]
        DirectBack = 2,

        [Label("调拨领料")]
        TransferIssuance = 3,

        [Label("调拨倒冲")]
        TransferBack = 4,

        [Label("不发料")]
        No = 7,
        // 调用方使用的值
        BackFlushing = 8,
        /// <summary>
        /// Continues numbering from BackFlushing's explicit 8, so BackFlushingPiece is 9.
        /// </summary>
        BackFlushingPiece = 9,
        NoLimit = 10,
        PickingItem = 11,
    }

    public enum FMaterialTypeEnum
    {
        [Label("标准件")]
        Standard = 1,
        [Label("返还件")]
        Return = 2,
        [Label("替代件")]
        Replace = 3,
        // 调用方使用的值
        AttachedMat = 4,
        Consumpting = 5,
        OutSourceMaterial = 6,
        /// <summary>
        /// This member has a Chinese name, and its label uses the same text.
        /// </summary>
        [Label("组件")]
        组件 = 7,
    }
}
