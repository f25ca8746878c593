/*
 * Models a return bill for lent goods as a root entity built on BaseBill. Plain values such as the
 * lend bill number, the return date and the people involved are held through Property descriptors.
 * Links to a transaction, a warehouse and a department are held through paired id and entity
 * descriptors, and line items and serial numbers through two child lists. Every accessor reads and
 * writes through a static descriptor registered on P<InventoryReturn>, so the descriptor, not a
 * backing field, carries each value along with attributes such as Required and Label. Queries are
 * tied to InventoryReturnCriteria, and the config class maps the bill to table INV_RETURN.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.INV.BorrowLend
{
    /// <summary>
    /// 返还管理
    /// </summary>
    [CYVIVO.Common.Configs.EntityWithConfig(typeof(CYVIVO.Common.Configs.CommonConfigs.NoConfig))]
    [CYVIVO.ObjectModel.DisplayMember("No")]
    [CYVIVO.ObjectModel.Label("返还管理")]
    [RootEntity]
    [Serializable]
    [ConditionQueryType(typeof(InventoryReturnCriteria))]
    public class InventoryReturn : BaseBill
    {
        /// <summary>
        /// 事务处理Id
        /// </summary>
        #region TransactionId : double - 事务处理Id

        /// <summary>
        /// 事务处理Id（TransactionId）的属性信息：${Label}。
        /// </summary>
        [CYVIVO.ObjectModel.Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<InventoryReturn>.RegisterRefId<double>(e => e.TransactionId, CYVIVO.Domain.ReferenceType.Normal);

        /// <summary>
        /// 事务处理Id
        /// </summary>
        public double? TransactionId
        {
            // The descriptor is registered with RegisterRefId<double>, but the property is double?
            // and uses the nullable get and set calls, so a return bill can have no transaction.
            // The warehouse and department ids use the non-nullable calls instead.
            get { return (double?)GetRefNullableId(TransactionIdProperty); }
            set { SetRefNullableId(TransactionIdProperty, value); }
        }

        #endregion

        /// <summary>
        /// 事务处理
        /// </summary>
        #region Transaction : Transaction - 事务处理

        /// <summary>
        /// 事务处理（Transaction）的属性信息：${Label}。
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Inventory.Transactions.Transaction> TransactionProperty = P<InventoryReturn>.RegisterRef(e => e.Transaction, TransactionIdProperty);

        /// <summary>
        /// 事务处理
        /// </summary>
        public CYVIVO.Inventory.Transactions.Transaction Transaction
        {
            // Registered against TransactionIdProperty, so this entity and the nullable id above
            // describe one link.
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }

        #endregion

        /// <summary>
        /// 借货单号
        /// </summary>
        #region InvLendNo : string - 借货单号

        /// <summary>
        /// 借货单号（InvLendNo）的属性信息：${Label}。
        /// </summary>
        [Required]
        [CYVIVO.ObjectModel.Label("借货单号")]
        public static readonly Property<string> InvLendNoProperty = P<InventoryReturn>.Register(e => e.InvLendNo);

        /// <summary>
        /// 借货单号
        /// </summary>
        public string InvLendNo
        {
            // Unlike the warehouse and department links, the lend bill is kept as a plain string
            // number with no id and entity pair. The Required attribute sits on the static
            // descriptor, not on this property.
            get { return GetProperty(InvLendNoProperty); }
            set { SetProperty(InvLendNoProperty, value); }
        }

        #endregion

        /// <summary>
        /// 返还时间
        /// </summary>
        #region ReturnDate : DateTime - 返还时间

        /// <summary>
        /// 返还时间（ReturnDate）的属性信息：${Label}。
        /// </summary>
        [Required]
        [CYVIVO.ObjectModel.Label("返还时间")]
        public static readonly Property<DateTime?> ReturnDateProperty = P<InventoryReturn>.Register(e => e.ReturnDate);

        /// <summary>
        /// 返还时间
        /// </summary>
        public DateTime? ReturnDate
        {
            // The property type is DateTime?, so the value can be null in code even though the
            // descriptor is marked Required.
            get { return GetProperty(ReturnDateProperty); }
            set { SetProperty(ReturnDateProperty, value); }
        }

        #endregion

        /// <summary>
        /// 返还人
        /// </summary>
        #region Returner : string - 返还人

        /// <summary>
        /// 返还人（Returner）的属性信息：${Label}。
        /// </summary>
        [Required]
        [CYVIVO.ObjectModel.Label("返还人")]
        public static readonly Property<string> ReturnerProperty = P<InventoryReturn>.Register(e => e.Returner);

        /// <summary>
        /// 返还人
        /// </summary>
        public string Returner
        {
            // Returner is free text rather than a reference to another entity. Its descriptor is
            // marked Required, like InvLendNo and ReturnDate.
            get { return GetProperty(ReturnerProperty); }
            set { SetProperty(ReturnerProperty, value); }
        }

        #endregion

        /// <summary>
        /// 联系人
        /// </summary>
        #region Contact : string - 联系人

        /// <summary>
        /// 联系人（Contact）的属性信息：${Label}。
        /// </summary>
        [CYVIVO.ObjectModel.Label("联系人")]
        public static readonly Property<string> ContactProperty = P<InventoryReturn>.Register(e => e.Contact);

        /// <summary>
        /// 联系人
        /// </summary>
        public string Contact
        {
            // Contact has no Required attribute on its descriptor, so it may be left empty, as may
            // ReasonDesc below.
            get { return GetProperty(ContactProperty); }
            set { SetProperty(ContactProperty, value); }
        }

        #endregion

        /// <summary>
        /// 原因描述
        /// </summary>
        #region ReasonDesc : string - 原因描述

        /// <summary>
        /// 原因描述（ReasonDesc）的属性信息：${Label}。
        /// </summary>
        [CYVIVO.ObjectModel.Label("原因描述")]
        public static readonly Property<string> ReasonDescProperty = P<InventoryReturn>.Register(e => e.ReasonDesc);

        /// <summary>
        /// 原因描述
        /// </summary>
        public string ReasonDesc
        {
            // Free-text reason, stored through a plain Property descriptor with only a Label
            // attribute.
            get { return GetProperty(ReasonDescProperty); }
            set { SetProperty(ReasonDescProperty, value); }
        }

        #endregion

        /// <summary>
        /// 单据状态
        /// </summary>
        #region ReturnState : ReturnState - 单据状态

        /// <summary>
        /// 单据状态（ReturnState）的属性信息：${Label}。
        /// </summary>
        [CYVIVO.ObjectModel.Label("单据状态")]
        public static readonly Property<ReturnState> ReturnStateProperty = P<InventoryReturn>.Register(e => e.ReturnState);

        /// <summary>
        /// 单据状态
        /// </summary>
        public ReturnState ReturnState
        {
            // The state is stored as a ReturnState value through a plain Property descriptor, not
            // as a reference id.
            get { return GetProperty(ReturnStateProperty); }
            set { SetProperty(ReturnStateProperty, value); }
        }

        #endregion

        /// <summary>
        /// 仓库
        /// </summary>
        #region WarehouseId : double - 仓库

        /// <summary>
        /// 仓库（WarehouseId）的属性信息：${Label}。
        /// </summary>
        [CYVIVO.ObjectModel.Label("返还仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<InventoryReturn>.RegisterRefId<double>(e => e.WarehouseId, CYVIVO.Domain.ReferenceType.Normal);

        /// <summary>
        /// 仓库
        /// </summary>
        public double WarehouseId
        {
            // WarehouseId is non-nullable and is read with GetRefId plus a double cast, unlike the
            // nullable TransactionId.
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        #endregion

        /// <summary>
        /// 仓库
        /// </summary>
        #region Warehouse : Warehouse - 仓库

        /// <summary>
        /// 仓库（Warehouse）的属性信息：${Label}。
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<InventoryReturn>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        /// <summary>
        /// 仓库
        /// </summary>
        public CYVIVO.Warehouses.Warehouse Warehouse
        {
            // Registered against WarehouseIdProperty. The Label on that id descriptor names it as
            // the return warehouse.
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        #endregion

        /// <summary>
        /// 返还部门
        /// </summary>
        #region EnterpriseId : double - 返还部门

        /// <summary>
        /// 返还部门（EnterpriseId）的属性信息：${Label}。
        /// </summary>
        [CYVIVO.ObjectModel.Label("返还部门")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<InventoryReturn>.RegisterRefId<double>(e => e.EnterpriseId, CYVIVO.Domain.ReferenceType.Normal);

        /// <summary>
        /// 返还部门
        /// </summary>
        public double EnterpriseId
        {
            // Follows the same non-nullable id pattern as WarehouseId. The descriptor's Label
            // marks it as the returning department.
            get { return (double)GetRefId(EnterpriseIdProperty); }
            set { SetRefId(EnterpriseIdProperty, value); }
        }

        #endregion

        /// <summary>
        /// 部门
        /// </summary>
        #region Enterprise : Enterprise - 部门

        /// <summary>
        /// 部门（Enterprise）的属性信息：${Label}。
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Enterprises.Enterprise> EnterpriseProperty = P<InventoryReturn>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);

        /// <summary>
        /// 部门
        /// </summary>
        public CYVIVO.Resources.Enterprises.Enterprise Enterprise
        {
            // Paired with EnterpriseIdProperty, so this entity and EnterpriseId describe one link.
            get { return GetRefEntity(EnterpriseProperty); }
            set { SetRefEntity(EnterpriseProperty, value); }
        }

        #endregion

        /// <summary>
        /// 单据明细
        /// </summary>
        #region Detail : EntityList<InventoryReturnDetail> - 单据明细

        /// <summary>
        /// 单据明细（Detail）的属性信息：${Label}。
        /// </summary>
        public static readonly ListProperty<CYVIVO.Domain.EntityList<InventoryReturnDetail>> DetailProperty = P<InventoryReturn>.RegisterList(e => e.Detail);

        /// <summary>
        /// 单据明细
        /// </summary>
        public CYVIVO.Domain.EntityList<InventoryReturnDetail> Detail
        {
            // The property has no setter: the detail list is obtained through GetLazyList and
            // cannot be replaced through this property, only used as returned.
            get { return GetLazyList(DetailProperty); }
        }

        #endregion

        /// <summary>
        /// 返还序列号
        /// </summary>
        #region InventoryReturnSnList : EntityList<InventoryReturnSn> - 返还序列号

        /// <summary>
        /// 返还序列号（InventoryReturnSnList）的属性信息：${Label}。
        /// </summary>
        public static readonly ListProperty<CYVIVO.Domain.EntityList<InventoryReturnSn>> InventoryReturnSnListProperty = P<InventoryReturn>.RegisterList(e => e.InventoryReturnSnList);

        /// <summary>
        /// 返还序列号
        /// </summary>
        public CYVIVO.Domain.EntityList<InventoryReturnSn> InventoryReturnSnList
        {
            // The serial numbers of a return form a second child list alongside Detail. It is
            // obtained the same way and also has no setter.
            get { return GetLazyList(InventoryReturnSnListProperty); }
        }

        #endregion

    }

    /// <summary>
    /// Holds the metadata for InventoryReturn; ConfigMeta binds the bill to its table.
    /// </summary>
    internal class InventoryReturnConfig : EntityConfig<InventoryReturn>
    {
        protected override void ConfigMeta()
        {
            // MapTable runs before MapAllProperties on the same chain, and EnablePhantoms follows
            // on the same Meta, in the same order as in the lend serial-number config.
            this.Meta.MapTable("INV_RETURN").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
