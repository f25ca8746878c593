/*
 * Defines one line of an inventory inspection bill as a child entity. The line is tied to its
 * parent bill, to one item and to one lot/LPN onhand record. It holds the editable inspection
 * inputs: result, qualified and unqualified quantities, handling mode, and the new lot code,
 * expiry date, recheck count and onhand state. Read-only view properties reach through those
 * references for the item's code, name, spec and unit, the original lot values, the stock location
 * and the parent bill number. Once LotLpnOnhandId and ItemId are set, the original and new values
 * for the lot can be read from the same row.
 */
using CYVIVO.Common;
namespace CYVIVO.WMS.INV.Inspection
{
    using Common;
    using Domain;
    using Items;
    using WMS.Common;
    using CYVIVO.Inventory.Onhands;
    using ManagedProperty;
    using MetaModel;
    using ObjectModel;
    using System;
    using System.Linq.Expressions;
    using Rbac;
    using EventMessages;
    using CSM;
    using Warehouses;

    /// <summary>
    /// Marked as a child entity, so each instance belongs to one InventoryInspection through the
    /// parent reference registered on InventoryInspectionIdProperty; line number and other shared
    /// bill-line fields come from BaseBillDetail.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("库存报检明细")]
    public class InventoryInspectionDetail : BaseBillDetail
    {

        /// <summary>
        /// Source type is a plain string rather than an enum, so code that tags records as coming
        /// from this bill line uses this constant as the source type value.
        /// </summary>
        public const string LabelSourceType = "InventoryInspection";//sourcetype变量不是枚举，用LabelSourceType

        #region Properties

        #region 可维护属性
        /// <summary>
        /// Nullable line state; null means no state has been assigned to the line yet.
        /// </summary>
        [ObjectModel.Label("行状态")]
        public static readonly Property<InventoryLineState?> InventoryLineStateProperty = P<InventoryInspectionDetail>.Register(e => e.InventoryLineState);
        public InventoryLineState? InventoryLineState { get { return GetProperty(InventoryLineStateProperty); } set { this.SetProperty(InventoryLineStateProperty, value); } }

        /// <summary>
        /// Upper limit on rechecks for this line, kept as decimal like the recheck counts in
        /// NewLotAtt05 and OldLotAtt05.
        /// </summary>
        [ObjectModel.Label("最大复检次数")]
        public static readonly Property<decimal> MaxReinspectCountProperty = P<InventoryInspectionDetail>.Register(e => e.MaxReinspectCount);
        public decimal MaxReinspectCount { get { return GetProperty(MaxReinspectCountProperty); } set { this.SetProperty(MaxReinspectCountProperty, value); } }

        /// <summary>
        /// Quantity this line operates on, separate from the QualifiedQty and UnQualifiedQty split
        /// that records the inspection outcome.
        /// </summary>
        [ObjectModel.Label("操作数量")]
        public static readonly Property<decimal> QtyProperty = P<InventoryInspectionDetail>.Register(e => e.Qty);
        public decimal Qty { get { return GetProperty(QtyProperty); } set { this.SetProperty(QtyProperty, value); } }

        /// <summary>
        /// Target lot code for the inspected stock; the code of the lot it comes from is read
        /// through OldLotCode.
        /// </summary>
        [ObjectModel.Label("新物料批次号")]
        public static readonly Property<string> NewLotCodeProperty = P<InventoryInspectionDetail>.Register(e => e.NewLotCode);
        public string NewLotCode { get { return GetProperty(NewLotCodeProperty); } set { this.SetProperty(NewLotCodeProperty, value); } }

        /// <summary>
        /// Expiry date to apply to the lot, set alongside OldLotAtt02, which reads the current
        /// LotAtt02 of the onhand record's lot.
        /// </summary>
        [ObjectModel.Label("新失效日期")]
        public static readonly Property<DateTime?> NewLotAtt02Property = P<InventoryInspectionDetail>.Register(e => e.NewLotAtt02);
        public DateTime? NewLotAtt02 { get { return GetProperty(NewLotAtt02Property); } set { this.SetProperty(NewLotAtt02Property, value); } }

