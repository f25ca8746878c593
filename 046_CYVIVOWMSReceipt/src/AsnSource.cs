/*
 * Defines three receipt enums: where an ASN was created, which lifecycle state it is in, and what
 * kind of inbound it is. Every primary member has an implicit positional value. So in AsnSource,
 * None is 10, and inserting a member earlier shifts every later value. The trailing entries in
 * each enum are aliases, not new members. Each alias shares the value of the member it names, so
 * parsing an alias name yields that member. When a value has several names, which one ToString
 * returns is not defined.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// Asn创建来源
    /// </summary>
    public enum AsnSource
    {
        /// <summary>
        /// PC端自建 
        /// </summary>
        [Label("PC端自建")]
        Internal,

        /// <summary>
        /// 门户接口
        /// </summary>
        [Label("门户接口")]
        GateWay,

        /// <summary>
        /// Mes接口
        /// </summary>
        [Label("Mes接口")]
        MesWay,

        /// <summary>
        /// ERP接口
        /// </summary>
        [Label("ERP接口")]
        ErpWay,

        /// <summary>
        /// 盘点单
        /// </summary>
        [Label("盘点单")]
        StockCount,

        /// <summary>
        /// 移动端自建
        /// </summary>
        [Label("移动端自建")]
        APP,

        /// <summary>
        /// 创建库存初始化时创建单据
        /// </summary>
        [Label("库存初始化创建")]
        Init,
        /// <summary>
        /// 发运订单
        /// </summary>
        [Label("发运订单")]
        Shipment,
        [Label("导入创建")]
        导入创建,
        [Label("Web端自建")]
        ManualWeb,
        [Label("无")]
        None,
        /// <summary>
        /// Pc and Create both equal Internal (0), Spc equals GateWay (1), Mes equals MesWay (2),
        /// and Collect equals StockCount (4).
        /// </summary>
        Pc = Internal, Mes = MesWay, Spc = GateWay, Create = Internal, Collect = StockCount
    }

    /// <summary>
    /// ASN状态
    /// </summary>
    public enum AsnState
    {
        [Label("保存")]
        Save,
        [Label("审核")]
        Audit,
        [Label("取消")]
        Cancel,
        [Label("部分收货")]
        PartCollect,
        [Label("已收货")]
        Collect,
        [Label("部份报检")]
        PartInspection,
        [Label("已报检")]
        Inspection,
        [Label("部分质检")]
        PartQuaInspection,
        [Label("已质检")]
        QuaInspection,
        [Label("部分上架")]
        PartGrounding,
        [Label("ASN完成")]
        Grounding,
        /// <summary>
        /// Every alias on this line equals Save (0), so an ASN read under any of these names is an
        /// unaudited saved ASN.
        /// </summary>
        New = Save, Drift = Save, Create = Save, Created = Save, Init = Save, INIT = Save, Edit = Save, NotCommit = Save, Open = Save, Opened = Save, Normal = Save, Temp = Save,
        /// <summary>
        /// These aliases all equal Audit (1).
        /// </summary>
        Check = Audit, WaitingForReceive = Audit, ToBeCollect = Audit, PendingReceipt = Audit, Pending = Audit, Auditing = Audit,
        /// <summary>
        /// Collected and Checked equal Collect (4), while Received, Finish, Putway and Closed equal
        /// Grounding (10). 关闭 resolves through Closed to Grounding as well. AllocateOK and
        /// Executing equal PartGrounding (9).
        /// </summary>
        Collected = Collect, Received = Grounding, Executing = PartGrounding, PartQi = PartQuaInspection, Finish = Grounding, 收货中 = Collect, 质检中 = Inspection, 补货中 = QuaInspection, Checked = Collect, QcCheckOK = QuaInspection, Putway = Grounding, AllocateOK = PartGrounding, Closed = Grounding, Inventory = Save, WaitingForCheck = Inspection, 关闭 = Closed, 完成 = Grounding, 未完成 = Save, 已检验 = QuaInspection, 已完成 = Grounding, 新建 = Save
    }

    /// <summary>
    /// Asn类型
    /// </summary>
    public enum AsnType
    {
        [Label("采购入库")]
        PurchaseIn,
        [Label("成品入库")]
        Finished,
        [Label("半成品入库")]
        PartedIn,
        [Label("生厂退料")]
        MaterialReturn,
        [Label("销售退货")]
        SaleReturn,
        [Label("VMI入库")]
        VMIIN,
        [Label("其他入库")]
        OtherIn,
        /// <summary>
        /// PO equals PurchaseIn (0).
        /// </summary>
        PO = PurchaseIn
    }
}
