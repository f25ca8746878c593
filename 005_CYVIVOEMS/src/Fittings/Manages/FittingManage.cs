/*
 * Defines the fitting list root entity: a serial number, a state, a use count, and references to a
 * department, a purchase supplier, an optional repair supplier and an item. Each reference is
 * registered as two members: an id property, and an entity property bound to that id, so the raw
 * id and the linked entity share one registration. The remaining string properties are registered
 * as views over fields of those linked entities, giving codes, names and a description next to the
 * ids. FittingManageCriteria is declared as the query type for this entity, and FittingNo is its
 * display member.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using System;

namespace CYVIVO.EMS.Fittings.Manages
{
    /// <summary>
    /// 配件清单管理
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(FittingNo))]
    [ConditionQueryType(typeof(FittingManageCriteria))]
    [Label("配件清单管理")]
    public class FittingManage : DataEntity
    {
        /// <summary>
        /// Serial number. It is the display member and also the property that
        /// FittingManageNotDuplicateRule checks, so a second fitting with the same value is refused
        /// with that rule's message.
        /// </summary>
        [Label("序列号")]
        public static readonly Property<string> FittingNoProperty = P<FittingManage>.Register(e => e.FittingNo);
        /// <summary>
        /// 序列号
        /// </summary>
        public string FittingNo
        {
            get { return GetProperty(FittingNoProperty); }
            set { this.SetProperty(FittingNoProperty, value); }
        }

        [Label("部门")]
        public static readonly IRefIdProperty DepartmentIdProperty = P<FittingManage>.RegisterRefId(e => e.DepartmentId);
        /// <summary>
        /// The entity property is registered against DepartmentIdProperty, which pairs the
        /// Department reference with the DepartmentId declared above.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> DepartmentProperty = P<FittingManage>.RegisterRef(e => e.Department, DepartmentIdProperty);
        /// <summary>
        /// 部门
        /// </summary>
        public double DepartmentId
        {
            // The id is a plain double read through GetRefId, unlike RepairSupplierId, so the type
            // leaves no way to express a missing department.
            get { return GetRefId(DepartmentIdProperty); }
            set { SetRefId(DepartmentIdProperty, value); }
        }
        /// <summary>
        /// 部门
        /// </summary>
        public Enterprise Department
        {
            get { return GetRefEntity(DepartmentProperty); }
            set { SetRefEntity(DepartmentProperty, value); }
        }

        [Label("购买供应商")]
        public static readonly IRefIdProperty BuySupplierIdProperty = P<FittingManage>.RegisterRefId(e => e.BuySupplierId);
        /// <summary>
        /// Bound to BuySupplierIdProperty. Like the department, the purchase supplier id below is
        /// non-nullable.
        /// </summary>
        public static readonly RefEntityProperty<Supplier> BuySupplierProperty = P<FittingManage>.RegisterRef(e => e.BuySupplier, BuySupplierIdProperty);

        /// <summary>
        /// 购买供应商
        /// </summary>
        public double BuySupplierId
        {
            get { return GetRefId(BuySupplierIdProperty); }
            set { SetRefId(BuySupplierIdProperty, value); }
        }
        /// <summary>
        /// 购买供应商
        /// </summary>
        public Supplier BuySupplier
        {
            get { return GetRefEntity(BuySupplierProperty); }
            set { SetRefEntity(BuySupplierProperty, value); }
        }

        [Label("返修供应商")]
        public static readonly IRefIdProperty RepairSupplierIdProperty = P<FittingManage>.RegisterRefId(e => e.RepairSupplierId);
        public static readonly RefEntityProperty<Supplier> RepairSupplierProperty = P<FittingManage>.RegisterRef(e => e.RepairSupplier, RepairSupplierIdProperty);

        /// <summary>
        /// 返修供应商
        /// </summary>
        public double? RepairSupplierId
        {
            // The repair supplier id is nullable and is read with GetRefNullableId, so a fitting
            // may carry no repair supplier. Code that reads RepairSupplier, or the repair supplier
            // views further down, must allow for that empty reference.
            get { return GetRefNullableId(RepairSupplierIdProperty); }
            set { SetRefId(RepairSupplierIdProperty, value); }
        }
        /// <summary>
        /// 返修供应商
        /// </summary>
        public Supplier RepairSupplier
        {
            get { return GetRefEntity(RepairSupplierProperty); }
            set { SetRefEntity(RepairSupplierProperty, value); }
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<FittingManage>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// The item reference follows the same id and entity pairing. The three item views below
        /// read through this link.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<FittingManage>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("配件状态")]
        public static readonly Property<FittingState> FittingStateProperty = P<FittingManage>.Register(e => e.FittingState);
        /// <summary>
        /// 配件状态
        /// </summary>
        public FittingState FittingState
        {
            get { return GetProperty(FittingStateProperty); }
            set { this.SetProperty(FittingStateProperty, value); }
        }

        /// <summary>
        /// The use count is stored as a double rather than an integer type.
        /// </summary>
        [Label("走刀次数")]
        public static readonly Property<double> UseTimesProperty = P<FittingManage>.Register(e => e.UseTimes);
        /// <summary>
        /// 走刀次数
        /// </summary>
        public double UseTimes
        {
            get { return GetProperty(UseTimesProperty); }
            set { this.SetProperty(UseTimesProperty, value); }
        }

        /// <summary>
        /// This is a view property. Its second lambda takes the value from BuySupplier.Code, so it
        /// is tied to the purchase supplier reference rather than registered as an independent
        /// field.
        /// </summary>
        [Label("购买供应商编码")]
        public static readonly Property<string> BuySupplierCodeProperty = P<FittingManage>.RegisterView(e => e.BuySupplierCode, p => p.BuySupplier.Code);
        public string BuySupplierCode
        {
            get { return GetProperty(BuySupplierCodeProperty); }
            set { this.SetProperty(BuySupplierCodeProperty, value); }
        }

        /// <summary>
        /// This view is registered on the path BuySupplier.Name, through the same reference as
        /// BuySupplierCode.
        /// </summary>
        [Label("购买供应商名称")]
        public static readonly Property<string> BuySupplierNameProperty = P<FittingManage>.RegisterView(e => e.BuySupplierName, p => p.BuySupplier.Name);
        public string BuySupplierName
        {
            get { return GetProperty(BuySupplierNameProperty); }
            set { this.SetProperty(BuySupplierNameProperty, value); }
        }

        /// <summary>
        /// Both repair supplier views pass through RepairSupplier. That reference may be absent,
        /// because RepairSupplierId is nullable.
        /// </summary>
        [Label("返修供应商编码")]
        public static readonly Property<string> RepairSupplierCodeProperty = P<FittingManage>.RegisterView(e => e.RepairSupplierCode, p => p.RepairSupplier.Code);
        public string RepairSupplierCode
        {
            get { return GetProperty(RepairSupplierCodeProperty); }
            set { this.SetProperty(RepairSupplierCodeProperty, value); }
        }

        [Label("返修供应商名称")]
        public static readonly Property<string> RepairSupplierNameProperty = P<FittingManage>.RegisterView(e => e.RepairSupplierName, p => p.RepairSupplier.Name);
        public string RepairSupplierName
        {
            get { return GetProperty(RepairSupplierNameProperty); }
            set { this.SetProperty(RepairSupplierNameProperty, value); }
        }

        /// <summary>
        /// The item views read Code, Description and Name from the linked Item, each through its
        /// own registered path.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<FittingManage>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料描述")]
        public static readonly Property<string> ItemDescriptionProperty = P<FittingManage>.RegisterView(e => e.ItemDescription, p => p.Item.Description);
        public string ItemDescription
        {
            get { return GetProperty(ItemDescriptionProperty); }
            set { this.SetProperty(ItemDescriptionProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<FittingManage>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// The department has a code view only, with no matching name view on this entity.
        /// </summary>
        [Label("部门编码")]
        public static readonly Property<string> DepartmentCodeProperty = P<FittingManage>.RegisterView(e => e.DepartmentCode, p => p.Department.Code);
        public string DepartmentCode
        {
            get { return GetProperty(DepartmentCodeProperty); }
            set { this.SetProperty(DepartmentCodeProperty, value); }
        }
    }
}
