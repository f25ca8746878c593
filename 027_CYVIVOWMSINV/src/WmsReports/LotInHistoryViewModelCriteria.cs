/*
 * Holds the filter values for the lot history report as a query entity. Text filters cover
 * inbound, purchase order, outbound, work order, item, lot, batch, department and specification.
 * Reference filters cover supplier, warehouse and ERP sub-warehouse, and there is a transaction
 * date range. Every value lives in the entity's property store through registered static
 * properties, so the public members only forward to GetProperty/SetProperty or to the ref-id and
 * ref-entity helpers. Fetch hands the whole object to
 * WmsReportController.GetLotInHistoryViewModel, which decides how each filter is applied.
 */
using System;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.Core;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.INV.WmsReports
{
    /// <summary>
    /// 批次履历报表查询条件
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("批次履历报表查询实体")]
    public class LotInHistoryViewModelCriteria : Domain.Criteria
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public LotInHistoryViewModelCriteria() { }

        /// <summary>
        /// 业务单号
        /// </summary>
        [Label("入库单号")]
        public static readonly Domain.Property<string> AsnNoProperty = P<LotInHistoryViewModelCriteria>.Register(e => e.AsnNo);
        /// <summary>
        /// 业务单号
        /// </summary>
        public string AsnNo
        {
            // The label shows this as the inbound order number. SoNo below is its outbound
            // counterpart.
            get { return this.GetProperty(AsnNoProperty); }
            set { this.SetProperty(AsnNoProperty, value); }
        }

        /// <summary>
        /// 采购订单号
        /// </summary>
        [Label("采购订单")]
        public static readonly Domain.Property<string> PoNoProperty = P<LotInHistoryViewModelCriteria>.Register(e => e.PoNo);
        /// <summary>
        /// 采购订单号
        /// </summary>
        public string PoNo
        {
            // PoNo and PoLineNo are separate strings, so a line number can be set without an order
            // number. How the two combine is decided by the report query.
            get { return this.GetProperty(PoNoProperty); }
            set { this.SetProperty(PoNoProperty, value); }
        }

        /// <summary>
        /// 采购订单行号
        /// </summary>
        [Label("采购订单行号")]
        public static readonly Domain.Property<string> PoLineNoProperty = P<LotInHistoryViewModelCriteria>.Register(e => e.PoLineNo);
        /// <summary>
        /// 采购订单行号
        /// </summary>
        public string PoLineNo
        {
            // The line number is held as text, not a number, so it is passed on as typed.
            get { return this.GetProperty(PoLineNoProperty); }
            set { this.SetProperty(PoLineNoProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Domain.Property<string> ItemCodeProperty = P<LotInHistoryViewModelCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // Items are filtered by code text here, whereas supplier and warehouse are filtered by
            // reference ids.
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Domain.Property<string> LotCodeProperty = P<LotInHistoryViewModelCriteria>.Register(e => e.LotCode);
        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode
        {
            // LotCode and ProductBatch are two distinct text filters: the lot code and the
            // production batch.
            get { return this.GetProperty(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Domain.Property<string> ProductBatchProperty = P<LotInHistoryViewModelCriteria>.Register(e => e.ProductBatch);
        /// <summary>
        /// 生产批次
        /// </summary>
        public string ProductBatch
        {
            // The production batch goes to the report query separately from LotCode.
            get { return this.GetProperty(ProductBatchProperty); }
            set { this.SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// 供应商ID
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<LotInHistoryViewModelCriteria>.RegisterRefId(e => e.SupplierId);
        /// <summary>
        /// 供应商
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<LotInHistoryViewModelCriteria>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        /// <summary>
        /// 供应商
        /// </summary>
        public double? SupplierId
        {
            // The id is nullable so the supplier filter can be left empty. SupplierProperty is
            // registered with SupplierIdProperty, so this id and the Supplier entity describe one
            // reference.
            get { return (double?)this.GetRefId(SupplierIdProperty); }
            set { this.SetRefId(SupplierIdProperty, (double?)value); }
        }
        /// <summary>
        /// 供应商
        /// </summary>
        public Supplier Supplier
        {
            // Reads and writes the supplier entity through SupplierProperty, which is tied to the
            // id above.
            get { return this.GetRefEntity(SupplierProperty); }
            set { this.SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
        /// 仓库Id
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<LotInHistoryViewModelCriteria>.RegisterRefId(e => e.WarehouseId);
        /// <summary>
        /// 仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<LotInHistoryViewModelCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库
        /// </summary>
        public double? WarehouseId
        {
            // Same nullable id pattern as the supplier. WarehouseProperty is paired with
            // WarehouseIdProperty.
            get { return (double?)this.GetRefId(WarehouseIdProperty); }
            set { this.SetRefId(WarehouseIdProperty, (double?)value); }
        }
        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            get { return this.GetRefEntity(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// ERP子库Id
        /// </summary>
        [Label("ERP子库")]
        public static readonly IRefIdProperty ErpWarehouseIdProperty = P<LotInHistoryViewModelCriteria>.RegisterRefId(e => e.ErpWarehouseId);
        /// <summary>
        /// ERP子库
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty = P<LotInHistoryViewModelCriteria>.RegisterRef(e => e.ErpWarehouse, ErpWarehouseIdProperty);
        /// <summary>
        /// ERP子库
        /// </summary>
        public double? ErpWarehouseId
        {
            // The ERP sub-warehouse is a separate reference from the warehouse above, so both can
            // be set at once.
            get { return (double?)this.GetRefId(ErpWarehouseIdProperty); }
            set { this.SetRefId(ErpWarehouseIdProperty, (double?)value); }
        }
        /// <summary>
        /// ERP子库
        /// </summary>
        public ErpWarehouse ErpWarehouse
        {
            // Resolved through ErpWarehouseProperty, which is registered with
            // ErpWarehouseIdProperty.
            get { return this.GetRefEntity(ErpWarehouseProperty); }
            set { this.SetRefEntity(ErpWarehouseProperty, value); }
        }

        /// <summary>
        /// 交易日期范围
        /// </summary>
        [Label("交易日期")]
        public static readonly Domain.Property<DateRange> TransactionDateRangeProperty = P<LotInHistoryViewModelCriteria>.Register(e => e.TransactionDateRange);
        /// <summary>
        /// 交易日期范围
        /// </summary>
        public DateRange TransactionDateRange
        {
            // The transaction date is held as one DateRange value rather than two separate dates,
            // and the report query reads its bounds.
            get { return this.GetProperty(TransactionDateRangeProperty); }
            set { this.SetProperty(TransactionDateRangeProperty, value); }
        }

        /// <summary>
        /// 业务单号
        /// </summary>
        [Label("出库单号")]
        public static readonly Domain.Property<string> SoNoProperty = P<LotInHistoryViewModelCriteria>.Register(e => e.SoNo);
        /// <summary>
        /// 业务单号
        /// </summary>
        public string SoNo
        {
            // Mirrors AsnNo on the outbound side; the label shows it as the outbound order number.
            get { return this.GetProperty(SoNoProperty); }
            set { this.SetProperty(SoNoProperty, value); }
        }

        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单")]
        public static readonly Domain.Property<string> WorkOrderNoProperty = P<LotInHistoryViewModelCriteria>.Register(e => e.WorkOrderNo);
        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo
        {
            // The work order is filtered by its number as text.
            get { return this.GetProperty(WorkOrderNoProperty); }
            set { this.SetProperty(WorkOrderNoProperty, value); }
        }

        /// <summary>
        /// 生产部门
        /// </summary>
        [Label("生产部门")]
        public static readonly Domain.Property<string> EnterpriseNameProperty = P<LotInHistoryViewModelCriteria>.Register(e => e.EnterpriseName);
        /// <summary>
        /// 生产部门
        /// </summary>
        public string EnterpriseName
        {
            // The department is matched by name text rather than by a reference id.
            get { return this.GetProperty(EnterpriseNameProperty); }
            set { this.SetProperty(EnterpriseNameProperty, value); }
        }

        /// <summary>
        /// 产品规格
        /// </summary>
        [Label("产品规格")]
        public static readonly Domain.Property<string> SpecificationModelProperty = P<LotInHistoryViewModelCriteria>.Register(e => e.SpecificationModel);
        /// <summary>
        /// 产品规格
        /// </summary>
        public string SpecificationModel
        {
            // The product specification is a plain text filter.
            get { return this.GetProperty(SpecificationModelProperty); }
            set { this.SetProperty(SpecificationModelProperty, value); }
        }
        protected override EntityList Fetch()
        {
            // Fetch does no filtering itself. On each call it resolves WmsReportController from
            // the service container and passes this object, so every value set above reaches the
            // report query.
            return AppRuntime.Service.Resolve<WmsReportController>().GetLotInHistoryViewModel(this);
        }
    }
}
