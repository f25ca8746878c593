/*
 * Maps an entity onto a database view built from item labels joined to packing labels and work
 * orders. Each row is keyed by the item label id and carries the packing label's production batch
 * and item id and the work order number. The entity class declares the three managed properties,
 * and the EntityConfig class binds them to the view's columns.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Query;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Items;
using CYVIVO.Core;
using CYVIVO.Warehouses;
using CYVIVO.DataAuth;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.WIP;
using DBQuery = CYVIVO.Domain.DB;
namespace CYVIVO.MES.FailProcess.ViewModels {
    [Serializable]
    [RootEntity]
    [DisplayMember("ProductBatch")]
    public class FailProcessProductBatchViewModel  : Entity<double>
    {
        public FailProcessProductBatchViewModel() { }

        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<FailProcessProductBatchViewModel>.Register(e => e.ProductBatch);
        public string ProductBatch {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty = P<FailProcessProductBatchViewModel>.Register(e => e.ItemId);
        public double ItemId {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<FailProcessProductBatchViewModel>.Register(e => e.WorkOrderNo);
        public string WorkOrderNo {
            get { return GetProperty(WorkOrderNoProperty); }
            set { SetProperty(WorkOrderNoProperty, value); }
        }
    }

    class FailProcessProductBatchViewModelEntityConfig : EntityConfig<FailProcessProductBatchViewModel>
    {
        protected override void ConfigMeta() {

            // Left joins keep every item label even when no packing label has a No equal to its
            // Label or no work order matches the joined WorkOrderId; those joined columns are then
            // empty. If several packing labels share one No, the same item label Id appears on
            // several rows.
            Func<IQuery> q = () => DBQuery.Query<ItemLabel>()
                                .LeftJoin<PackingLabel>((a, pack) => a.Label == pack.No)
                                .LeftJoin<WorkOrder>((c, d) => c.WorkOrderId == d.Id)
                                .Select<PackingLabel, WorkOrder>((a, pack, wo) => new
                                {
                                    Id = a.Id,
                                    Product_Batch = pack.ProductBatch,
                                    Item_Id = pack.ItemId,
                                    Work_Order_No = wo.No,
                                }).ToQuery();

            // The query is handed over as a delegate, so it is built when the mapping calls it
            // rather than here; MapAllProperties binds each registered property to the view's
            // output.
            this.Meta.MapView(q).MapAllProperties();
        }
    }
}
