/*
 * Declares a row model for lend document lines and the query criteria that load it.
 * InvLendDetailViewModel holds flat copies of line, item, lot, location, LPN and quantity values
 * as plain registered properties, so the item fields are not derived from a reference and whoever
 * builds the rows must fill them. Its ConditionQueryType attribute names
 * InvLendDetailViewModelCriteria as its query type. When the criteria's Fetch runs, it resolves
 * InventoryLendController from AppRuntime.Service and passes itself to GetInvLendDetailViewModels,
 * which returns the list of rows.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.INV.BorrowLend;
using CYVIVO.MetaModel;
using CYVIVO.Inventory.Commom;
using CYVIVO.Warehouses;
using CYVIVO.Services;

namespace CYVIVO.WMS.INV.BorrowLend.ViewModels
{
    /// <summary>
    /// 借货管理明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [LabelAttribute("借货管理明细")]
    [ConditionQueryType(typeof(InvLendDetailViewModelCriteria))]
    public class InvLendDetailViewModel : ViewModel
    {
        #region 固有属性

        /// <summary>
        /// 借货单行Id
        /// </summary>
        [Required]
        [LabelAttribute("借货单行ID")]
        public static readonly Property<Double> LendDetailIdProperty = P<InvLendDetailViewModel>.Register(e => e.LendDetailId);
        /// <summary>
        /// 借货单行Id
        /// </summary>
        public Double LendDetailId
        {
            // Line key held as a Double, the same type used for the reference keys in this file;
            // the registration carries a Required attribute.
            get { return GetProperty(LendDetailIdProperty); }
            set { SetProperty(LendDetailIdProperty, value); }
        }

        /// <summary>
        /// 借出单行号
        /// </summary>
        [LabelAttribute("借出单行号")]
        public static readonly Property<String> LineNoProperty = P<InvLendDetailViewModel>.Register(e => e.LineNo);
        /// <summary>
        /// Line number held as a String, not as a number.
        /// </summary>
        public String LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// 物料Id
        /// </summary>
        public static readonly Property<Double> ItemIdProperty = P<InvLendDetailViewModel>.Register(e => e.ItemId);
        /// <summary>
        /// Plain Double copy of the item key, registered with Register rather than RegisterRefId,
        /// so no Item entity is resolved from it; the code, name, specification and unit fields
        /// below are separate copies that must be filled along with it.
        /// </summary>
        public Double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [LabelAttribute("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<InvLendDetailViewModel>.Register(e => e.ItemCode);
        public String ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [LabelAttribute("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<InvLendDetailViewModel>.Register(e => e.ItemName);
        public String ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [LabelAttribute("规格型号")]
        public static readonly Property<String> ItemSpecificationModelProperty = P<InvLendDetailViewModel>.Register(e => e.ItemSpecificationModel);
        public String ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [LabelAttribute("单位")]
        public static readonly Property<String> ItemUnitNameProperty = P<InvLendDetailViewModel>.Register(e => e.ItemUnitName);
        public String ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
            set { SetProperty(ItemUnitNameProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [LabelAttribute("物料扩展属性")]
        public static readonly Property<String> ItemExtPropProperty = P<InvLendDetailViewModel>.Register(e => e.ItemExtProp);
        /// <summary>
        /// Extension value and its display name are two separate strings, the same pair that
        /// LendRequire stores as ItemExtProp and ItemExtPropName.
        /// </summary>
        public String ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 物料属性名
        /// </summary>
        [LabelAttribute("物料扩展属性")]
        public static readonly Property<String> ItemExtPropNameProperty = P<InvLendDetailViewModel>.Register(e => e.ItemExtPropName);
        public String ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        #region 批次


        /// <summary>
        /// 批次Id
        /// </summary>
        [LabelAttribute("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<InvLendDetailViewModel>.RegisterRefId(e => e.LotId, ReferenceType.Association);
        /// <summary>
        /// 批次Id
        /// </summary>
        public Double? LotId
        {
            // Lot is optional: the key is nullable and goes through
            // GetRefNullableId/SetRefNullableId, so a line without a lot holds null and not 0.
            get { return (double?)GetRefNullableId(LotIdProperty); }
            set { SetRefNullableId(LotIdProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        public static readonly RefEntityProperty<Lot> LotProperty = P<InvLendDetailViewModel>.RegisterRef(e => e.Lot, LotIdProperty);
        /// <summary>
        /// Lot entity resolved from LotId; LotCode below is a separate string and is not read from
        /// this entity.
        /// </summary>
        public Lot Lot
        {
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }

        /// <summary>
        /// 批次号
        /// </summary>
        [LabelAttribute("批次号")]
        public static readonly Property<String> LotCodeProperty = P<InvLendDetailViewModel>.Register(e => e.LotCode);
        public String LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        #endregion

        #region 库位

        /// <summary>
        /// 库位Id
        /// </summary>
        [LabelAttribute("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<InvLendDetailViewModel>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Association);
        /// <summary>
        /// Unlike LotId, the location key is non-nullable and uses GetRefId, so this row type
        /// cannot hold a missing location.
        /// </summary>
        public Double StorageLocationId
        {
            get { return (double)GetRefId(StorageLocationIdProperty); }
            set { SetRefId(StorageLocationIdProperty, value); }
        }

        /// <summary>
        /// 库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<InvLendDetailViewModel>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        /// <summary>
        /// Location entity resolved from StorageLocationId, with StorageLocationCode kept as
        /// separate text.
        /// </summary>
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity<StorageLocation>(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// 库位编码
        /// </summary>
        [LabelAttribute("库位编码")]
        public static readonly Property<String> StorageLocationCodeProperty = P<InvLendDetailViewModel>.Register(e => e.StorageLocationCode);
        public String StorageLocationCode
        {
            get { return GetProperty(StorageLocationCodeProperty); }
            set { SetProperty(StorageLocationCodeProperty, value); }
        }

        #endregion

        /// <summary>
        /// Lpn Code
        /// </summary>
        [LabelAttribute("LPN")]
        public static readonly Property<String> LpnProperty = P<InvLendDetailViewModel>.Register(e => e.Lpn);
        /// <summary>
        /// LPN is held only as its code string, with no reference to an entity.
        /// </summary>
        public String Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [LabelAttribute("借出数量")]
        [Required]
        public static readonly Property<Decimal> QtyProperty = P<InvLendDetailViewModel>.Register(e => e.Qty);
        /// <summary>
        /// Lent quantity, marked Required; ReturnQty below holds the returned amount as a separate
        /// value.
        /// </summary>
        public Decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 预计返还日期
        /// </summary>
        [LabelAttribute("预计返还日期")]
        [Required]
        public static readonly Property<DateTime?> ExpectReturnDateProperty = P<InvLendDetailViewModel>.Register(e => e.ExpectReturnDate);
        /// <summary>
        /// Nullable DateTime with a Required attribute: the property itself can hold no date, and
        /// the attribute marks it as mandatory for validation.
        /// </summary>
        public DateTime? ExpectReturnDate
        {
            get { return GetProperty(ExpectReturnDateProperty); }
            set { SetProperty(ExpectReturnDateProperty, value); }
        }

        /// <summary>
        /// 已返还数量
        /// </summary>
        [LabelAttribute("已返还数量")]
        public static readonly Property<Decimal> ReturnQtyProperty = P<InvLendDetailViewModel>.Register(e => e.ReturnQty);
        /// <summary>
        /// Quantity already returned, stored as a plain value and not computed in this class.
        /// </summary>
        public Decimal ReturnQty
        {
            get { return GetProperty(ReturnQtyProperty); }
            set { SetProperty(ReturnQtyProperty, value); }
        }

        #endregion
  
    }




    #region 查询的准备
    /// <summary>
    /// Query entity named by InvLendDetailViewModel's ConditionQueryType attribute; its Fetch loads
    /// those rows.
    /// </summary>
    [QueryEntity]
    [Serializable]
    public class InvLendDetailViewModelCriteria : Criteria
    {
        /// <summary>
        /// Warehouse filter held as a plain Double, with no label and no reference registration,
        /// unlike the location filter.
        /// </summary>
        public static readonly Property<Double> WarehouseIdProperty = P<InvLendDetailViewModelCriteria>.Register(e => e.WarehouseId);
        public Double WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }


        /// <summary>
        /// 借货单号
        /// </summary>
        [LabelAttribute("借出单号")]
        public static readonly Property<String> InvLendNoProperty = P<InvLendDetailViewModelCriteria>.Register(e => e.InvLendNo);
        public String InvLendNo
        {
            get { return GetProperty(InvLendNoProperty); }
            set { SetProperty(InvLendNoProperty, value); }
        }


        /// <summary>
        /// 物料编码
        /// </summary>
        [LabelAttribute("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<InvLendDetailViewModelCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// Item filter by code string, not by item key.
        /// </summary>
        public String ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 库位Id
        /// </summary>
        [LabelAttribute("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<InvLendDetailViewModelCriteria>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Association);
        /// <summary>
        /// Location filter is nullable here, unlike the non-nullable StorageLocationId on the row
        /// model, so a query can leave the location unset.
        /// </summary>
        public Double? StorageLocationId
        {
            get { return (double?)GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }

        /// <summary>
        /// 库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<InvLendDetailViewModelCriteria>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        /// <summary>
        /// Location entity resolved from the nullable StorageLocationId; StorageLocationCode below
        /// is a separate text filter.
        /// </summary>
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// 库位编码
        /// </summary>
        [LabelAttribute("库位编码")]
        public static readonly Property<String> StorageLocationCodeProperty = P<InvLendDetailViewModelCriteria>.Register(e => e.StorageLocationCode);
        public String StorageLocationCode
        {
            get { return GetProperty(StorageLocationCodeProperty); }
            set { SetProperty(StorageLocationCodeProperty, value); }
        }

        /// <summary>
        /// 批次号
        /// </summary>
        [LabelAttribute("批次号")]
        public static readonly Property<String> LotCodeProperty = P<InvLendDetailViewModelCriteria>.Register(e => e.LotCode);
        /// <summary>
        /// Lot filter by code text; the criteria pass it on as is, and how an empty value is
        /// matched is decided in GetInvLendDetailViewModels.
        /// </summary>
        public String LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// LPN编码
        /// </summary>
        [LabelAttribute("LPN")]
        public static readonly Property<String> LpnProperty = P<InvLendDetailViewModelCriteria>.Register(e => e.Lpn);
        public String Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }


        /// <summary>
        /// Load hook for the criteria: returns the EntityList produced by the controller without
        /// changing it.
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves the controller from the service container on each call and passes this
            // criteria object, so all the filter properties above reach the query as one argument.
            return AppRuntime.Service.Resolve<InventoryLendController>().GetInvLendDetailViewModels(this);
        }
    }
    #endregion

}
