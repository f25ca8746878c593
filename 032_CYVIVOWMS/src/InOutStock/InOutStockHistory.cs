/*
 * Models a dated record of stock quantities for one material in the inventory history. It can be
 * narrowed by lot, warehouse, storer code, sales order number and notice number. Each value sits
 * behind a static descriptor registered through P<InOutStockHistory>. The instance accessors only
 * forward that descriptor to the base class's GetProperty/SetProperty or
 * GetRefId/SetRefId/GetRefEntity/SetRefEntity. Item, Lot and Warehouse each pair a double id
 * descriptor with a reference descriptor built from it. Beyond that the class holds no logic:
 * opening, closing, in-transit and every movement quantity are independent nullable decimals, and
 * the nested config maps the whole set onto one table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.InOutStock
{
    /// <summary>
    /// 进销存历史，每日进销存数据
    /// </summary>
    [RootEntity]
    [Label("进销存历史")]
    [Serializable]
    public class InOutStockHistory : DataEntity
    {
        /// <summary>
        /// 物料id
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<InOutStockHistory>.RegisterRefId<double>(e => e.ItemId);

        /// <summary>
        /// 物料id
        /// </summary>
        public double ItemId
        {
            // The value from GetRefId is cast to double to match the double passed to
            // RegisterRefId<double> above. If the key type is ever changed there, this cast and
            // the property type must change with it, and the same holds for the LotId and
            // WarehouseId getters.
            get { return (double)GetRefId(ItemIdProperty); }
            // The id is written through the same ItemIdProperty descriptor that ItemProperty was
            // registered against below. The id and the Item reference are therefore tied together
            // at registration, not declared as two unrelated fields.
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<InOutStockHistory>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // ItemProperty receives ItemIdProperty in its static initializer, and C# runs static
            // field initializers in textual order. ItemIdProperty must therefore stay declared
            // above it, or RegisterRef would be handed null instead of the id descriptor. The same
            // ordering rule applies to LotProperty after LotIdProperty and WarehouseProperty after
            // WarehouseIdProperty.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 货主编码
        /// </summary>
        [Label("货主编码")]
        public static readonly Property<string> StorerCodeProperty = P<InOutStockHistory>.Register(e => e.StorerCode);

        /// <summary>
        /// 货主编码
        /// </summary>
        public string StorerCode
        {
            // The storer code is a plain string, not a reference with an id descriptor. This class
            // adds no check, so whatever the setter receives, null or empty included, goes
            // straight to SetProperty.
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        /// <summary>
        /// 批次id
        /// </summary>
        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<InOutStockHistory>.RegisterRefId<double>(e => e.LotId);

        /// <summary>
        /// 批次id
        /// </summary>
        public double LotId
        {
            // Same id pattern as ItemId. The lot is identified here by a numeric key, while
            // LotCode further down carries the lot number as text.
            get { return (double)GetRefId(LotIdProperty); }
            set { SetRefId(LotIdProperty, value); }
        }

        /// <summary>
        /// 批次号
        /// </summary>
        public static readonly RefEntityProperty<Lot> LotProperty = P<InOutStockHistory>.RegisterRef(e => e.Lot, LotIdProperty);

        /// <summary>
        /// 批次号
        /// </summary>
        public Lot Lot
        {
            // The reference getter takes LotProperty, not LotIdProperty. Code that only needs the
            // key should read LotId rather than going through this reference.
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }

        /// <summary>
        /// 批次编码
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<InOutStockHistory>.Register(e => e.LotCode);

        /// <summary>
        /// 批次编码
        /// </summary>
        public string LotCode
        {
            // LotCode is set independently of Lot and LotId, and none of these setters touches the
            // others. A caller that assigns a different Lot without also updating this string
            // leaves the row with a lot number that does not match its lot reference.
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// 仓库子ID
        /// </summary>
        public static readonly IRefIdProperty WarehouseIdProperty = P<InOutStockHistory>.RegisterRefId<double>(e => e.WarehouseId);

        /// <summary>
        /// 仓库子ID
        /// </summary>
        public double WarehouseId
        {
            // Like the item and lot keys, the warehouse key is a double, so comparing ids is a
            // floating-point comparison. Ids stay exact only up to 2^53 (9007199254740992); for
            // example 9007199254740993 cannot be stored and rounds to its neighbour.
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 仓库子
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<InOutStockHistory>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        /// <summary>
        /// 仓库子
        /// </summary>
        public Warehouse Warehouse
        {
            // Reads through WarehouseProperty, which was registered against WarehouseIdProperty.
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 订单号
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> ProjectNoProperty = P<InOutStockHistory>.Register(e => e.ProjectNo);

        /// <summary>
        /// 订单号
        /// </summary>
        public string ProjectNo
        {
            // The property name and its Label differ, so code finds this value as ProjectNo while
            // the attribute labels it as the sales order number. Searches of the code should use
            // the property name.
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        /// <summary>
        /// 任务单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> TaskNoProperty = P<InOutStockHistory>.Register(e => e.TaskNo);

        /// <summary>
        /// 任务单号
        /// </summary>
        public string TaskNo
        {
            // Like ProjectNo, this is a free string with no reference descriptor, so nothing in
            // this class ties it to an existing notice document. A null or unmatched value passes
            // through unchanged.
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// 期初库存数量
        /// </summary>
        [Label("期初库存数量")]
        public static readonly Property<decimal?> OpeningQtyProperty = P<InOutStockHistory>.Register(e => e.OpeningQty);

        /// <summary>
        /// 期初库存数量
        /// </summary>
        public decimal? OpeningQty
        {
            // Quantities are decimal?, so null is distinct from zero. With C#'s lifted operators,
            // arithmetic that touches a null yields null: an OpeningQty of 100 plus a null
            // PurchaseInQty gives null, not 100. Totals over these properties therefore need ?? 0
            // or GetValueOrDefault() on each term.
            get { return GetProperty(OpeningQtyProperty); }
            set { SetProperty(OpeningQtyProperty, value); }
        }

        /// <summary>
        /// 期末库存数量
        /// </summary>
        [Label("期末库存数量")]
        public static readonly Property<decimal?> ClosingQtyProperty = P<InOutStockHistory>.Register(e => e.ClosingQty);

        /// <summary>
        /// 期末库存数量
        /// </summary>
        public decimal? ClosingQty
        {
            // ClosingQty is stored, not computed. Nothing in this class derives it from OpeningQty
            // and the movement columns, so with an opening of 100, purchases in of 20 and sales
            // out of 30, the expected 90 appears only if whoever fills the row writes it.
            get { return GetProperty(ClosingQtyProperty); }
            set { SetProperty(ClosingQtyProperty, value); }
        }

        /// <summary>
        /// 在途数量
        /// </summary>
        [Label("在途数量")]
        public static readonly Property<decimal?> InTransitQtyProperty = P<InOutStockHistory>.Register(e => e.InTransitQty);

        /// <summary>
        /// 在途数量
        /// </summary>
        public decimal? InTransitQty
        {
            // In-transit stock is a column of its own. The class neither adds it to nor subtracts
            // it from the opening or closing quantity.
            get { return GetProperty(InTransitQtyProperty); }
            set { SetProperty(InTransitQtyProperty, value); }
        }

        /// <summary>
        /// 销售出库
        /// </summary>
        [Label("销售出库")]
        public static readonly Property<decimal?> SaleOutQtyProperty = P<InOutStockHistory>.Register(e => e.SaleOutQty);

        /// <summary>
        /// 销售出库
        /// </summary>
        public decimal? SaleOutQty
        {
            // From here on, each kind of movement has its own column instead of one signed
            // quantity plus a type code. No property carries a sign of its own, so whether an
            // outbound figure is stored as positive or negative is up to the code that writes it;
            // this class enforces neither.
            get { return GetProperty(SaleOutQtyProperty); }
            set { SetProperty(SaleOutQtyProperty, value); }
        }

        /// <summary>
        /// 寄售出库
        /// </summary>
        [Label("寄售出库")]
        public static readonly Property<decimal?> ConsignSaleQtyProperty = P<InOutStockHistory>.Register(e => e.ConsignSaleQty);

        /// <summary>
        /// 寄售出库
        /// </summary>
        public decimal? ConsignSaleQty
        {
            // Consignment shipments have their own column, separate from SaleOutQty. The class
            // never combines the two, so a figure for total goods shipped out has to read both.
            get { return GetProperty(ConsignSaleQtyProperty); }
            set { SetProperty(ConsignSaleQtyProperty, value); }
        }

        /// <summary>
        /// 寄售转销售
        /// </summary>
        [Label("寄售转销售")]
        public static readonly Property<decimal?> ConsignSaleRetQtyProperty = P<InOutStockHistory>.Register(e => e.ConsignSaleRetQty);

        /// <summary>
        /// 寄售转销售
        /// </summary>
        public decimal? ConsignSaleRetQty
        {
            get { return GetProperty(ConsignSaleRetQtyProperty); }
            set { SetProperty(ConsignSaleRetQtyProperty, value); }
        }

        /// <summary>
        /// STO发货
        /// </summary>
        [Label("STO发货")]
        public static readonly Property<decimal?> StoSaleQtyProperty = P<InOutStockHistory>.Register(e => e.StoSaleQty);

        /// <summary>
        /// STO发货
        /// </summary>
        public decimal? StoSaleQty
        {
            // StoSaleQty and StoSaleOneStepQty are separate columns. A shipment recorded in one is
            // not copied into the other by anything here, so a total of STO shipments must read
            // both.
            get { return GetProperty(StoSaleQtyProperty); }
            set { SetProperty(StoSaleQtyProperty, value); }
        }

        /// <summary>
        /// STO发货（一步）
        /// </summary>
        [Label("STO发货（一步）")]
        public static readonly Property<decimal?> StoSaleOneStepQtyProperty = P<InOutStockHistory>.Register(e => e.StoSaleOneStepQty);

        /// <summary>
        /// STO发货（一步）
        /// </summary>
        public decimal? StoSaleOneStepQty
        {
            get { return GetProperty(StoSaleOneStepQtyProperty); }
            set { SetProperty(StoSaleOneStepQtyProperty, value); }
        }

        /// <summary>
        /// 制造领料
        /// </summary>
        [Label("制造领料")]
        public static readonly Property<decimal?> CostCenterOutZzQtyProperty = P<InOutStockHistory>.Register(e => e.CostCenterOutZzQty);

        /// <summary>
        /// 制造领料
        /// </summary>
        public decimal? CostCenterOutZzQty
        {
            // The CostCenterOut* properties split issues to cost centers by suffix. The
            // CostCenterIn* properties further down use a different set of suffixes: Bf and Bffh
            // appear only on the out side, and Zzbf only on the in side. Code therefore cannot
            // pair each issue column with a return column by suffix alone.
            get { return GetProperty(CostCenterOutZzQtyProperty); }
            set { SetProperty(CostCenterOutZzQtyProperty, value); }
        }

        /// <summary>
        /// 管理领料
        /// </summary>
        [Label("管理领料")]
        public static readonly Property<decimal?> CostCenterOutGlQtyProperty = P<InOutStockHistory>.Register(e => e.CostCenterOutGlQty);

        /// <summary>
        /// 管理领料
        /// </summary>
        public decimal? CostCenterOutGlQty
        {
            get { return GetProperty(CostCenterOutGlQtyProperty); }
            set { SetProperty(CostCenterOutGlQtyProperty, value); }
        }

        /// <summary>
        /// 研发领料
        /// </summary>
        [Label("研发领料")]
        public static readonly Property<decimal?> CostCenterOutYfQtyProperty = P<InOutStockHistory>.Register(e => e.CostCenterOutYfQty);

        /// <summary>
        /// 研发领料
        /// </summary>
        public decimal? CostCenterOutYfQty
        {
            get { return GetProperty(CostCenterOutYfQtyProperty); }
            set { SetProperty(CostCenterOutYfQtyProperty, value); }
        }

        /// <summary>
        /// 销售领料
        /// </summary>
        [Label("销售领料")]
        public static readonly Property<decimal?> CostCenterOutXsQtyProperty = P<InOutStockHistory>.Register(e => e.CostCenterOutXsQty);

        /// <summary>
        /// 销售领料
        /// </summary>
        public decimal? CostCenterOutXsQty
        {
            get { return GetProperty(CostCenterOutXsQtyProperty); }
            set { SetProperty(CostCenterOutXsQtyProperty, value); }
        }

        /// <summary>
        /// 制造报废出库
        /// </summary>
        [Label("制造报废出库")]
        public static readonly Property<decimal?> CostCenterOutBfQtyProperty = P<InOutStockHistory>.Register(e => e.CostCenterOutBfQty);

        /// <summary>
        /// 制造报废出库
        /// </summary>
        public decimal? CostCenterOutBfQty
        {
            get { return GetProperty(CostCenterOutBfQtyProperty); }
            set { SetProperty(CostCenterOutBfQtyProperty, value); }
        }

        /// <summary>
        /// 第三车间领料
        /// </summary>
        [Label("第三车间领料")]
        public static readonly Property<decimal?> CostCenterOutDscjQtyProperty = P<InOutStockHistory>.Register(e => e.CostCenterOutDscjQty);

        /// <summary>
        /// 第三车间领料
        /// </summary>
        public decimal? CostCenterOutDscjQty
        {
            get { return GetProperty(CostCenterOutDscjQtyProperty); }
            set { SetProperty(CostCenterOutDscjQtyProperty, value); }
        }

        /// <summary>
        /// 在建工程领料
        /// </summary>
        [Label("在建工程领料")]
        public static readonly Property<decimal?> CostCenterOutZjgcQtyProperty = P<InOutStockHistory>.Register(e => e.CostCenterOutZjgcQty);

        /// <summary>
        /// 在建工程领料
        /// </summary>
        public decimal? CostCenterOutZjgcQty
        {
            get { return GetProperty(CostCenterOutZjgcQtyProperty); }
            set { SetProperty(CostCenterOutZjgcQtyProperty, value); }
        }

        /// <summary>
        /// 供应商退货
        /// </summary>
        [Label("供应商退货")]
        public static readonly Property<decimal?> SupplierReturnQtyProperty = P<InOutStockHistory>.Register(e => e.SupplierReturnQty);

        /// <summary>
        /// 供应商退货
        /// </summary>
        public decimal? SupplierReturnQty
        {
            // Supplier returns and returns against return purchase orders are two columns. A row
            // can carry both figures, and the class does not add them together.
            get { return GetProperty(SupplierReturnQtyProperty); }
            set { SetProperty(SupplierReturnQtyProperty, value); }
        }

        /// <summary>
        /// 退货采购订单退货
        /// </summary>
        [Label("退货采购订单退货")]
        public static readonly Property<decimal?> ReturnPoReturnQtyProperty = P<InOutStockHistory>.Register(e => e.ReturnPoReturnQty);

        /// <summary>
        /// 退货采购订单退货
        /// </summary>
        public decimal? ReturnPoReturnQty
        {
            get { return GetProperty(ReturnPoReturnQtyProperty); }
            set { SetProperty(ReturnPoReturnQtyProperty, value); }
        }

        /// <summary>
        /// 工单发料
        /// </summary>
        [Label("工单发料")]
        public static readonly Property<decimal?> WorkFeedQtyProperty = P<InOutStockHistory>.Register(e => e.WorkFeedQty);

        /// <summary>
        /// 工单发料
        /// </summary>
        public decimal? WorkFeedQty
        {
            // Work-order issues and outsourced issues are separate columns, and each has a
            // separate return column further down. Any netting between an issue and its return is
            // left to the reader of the row.
            get { return GetProperty(WorkFeedQtyProperty); }
            set { SetProperty(WorkFeedQtyProperty, value); }
        }

        /// <summary>
        /// 委外发料
        /// </summary>
        [Label("委外发料")]
        public static readonly Property<decimal?> OutWorkFeedQtyProperty = P<InOutStockHistory>.Register(e => e.OutWorkFeedQty);

        /// <summary>
        /// 委外发料
        /// </summary>
        public decimal? OutWorkFeedQty
        {
            get { return GetProperty(OutWorkFeedQtyProperty); }
            set { SetProperty(OutWorkFeedQtyProperty, value); }
        }

        /// <summary>
        /// 废品出库
        /// </summary>
        [Label("废品出库")]
        public static readonly Property<decimal?> CostCenterOutBffhQtyProperty = P<InOutStockHistory>.Register(e => e.CostCenterOutBffhQty);

        /// <summary>
        /// 废品出库
        /// </summary>
        public decimal? CostCenterOutBffhQty
        {
            // This property belongs to the CostCenterOut* family by name but sits after the
            // work-order columns. Code that sums the cost-center issues by name prefix picks it
            // up, while code that copies a fixed list has to include it explicitly.
            get { return GetProperty(CostCenterOutBffhQtyProperty); }
            set { SetProperty(CostCenterOutBffhQtyProperty, value); }
        }

        /// <summary>
        /// 杂出
        /// </summary>
        [Label("杂出")]
        public static readonly Property<decimal?> OtherOutQtyProperty = P<InOutStockHistory>.Register(e => e.OtherOutQty);

        /// <summary>
        /// 杂出
        /// </summary>
        public decimal? OtherOutQty
        {
            // Miscellaneous issues have a counterpart in OtherInQty further down. The two are kept
            // apart, not as one signed value.
            get { return GetProperty(OtherOutQtyProperty); }
            set { SetProperty(OtherOutQtyProperty, value); }
        }

        /// <summary>
        /// 销售退货
        /// </summary>
        [Label("销售退货")]
        public static readonly Property<decimal?> SaleReturnQtyProperty = P<InOutStockHistory>.Register(e => e.SaleReturnQty);

        /// <summary>
        /// 销售退货
        /// </summary>
        public decimal? SaleReturnQty
        {
            // Sales returns are stored apart from SaleOutQty, so a day with 50 units sold out and
            // 5 returned can hold 50 and 5 side by side rather than a single net 45.
            get { return GetProperty(SaleReturnQtyProperty); }
            set { SetProperty(SaleReturnQtyProperty, value); }
        }

        /// <summary>
        /// 制造退料
        /// </summary>
        [Label("制造退料")]
        public static readonly Property<decimal?> CostCenterInZzQtyProperty = P<InOutStockHistory>.Register(e => e.CostCenterInZzQty);

        /// <summary>
        /// 制造退料
        /// </summary>
        public decimal? CostCenterInZzQty
        {
            // This is the first of the CostCenterIn* return columns. Its order and suffixes do not
            // mirror the CostCenterOut* group, as described at that group.
            get { return GetProperty(CostCenterInZzQtyProperty); }
            set { SetProperty(CostCenterInZzQtyProperty, value); }
        }

        /// <summary>
        /// 销售退料
        /// </summary>
        [Label("销售退料")]
        public static readonly Property<decimal?> CostCenterInXsQtyProperty = P<InOutStockHistory>.Register(e => e.CostCenterInXsQty);

        /// <summary>
        /// 销售退料
        /// </summary>
        public decimal? CostCenterInXsQty
        {
            get { return GetProperty(CostCenterInXsQtyProperty); }
            set { SetProperty(CostCenterInXsQtyProperty, value); }
        }

        /// <summary>
        /// 管理退料
        /// </summary>
        [Label("管理退料")]
        public static readonly Property<decimal?> CostCenterInGlQtyProperty = P<InOutStockHistory>.Register(e => e.CostCenterInGlQty);

        /// <summary>
        /// 管理退料
        /// </summary>
        public decimal? CostCenterInGlQty
        {
            get { return GetProperty(CostCenterInGlQtyProperty); }
            set { SetProperty(CostCenterInGlQtyProperty, value); }
        }

        /// <summary>
        /// 研发退料
        /// </summary>
        [Label("研发退料")]
        public static readonly Property<decimal?> CostCenterInYfQtyProperty = P<InOutStockHistory>.Register(e => e.CostCenterInYfQty);

        /// <summary>
        /// 研发退料
        /// </summary>
        public decimal? CostCenterInYfQty
        {
            get { return GetProperty(CostCenterInYfQtyProperty); }
            set { SetProperty(CostCenterInYfQtyProperty, value); }
        }

        /// <summary>
        /// 制造报废回收
        /// </summary>
        [Label("制造报废回收")]
        public static readonly Property<decimal?> CostCenterInZzbfQtyProperty = P<InOutStockHistory>.Register(e => e.CostCenterInZzbfQty);

        /// <summary>
        /// 制造报废回收
        /// </summary>
        public decimal? CostCenterInZzbfQty
        {
            get { return GetProperty(CostCenterInZzbfQtyProperty); }
            set { SetProperty(CostCenterInZzbfQtyProperty, value); }
        }

        /// <summary>
        /// 在建工程退料
        /// </summary>
        [Label("在建工程退料")]
        public static readonly Property<decimal?> CostCenterInZjgcQtyProperty = P<InOutStockHistory>.Register(e => e.CostCenterInZjgcQty);

        /// <summary>
        /// 在建工程退料
        /// </summary>
        public decimal? CostCenterInZjgcQty
        {
            get { return GetProperty(CostCenterInZjgcQtyProperty); }
            set { SetProperty(CostCenterInZjgcQtyProperty, value); }
        }

        /// <summary>
        /// 第三车间退料
        /// </summary>
        [Label("第三车间退料")]
        public static readonly Property<decimal?> CostCenterInDscjQtyProperty = P<InOutStockHistory>.Register(e => e.CostCenterInDscjQty);

        /// <summary>
        /// 第三车间退料
        /// </summary>
        public decimal? CostCenterInDscjQty
        {
            get { return GetProperty(CostCenterInDscjQtyProperty); }
            set { SetProperty(CostCenterInDscjQtyProperty, value); }
        }

        /// <summary>
        /// 采购入库
        /// </summary>
        [Label("采购入库")]
        public static readonly Property<decimal?> PurchaseInQtyProperty = P<InOutStockHistory>.Register(e => e.PurchaseInQty);

        /// <summary>
        /// 采购入库
        /// </summary>
        public decimal? PurchaseInQty
        {
            // Purchase receipts open the inbound group. Like the outbound columns, each receipt
            // type is a separate nullable decimal with no link to the others.
            get { return GetProperty(PurchaseInQtyProperty); }
            set { SetProperty(PurchaseInQtyProperty, value); }
        }

        /// <summary>
        /// 成品入库
        /// </summary>
        [Label("成品入库")]
        public static readonly Property<decimal?> FinishedQtyProperty = P<InOutStockHistory>.Register(e => e.FinishedQty);

        /// <summary>
        /// 成品入库
        /// </summary>
        public decimal? FinishedQty
        {
            // Finished-goods receipts and by-product receipts (ByProductInQty) are separate
            // columns. A figure for total production receipts has to read both.
            get { return GetProperty(FinishedQtyProperty); }
            set { SetProperty(FinishedQtyProperty, value); }
        }

        /// <summary>
        /// STO收货
        /// </summary>
        [Label("STO收货")]
        public static readonly Property<decimal?> StoInQtyProperty = P<InOutStockHistory>.Register(e => e.StoInQty);

        /// <summary>
        /// STO收货
        /// </summary>
        public decimal? StoInQty
        {
            get { return GetProperty(StoInQtyProperty); }
            set { SetProperty(StoInQtyProperty, value); }
        }

        /// <summary>
        /// 生产退料
        /// </summary>
        [Label("生产退料")]
        public static readonly Property<decimal?> MaterialReturnQtyProperty = P<InOutStockHistory>.Register(e => e.MaterialReturnQty);

        /// <summary>
        /// 生产退料
        /// </summary>
        public decimal? MaterialReturnQty
        {
            get { return GetProperty(MaterialReturnQtyProperty); }
            set { SetProperty(MaterialReturnQtyProperty, value); }
        }

        /// <summary>
        /// 跨工厂调出
        /// </summary>
        [Label("跨工厂调出")]
        public static readonly Property<decimal?> CrossOrgOutQtyProperty = P<InOutStockHistory>.Register(e => e.CrossOrgOutQty);

        /// <summary>
        /// 跨工厂调出
        /// </summary>
        public decimal? CrossOrgOutQty
        {
            // The cross-factory transfer out is paired with CrossOrgInQty just below. The class
            // does not require the two to balance, and a row normally sees only one side of such a
            // transfer.
            get { return GetProperty(CrossOrgOutQtyProperty); }
            set { SetProperty(CrossOrgOutQtyProperty, value); }
        }

        /// <summary>
        /// 跨工厂调入
        /// </summary>
        [Label("跨工厂调入")]
        public static readonly Property<decimal?> CrossOrgInQtyProperty = P<InOutStockHistory>.Register(e => e.CrossOrgInQty);

        /// <summary>
        /// 跨工厂调入
        /// </summary>
        public decimal? CrossOrgInQty
        {
            get { return GetProperty(CrossOrgInQtyProperty); }
            set { SetProperty(CrossOrgInQtyProperty, value); }
        }

        /// <summary>
        /// 副产品入库
        /// </summary>
        [Label("副产品入库")]
        public static readonly Property<decimal?> ByProductInQtyProperty = P<InOutStockHistory>.Register(e => e.ByProductInQty);

        /// <summary>
        /// 副产品入库
        /// </summary>
        public decimal? ByProductInQty
        {
            get { return GetProperty(ByProductInQtyProperty); }
            set { SetProperty(ByProductInQtyProperty, value); }
        }

        /// <summary>
        /// 委外退料
        /// </summary>
        [Label("委外退料")]
        public static readonly Property<decimal?> OutMaterialReturnQtyProperty = P<InOutStockHistory>.Register(e => e.OutMaterialReturnQty);

        /// <summary>
        /// 委外退料
        /// </summary>
        public decimal? OutMaterialReturnQty
        {
            get { return GetProperty(OutMaterialReturnQtyProperty); }
            set { SetProperty(OutMaterialReturnQtyProperty, value); }
        }

        /// <summary>
        /// 进料加工
        /// </summary>
        [Label("进料加工")]
        public static readonly Property<decimal?> FeedProcessInQtyProperty = P<InOutStockHistory>.Register(e => e.FeedProcessInQty);

        /// <summary>
        /// 进料加工
        /// </summary>
        public decimal? FeedProcessInQty
        {
            get { return GetProperty(FeedProcessInQtyProperty); }
            set { SetProperty(FeedProcessInQtyProperty, value); }
        }

        /// <summary>
        /// 杂入
        /// </summary>
        [Label("杂入")]
        public static readonly Property<decimal?> OtherInQtyProperty = P<InOutStockHistory>.Register(e => e.OtherInQty);

        /// <summary>
        /// 杂入
        /// </summary>
        public decimal? OtherInQty
        {
            get { return GetProperty(OtherInQtyProperty); }
            set { SetProperty(OtherInQtyProperty, value); }
        }

        /// <summary>
        /// 订单变更
        /// </summary>
        [Label("订单变更")]
        public static readonly Property<decimal?> AdjustOrderQtyProperty = P<InOutStockHistory>.Register(e => e.AdjustOrderQty);

        /// <summary>
        /// 订单变更
        /// </summary>
        public decimal? AdjustOrderQty
        {
            // Order change sits with the stock-count adjustments (AdjustOverQty, AdjustLossQty) by
            // name prefix but is a separate column. Summing every Adjust* property would mix it in
            // with the count results.
            get { return GetProperty(AdjustOrderQtyProperty); }
            set { SetProperty(AdjustOrderQtyProperty, value); }
        }

        /// <summary>
        /// 盘盈
        /// </summary>
        [Label("盘盈")]
        public static readonly Property<decimal?> AdjustOverQtyProperty = P<InOutStockHistory>.Register(e => e.AdjustOverQty);

        /// <summary>
        /// 盘盈
        /// </summary>
        public decimal? AdjustOverQty
        {
            // Count gains and count losses are two columns rather than one signed adjustment. A
            // day that finds 3 extra and 2 missing can therefore hold 3 and 2 instead of a net 1.
            get { return GetProperty(AdjustOverQtyProperty); }
            set { SetProperty(AdjustOverQtyProperty, value); }
        }

        /// <summary>
        /// 盘亏
        /// </summary>
        [Label("盘亏")]
        public static readonly Property<decimal?> AdjustLossQtyProperty = P<InOutStockHistory>.Register(e => e.AdjustLossQty);

        /// <summary>
        /// 盘亏
        /// </summary>
        public decimal? AdjustLossQty
        {
            get { return GetProperty(AdjustLossQtyProperty); }
            set { SetProperty(AdjustLossQtyProperty, value); }
        }

        /// <summary>
        /// 草坪调出（厂间）
        /// </summary>
        [Label("草坪调出（厂间）")]
        public static readonly Property<decimal?> AllocateOutCpQtyProperty = P<InOutStockHistory>.Register(e => e.AllocateOutCpQty);

        /// <summary>
        /// 草坪调出（厂间）
        /// </summary>
        public decimal? AllocateOutCpQty
        {
            // The inter-factory transfers out and in use the Cp suffix and stay separate from the
            // CrossOrg* pair. A report of factory-to-factory movement has to read both pairs.
            get { return GetProperty(AllocateOutCpQtyProperty); }
            set { SetProperty(AllocateOutCpQtyProperty, value); }
        }

        /// <summary>
        /// 草坪调入（厂间）
        /// </summary>
        [Label("草坪调入（厂间）")]
        public static readonly Property<decimal?> AllocateInCpQtyProperty = P<InOutStockHistory>.Register(e => e.AllocateInCpQty);

        /// <summary>
        /// 草坪调入（厂间）
        /// </summary>
        public decimal? AllocateInCpQty
        {
            get { return GetProperty(AllocateInCpQtyProperty); }
            set { SetProperty(AllocateInCpQtyProperty, value); }
        }

        /// <summary>
        /// 库内调入
        /// </summary>
        [Label("库内调入")]
        public static readonly Property<decimal?> AllocateOutQtyProperty = P<InOutStockHistory>.Register(e => e.AllocateOutQty);

        /// <summary>
        /// 库内调入
        /// </summary>
        public decimal? AllocateOutQty
        {
            // The four Allocate* in/out properties are independent columns. Nothing in this class
            // requires a transfer out to equal a matching transfer in, and each name should be
            // read together with its Label.
            get { return GetProperty(AllocateOutQtyProperty); }
            set { SetProperty(AllocateOutQtyProperty, value); }
        }

        /// <summary>
        /// 库内调出
        /// </summary>
        [Label("库内调出")]
        public static readonly Property<decimal?> AllocateInQtyProperty = P<InOutStockHistory>.Register(e => e.AllocateInQty);

        /// <summary>
        /// 库内调出
        /// </summary>
        public decimal? AllocateInQty
        {
            get { return GetProperty(AllocateInQtyProperty); }
            set { SetProperty(AllocateInQtyProperty, value); }
        }

        /// <summary>
        /// 一步移库
        /// </summary>
        [Label("一步移库")]
        public static readonly Property<decimal?> AllocateOneStepQtyProperty = P<InOutStockHistory>.Register(e => e.AllocateOneStepQty);

        /// <summary>
        /// 一步移库
        /// </summary>
        public decimal? AllocateOneStepQty
        {
            // The one-step transfer is a single column, not split into in and out like the other
            // Allocate* properties, so its figure alone does not say which way the stock moved.
            get { return GetProperty(AllocateOneStepQtyProperty); }
            set { SetProperty(AllocateOneStepQtyProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<InOutStockHistory>.Register(e => e.Remark);

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // Free-text remark with no length or content check in this class.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 交易日期
        /// </summary>
        [Label("交易日期")]
        public static readonly Property<DateTime> TransactionDateProperty = P<InOutStockHistory>.Register(e => e.TransactionDate);

        /// <summary>
        /// 交易日期
        /// </summary>
        public DateTime TransactionDate
        {
            // Apart from the ids, this is the only non-nullable value on the entity, so an unset
            // date can't be detected with a null check. The type also allows a time of day, so
            // grouping rows by day should compare TransactionDate.Date.
            get { return GetProperty(TransactionDateProperty); }
            set { SetProperty(TransactionDateProperty, value); }
        }

        /// <summary>
        /// Nested inside the entity and declared internal, so it is reachable only from within this
        /// assembly. It holds no state and only overrides ConfigMeta from
        /// EntityConfig&lt;InOutStockHistory&gt;.
        /// </summary>
        internal class InOutStockHistoryConfig : EntityConfig<InOutStockHistory>
        {
            /// <summary>
            /// Override hook of EntityConfig; nothing in this class calls it, and the base type
            /// decides when it runs.
            /// </summary>
            protected override void ConfigMeta()
            {
                // Binds the entity to the named table and maps the registered properties in one
                // chained call rather than a hand-written list. A new descriptor field therefore
                // needs no change here, but the table must gain a matching column.
                Meta.MapTable("WMS_IN_OUT_STOCK_HISTORY").MapAllProperties();

                // Runs on the same inherited Meta as the mapping above, after the table has been
                // set; Meta and this.Meta are the same member.
                this.Meta.EnablePhantoms();
            }
        }
    }
}
