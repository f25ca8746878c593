/*
 * Holds the search filters for fitting lists and runs the search. The constructor seeds CreateDate
 * with a custom DateRange. Text fields carry the item description and the serial number, while the
 * state and every reference id are nullable, so each filter can be left unset. Fetch resolves
 * FittingController from AppRuntime.Service and passes the whole criteria object to
 * QueryFittingList, whose result is returned as the fetched list.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using System;
using CYVIVO.Items;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.EMS.Fittings.Manages
{
    [Serializable]
    [QueryEntity]
    [Label("配件清单查询实体")]
    public class FittingManageCriteria : Criteria
    {
        /// <summary>
        /// 构造器
        /// </summary>
        public FittingManageCriteria()
        {
            // The range is created here so that CreateDate is not null when a new criteria object
            // is first used. Its type is set to Custom immediately, before anything reads it.
            CreateDate = new DateRange();
            CreateDate.DateRangeType = DateRangeType.Custom;
        }

        [Label("物料描述")]
        public static readonly Property<string> ItemDescriptionProperty = P<FittingManageCriteria>.Register(e => e.ItemDescription);
        /// <summary>
        /// 物料描述
        /// </summary>
        public string ItemDescription
        {
            get { return GetProperty(ItemDescriptionProperty); }
            set { this.SetProperty(ItemDescriptionProperty, value); }
        }

        /// <summary>
        /// The serial number filter is a plain string and matches the entity's FittingNo type.
        /// </summary>
        [Label("序列号")]
        public static readonly Property<string> FittingNoProperty = P<FittingManageCriteria>.Register(e => e.FittingNo);
        /// <summary>
        /// 序列号
        /// </summary>
        public string FittingNo
        {
            get { return GetProperty(FittingNoProperty); }
            set { this.SetProperty(FittingNoProperty, value); }
        }

        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<FittingManageCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }

        [Label("配件状态")]
        public static readonly Property<FittingState?> FittingStateProperty = P<FittingManageCriteria>.Register(e => e.FittingState);
        /// <summary>
        /// 配件状态
        /// </summary>
        public FittingState? FittingState
        {
            get { return GetProperty(FittingStateProperty); }
            set { this.SetProperty(FittingStateProperty, value); }
        }

        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<FittingManageCriteria>.RegisterRefId(e => e.ItemId);
        public static readonly RefEntityProperty<Item> ItemProperty = P<FittingManageCriteria>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料
        /// </summary>
        public double? ItemId
        {
            // The id is nullable and read through GetRefNullableId, whereas the entity's ItemId is
            // a non-nullable double.
            get { return GetRefNullableId(ItemIdProperty); }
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

        [Label("部门")]
        public static readonly IRefIdProperty OrganizationIdProperty = P<FittingManageCriteria>.RegisterRefId(e => e.OrganizationId);
        public static readonly RefEntityProperty<Enterprise> OrganizationProperty = P<FittingManageCriteria>.RegisterRef(e => e.Organization, OrganizationIdProperty);

        /// <summary>
        /// 部门
        /// </summary>
        public double? OrganizationId
        {
            get { return GetRefNullableId(OrganizationIdProperty); }
            set { SetRefId(OrganizationIdProperty, value); }
        }
        /// <summary>
        /// 部门
        /// </summary>
        public Enterprise Organization
        {
            get { return GetRefEntity(OrganizationProperty); }
            set { SetRefEntity(OrganizationProperty, value); }
        }

        [Label("购买供应商")]
        public static readonly IRefIdProperty BuySupplierIdProperty = P<FittingManageCriteria>.RegisterRefId(e => e.BuySupplierId);
        public static readonly RefEntityProperty<Supplier> BuySupplierProperty = P<FittingManageCriteria>.RegisterRef(e => e.BuySupplier, BuySupplierIdProperty);

        /// <summary>
        /// 购买供应商
        /// </summary>
        public double? BuySupplierId
        {
            // The purchase supplier filter is nullable here, even though the entity requires a
            // non-nullable BuySupplierId.
            get { return GetRefNullableId(BuySupplierIdProperty); }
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
        public static readonly IRefIdProperty RepairSupplierIdProperty = P<FittingManageCriteria>.RegisterRefId(e => e.RepairSupplierId);
        public static readonly RefEntityProperty<Supplier> RepairSupplierProperty = P<FittingManageCriteria>.RegisterRef(e => e.RepairSupplier, RepairSupplierIdProperty);
        /// <summary>
        /// 返修供应商
        /// </summary>
        public double? RepairSupplierId
        {
            // The repair supplier filter is nullable, matching the entity, where RepairSupplierId
            // is also nullable.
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

        /// <summary>
        /// 查询配件清单列表
        /// </summary>
        /// <returns></returns>
        protected override EntityList Fetch()
        {
            // The controller is resolved at call time and receives this instance, so every filter
            // set on the object reaches QueryFittingList together. Its EntityList is returned
            // unchanged.
            return AppRuntime.Service.Resolve<FittingController>().QueryFittingList(this);
        }
    }
}
