/*
 * Defines a read-only summary entity with one row per work order, holding that work order's total
 * quantity. Its config maps it to a grouped query over the panel-barcode rows, not to a table. Ids
 * and quantities therefore come from those rows.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.PanelBindings
{
    /// <summary>
    /// 面板条码
    /// </summary>
    [Serializable]
    [RootEntity]
    public class PanelBindingBarcode : Entity<Double>
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        [Label("工单Id")]
        public static readonly Property<double> WorkOrderIdProperty = P <PanelBindingBarcode>.Register<double>(e => e.WorkOrderId);
        public double WorkOrderId
        {
            get { return GetProperty(WorkOrderIdProperty); }
            set { SetProperty(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P <PanelBindingBarcode>.Register<decimal>(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

    }

    internal class PanelBindingBarcodeConfig : EntityConfig<PanelBindingBarcode>
    {
        protected override void ConfigMeta()
        {
            // Groups panel-barcode rows by work order, taking the largest Id as the row id and
            // summing Qty. For example, rows with ids 10 and 11 and quantities 3 and 4 on work
            // order 5 give one row: id 11, work order 5, Qty 7.
            this.Meta.MapView(() => DB.Query<PanelAndBarcode>("w").Select(w => new
            {
                id = w.Id.MAX(),
                Work_Order_Id = w.WorkOrderId,
                Qty = w.Qty.SUM(),
            }).GroupBy(w => new { WorkOrderId = w.WorkOrderId }).ToQuery()).MapAllProperties();

            // Phantoms are turned off for this view-backed entity, while its source entity enables
            // them.
            this.Meta.DisablePhantoms();
        }
    }

}
