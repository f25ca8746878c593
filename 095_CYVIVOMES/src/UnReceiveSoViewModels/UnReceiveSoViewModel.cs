/*
 * Defines a report row for production material-issue serials that have not been received, backed
 * by a database view instead of a table. The view starts from StockOrderSn rows and joins the
 * issued item, the stock order, that order's work order and the work order's product item. It also
 * left-joins a packing label by serial number. Only serials whose State is ReceiveState.None are
 * kept. UnReceiveSoViewModelController queries this view with criteria filters, and the reference
 * ids WipResourceId and CreateById let a row reach the related WipResource and Employee.
 */
using Newtonsoft.Json.Linq;
using CYVIVO.Domain;
using CYVIVO.LES.StockOrders;
using CYVIVO.MES.OutSourceItemBills;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq;

namespace CYVIVO.MES.UnReceiveSoViewModels
{
    /// <summary>
    /// Ids are double because the entity derives from Entity&lt;double&gt;. The view fills Id from
    /// the StockOrderSn row id, so one report row stands for one serial row, apart from the extra
    /// rows the label join can add.
    /// </summary>
    [RootEntity]
    [Label("生产领料未接收报表")]
    [Serializable]
    [ConditionQueryType(typeof(UnReceiveSoViewModelCriteria))]
    public class UnReceiveSoViewModel : Entity<double>
    {
        #region 属性
        /// <summary>标签号</summary>
        [Label("标签号")]
        public static readonly Property<string> LabelNoProperty = P<UnReceiveSoViewModel>.Register(e => e.LabelNo);
        /// <summary>标签号</summary>
        public string LabelNo
        {
            // LabelNo holds the serial number (Sn); the view's left join matches it against
            // PackingLabelEx.No.
            get { return this.GetProperty(LabelNoProperty); }
            set { this.SetProperty(LabelNoProperty, value); }
        }

        /// <summary>工单号</summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<UnReceiveSoViewModel>.Register(e => e.WorkOrderNo);
        /// <summary>工单号</summary>
        public string WorkOrderNo
        {
            get { return this.GetProperty(WorkOrderNoProperty); }
            set { this.SetProperty(WorkOrderNoProperty, value); }
        }