        /// <summary>
        /// Recheck count to apply, nullable so a line can leave it unset; the current count is read
        /// through OldLotAtt05.
        /// </summary>
        [ObjectModel.Label("新复检次数")]
        public static readonly Property<decimal?> NewLotAtt05Property = P<InventoryInspectionDetail>.Register(e => e.NewLotAtt05);
        public decimal? NewLotAtt05 { get { return GetProperty(NewLotAtt05Property); } set { this.SetProperty(NewLotAtt05Property, value); } }

        /// <summary>
        /// Nullable, so an uninspected line keeps null rather than zero; together with
        /// UnQualifiedQty it records how Qty was split by the inspection.
        /// </summary>
        [ObjectModel.Label("合格数")]
        public static readonly Property<decimal?> QualifiedQtyProperty = P<InventoryInspectionDetail>.Register(e => e.QualifiedQty);
        public decimal? QualifiedQty
        {
            get { return GetProperty(QualifiedQtyProperty); }
            set
            {
                this.SetProperty(InventoryInspectionDetail.QualifiedQtyProperty, value);
            }
        }

        /// <summary>
        /// Count that failed inspection; null until a value is entered.
        /// </summary>
        [ObjectModel.Label("不合格数")]
        public static readonly Property<decimal?> UnQualifiedQtyProperty = P<InventoryInspectionDetail>.Register(e => e.UnQualifiedQty);
        public decimal? UnQualifiedQty
        {
            get { return GetProperty(UnQualifiedQtyProperty); }
            set
            {
                this.SetProperty(UnQualifiedQtyProperty, value);
            }
        }

        /// <summary>
        /// Number of the IQC recheck document linked to this line.
        /// </summary>
        [ObjectModel.Label("IQC复检单号")]
        public static readonly Property<string> IqcRecheckNoProperty = P<InventoryInspectionDetail>.Register(e => e.IqcRecheckNo);
        public string IqcRecheckNo { get { return GetProperty(IqcRecheckNoProperty); } set { this.SetProperty(IqcRecheckNoProperty, value); } }

        [ObjectModel.Label("备注")]
        public static readonly Property<string> RemarkProperty = P<InventoryInspectionDetail>.Register(e => e.Remark);
        public string Remark { get { return GetProperty(RemarkProperty); } set { this.SetProperty(RemarkProperty, value); } }

        /// <summary>
        /// How the inspected stock is to be handled; null when no handling mode has been chosen.
        /// </summary>
        [ObjectModel.Label("质检处理")]
        public static readonly Property<ProcessMode?> ProcessModeProperty = P<InventoryInspectionDetail>.Register(e => e.ProcessMode);
        public ProcessMode? ProcessMode { get { return GetProperty(ProcessModeProperty); } set { this.SetProperty(ProcessModeProperty, value); } }


        /// <summary>
        /// Onhand state to apply after inspection; OldOnhandState reads the state the onhand record
        /// has now.
        /// </summary>
        [ObjectModel.Label("新库存状态")]
        public static readonly Property<OnhandState?> OnhandStateProperty = P<InventoryInspectionDetail>.Register(e => e.OnhandState);
        public OnhandState? OnhandState { get { return GetProperty(OnhandStateProperty); } set { this.SetProperty(OnhandStateProperty, value); } }

        #endregion

        #region 引用属性

        #region LotLpnOnhand

        /// <summary>
        /// Stores the id of the lot/LPN onhand record this line inspects, as a double read back by
        /// casting GetRefId; every batch and stock view property below resolves through this
        /// reference.
        /// </summary>
        public static readonly IRefIdProperty LotLpnOnhandIdProperty = P<InventoryInspectionDetail>.RegisterRefId(e => e.LotLpnOnhandId);
        public double LotLpnOnhandId { get { return (double)GetRefId(LotLpnOnhandIdProperty); } set { this.SetRefId(LotLpnOnhandIdProperty, value); } }

