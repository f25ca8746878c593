/*
 * Models one line of an inventory adjustment document as a domain entity, with its table mapping
 * and an equality comparer for grouping lines. Each value sits behind a static, registered
 * property descriptor and is read and written through GetProperty/SetProperty instead of a backing
 * field. References pair an id descriptor with an entity descriptor. View properties read fields
 * off the referenced item, lot, location, executor and parent adjustment instead of storing their
 * own copies. InventoryAdjustDetailConfig maps the registered properties to the INV_ADJUST_DTL
 * table. InventoryAdjustDetailComparer treats two lines as the same stock position when seven
 * identifying fields match.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// Declared as a child entity and displayed by its LineNo. The link to its parent is
    /// InventoryAdjustIdProperty, registered further down with ReferenceType.Parent.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("明细")]
    [DisplayMember(nameof(InventoryAdjustDetail.LineNo))]
    public class InventoryAdjustDetail : BaseBillDetail
    {
        /// <summary>
        /// Every stored field follows one pattern: a static descriptor registered against a lambda
        /// that names the CLR property, plus an instance property that delegates to
        /// GetProperty/SetProperty with that descriptor. Lpn is one of the seven fields the
        /// comparer uses to decide whether two lines address the same stock.
        /// </summary>
        [Label("LPN")]
        public static readonly CYVIVO.Domain.Property<string> LpnProperty =
            P<InventoryAdjustDetail>.Register(e => e.Lpn);
        /// <summary>
        /// 物料批次信息
        /// </summary>
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }
        /// <summary>
        /// ProjectNo also takes part in comparer equality and hashing. TaskNo, registered next,
        /// does not.
        /// </summary>
        [Label("项目")]
        public static readonly CYVIVO.Domain.Property<string> ProjectNoProperty =
            P<InventoryAdjustDetail>.Register(e => e.ProjectNo);
        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }
        [Label("任务号")]
        public static readonly CYVIVO.Domain.Property<string> TaskNoProperty =
            P<InventoryAdjustDetail>.Register(e => e.TaskNo);
        /// <summary>
        /// 任务号集合
        /// </summary>
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }
        /// <summary>
        /// Qty, ActualQty and AdjustQty are nullable decimals, so a line can carry no quantity at
        /// all. Any code that sums or subtracts them has to handle null.
        /// </summary>
        [Label("现有量")]
        public static readonly CYVIVO.Domain.Property<decimal?> QtyProperty =
              P<InventoryAdjustDetail>.Register(e => e.Qty);
        /// <summary>
        /// 现有量
        /// </summary>
        public decimal? Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// The MinValue(0) constraint sits only on the actual counted quantity. Qty and AdjustQty
        /// carry no such attribute here.
        /// </summary>
        [MinValue(0)]    
        [Label("实际数量")]
        public static readonly CYVIVO.Domain.Property<decimal?> ActualQtyProperty =
               P<InventoryAdjustDetail>.Register(e => e.ActualQty);
        /// <summary>
        /// 实际数量
        /// </summary>
        public decimal? ActualQty
        {
            get { return GetProperty(ActualQtyProperty); }
            set { SetProperty(ActualQtyProperty, value); }
        }
        [Label("调整数量")]
        public static readonly CYVIVO.Domain.Property<decimal?> AdjustQtyProperty =
               P<InventoryAdjustDetail>.Register(e => e.AdjustQty);
        /// <summary>
        /// 调整数量
        /// </summary>
        public decimal? AdjustQty
        {
            get { return GetProperty(AdjustQtyProperty); }
            set { SetProperty(AdjustQtyProperty, value); }
        }
        /// <summary>
        /// StorerCode is another field compared by InventoryAdjustDetailComparer.
        /// </summary>
        [Label("货主编码")]
        public static readonly CYVIVO.Domain.Property<string> StorerCodeProperty =
               P<InventoryAdjustDetail>.Register(e => e.StorerCode);
        /// <summary>
        /// 货主编码
        /// </summary>
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }
        /// <summary>
        /// A reference is declared with two descriptors. RegisterRefId holds the key, and
        /// RegisterRef builds the entity descriptor on top of it, linking LotId and Lot.
        /// </summary>
        [Label("批次")]
        public static readonly CYVIVO.Domain.IRefIdProperty LotIdProperty =
               P<InventoryAdjustDetail>.RegisterRefId(e => e.LotId);
        public static readonly RefEntityProperty<Lot> LotProperty =
            P<InventoryAdjustDetail>.RegisterRef<Lot>(e => e.Lot, LotIdProperty);
        /// <summary>
        /// The key is cast straight to a non-nullable double from GetRefId, unlike ExecutorById
        /// further down, which uses the nullable accessors.
        /// </summary>
        public double LotId { get { return (double)GetRefId(LotIdProperty); } set { SetRefId(LotIdProperty, value); } }
        /// <summary>
        /// 批次
        /// </summary>
        public Lot Lot { get { return GetRefEntity(LotProperty); } set { SetRefEntity(LotProperty, value); } }
        /// <summary>
        /// AdjustState records the status of this individual line.
        /// </summary>
        [Label("行状态")]
        public static readonly CYVIVO.Domain.Property<AdjustState> AdjustStateProperty =
               P<InventoryAdjustDetail>.Register(e => e.AdjustState);
        /// <summary>
        /// 行状态
        /// </summary>
        public AdjustState AdjustState
        {
            get { return GetProperty(AdjustStateProperty); }
            set { SetProperty(AdjustStateProperty, value); }
        }
        [Label("物料编码")]
        public static readonly CYVIVO.Domain.IRefIdProperty ItemIdProperty =
               P<InventoryAdjustDetail>.RegisterRefId(e => e.ItemId);
        public static readonly RefEntityProperty<Items.Item> ItemProperty =
            P<InventoryAdjustDetail>.RegisterRef<Items.Item>(e => e.Item, ItemIdProperty);
        /// <summary>
        /// ItemId is the first term compared in both Equals and GetHashCode of the comparer below.
        /// </summary>
        public double ItemId { get { return (double)GetRefId(ItemIdProperty); } set { SetRefId(ItemIdProperty, value); } }
        /// <summary>
        /// 物料编码
        /// </summary>
        public Items.Item Item { get { return GetRefEntity(ItemProperty); } set { SetRefEntity(ItemProperty, value); } }
        /// <summary>
        /// The storage location key is part of the comparer's identity, so the same item and lot in
        /// two locations stay separate lines.
        /// </summary>
        [Label("库位")]
        public static readonly CYVIVO.Domain.IRefIdProperty StorageLocationIdProperty =
               P<InventoryAdjustDetail>.RegisterRefId(e => e.StorageLocationId);
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty =
            P<InventoryAdjustDetail>.RegisterRef<StorageLocation>(e => e.StorageLocation, StorageLocationIdProperty);
        public double StorageLocationId { get { return (double)GetRefId(StorageLocationIdProperty); } set { SetRefId(StorageLocationIdProperty, value); } }
        /// <summary>
        /// 库位
        /// </summary>
        public StorageLocation StorageLocation { get { return GetRefEntity(StorageLocationProperty); } set { SetRefEntity(StorageLocationProperty, value); } }
        [Label("执行时间")]
        public static readonly CYVIVO.Domain.Property<DateTime?> ExecutDateProperty =
             P<InventoryAdjustDetail>.Register(e => e.ExecutDate);
        /// <summary>
        /// 执行时间
        /// </summary>
        public DateTime? ExecutDate
        {
            get { return GetProperty(ExecutDateProperty); }
            set { SetProperty(ExecutDateProperty, value); }
        }
        [Label("执行人")]
        public static readonly CYVIVO.Domain.IRefIdProperty ExecutorByIdProperty =
               P<InventoryAdjustDetail>.RegisterRefId(e => e.ExecutorById);
        public static readonly RefEntityProperty<Employee> ExecutorByProperty =
            P<InventoryAdjustDetail>.RegisterRef<Employee>(e => e.ExecutorBy, ExecutorByIdProperty);
        /// <summary>
        /// ExecutorById goes through GetRefNullableId and double?, so a line may have no executor
        /// recorded.
        /// </summary>
        public double? ExecutorById { get { return (double?)GetRefNullableId(ExecutorByIdProperty); } set { SetRefNullableId(ExecutorByIdProperty, value); } }
        /// <summary>
        /// 执行人
        /// </summary>
        public Employee ExecutorBy { get { return GetRefEntity(ExecutorByProperty); } set { SetRefEntity(ExecutorByProperty, value); } }
        /// <summary>
        /// Registered with ReferenceType.Parent, this key ties the line to its InventoryAdjust
        /// header. InvAdjustNo, InvAdjustSourceType, InvAdjustWarehouseId, WarehouseCode and
        /// OrderType are all read through this reference.
        /// </summary>
        [Label("库存调整")]
        public static readonly CYVIVO.Domain.IRefIdProperty InventoryAdjustIdProperty =
               P<InventoryAdjustDetail>.RegisterRefId(e => e.InventoryAdjustId, ReferenceType.Parent);
        public static readonly RefEntityProperty<InventoryAdjust> InventoryAdjustProperty =
            P<InventoryAdjustDetail>.RegisterRef<InventoryAdjust>(e => e.InventoryAdjust, InventoryAdjustIdProperty);
        public double InventoryAdjustId { get { return (double)GetRefId(InventoryAdjustIdProperty); } set { SetRefId(InventoryAdjustIdProperty, value); } }
        /// <summary>
        /// 库存调整
        /// </summary>
        public InventoryAdjust InventoryAdjust { get { return GetRefEntity(InventoryAdjustProperty); } set { SetRefEntity(InventoryAdjustProperty, value); } }
        /// <summary>
        /// OnhandState is the seventh identity field in the comparer, so lines that differ only in
        /// stock state are kept apart.
        /// </summary>
        [Label("库存状态")]
        public static readonly CYVIVO.Domain.Property<OnhandState> OnhandStateProperty =
             P<InventoryAdjustDetail>.Register(e => e.OnhandState);
        /// <summary>
        /// 库存状态
        /// </summary>
        public OnhandState OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }
        [Label("物料扩展属性")]
        [MaxLength(500)]
        public static readonly CYVIVO.Domain.Property<string> ItemExtPropNameProperty =
             P<InventoryAdjustDetail>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        [Label("属性名")]
        [MaxLength(120)]
        public static readonly CYVIVO.Domain.Property<string> ItemExtPropProperty =
             P<InventoryAdjustDetail>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }
        [Label("备注")]
        [MaxLength(2000)]
        public static readonly CYVIVO.Domain.Property<string> RemarkProperty =
             P<InventoryAdjustDetail>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
     
        /// <summary>
        /// RegisterView defines a value taken from a path on a referenced entity, here Item.Code.
        /// This one exposes only a getter, so it can't be assigned on the line.
        /// </summary>
        [Label("物料编码")]
        public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty =
            P<InventoryAdjustDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }
        [Label("物料名称")]
        public static readonly CYVIVO.Domain.Property<string> ItemNameProperty =
            P<InventoryAdjustDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        [Label("规格型号")]
        public static readonly CYVIVO.Domain.Property<string> ItemSpecificationModelProperty =
            P<InventoryAdjustDetail>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }
        [Label("单位")]
        public static readonly CYVIVO.Domain.Property<string> ItemUnitNameProperty =
             P<InventoryAdjustDetail>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }
        /// <summary>
        /// EnableExtPro mirrors the item's EnableExtendProperty flag, read through the Item
        /// reference like the other item views.
        /// </summary>
        [Label("启用物料扩展属性")]
        public static readonly CYVIVO.Domain.Property<bool> EnableExtProProperty =
             P<InventoryAdjustDetail>.RegisterView(e => e.EnableExtPro, p => p.Item.EnableExtendProperty);
        /// <summary>
        /// 启用扩展属性
        /// </summary>
        public bool EnableExtPro
        {
            get { return GetProperty(EnableExtProProperty); }
        }
        /// <summary>
        /// LotCode is read from Lot.Code and carries no Label attribute, unlike most view
        /// properties here.
        /// </summary>
        public static readonly CYVIVO.Domain.Property<string> LotCodeProperty =
            P<InventoryAdjustDetail>.RegisterView(e => e.LotCode, p => p.Lot.Code);
        /// <summary>
        /// 批次号
        /// </summary>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }
        /// <summary>
        /// The adjustment number comes from the parent header's No, reached through
        /// InventoryAdjust.
        /// </summary>
        [Label("库存调整单号")]
        public static readonly CYVIVO.Domain.Property<string> InvAdjustNoProperty =
            P<InventoryAdjustDetail>.RegisterView(e => e.InvAdjustNo, p => p.InventoryAdjust.No);
        /// <summary>
        /// 库存调整单号
        /// </summary>
        public string InvAdjustNo
        {
            get { return GetProperty(InvAdjustNoProperty); }
        }
        [Label("执行人名称")]
        public static readonly CYVIVO.Domain.Property<string> ExecutorByNameProperty =
             P<InventoryAdjustDetail>.RegisterView(e => e.ExecutorByName, p => p.ExecutorBy.Name);
        /// <summary>
        /// 执行人名称
        /// </summary>
        public string ExecutorByName
        {
            get { return GetProperty(ExecutorByNameProperty); }
        }
        /// <summary>
        /// The source type is read from the parent header rather than stored on the line.
        /// </summary>
        public static readonly CYVIVO.Domain.Property<int> InvAdjustSourceTypeProperty =
             P<InventoryAdjustDetail>.RegisterView(e => e.InvAdjustSourceType, p => p.InventoryAdjust.SourceType);
        /// <summary>
        /// 单据来源
        /// </summary>
        public int InvAdjustSourceType
        {
            get { return GetProperty(InvAdjustSourceTypeProperty); }
        }
        /// <summary>
        /// The warehouse key is read from the header's WarehouseId, so every line of one adjustment
        /// reports the same warehouse.
        /// </summary>
        public static readonly CYVIVO.Domain.Property<double> InvAdjustWarehouseIdProperty =
              P<InventoryAdjustDetail>.RegisterView(e => e.InvAdjustWarehouseId, p => p.InventoryAdjust.WarehouseId);
        /// <summary>
        /// 仓库
        /// </summary>
        public double InvAdjustWarehouseId
        {
            get { return GetProperty(InvAdjustWarehouseIdProperty); }
        }
        /// <summary>
        /// Reads across two references, the header and then its Warehouse, to reach the warehouse
        /// code.
        /// </summary>
        [Label("仓库编码")]
        public static readonly CYVIVO.Domain.Property<string> WarehouseCodeProperty =
            P<InventoryAdjustDetail>.RegisterView(e => e.WarehouseCode, p => p.InventoryAdjust.Warehouse.Code);
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }
        /// <summary>
        /// StorageLocationName and StorageLocationCode are views on StorageLocation but, unlike
        /// ItemCode, declare setters as well, as LotCode does.
        /// </summary>
        [Label("库位名称")]
        public static readonly CYVIVO.Domain.Property<string> StorageLocationNameProperty =
            P<InventoryAdjustDetail>.RegisterView(e => e.StorageLocationName, p => p.StorageLocation.Name);
        /// <summary>
        /// 目标库位名称
        /// </summary>
        public string StorageLocationName
        {
            get { return GetProperty(StorageLocationNameProperty); }
            set { SetProperty(StorageLocationNameProperty, value); }
        }
        [Label("库位编码")]
        public static readonly CYVIVO.Domain.Property<string> StorageLocationCodeProperty =
           P<InventoryAdjustDetail>.RegisterView(e => e.StorageLocationCode, p => p.StorageLocation.Code);
        /// <summary>
        /// 库位编码
        /// </summary>
        public string StorageLocationCode
        {
            get { return GetProperty(StorageLocationCodeProperty); }
            set { SetProperty(StorageLocationCodeProperty, value); }
        }
        /// <summary>
        /// IsAutomatedStorage and LibraryType both come from the referenced StorageLocation through
        /// the same view mechanism.
        /// </summary>
        [Label("是否立库")]
        public static readonly CYVIVO.Domain.Property<bool> IsAutomatedStorageProperty =
            P<InventoryAdjustDetail>.RegisterView(e => e.IsAutomatedStorage, p => p.StorageLocation.IsAutomatedStorage);
        /// <summary>
        /// 是否立体库
        /// </summary>
        public bool IsAutomatedStorage
        {
            get { return GetProperty(IsAutomatedStorageProperty); }
        }
        [Label("库位类型")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.Warehouses.LibraryType> LibraryTypeProperty =
           P<InventoryAdjustDetail>.RegisterView(e => e.LibraryType, p => p.StorageLocation.LibraryType);
        /// <summary>
        /// 库位类型
        /// </summary>
        public CYVIVO.Warehouses.LibraryType LibraryType
        {
            get { return GetProperty(LibraryTypeProperty); }
        }
        /// <summary>
        /// The document type is read from the parent header's OrderType.
        /// </summary>
        [Label("属性名")]
        public static readonly CYVIVO.Domain.Property<OrderType> OrderTypeProperty =
            P<InventoryAdjustDetail>.RegisterView(e => e.OrderType, p => p.InventoryAdjust.OrderType);
        /// <summary>
        /// 单据类型
        /// </summary>
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }

        }
        /// <summary>
        /// Reads across two references, the item and then its ItemManager, to reach the manager's
        /// name.
        /// </summary>
        [Label("物料负责人")]
        public static readonly CYVIVO.Domain.Property<string> ItemManagerNameProperty =
            P<InventoryAdjustDetail>.RegisterView(e => e.ItemManagerName, p => p.Item.ItemManager.Name);
        /// <summary>
        /// 物料负责人
        /// </summary>
        public string ItemManagerName
        {
            get { return GetProperty(ItemManagerNameProperty); }
        }
    }
    /// <summary>
    /// Supplies persistence metadata for the detail entity through the EntityConfig base.
    /// </summary>
    internal class InventoryAdjustDetailConfig : EntityConfig<InventoryAdjustDetail>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the registered properties to columns of INV_ADJUST_DTL. The
            // Property(...) calls that follow then adjust individual columns of that mapping.
            Meta.MapTable("INV_ADJUST_DTL")
                .MapAllProperties();
            // These column widths are set apart from the MaxLength attributes and are larger than
            // them. ItemExtProp is 480 against 120, ItemExtPropName is 2000 against 500, and
            // Remark is 4000 against 2000.
            Meta.Property(p => p.ItemExtProp)
                .ColumnMeta.HasLength(480);
            Meta.Property(p => p.ItemExtPropName)
                .ColumnMeta.HasLength(2000);
            Meta.Property(p => p.Remark)
                .ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
    //是否存在相同项目
    public class InventoryAdjustDetailComparer : IEqualityComparer<InventoryAdjustDetail>
    {
        /// <summary>
        /// Two lines are equal when ItemId, LotId, StorageLocationId, Lpn, StorerCode, ProjectNo
        /// and OnhandState all match. Quantities, TaskNo, extended properties and remarks are
        /// ignored. For example, two lines for item 5, lot 7, location 9 with identical strings and
        /// state compare equal even if one has ActualQty 3 and the other 8.
        /// </summary>
        public bool Equals(InventoryAdjustDetail x, InventoryAdjustDetail y)
        {
            // A null on either side yields false, including the case where both arguments are
            // null.
            if (x == null || y == null)
            {
                return false;
            }
            else if (x.ItemId == y.ItemId && x.LotId == y.LotId && x.StorageLocationId == y.StorageLocationId
                && x.Lpn == y.Lpn && x.StorerCode == y.StorerCode && x.ProjectNo == y.ProjectNo && x.OnhandState == y.OnhandState)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns 0 for a null line; otherwise it hashes exactly the seven fields that Equals
        /// compares.
        /// </summary>
        public int GetHashCode(InventoryAdjustDetail obj)
        {
            if (obj == null)
            {
                return 0;
            }
            // Null and empty strings are folded to string.Empty before hashing, so GetHashCode is
            // never called on a null string. Equals compares with ==, so a null Lpn and an empty
            // Lpn hash alike but still compare unequal.
            var lpn = obj.Lpn.IsNullOrEmpty() ? string.Empty : obj.Lpn;
            var storerCode = obj.StorerCode.IsNullOrEmpty() ? string.Empty : obj.StorerCode;
            var projectNo = obj.ProjectNo.IsNullOrEmpty() ? string.Empty : obj.ProjectNo;
            // The seven hashes are combined with XOR, which ignores order and cancels equal terms.
            // For example, with ItemId 5 and LotId 5 both double hashes are identical and XOR to
            // 0, so such lines share buckets more often. They are still told apart by Equals.
            return obj.ItemId.GetHashCode() ^ obj.LotId.GetHashCode() ^ lpn.GetHashCode()
                ^ obj.StorageLocationId.GetHashCode() ^ storerCode.GetHashCode()
               ^ projectNo.GetHashCode() ^ obj.OnhandState.GetHashCode();
        }
    }
}