        /// <summary>数量</summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<UnReceiveSoViewModel>.Register(e => e.Qty);
        /// <summary>数量</summary>
        public decimal Qty
        {
            // Qty is the serial's ShipQty, not the work order quantity, which is WoQty.
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        /// <summary>物料编码</summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<UnReceiveSoViewModel>.Register(e => e.ItemCode);
        /// <summary>物料编码</summary>
        public string ItemCode
        {
            // ItemCode, ItemName and SpecificationModel describe the issued item (i1 in the view).
            // The Product fields describe the work order's product (i2).
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>物料名称</summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<UnReceiveSoViewModel>.Register(e => e.ItemName);
        /// <summary>物料名称</summary>
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>规格型号</summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<UnReceiveSoViewModel>.Register(e => e.SpecificationModel);
        /// <summary>规格型号</summary>
        public string SpecificationModel
        {
            get { return this.GetProperty(SpecificationModelProperty); }
            set { this.SetProperty(SpecificationModelProperty, value); }
        }
        /// <summary>领料单号</summary>
        [Label("领料单号")]
        public static readonly Property<string> SoNoProperty = P<UnReceiveSoViewModel>.Register(e => e.SoNo);
        /// <summary>领料单号</summary>
        public string SoNo
        {
            // SoNo is the material-issue number stored on the serial row, while StockOrderNo is
            // the stock order's own No.
            get { return this.GetProperty(SoNoProperty); }
            set { this.SetProperty(SoNoProperty, value); }
        }

        /// <summary>产品编码</summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<UnReceiveSoViewModel>.Register(e => e.ProductCode);
        /// <summary>产品编码</summary>
        public string ProductCode
        {
            get { return this.GetProperty(ProductCodeProperty); }
            set { this.SetProperty(ProductCodeProperty, value); }
        }

        /// <summary>产品名称</summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<UnReceiveSoViewModel>.Register(e => e.ProductName);
        /// <summary>产品名称</summary>
        public string ProductName
        {
            get { return this.GetProperty(ProductNameProperty); }
            set { this.SetProperty(ProductNameProperty, value); }
        }

        /// <summary>产品规格</summary>
        [Label("产品规格")]
        public static readonly Property<string> ProductModelProperty = P<UnReceiveSoViewModel>.Register(e => e.ProductModel);
        /// <summary>产品规格</summary>
        public string ProductModel
        {
            get { return this.GetProperty(ProductModelProperty); }
            set { this.SetProperty(ProductModelProperty, value); }
        }

        /// <summary>工单数量</summary>
        [Label("工单数量")]
        public static readonly Property<decimal> WoQtyProperty = P<UnReceiveSoViewModel>.Register(e => e.WoQty);
        /// <summary>工单数量</summary>
        public decimal WoQty
        {
            // WoQty comes from the work order's PlanQty.
            get { return this.GetProperty(WoQtyProperty); }
            set { this.SetProperty(WoQtyProperty, value); }
        }

        /// <summary>生产部门</summary>
        [Label("生产部门")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<UnReceiveSoViewModel>.RegisterRefId(e => e.WipResourceId, ReferenceType.Normal);
        /// <summary>生产部门</summary>
        public double WipResourceId
        {
            // The view fills this id from the work order's ResourceId. The getter casts the stored
            // reference id to double to match the entity id type used here.
            get { return (double)GetRefId(WipResourceIdProperty); }
            set { SetRefId(WipResourceIdProperty, value); }
        }
        /// <summary>生产部门</summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.WipResources.WipResource> WipResourceProperty = P<UnReceiveSoViewModel>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
        /// <summary>生产部门</summary>
        public CYVIVO.Resources.WipResources.WipResource WipResource
        {
            // Returns the WipResource referenced through WipResourceIdProperty, so it follows
            // whatever id the view row holds.
            get { return GetRefEntity<CYVIVO.Resources.WipResources.WipResource>(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }

        /// <summary>备料单号</summary>
        [Label("备料单号")]
        public static readonly Property<string> StockOrderNoProperty = P<UnReceiveSoViewModel>.Register(e => e.StockOrderNo);
        /// <summary>备料单号</summary>
        public string StockOrderNo
        {
            get { return this.GetProperty(StockOrderNoProperty); }
            set { this.SetProperty(StockOrderNoProperty, value); }
        }

        /// <summary>生产订单</summary>
        [Label("生产订单")]
        public static readonly Property<string> ErpOrderNoProperty = P<UnReceiveSoViewModel>.Register(e => e.ErpOrderNo);
        /// <summary>生产订单</summary>
        public string ErpOrderNo
        {
            // ErpOrderNo and ErpOrderLineNo carry the work order's ErpWorkOrderNo and
            // ErpWorkOrderLineNo.
            get { return this.GetProperty(ErpOrderNoProperty); }
            set { this.SetProperty(ErpOrderNoProperty, value); }
        }

        /// <summary>生产订单行号</summary>
        [Label("生产订单行号")]
        public static readonly Property<string> ErpOrderLineNoProperty = P<UnReceiveSoViewModel>.Register(e => e.ErpOrderLineNo);
        /// <summary>生产订单行号</summary>
        public string ErpOrderLineNo
        {
            get { return this.GetProperty(ErpOrderLineNoProperty); }
            set { this.SetProperty(ErpOrderLineNoProperty, value); }
        }

        /// <summary>创建人</summary>
        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<UnReceiveSoViewModel>.RegisterRefId(e => e.CreateById, ReferenceType.Normal);
        /// <summary>创建人</summary>
        public double CreateById
        {
            // Filled from the serial row's UpdateBy, so it names whoever last updated the serial,
            // not a separate creator field.
            get { return (double)GetRefId(CreateByIdProperty); }
            set { SetRefId(CreateByIdProperty, value); }
        }
        /// <summary>创建人</summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> CreateByProperty = P<UnReceiveSoViewModel>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
        /// <summary>创建人</summary>
        public CYVIVO.Resources.Employees.Employee CreateBy
        {
            // The controller filters on this employee's Name and Code, reaching them through this
            // reference.
            get { return GetRefEntity<CYVIVO.Resources.Employees.Employee>(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }

        /// <summary>创建时间</summary>
        [Label("创建时间")]
        public static readonly Property<DateTime> CreateDateProperty = P<UnReceiveSoViewModel>.Register(e => e.CreateDate);
        /// <summary>创建时间</summary>
        public DateTime CreateDate
        {
            // Filled from the serial row's UpdateDate; the controller's CreateRange bounds are
            // compared against this value.
            get { return this.GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }

        /// <summary>标签查询Id</summary>
        [Label("标签查询Id")]
        public static readonly Property<double?> PackingLabelIdProperty = P<UnReceiveSoViewModel>.Register(e => e.PackingLabelId);
        /// <summary>标签查询Id</summary>
        public double? PackingLabelId
        {
            // Nullable because the label comes from a left join: a serial whose Sn matches no
            // PackingLabelEx No still appears, with this id null.
            get { return this.GetProperty(PackingLabelIdProperty); }
            set { this.SetProperty(PackingLabelIdProperty, value); }
        }
        #endregion
    }

    /// <summary>
    /// Maps UnReceiveSoViewModel to a view query rather than a table.
    /// </summary>
    class UnReceiveSoViewModelConfig : EntityConfig<UnReceiveSoViewModel>
    {
        protected override void ConfigMeta()
        {
            // MapView receives a lambda that builds the defining query. The query keeps only
            // serial rows whose State equals ReceiveState.None and applies Distinct over every
            // selected column. Id and Packing_Label_Id are among those columns, so Distinct never
            // merges two rows with different label ids. For example, one serial whose Sn matches
            // two labels still yields two rows.
            var query = Meta.MapView(() =>
            {
                // The joins run from the serial (s) to its item (i1), its stock order (so), that
                // order's work order (wo) and the work order's product (i2). These are inner
                // joins, so a serial missing any of them is left out even when unreceived. Each
                // Select alias is its property name split into underscore-separated words, such as
                // WorkOrderNo as Work_Order_No. CreateBy and CreateDate take the serial's update
                // stamps.
                return DB.Query<CYVIVO.LES.StockOrders.StockOrderSn>("s")
                .Join<CYVIVO.Items.Item>("i1", (s, i1) => s.ItemId == i1.Id)
                .Join<CYVIVO.LES.StockOrders.StockOrder>("so", (s, so) => s.StockOrderId == so.Id)
                .Join<CYVIVO.LES.StockOrders.StockOrder, CYVIVO.MES.WorkOrders.WorkOrder>("wo", (so, wo) => so.WorkOrderId == wo.Id)
                .Join<CYVIVO.MES.WorkOrders.WorkOrder, CYVIVO.Items.Item>("i2", (wo, i2) => wo.ProductId == i2.Id)
                .LeftJoin<CYVIVO.WMS.Common.PackingLabelEx>("label", (s, label) => s.Sn == label.No)
                .Select<CYVIVO.LES.StockOrders.StockOrder, CYVIVO.MES.WorkOrders.WorkOrder, CYVIVO.Items.Item, CYVIVO.Items.Item, CYVIVO.WMS.Common.PackingLabelEx>(
                    (s, so, wo, i1, i2, label) =>
                     new
                     {
                         Id=s.Id,
                         // 标签号
                         Label_No = s.Sn,
                         // 工单号
                         Work_Order_No = wo.No,
                         // 数量
                         Qty = s.ShipQty,
                         // 物料编码
                         Item_Code = i1.Code,
                         // 物料名称
                         Item_Name = i1.Name,
                         // 规格型号
                         Specification_Model = i1.SpecificationModel,
                         // 领料单号
                         So_No = s.SoNo,
                         // 产品编码
                         Product_Code = i2.Code,
                         // 产品名称
                         Product_Name = i2.Name,
                         // 产品规格
                         Product_Model = i2.SpecificationModel,
                         // 工单数量
                         Wo_Qty = wo.PlanQty,
                         // 生产部门
                         Wip_Resource_Id = wo.ResourceId,
                         // 备料单号
                         Stock_Order_No = so.No,
                         // 生产订单
                         Erp_Order_No = wo.ErpWorkOrderNo,
                         // 生产订单行号
                         Erp_Order_Line_No = wo.ErpWorkOrderLineNo,
                         // 创建人
                         Create_By_Id = s.UpdateBy,
                         // 创建时间
                         Create_Date = s.UpdateDate,
                         // 标签查询Id
                         Packing_Label_Id = label.Id
                     })
                .Where(s => s.State == ReceiveState.None)
                .Distinct()
                .ToQuery();
            });

            // Maps every registered property onto the view; each property has a matching column
            // alias in the Select above.
            query.MapAllProperties();
        }
    }
}
