/*
 * Stores one row per product barcode bound to a panel code, together with its work order and
 * quantity. A panel has as many rows as barcodes on it. PanelBindingController creates these rows,
 * one per scanned barcode with Qty 1. It also reads them back by PanelCode or SN to scrap the
 * bound barcodes.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.MES.PanelBindings
{
    /// <summary>
    /// 拼板与条码的绑定（表 ELEC_PANEL_BARCODE）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("拼板条码")]
    public class PanelAndBarcode : DataEntity
    {
        /// <summary>
        /// Shared by every row of one panel. BindPanelBarcodes refuses a panel code that already
        /// has any row, so a panel is bound in a single call.
        /// </summary>
        [Label("拼板码")]
        public static readonly Property<string> PanelCodeProperty = P<PanelAndBarcode>.Register(e => e.PanelCode);
        public string PanelCode
        {
            get => GetProperty(PanelCodeProperty);
            set => SetProperty(PanelCodeProperty, value);
        }

        /// <summary>
        /// BindPanelBarcodes rejects a barcode that already has a row, so a barcode bound through
        /// it belongs to one panel only.
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> SNProperty = P<PanelAndBarcode>.Register(e => e.SN);
        public string SN
        {
            get => GetProperty(SNProperty);
            set => SetProperty(SNProperty, value);
        }

        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<PanelAndBarcode>.RegisterRefId(e => e.WorkOrderId);
        public double WorkOrderId
        {
            // The stored ref id is cast to double, the numeric type ids have throughout this code.
            get => (double)this.GetRefId(WorkOrderIdProperty);
            set => this.SetRefId(WorkOrderIdProperty, value);
        }
        /// <summary>
        /// Registered against WorkOrderIdProperty, so the entity reference and the id describe the
        /// same work order.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<PanelAndBarcode>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get => this.GetRefEntity(WorkOrderProperty);
            set => this.SetRefEntity(WorkOrderProperty, value);
        }

        /// <summary>
        /// Rows created by BindPanelBarcodes always get 1 here.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<PanelAndBarcode>.Register(e => e.Qty);
        public decimal Qty
        {
            get => GetProperty(QtyProperty);
            set => SetProperty(QtyProperty, value);
        }
    }
}
