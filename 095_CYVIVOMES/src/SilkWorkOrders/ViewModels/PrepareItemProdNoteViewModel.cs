/*
 * Carries the input for preparing materials against a production note: the note, given by
 * ProdNoteId, and the amount still to prepare, given by Qty.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.SilkWorkOrders.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("生产通知单--备料ViewModel")]
    public class PrepareItemProdNoteViewModel : ViewModel
    {
		/// <summary>
        /// 生产通知单Id
        /// </summary>
        [Label("生产通知单Id")]
        public static readonly Property<double> ProdNoteIdProperty = P<PrepareItemProdNoteViewModel>.Register(e => e.ProdNoteId);
        public double ProdNoteId
        {
            get { return GetProperty(ProdNoteIdProperty); }
            set { SetProperty(ProdNoteIdProperty, value); }
        }

        /// <summary>
        /// 待备料数量
        /// </summary>
        [Label("待备料数量")]
        public static readonly Property<decimal> QtyProperty = P<PrepareItemProdNoteViewModel>.Register(e => e.Qty);
        /// <summary>
        /// A decimal with no lower bound declared here, unlike PlanQty in SplitProdNoteViewModel,
        /// which declares a minimum of 0.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
    }
}
