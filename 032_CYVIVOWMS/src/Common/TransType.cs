/*
 * Defines the transaction-type codes that tag warehouse operations, and each base member carries a
 * LabelAttribute holding its display text. Base values are mostly grouped by tens per operation
 * family, from receiving (10) and inspection (20) up to packing codes (200) and shipping-pallet
 * codes (210). Within a family the unit digit separates variants such as created, updated and
 * deleted. The trailing members add no new codes: each is assigned from a base member, so an
 * operation named by its own alias still stores and compares as one of the base values.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
    public enum TransType
    {
        [LabelAttribute("收货创建")]
        CollectCreated = 10,
        [LabelAttribute("质检更新")]
        QuaInspUpdated = 20,
        [LabelAttribute("上架更新")]
        GroundingUpdated = 30,
        [LabelAttribute("移动更新")]
        MoveUpdated = 40,
        [LabelAttribute("调拨更新")]
        AllotUpdated = 50,
        [LabelAttribute("调拨删除")]
        AllotDel = 51,
        [LabelAttribute("调拨创建")]
        AllotCreated = 52,
        [LabelAttribute("变更属性更新")]
        AttAdjustUpdated = 60,
        [LabelAttribute("调整创建")]
        AdjustCreated = 70,
        [LabelAttribute("调整更新")]
        AdjustUpdated = 71,
        [LabelAttribute("调整删除")]
        AdjustDel = 72,
        /// <summary>
        /// PickCreated uses 79, so it sorts just before PickUpdated (80) in the picking family;
        /// UnBindCreated (119) follows the same pattern before UnBindUpdated (120).
        /// </summary>
        [LabelAttribute("拣货创建")]
        PickCreated = 79,
        [LabelAttribute("拣货更新")]
        PickUpdated = 80,
        [LabelAttribute("反拣更新")]
        UnPickUpdated = 81,
        [LabelAttribute("反拣删除")]
        UnPickDel = 82,
        [LabelAttribute("分配创建")]
        Assign = 90,
        [LabelAttribute("释放分配")]
        ReleaseAssign = 91,
        [LabelAttribute("取消分配")]
        CancelAssign = 92,
        [LabelAttribute("取消分配删除")]
        CancelAssignDel = 93,
        [LabelAttribute("发货删除")]
        ShipDel = 100,
        [LabelAttribute("发货释放")]
        ShipReleas = 101,
        [LabelAttribute("取消发货创建")]
        CancelShipCreated = 105,
        [LabelAttribute("绑定创建")]
        BindingCreated = 110,
        [LabelAttribute("绑定更新")]
        BindingUpdated = 111,
        [LabelAttribute("绑定删除")]
        BindingDelete = 112,
        [LabelAttribute("解绑创建")]
        UnBindCreated = 119,
        [LabelAttribute("解绑更新")]
        UnBindUpdated = 120,
        [LabelAttribute("解绑删除")]
        UnBindDel = 121,
        [LabelAttribute("提仓返检锁定")]
        WhLock = 130,
        [LabelAttribute("取消提仓返检")]
        WhUnLock = 131,
        [LabelAttribute("提仓返检删除")]
        WhDelete = 132,
        [LabelAttribute("提仓返检创建")]
        WhCreate = 133,
        [LabelAttribute("提仓返检更新")]
        WhUpdate = 134,
        [LabelAttribute("返包回库删除")]
        WhReturnDelete = 135,
        [LabelAttribute("合并创建")]
        MergeCreated = 140,
        [LabelAttribute("合并更新")]
        MergeUpdated = 141,
        [LabelAttribute("合并删除")]
        MergeDeleted = 142,
        [LabelAttribute("拆分创建")]
        SplitCreated = 150,
        [LabelAttribute("拆分更新")]
        SplitUpdated = 151,
        [LabelAttribute("拆分删除")]
        SplitDeleted = 152,
        [LabelAttribute("导入序列号创建")]
        ImportSnCreated = 160,
        [LabelAttribute("导入序列号更新")]
        ImportSnUpdated = 161,
        [LabelAttribute("删除序列号删除")]
        DeleteSnDeleted = 170,
        [LabelAttribute("删除序列号更新")]
        DeleteSnUpdated = 171,
        [LabelAttribute("库存移动执行删除")]
        MoveExeDelete = 180,
        [LabelAttribute("库存报检删除")]
        InvInspDelete = 190,
        [LabelAttribute("包装码")]
        PackingCode = 200,
        [LabelAttribute("发货托盘码")]
        ShipLpnCode = 210,
        /// <summary>
        /// An alias is the same constant as its target, so Inspection, Reexamination and
        /// QuaInspUpdated are all 20. Enum.ToString or Enum.GetName on 20 may return any of these
        /// names, so code that needs one fixed name should not rely on formatting the value.
        /// </summary>
        PackingLabelReceipt = CollectCreated, Inspection = QuaInspUpdated, Reexamination = QuaInspUpdated, InventoryMove = MoveUpdated, OnhandAdjust = AdjustUpdated, Onhand = AttAdjustUpdated, 库存调整分配明细 = AdjustCreated,
        /// <summary>
        /// Every alias on this line resolves to Assign (90). For example, Enum.Parse of "SoAlloc"
        /// returns 90, which compares equal to TransType.Assign.
        /// </summary>
        AddPackageAssign = Assign, PackAssign = Assign, PackingAssign = Assign, UpdateAssigns = Assign, EditPackageAssign = Assign, SoPickingOccupyInv = Assign, 发货预分配 = Assign, 配货 = Assign,
        /// <summary>
        /// These aliases have mixed targets: Shipping and WaveSow give Assign (90), ShippingOrder,
        /// OutboundOrder and OutStock give ShipDel (100), UnPickingSo gives UnPickUpdated (81),
        /// PackingLabelAssignPicked gives PickUpdated (80) and SubmitAllot gives AllotUpdated (50).
        /// </summary>
        WaveSow = Assign, Shipping = Assign, 容器预配 = Assign, ShippingUnPick = UnPickUpdated, ShippingOrder = ShipDel, OutboundOrder = ShipDel, 出库 = ShipDel, AssignCancel = CancelAssign, DeliveryAssign = Assign, Logistics_ReplacePack = Assign, OutStock = ShipDel, PackAdd = Assign, PackEdit = Assign, PackingLabelAssign = Assign, PackingLabelAssignPicked = PickUpdated, PackingLabelAssignPickedUpdate = PickUpdated, ShippingPacking = Assign, SoAlloc = Assign, SubmitAllot = AllotUpdated, TransferToReplace = Assign, UnPickingSo = UnPickUpdated, UndoShippingOrderAssPack = CancelAssign, 出库订单分配 = Assign,
        /// <summary>
        /// Each cancel-side alias here resolves to CancelAssign (92), except the last, which
        /// resolves to UnPickUpdated (81).
        /// </summary>
        PackUnassign = CancelAssign, DelAssigns = CancelAssign, PackingLabelAllocateDelete = CancelAssign, ReceiptAllot_ReceiptRequire_CancelAssign = CancelAssign, 发货拣货取消 = UnPickUpdated,
    }
}
