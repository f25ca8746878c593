/*
 * Wraps one work-order/notice link (SilkWOProdNote) as a row of the appoint-tasks screen. The
 * constructor copies the link's two ids and its display values into this view model. The ids are
 * plain auto-properties. The five displayed values are registered, labelled managed properties,
 * read and written through GetProperty and SetProperty.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf.MES.ProductionNotes.AppointTasks
{
    /// <summary>
    /// 可指派的工单：工单与其通知单
    /// </summary>
    [Serializable]
    public class AppointWoViewModel : ViewModel
    {
        /// <summary>
        /// Takes a snapshot: each value is copied once, so later edits to silkWOProdNote do not
        /// reach this row. A null argument fails on the first read.
        /// </summary>
        public AppointWoViewModel(SilkWOProdNote silkWOProdNote)
        {
            this.SilkWOProdNoteId = silkWOProdNote.Id;
            this.WorkOrderId = silkWOProdNote.WorkOrderId;
            this.WorkOrderNo = silkWOProdNote.WorkOrderNo;
            this.ProductNoteNo = silkWOProdNote.ProductNoteNo;
            this.MachineNo = silkWOProdNote.MachineNo;
            this.ProductName = silkWOProdNote.ProductName;
            this.Qty = silkWOProdNote.Qty;
        }

        /// <summary>
        /// Plain CLR property, not registered through P&lt;&gt;, so it has no label and no managed
        /// change handling. It holds the Id of the link itself.
        /// </summary>
        public double SilkWOProdNoteId { get; set; }

        /// <summary>
        /// The work order's own id as copied from the link. It is distinct from SilkWOProdNoteId,
        /// which identifies the link row.
        /// </summary>
        public double WorkOrderId { get; set; }

        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<AppointWoViewModel>.Register(e => e.WorkOrderNo);
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
            set { SetProperty(WorkOrderNoProperty, value); }
        }

        [Label("通知单号")]
        public static readonly Property<string> ProductNoteNoProperty = P<AppointWoViewModel>.Register(e => e.ProductNoteNo);
        public string ProductNoteNo
        {
            get { return GetProperty(ProductNoteNoProperty); }
            set { SetProperty(ProductNoteNoProperty, value); }
        }

        [Label("机台")]
        public static readonly Property<string> MachineNoProperty = P<AppointWoViewModel>.Register(e => e.MachineNo);
        public string MachineNo
        {
            get { return GetProperty(MachineNoProperty); }
            set { SetProperty(MachineNoProperty, value); }
        }

        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<AppointWoViewModel>.Register(e => e.ProductName);
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
            set { SetProperty(ProductNameProperty, value); }
        }

        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<AppointWoViewModel>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
    }
}
