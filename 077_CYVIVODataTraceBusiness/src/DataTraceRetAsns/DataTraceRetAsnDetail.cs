/*
 * Declares the line entity of a return-material trace record, one row per returned item, holding
 * copied item, lot, quantity and warehouse data. Each value is a registered managed property: a
 * static registration field paired with an instance accessor that reads and writes through
 * GetProperty/SetProperty or, for references, GetRefId/SetRefId and GetRefEntity. Renaming or
 * removing one half of a pair breaks the other. DataTraceRetAsnController fills each field from a
 * receipt detail and its header, and the config class maps the fields to columns.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.ObjectModel;

namespace CYVIVO.DataTrace.Business.DataTraceRetAsns
{
    public partial class DataTraceRetAsnDetail : DataEntity
    {
        /// <summary>
        /// Strong reference to the owning record; the controller copies this id from the parent
        /// right after GenerateId, and the config indexes its column.
        /// </summary>
        [Label("退料单记录")]
        public static readonly IRefIdProperty DataTraceRetAsnIdProperty = P<DataTraceRetAsnDetail>.RegisterRefId(e => e.DataTraceRetAsnId, ReferenceType.Strong);
        /// <summary>
        /// Navigation to the owning record, resolved through the id registration above, so the two
        /// must stay paired.
        /// </summary>
        public static readonly RefEntityProperty<DataTraceRetAsn> DataTraceRetAsnProperty = P<DataTraceRetAsnDetail>.RegisterRef(e => e.DataTraceRetAsn, DataTraceRetAsnIdProperty);
        /// <summary>
        /// The getter casts to non-nullable double, unlike ItemManagerId, so the parent id is not
        /// exposed as nullable.
        /// </summary>
        public double DataTraceRetAsnId { get { return (double)GetRefId(DataTraceRetAsnIdProperty); } set { SetRefId(DataTraceRetAsnIdProperty, value); } }
        public DataTraceRetAsn DataTraceRetAsn { get { return GetRefEntity(DataTraceRetAsnProperty); } set { SetRefEntity(DataTraceRetAsnProperty, value); } }

        /// <summary>
        /// Copy of the receipt number, stored on each line as well as on the parent record.
        /// </summary>
        [Label("退料单编号")]
        public static readonly Property<string> BillNoProperty = P<DataTraceRetAsnDetail>.Register(e => e.BillNo);
        public string BillNo { get { return GetProperty(BillNoProperty); } set { SetProperty(BillNoProperty, value); } }



        /// <summary>
        /// Line number is a string copied as-is from the receipt detail.
        /// </summary>
        [Label("序号")]
        public static readonly Property<string> LineNoProperty = P<DataTraceRetAsnDetail>.Register(e => e.LineNo);
        public string LineNo { get { return GetProperty(LineNoProperty); } set { SetProperty(LineNoProperty, value); } }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<DataTraceRetAsnDetail>.Register(e => e.ItemCode);
        public string ItemCode { get { return GetProperty(ItemCodeProperty); } set { SetProperty(ItemCodeProperty, value); } }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<DataTraceRetAsnDetail>.Register(e => e.ItemName);
        public string ItemName { get { return GetProperty(ItemNameProperty); } set { SetProperty(ItemNameProperty, value); } }

        /// <summary>
        /// Manager name is a text copy from the receipt detail, while ItemManagerId below comes
        /// from the item itself, so the two are filled from different sources and are not kept in
        /// step.
        /// </summary>
        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty = P<DataTraceRetAsnDetail>.Register(e => e.ItemManagerName);
        public string ItemManagerName { get { return GetProperty(ItemManagerNameProperty); } set { SetProperty(ItemManagerNameProperty, value); } }

        /// <summary>
        /// Weak, nullable reference to an Employee; it stays null when the detail has no item or
        /// the item has no manager id.
        /// </summary>
        [Label("物料负责人")]
        public static readonly IRefIdProperty ItemManagerIdProperty = P<DataTraceRetAsnDetail>.RegisterRefId(e => e.ItemManagerId, ReferenceType.Weak);
        public static readonly RefEntityProperty<Employee> ItemManagerProperty = P<DataTraceRetAsnDetail>.RegisterRef(e => e.ItemManager, ItemManagerIdProperty);
        public double? ItemManagerId { get { return (double?)GetRefId(ItemManagerIdProperty); } set { SetRefId(ItemManagerIdProperty, value); } }
        public Employee ItemManager { get { return GetRefEntity(ItemManagerProperty); } set { SetRefEntity(ItemManagerProperty, value); } }


        /// <summary>
        /// Unit name is stored as text from the receipt detail, not as a reference.
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<DataTraceRetAsnDetail>.Register(e => e.UnitName);
        public string UnitName { get { return GetProperty(UnitNameProperty); } set { SetProperty(UnitNameProperty, value); } }

        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<DataTraceRetAsnDetail>.Register(e => e.SpecificationModel);
        public string SpecificationModel { get { return GetProperty(SpecificationModelProperty); } set { SetProperty(SpecificationModelProperty, value); } }

        [Label("批号")]
        public static readonly Property<string> LotCodeProperty = P<DataTraceRetAsnDetail>.Register(e => e.LotCode);
        public string LotCode { get { return GetProperty(LotCodeProperty); } set { SetProperty(LotCodeProperty, value); } }

        /// <summary>
        /// Filled from the detail's expected quantity; decimal keeps fractional quantities exact.
        /// </summary>
        [Label("申请数量")]
        public static readonly Property<decimal> RequestQtyProperty = P<DataTraceRetAsnDetail>.Register(e => e.RequestQty);
        public decimal RequestQty { get { return GetProperty(RequestQtyProperty); } set { SetProperty(RequestQtyProperty, value); } }

        /// <summary>
        /// Filled from the detail's grounded quantity, so it can differ from RequestQty on the same
        /// line.
        /// </summary>
        [Label("实退数量")]
        public static readonly Property<decimal> ReturnQtyProperty = P<DataTraceRetAsnDetail>.Register(e => e.ReturnQty);
        public decimal ReturnQty { get { return GetProperty(ReturnQtyProperty); } set { SetProperty(ReturnQtyProperty, value); } }

        /// <summary>
        /// Weak reference filled from the receipt header rather than the detail, so every line of
        /// one record gets the same warehouse; the code and name below are text copies taken at the
        /// same time.
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<DataTraceRetAsnDetail>.RegisterRefId(e => e.WarehouseId, ReferenceType.Weak);
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<DataTraceRetAsnDetail>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// Unlike ItemManagerId, the getter casts to non-nullable double.
        /// </summary>
        public double WarehouseId { get { return (double)GetRefId(WarehouseIdProperty); } set { SetRefId(WarehouseIdProperty, value); } }
        public Warehouse Warehouse { get { return GetRefEntity(WarehouseProperty); } set { SetRefEntity(WarehouseProperty, value); } }

        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<DataTraceRetAsnDetail>.Register(e => e.WarehouseCode);
        public string WarehouseCode { get { return GetProperty(WarehouseCodeProperty); } set { SetProperty(WarehouseCodeProperty, value); } }

        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<DataTraceRetAsnDetail>.Register(e => e.WarehouseName);
        public string WarehouseName { get { return GetProperty(WarehouseNameProperty); } set { SetProperty(WarehouseNameProperty, value); } }

        /// <summary>
        /// Copied unchanged from the receipt detail's remark.
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<DataTraceRetAsnDetail>.Register(e => e.Remark);
        public string Remark { get { return GetProperty(RemarkProperty); } set { SetProperty(RemarkProperty, value); } }

        /// <summary>
        /// Filled with the Name of the item's FEvtatroBasecgzx reference, or null when the item or
        /// that reference is absent; only the text is stored, not a reference.
        /// </summary>
        [Label("采购执行")]
        public static readonly Property<string> FEvtatroBasecgzxProperty = P<DataTraceRetAsnDetail>.Register(e => e.FEvtatroBasecgzx);
        public string FEvtatroBasecgzx { get { return GetProperty(FEvtatroBasecgzxProperty); } set { SetProperty(FEvtatroBasecgzxProperty, value); } }
    }
}