        /// <summary>
        /// Entity side of the same reference, bound to LotLpnOnhandIdProperty so the id and the
        /// entity refer to the same onhand record.
        /// </summary>
        public static readonly RefEntityProperty<LotLpnOnhand> LotLpnOnhandProperty = P<InventoryInspectionDetail>.RegisterRef(e => e.LotLpnOnhand, LotLpnOnhandIdProperty);
        public LotLpnOnhand LotLpnOnhand { get { return this.GetRefEntity(LotLpnOnhandProperty); } set { this.SetRefEntity(LotLpnOnhandProperty, value); } }

        #endregion

        #region 检验结果

        /// <summary>
        /// Nullable inspection outcome; null means the line has no result yet.
        /// </summary>
        [ObjectModel.Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<InventoryInspectionDetail>.Register(e => e.InspectionResult);
        public InspectionResult? InspectionResult { get { return GetProperty(InspectionResultProperty); } set { this.SetProperty(InspectionResultProperty, value); } }

        #endregion 检验结果

        #region Item

        /// <summary>
        /// Item id for the line; ItemCode, ItemName, ItemSpec, UnitName and EnableExtPro all read
        /// through the Item it points to.
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<InventoryInspectionDetail>.RegisterRefId(e => e.ItemId);
        public double ItemId { get { return (double)GetRefId(ItemIdProperty); } set { this.SetRefId(ItemIdProperty, value); } }

        public static readonly RefEntityProperty<Item> ItemProperty = P<InventoryInspectionDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item { get { return this.GetRefEntity(ItemProperty); } set { this.SetRefEntity(ItemProperty, value); } }

        #endregion


        #region InventoryInspection

        /// <summary>
        /// Registered with ReferenceType.Parent, which makes this id the link from the detail to
        /// its owning InventoryInspection bill rather than an ordinary reference.
        /// </summary>
        public static readonly IRefIdProperty InventoryInspectionIdProperty = P<InventoryInspectionDetail>.RegisterRefId((e) => e.InventoryInspectionId, ReferenceType.Parent);
        public double InventoryInspectionId { get { return (double)GetRefId(InventoryInspectionIdProperty); } set { this.SetRefId(InventoryInspectionIdProperty, value); } }

        /// <summary>
        /// Entity side of the parent link, bound to InventoryInspectionIdProperty; InventoryInspNo
        /// reads its No.
        /// </summary>
        public static readonly RefEntityProperty<InventoryInspection> InventoryInspectionProperty = P<InventoryInspectionDetail>.RegisterRef((e) => e.InventoryInspection, InventoryInspectionIdProperty);
        public InventoryInspection InventoryInspection { get { return this.GetRefEntity(InventoryInspectionProperty); } set { this.SetRefEntity(InventoryInspectionProperty, value); } }

        #endregion

        #endregion

        #region 从属属性

        #region 物料信息

        /// <summary>
        /// View property with only a getter, so the value is always taken from Item.Code and cannot
        /// be set on the line itself.
        /// </summary>
        [ObjectModel.Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<InventoryInspectionDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode { get { return GetProperty(ItemCodeProperty); } }

        [ObjectModel.Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<InventoryInspectionDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName { get { return GetProperty(ItemNameProperty); } }

        [ObjectModel.Label("规格型号")]
        public static readonly Property<string> ItemSpecProperty = P<InventoryInspectionDetail>.RegisterView(e => e.ItemSpec, p => p.Item.SpecificationModel);
        public string ItemSpec { get { return GetProperty(ItemSpecProperty); } }

        /// <summary>
        /// Goes two references deep, from Item to its Unit and then to the unit's Name.
        /// </summary>
        [ObjectModel.Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<InventoryInspectionDetail>.RegisterView(e => e.UnitName, p => p.Item.Unit.Name);
        public string UnitName { get { return GetProperty(UnitNameProperty); } }

        #endregion 物料信息

        #region 创建单绑定

        /// <summary>
        /// Reaches the ASN detail id through the onhand record's lot; nullable because the lot's
        /// AsnDetailId is nullable.
        /// </summary>
        public static readonly Property<double?> AsnDetailIdProperty = P<InventoryInspectionDetail>.RegisterView(e => e.AsnDetailId, p => p.LotLpnOnhand.Lot.AsnDetailId);
        public double? AsnDetailId { get { return GetProperty(AsnDetailIdProperty); } }
        #endregion

        #region 批次信息

        /// <summary>
        /// Id of the lot the onhand record currently points to, read from LotLpnOnhand.LotId;
        /// OldLotCode below gives that lot's code.
        /// </summary>
        [ObjectModel.Label("原物料批次号")]
        public static readonly Property<double> OldLotIdProperty = P<InventoryInspectionDetail>.RegisterView(e => e.OldLotId, e => e.LotLpnOnhand.LotId);
        public double OldLotId { get { return GetProperty(OldLotIdProperty); } }

        [ObjectModel.Label("原物料批次号")]
        public static readonly Property<string> OldLotCodeProperty = P<InventoryInspectionDetail>.RegisterView(e => e.OldLotCode, e => e.LotLpnOnhand.Lot.Code);
        public string OldLotCode { get { return GetProperty(OldLotCodeProperty); } }

        /// <summary>
        /// Supplier id taken from the onhand record's lot, nullable to match the lot's SupplierId.
        /// </summary>
        public static readonly Property<double?> SupplierIdProperty = P<InventoryInspectionDetail>.RegisterView(e => e.SupplierId, p => p.LotLpnOnhand.Lot.SupplierId);
        public double? SupplierId { get { return GetProperty(SupplierIdProperty); } }

        /// <summary>
        /// Current expiry date of the onhand record's lot, the original value that NewLotAtt02 is
        /// set against.
        /// </summary>
        [ObjectModel.Label("原失效日期")]
        public static readonly Property<DateTime?> OldLotAtt02Property = P<InventoryInspectionDetail>.RegisterView(e => e.OldLotAtt02, e => e.LotLpnOnhand.Lot.LotAtt02);
        public DateTime? OldLotAtt02 { get { return GetProperty(OldLotAtt02Property); } }

        /// <summary>
        /// Current recheck count of the lot, non-nullable here while NewLotAtt05 is nullable.
        /// </summary>
        [ObjectModel.Label("原复检次数")]
        public static readonly Property<decimal> OldLotAtt05Property = P<InventoryInspectionDetail>.RegisterView(e => e.OldLotAtt05, e => e.LotLpnOnhand.Lot.LotAtt05);
        public decimal OldLotAtt05 { get { return GetProperty(OldLotAtt05Property); } }

        /// <summary>
        /// Current state of the onhand record, the original value that OnhandState is set against.
        /// </summary>
        [ObjectModel.Label("原库存状态")]
        public static readonly Property<OnhandState> OldOnhandStateProperty = P<InventoryInspectionDetail>.RegisterView(e => e.OldOnhandState, e => e.LotLpnOnhand.State);
        public OnhandState OldOnhandState { get { return GetProperty(OldOnhandStateProperty); } }

        #endregion 批次信息

        #region 库存信息

        /// <summary>
        /// Read through the onhand record, so the value follows the record's AvailableQty rather
        /// than this line's Qty.
        /// </summary>
        [ObjectModel.Label("可用数量")]
        public static readonly Property<string> AvailableQtyProperty = P<InventoryInspectionDetail>.RegisterView(e => e.AvailableQty, e => e.LotLpnOnhand.AvailableQty);
        public string AvailableQty { get { return GetProperty(AvailableQtyProperty); } }

        [ObjectModel.Label("LPN")]
        public static readonly Property<string> LpnProperty = P<InventoryInspectionDetail>.RegisterView(e => e.Lpn, e => e.LotLpnOnhand.Lpn);
        public string Lpn { get { return GetProperty(LpnProperty); } }

        [ObjectModel.Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<InventoryInspectionDetail>.RegisterView(e => e.StorerCode, e => e.LotLpnOnhand.StorerCode);
        public string StorerCode { get { return GetProperty(StorerCodeProperty); } }

        [ObjectModel.Label("项目")]
        public static readonly Property<string> ProjectNoProperty = P<InventoryInspectionDetail>.RegisterView(e => e.ProjectNo, e => e.LotLpnOnhand.ProjectNo);
        public string ProjectNo { get { return GetProperty(ProjectNoProperty); } }

        [ObjectModel.Label("任务")]
        public static readonly Property<string> TaskNoProperty = P<InventoryInspectionDetail>.RegisterView(e => e.TaskNo, e => e.LotLpnOnhand.TaskNo);
        public string TaskNo { get { return GetProperty(TaskNoProperty); } }

        /// <summary>
        /// Location id of the onhand record; StorageLocationCode goes one step further to the
        /// location's Code.
        /// </summary>
        public static readonly Property<double> StorageLocationIdProperty = P<InventoryInspectionDetail>.RegisterView(e => e.StorageLocationId, e => e.LotLpnOnhand.StorageLocationId);
        public double StorageLocationId { get { return GetProperty(StorageLocationIdProperty); } }

        [ObjectModel.Label("库位")]
        public static readonly Property<string> StorageLocationCodeProperty = P<InventoryInspectionDetail>.RegisterView(e => e.StorageLocationCode, p => p.LotLpnOnhand.StorageLocation.Code);
        public string StorageLocationCode { get { return GetProperty(StorageLocationCodeProperty); } }

        #endregion 库存信息

        #region 库存报检单信息

        /// <summary>
        /// Bill number read from the parent InventoryInspection through the parent reference.
        /// </summary>
        [ObjectModel.Label("单据号")]
        public static readonly Property<string> InventoryInspNoProperty = P<InventoryInspectionDetail>.RegisterView(e => e.InventoryInspNo, p => p.InventoryInspection.No);
        public string InventoryInspNo { get { return GetProperty(InventoryInspNoProperty); } }

        #endregion 库存报检单信息


        #region 物料扩展属性

        /// <summary>
        /// Stored directly on the line rather than derived from Item; the configuration sets its
        /// column length to 2000.
        /// </summary>
        [ObjectModel.Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<InventoryInspectionDetail>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName { get { return GetProperty(ItemExtPropNameProperty); } set { this.SetProperty(ItemExtPropNameProperty, value); } }

        /// <summary>
        /// Stored on the line with a MaxLength attribute of 120; the configuration sets the column
        /// length to 480.
        /// </summary>
        [ObjectModel.Label("属性名")]
        [MaxLength(120)]
        public static readonly Property<string> ItemExtPropProperty = P<InventoryInspectionDetail>.Register(e => e.ItemExtProp);
        public string ItemExtProp { get { return GetProperty(ItemExtPropProperty); } set { this.SetProperty(ItemExtPropProperty, value); } }

        /// <summary>
        /// Read from Item.EnableExtendProperty through ItemId, so it reports whether the referenced
        /// item has extended properties switched on.
        /// </summary>
        [ObjectModel.Label("启用物料扩展属性")]
        [MaxLength(500)]
        public static readonly Property<bool> EnableExtProProperty = P<InventoryInspectionDetail>.RegisterView(e => e.EnableExtPro, p => p.Item.EnableExtendProperty);
        public bool EnableExtPro { get { return GetProperty(EnableExtProProperty); } }
        #endregion


        #endregion 从属属性

        #endregion Properties
    }
}
