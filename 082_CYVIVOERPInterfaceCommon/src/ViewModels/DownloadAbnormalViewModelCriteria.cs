/*
 * Holds the filter values used to search download-interface exceptions, and runs that search.
 * Every filter is either a nullable value or a string, so an unset filter stays null and can be
 * told apart from a chosen value. Warehouse, ERP warehouse and transaction are each stored as an
 * id property paired with a reference property that resolves the entity from that id. Fetch passes
 * the whole criteria object to InterfaceAbnormalController and returns its list. No filtering
 * happens in this class itself.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.WMS.INV.Allocate;

namespace CYVIVO.ERPInterface.Common.ViewModels
{
    /// <summary>
    /// 下载接口异常查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("下载接口异常查询条件")]
    public class DownloadAbnormalViewModelCriteria : Criteria
    {
        /// <summary>
        /// Nullable, so an unselected interface type stays null rather than holding the enum's
        /// first value.
        /// </summary>
        [Label("接口类型")]
        public static readonly Property<InterfaceType?> InterfaceTypeProperty = P<DownloadAbnormalViewModelCriteria>.Register(e => e.InterfaceType);

        /// <summary>
        /// 接口类型
        /// </summary>
        public InterfaceType? InterfaceType
        {
            get { return GetProperty(InterfaceTypeProperty); }
            set { SetProperty(InterfaceTypeProperty, value); }
        }

        /// <summary>
        /// Nullable for the same reason: when no state is chosen, the value is null instead of a
        /// default state.
        /// </summary>
        [Label("接口状态")]
        public static readonly Property<ProcessState?> InterfaceStateProperty = P<DownloadAbnormalViewModelCriteria>.Register(e => e.InterfaceState);

        /// <summary>
        /// 接口状态
        /// </summary>
        public ProcessState? InterfaceState
        {
            get { return GetProperty(InterfaceStateProperty); }
            set { SetProperty(InterfaceStateProperty, value); }
        }

        /// <summary>
        /// Free text; it is null when nothing is entered, and it is passed to the controller as
        /// entered.
        /// </summary>
        [Label("接口编号")]
        public static readonly Property<string> InterfaceCodeProperty = P<DownloadAbnormalViewModelCriteria>.Register(e => e.InterfaceCode);

        /// <summary>
        /// 接口编号
        /// </summary>
        public string InterfaceCode
        {
            get { return GetProperty(InterfaceCodeProperty); }
            set { SetProperty(InterfaceCodeProperty, value); }
        }

        [Label("ERP单号")]
        public static readonly Property<string> ErpNoProperty = P<DownloadAbnormalViewModelCriteria>.Register(e => e.ErpNo);

        /// <summary>
        /// ERP单号
        /// </summary>
        public string ErpNo
        {
            get { return GetProperty(ErpNoProperty); }
            set { SetProperty(ErpNoProperty, value); }
        }

        /// <summary>
        /// The label says item, while the summary allows an item code or name. This class keeps
        /// only the raw text, and the controller decides how it matches.
        /// </summary>
        [Label("物料")]
        public static readonly Property<string> ItemCodeProperty = P<DownloadAbnormalViewModelCriteria>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码或名称
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料管理员")]
        public static readonly Property<string> ItemManagerNameProperty = P<DownloadAbnormalViewModelCriteria>.Register(e => e.ItemManagerName);

        /// <summary>
        /// 物料管理员
        /// </summary>
        public string ItemManagerName
        {
            get { return GetProperty(ItemManagerNameProperty); }
            set { SetProperty(ItemManagerNameProperty, value); }
        }

        /// <summary>
        /// A normal reference id. WarehouseProperty below is registered against this id, so the
        /// Warehouse entity is resolved from it.
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<DownloadAbnormalViewModelCriteria>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double? WarehouseId
        {
            // The framework returns a nullable id, which is cast to double?. Null means no
            // warehouse filter has been chosen.
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// Registered with WarehouseIdProperty, so the entity reference and the id above describe
        /// the same stored reference.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<DownloadAbnormalViewModelCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// This filter is separate from the warehouse above and references an ErpWarehouse entity
        /// instead.
        /// </summary>
        [Label("ERP仓库")]
        public static readonly IRefIdProperty ErpWarehouseIdProperty = P<DownloadAbnormalViewModelCriteria>.RegisterRefId(e => e.ErpWarehouseId, ReferenceType.Normal);

        /// <summary>
        /// ERP仓库Id
        /// </summary>
        public double? ErpWarehouseId
        {
            // Same nullable-id pattern as WarehouseId; null when no ERP warehouse is selected.
            get { return (double?)GetRefNullableId(ErpWarehouseIdProperty); }
            set { SetRefNullableId(ErpWarehouseIdProperty, value); }
        }

        /// <summary>
        /// Paired with ErpWarehouseIdProperty, so the ErpWarehouse entity is resolved from that id.
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty = P<DownloadAbnormalViewModelCriteria>.RegisterRef(e => e.ErpWarehouse, ErpWarehouseIdProperty);

        /// <summary>
        /// ERP仓库
        /// </summary>
        public ErpWarehouse ErpWarehouse
        {
            get { return GetRefEntity(ErpWarehouseProperty); }
            set { SetRefEntity(ErpWarehouseProperty, value); }
        }

        /// <summary>
        /// Nullable order type. The transaction reference below is labelled as the order's subtype.
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<OrderType?> OrderTypeProperty = P<DownloadAbnormalViewModelCriteria>.Register(e => e.OrderType);

        /// <summary>
        /// 单据类型
        /// </summary>
        public OrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// The label reads order subtype, but the referenced entity type is Transaction.
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<DownloadAbnormalViewModelCriteria>.RegisterRefId(e => e.TransactionId, ReferenceType.Normal);

        /// <summary>
        /// 单据小类Id
        /// </summary>
        public double? TransactionId
        {
            get { return (double?)GetRefNullableId(TransactionIdProperty); }
            set { SetRefNullableId(TransactionIdProperty, value); }
        }

        /// <summary>
        /// Resolves the Transaction entity from TransactionIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<DownloadAbnormalViewModelCriteria>.RegisterRef(e => e.Transaction, TransactionIdProperty);

        /// <summary>
        /// 单据小类
        /// </summary>
        public Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }

        /// <summary>
        /// Holds the creation-time span to search as one DateRange value.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<DownloadAbnormalViewModelCriteria>.Register(e => e.CreateDate);

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// Called by the framework when this criteria is queried. The result list comes entirely
        /// from the controller.
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves the controller from the runtime service container on each call rather than
            // keeping a reference. It then hands over this object, so the controller can read
            // every filter property above.
            return AppRuntime.Service.Resolve<InterfaceAbnormalController>().GetDownloadAbnormalViewModel(this);
        }
    }
}
