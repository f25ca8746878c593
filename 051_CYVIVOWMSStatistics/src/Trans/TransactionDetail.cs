/*
 * Defines a report row for inventory transactions that is read from a SQL view over the
 * InvTransaction table rather than from a table of its own. Each InvTransaction adds up to two
 * rows. One is for its source side, with the quantity negated, and one is for its destination
 * side, with the quantity as stored, so summing Qty per location gives that location's net change.
 * Plain properties hold the view's columns, and id properties pair with reference properties to
 * load related entities. View properties read codes and names through those references. The nested
 * config builds the view when metadata is configured, using InvTransaction's own column names.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.WMS.Statistics.Trans
{
    /// <summary>
    /// 简化交易
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(TransactionCriteria))]
    [Label("交易明细报表")]
    public class TransactionDetail:Entity<double>
    {
        #region Property
        /// <summary>
        /// 交易日期
        /// </summary>
        [Label("交易日期")]
        public static readonly Property<DateTime> TransactionDateProperty = P<TransactionDetail>.Register(e => e.TransactionDate);
        /// <summary>
        /// 交易日期
        /// </summary>
        public DateTime TransactionDate
        {
            // The date comes from the view's transaction date column, and both rows built from one
            // InvTransaction (source side and destination side) carry the same date.
            get { return GetProperty(TransactionDateProperty); }
            set { SetProperty(TransactionDateProperty, value); }
        }


        /// <summary>
        /// 单据号
        /// </summary>
        [Label("单据号")]
        public static readonly Property<string> BillNoProperty = P<TransactionDetail>.Register(e => e.BillNo);
        /// <summary>
        /// 单据号
        /// </summary>
        public string BillNo
        {
            // The bill number and the bill line number below are copied unchanged into both rows
            // of a transaction, so they identify the InvTransaction, not the side of the movement.
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }


        /// <summary>
        /// 单据明细号
        /// </summary>
        [Label("单据明细号")]
        public static readonly Property<string> BillDtlNoProperty = P<TransactionDetail>.Register(e => e.BillDtlNo);
        /// <summary>
        /// 单据明细号
        /// </summary>
        public string BillDtlNo
        {
            get { return GetProperty(BillDtlNoProperty); }
            set { SetProperty(BillDtlNoProperty, value); }
        }


        /// <summary>
        /// 订单类型
        /// </summary>
        [Label("单据大类")]
        public static readonly Property<Core.Enums.OrderType> OrderTypeProperty = P<TransactionDetail>.Register(e => e.OrderType);
        /// <summary>
        /// 订单类型
        /// </summary>
        public Core.Enums.OrderType OrderType
        {
            // Read as Core.Enums.OrderType from InvTransaction's order type column, which both
            // halves of the view select unchanged.
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }


        /// <summary>
        /// 向引用单据类型
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<TransactionDetail>.RegisterRefId(e => e.TransactionId);
        /// <summary>
        /// 交易类型Id
        /// </summary>
        public double TransactionId
        {
            // GetRefId returns an object, and the null-forgiving operator plus the unboxing cast
            // to double mean this getter expects an id to be present, since unboxing a null
            // reference throws NullReferenceException. The other reference ids below use double?
            // with GetRefNullableId instead.
            get { return (double)GetRefId(TransactionIdProperty)!; }
            set { SetRefId(TransactionIdProperty, value); }
        }


        /// <summary>
        /// 交易类型信息
        /// </summary>
        public readonly static RefEntityProperty<Transaction> TransactionProperty = P<TransactionDetail>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        /// <summary>
        /// 交易类型
        /// </summary>
        public Transaction Transaction
        {
            // Registered against TransactionIdProperty, so this reference is keyed by the
            // TransactionId value read from the view.
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }


        /// <summary>
        /// 交易类型名称
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> TransactionNameProperty = P<TransactionDetail>.RegisterView(
            e => e.TransactionName, e => e.Transaction.Name);

        /// <summary>
        /// 交易类型名称
        /// </summary>
        public string TransactionName
        {
            // Has no setter. RegisterView declares its value as the Name of the Transaction
            // reference, so it depends on TransactionId pointing at a Transaction. It shares its
            // label with TransactionIdProperty.
            get { return GetProperty(TransactionNameProperty); }
        }


        /// <summary>
        /// 交易类型
        /// </summary>
        [Label("交易类型")]
        public static readonly Property<TransactionType> TransactionTypeProperty = P<TransactionDetail>.Register(e => e.TransactionType);
        /// <summary>
        /// 交易类型
        /// </summary>
        public TransactionType TransactionType
        {
            // Unlike the Transaction reference above, this is a plain registered value copied
            // straight from InvTransaction's transaction type column into both rows.
            get { return GetProperty(TransactionTypeProperty); }
            set { SetProperty(TransactionTypeProperty, value); }
        }


        /// <summary>
        /// 引用仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<TransactionDetail>.RegisterRefId(e => e.WarehouseId);
        /// <summary>
        /// 引用仓库Id
        /// </summary>
        public double? WarehouseId
        {
            // Which warehouse this holds depends on the half of the view a row came from:
            // source-side rows fill it from FromWarehouseId and destination-side rows from
            // ToWarehouseId, both under the alias warehouse_id.
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }


        /// <summary>
        /// 仓库信息
        /// </summary>
        public readonly static RefEntityProperty<Warehouse> WarehouseProperty = P<TransactionDetail>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            // Loaded by WarehouseId, so when a transaction's from and to warehouses differ, its
            // two rows point at different warehouses.
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }


        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<TransactionDetail>.RegisterView(
            e => e.WarehouseCode, e => e.Warehouse.Code);
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode
        {
            // Read through the Warehouse reference, so this code and WarehouseName follow
            // whichever side of the movement the row describes.
            get { return GetProperty(WarehouseCodeProperty); }
        }


        /// <summary>
        /// 仓库名称
        /// </summary>
        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<TransactionDetail>.RegisterView(
            e => e.WarehouseName, e => e.Warehouse.Name);
        /// <summary>
        /// 仓库名称
        /// </summary>
        public string WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
        }



        /// <summary>
        /// 引用库位
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty LocationIdProperty = P<TransactionDetail>.RegisterRefId(e => e.LocationId);
        /// <summary>
        /// 引用库位Id
        /// </summary>
        public double? LocationId
        {
            // Each half of the view keeps only rows whose side location is not null, so the view
            // always supplies a value here. A transaction that has only a destination location
            // therefore yields a single destination-side row.
            get { return (double?)GetRefNullableId(LocationIdProperty); }
            set { SetRefNullableId(LocationIdProperty, value); }
        }


        /// <summary>
        /// 库位信息
        /// </summary>
        public readonly static RefEntityProperty<StorageLocation> LocationProperty = P<TransactionDetail>.RegisterRef(e => e.Location, LocationIdProperty);
        /// <summary>
        /// 库位
        /// </summary>
        public StorageLocation Location
        {
            // Loaded by LocationId; LocationCode and LocationName read through this reference and
            // so also follow the row's side.
            get { return GetRefEntity(LocationProperty); }
            set { SetRefEntity(LocationProperty, value); }
        }


        /// <summary>
        /// 库位编码
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> LocationCodeProperty = P<TransactionDetail>.RegisterView(
            e => e.LocationCode, e => e.Location.Code);
        /// <summary>
        /// 库位编码
        /// </summary>
        public string LocationCode
        {
            get { return GetProperty(LocationCodeProperty); }
        }


        /// <summary>
        /// 库位名称
        /// </summary>
        [Label("库位名称")]
        public static readonly Property<string> LocationNameProperty = P<TransactionDetail>.RegisterView(
            e => e.LocationName, e => e.Location.Name);
        /// <summary>
        /// 库位名称
        /// </summary>
        public string LocationName
        {
            get { return GetProperty(LocationNameProperty); }
        }


        /// <summary>
        /// 引用物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<TransactionDetail>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 引用物料Id
        /// </summary>
        public double? ItemId
        {
            // Both rows of a transaction share this item id. The code, name, specification and
            // unit view properties below all read through the Item reference it loads.
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }


        /// <summary>
        /// 物料信息
        /// </summary>
        public readonly static RefEntityProperty<Item> ItemProperty = P<TransactionDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }


        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<TransactionDetail>.RegisterView(
            e => e.ItemCode, e => e.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }


        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<TransactionDetail>.RegisterView(
            e => e.ItemName, e => e.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }


        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<TransactionDetail>.RegisterView(
            e => e.ItemSpecificationModel, e => e.Item.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }


        /// <summary>
        /// 物料单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<TransactionDetail>.RegisterView(
            e => e.ItemUnitName, e => e.Item.Unit.Name);
        /// <summary>
        /// 物料单位
        /// </summary>
        public string ItemUnitName
        {
            // Reads two references deep, Item and then its Unit, so the unit name needs both the
            // item and its unit to be resolvable.
            get { return GetProperty(ItemUnitNameProperty); }
        }


        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<TransactionDetail>.Register(e => e.Qty);
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            // Signed quantity: negative on source-side rows and as stored on destination-side
            // rows. For example, an InvTransaction moving 5 from location A to location B yields a
            // row for A with Qty -5 and a row for B with Qty 5, so together they sum to 0 while
            // each location sees its own change.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }


        /// <summary>
        /// 批次号
        /// </summary>
        [Label("批次")]
        public static readonly Property<string?> LotCodeProperty = P<TransactionDetail>.Register(e => e.LotCode);
        /// <summary>
        /// 批次号
        /// </summary>
        public string? LotCode
        {
            // Copied from InvTransaction's lot column into both rows; nullable like the other
            // plain string columns that follow.
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }


        /// <summary>
        /// 箱号
        /// </summary>
        [Label("LPN")]
        public static readonly Property<string?> LPNProperty = P<TransactionDetail>.Register(e => e.LPN);
        /// <summary>
        /// 箱号
        /// </summary>
        public string? LPN
        {
            // Like warehouse and location, the LPN comes from FromLpn on source-side rows and from
            // ToLpn on destination-side rows, through the lpn alias.
            get { return GetProperty(LPNProperty); }
            set { SetProperty(LPNProperty, value); }
        }


        /// <summary>
        /// 货主
        /// </summary>
        [Label("货主")]
        public static readonly Property<string?> StorerCodeProperty = P<TransactionDetail>.Register(e => e.StorerCode);
        /// <summary>
        /// 货主
        /// </summary>
        public string? StorerCode
        {
            // The storer code and the project, task and PO columns after it are the same on both
            // rows of a transaction and can be null.
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }


        /// <summary>
        /// 项目号
        /// </summary>
        [Label("项目号")]
        public static readonly Property<string?> ProjectNoProperty = P<TransactionDetail>.Register(e => e.ProjectNo);
        /// <summary>
        /// 项目号
        /// </summary>
        public string? ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }


        /// <summary>
        /// 任务号
        /// </summary>
        [Label("任务号")]
        public static readonly Property<string?> TaskNoProperty = P<TransactionDetail>.Register(e => e.TaskNo);
        /// <summary>
        /// 任务号
        /// </summary>
        public string? TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }


        /// <summary>
        /// 采购单号
        /// </summary>
        [Label("采购单号")]
        public static readonly Property<string?> PoNoProperty = P<TransactionDetail>.Register(e => e.PoNo);
        /// <summary>
        /// 采购单号
        /// </summary>
        public string? PoNo
        {
            get { return GetProperty(PoNoProperty); }
            set { SetProperty(PoNoProperty, value); }
        }


        /// <summary>
        /// 采购单行号
        /// </summary>
        [Label("采购单行号")]
        public static readonly Property<string?> PoLineNoProperty = P<TransactionDetail>.Register(e => e.PoLineNo);
        /// <summary>
        /// 采购单行号
        /// </summary>
        public string? PoLineNo
        {
            get { return GetProperty(PoLineNoProperty); }
            set { SetProperty(PoLineNoProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<TransactionDetail>.RegisterRefId(e => e.CustomerId);
        /// <summary>
        /// 客户Id
        /// </summary>
        public double? CustomerId
        {
            // Taken from InvTransaction's own CustomerIdProperty rather than from BaseTransaction,
            // as are the supplier, enterprise, PO numbers and item extension name.
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 客户信息
        /// </summary>
        public readonly static RefEntityProperty<Customer> CustomerProperty = P<TransactionDetail>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// 客户
        /// </summary>
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }


        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<TransactionDetail>.RegisterRefId(e => e.SupplierId);
        /// <summary>
        /// 供应商Id
        /// </summary>
        public double? SupplierId
        {
            get { return (double?)GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }

        /// <summary>
        /// 供应商信息
        /// </summary>
        public readonly static RefEntityProperty<Supplier> SupplierProperty = P<TransactionDetail>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        /// <summary>
        /// 供应商
        /// </summary>
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }


        /// <summary>
        /// 生产部门
        /// </summary>
        [Label("生产部门")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<TransactionDetail>.RegisterRefId(e => e.EnterpriseId);
        /// <summary>
        /// 生产部门Id
        /// </summary>
        public double? EnterpriseId
        {
            // Reads InvTransaction's enterprise id column, and Enterprise below is loaded from it
            // the same way Customer and Supplier are.
            get { return (double?)GetRefNullableId(EnterpriseIdProperty); }
            set { SetRefNullableId(EnterpriseIdProperty, value); }
        }

        /// <summary>
        /// 生产部门信息
        /// </summary>
        public readonly static RefEntityProperty<Enterprise> EnterpriseProperty = P<TransactionDetail>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);
        /// <summary>
        /// 生产部门
        /// </summary>
        public Enterprise Enterprise
        {
            get { return GetRefEntity(EnterpriseProperty); }
            set { SetRefEntity(EnterpriseProperty, value); }
        }


        /// <summary>
        /// 操作人
        /// </summary>
        [Label("操作人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<TransactionDetail>.RegisterRefId(e => e.CreateById);
        /// <summary>
        /// 操作人Id
        /// </summary>
        public double? CreateById
        {
            // The view exposes InvTransaction's creator column under the alias create_by_id, which
            // is where this id is read from.
            get { return (double?)GetRefNullableId(CreateByIdProperty); }
            set { SetRefNullableId(CreateByIdProperty, value); }
        }

        /// <summary>
        /// 操作人信息
        /// </summary>
        public readonly static RefEntityProperty<Employee> CreateByProperty = P<TransactionDetail>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
        /// <summary>
        /// 操作人
        /// </summary>
        public Employee CreateBy
        {
            get { return GetRefEntity(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }


        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<TransactionDetail>.RegisterView(
            e => e.CustomerName, e => e.Customer.Name);
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            // Read through the Customer reference that CustomerId loads.
            get { return GetProperty(CustomerNameProperty); }
        }


        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string?> ItemExtPropNameProperty = P<TransactionDetail>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string? ItemExtPropName
        {
            // Copied unchanged from InvTransaction's item extension property column into both
            // rows.
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        #endregion
        /// <summary>
        /// 交易明细报表配置
        /// </summary>
        internal class RiskOnhandListConfig : EntityConfig<TransactionDetail>
        {
            /// <summary>
            /// Builds the view while metadata is being configured. It resolves each needed
            /// InvTransaction column name from that entity's metadata, splices the names into a
            /// two-part UNION ALL query, and maps TransactionDetail onto it. Because the names come
            /// from metadata, the generated SQL follows InvTransaction's current column mapping
            /// instead of fixed text.
            /// </summary>
            protected override void ConfigMeta()
            {
                // The null-forgiving operator assumes a repository for InvTransaction is
                // registered before this runs. If Find returns null, the next line throws
                // NullReferenceException.
                var invTran = RepositoryFactory.Find<InvTransaction>()!;
                // Each lookup turns a property of InvTransaction, declared on BaseTransaction or
                // on InvTransaction itself, into the physical column name used in the SQL text
                // below.
                var transactionDate = invTran.EntityMeta.Property(BaseTransaction.TransactionDateProperty).ColumnMeta.ColumnName;
                var billNo = invTran.EntityMeta.Property(BaseTransaction.BillNoProperty).ColumnMeta.ColumnName;
                var billDtlNo = invTran.EntityMeta.Property(BaseTransaction.BillDtlNoProperty).ColumnMeta.ColumnName;
                var orderType = invTran.EntityMeta.Property(BaseTransaction.OrderTypeProperty).ColumnMeta.ColumnName;
                var transactionId = invTran.EntityMeta.Property(BaseTransaction.TransactionIdProperty).ColumnMeta.ColumnName;
                var itemId = invTran.EntityMeta.Property(BaseTransaction.ItemIdProperty).ColumnMeta.ColumnName;
                var createById = invTran.EntityMeta.Property(BaseTransaction.CreateByProperty).ColumnMeta.ColumnName;
                var qty = invTran.EntityMeta.Property(BaseTransaction.QtyProperty).ColumnMeta.ColumnName;
                var lotCode = invTran.EntityMeta.Property(BaseTransaction.LotCodeProperty).ColumnMeta.ColumnName;
                var storerCode = invTran.EntityMeta.Property(BaseTransaction.StorerCodeProperty).ColumnMeta.ColumnName;
                var projectNo = invTran.EntityMeta.Property(BaseTransaction.ProjectNoProperty).ColumnMeta.ColumnName;
                var taskNo = invTran.EntityMeta.Property(BaseTransaction.TaskNoProperty).ColumnMeta.ColumnName;
                var poNo = invTran.EntityMeta.Property(InvTransaction.PoNoProperty).ColumnMeta.ColumnName;
                var poLineNo = invTran.EntityMeta.Property(InvTransaction.PoLineNoProperty).ColumnMeta.ColumnName;
                var customerId = invTran.EntityMeta.Property(InvTransaction.CustomerIdProperty).ColumnMeta.ColumnName;
                var supplierId = invTran.EntityMeta.Property(InvTransaction.SupplierIdProperty).ColumnMeta.ColumnName;
                var enterpriseId= invTran.EntityMeta.Property(InvTransaction.EnterpriseIdProperty).ColumnMeta.ColumnName;
                var transactionType = invTran.EntityMeta.Property(BaseTransaction.TransactionTypeProperty).ColumnMeta.ColumnName;
                // The From columns feed the source-side half of the view and the To columns feed
                // the destination-side half. Both sets are renamed to the same aliases, so one set
                // of properties serves both kinds of row.
                var warehouseId = invTran.EntityMeta.Property(BaseTransaction.FromWarehouseIdProperty).ColumnMeta.ColumnName;
                var locationId = invTran.EntityMeta.Property(BaseTransaction.FromLocationIdProperty).ColumnMeta.ColumnName;
                var lpn = invTran.EntityMeta.Property(BaseTransaction.FromLpnProperty).ColumnMeta.ColumnName;
                var toWarehouseId = invTran.EntityMeta.Property(BaseTransaction.ToWarehouseIdProperty).ColumnMeta.ColumnName;
                var toLocationId = invTran.EntityMeta.Property(BaseTransaction.ToLocationIdProperty).ColumnMeta.ColumnName;
                var toLpn = invTran.EntityMeta.Property(BaseTransaction.ToLpnProperty).ColumnMeta.ColumnName;
                var extPropName = invTran.EntityMeta.Property(InvTransaction.ItemExtPropNameProperty).ColumnMeta.ColumnName;
                // Column name of the phantom flag added through PhantomEntityExtension. Both
                // halves keep only rows where this flag is 0.
                var isPhantom = invTran.EntityMeta.Property(PhantomEntityExtension.IS_PHANTOMProperty).ColumnMeta.ColumnName;

                // The first SELECT describes the source side: it negates qty and exposes the From
                // columns as warehouse_id, location_id and lpn. The second describes the
                // destination side, with qty unchanged and the To columns. UNION ALL keeps both
                // rows of a transaction and takes the result's column names from the first SELECT,
                // so the aliases there (such as create_by_id) name the view's columns. A row
                // enters a half only when that side's location is set.
                var sql = $@"(SELECT p.id,p.{transactionDate},p.{billNo},p.{billDtlNo},p.{orderType},p.{transactionId},p.{itemId},p.{createById} create_by_id,-p.{qty} qty,p.{lotCode},p.{storerCode}
                                      ,p.{projectNo},p.{taskNo},p.{poNo},p.{poLineNo},p.{customerId},p.{supplierId},p.{warehouseId} warehouse_id,p.{locationId} location_id,p.{lpn} lpn,p.{transactionType},p.{enterpriseId},p.{extPropName}
                                  FROM {invTran.EntityMeta.TableMeta.TableName} p
                                 WHERE p.{locationId} IS NOT NULL and {isPhantom} =0
                                UNION ALL
                                SELECT p.id,p.{transactionDate},p.{billNo},p.{billDtlNo},p.{orderType},p.{transactionId},p.{itemId},p.{createById},p.{qty} qty,p.{lotCode},p.{storerCode}
                                      ,p.{projectNo},p.{taskNo},p.{poNo},p.{poLineNo},p.{customerId},p.{supplierId},p.{toWarehouseId} warehouse_id,p.{toLocationId} location_id,p.{toLpn} lpn,p.{transactionType},p.{enterpriseId},p.{extPropName}
                                  FROM {invTran.EntityMeta.TableMeta.TableName} p
                                 WHERE p.{toLocationId} IS NOT NULL  and {isPhantom} =0)";
                // Sets the parenthesised query as this entity's source and then maps all of its
                // properties onto it; the view properties still get their values through their
                // references.
                Meta.MapView(sql).MapAllProperties();
            }
        }
    }
}
