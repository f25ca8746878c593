/*
 * Holds four values for batch material returns: a shipping order number, a reservation number and
 * line, and a return quantity. It is declared as a root view model, unlike the child detail row.
 * Each value is a registered managed property that is read and written through GetProperty and
 * SetProperty. The names mirror ReservationNo, ReservationLineNo and ReturnQty on
 * BatchMtlRtnDetail, while the shipping order field here is SoNo rather than SoNos.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.BatchMaterialReturns
{
    [Serializable]
    [RootEntity]
    [Label("批量退料视图")]
    public class BatchMtlRtnViewModel : ViewModel
    {
        /// <summary>
        /// 发运单号
        /// </summary>
        [Label("发运单号")]
        public static readonly Property<string> SoNoProperty = P<BatchMtlRtnViewModel>.Register(e => e.SoNo);
        /// <summary>
        ///发运单号
        /// </summary>
        public string SoNo
        {
            get { return GetProperty(SoNoProperty); }
            set { SetProperty(SoNoProperty, value); }
        }

        /// <summary>
        /// 预留单号
        /// </summary>
        [Label("预留单号")]
        public static readonly Property<string> ReservationNoProperty = P<BatchMtlRtnViewModel>.Register(e => e.ReservationNo);
        /// <summary>
        ///预留单号
        /// </summary>
        public string ReservationNo
        {
            get { return GetProperty(ReservationNoProperty); }
            set { SetProperty(ReservationNoProperty, value); }
        }
        /// <summary>
        /// 预留单行号
        /// </summary>
        [Label("预留单行号")]
        public static readonly Property<string> ReservationLineNoProperty = P<BatchMtlRtnViewModel>.Register(e => e.ReservationLineNo);
        /// <summary>
        ///预留单行号
        /// </summary>
        public string ReservationLineNo
        {
            get { return GetProperty(ReservationLineNoProperty); }
            set { SetProperty(ReservationLineNoProperty, value); }
        }
        /// <summary>
        /// 退货数
        /// </summary>
        [Label("退货数")]
        public static readonly Property<decimal> ReturnQtyProperty = P<BatchMtlRtnViewModel>.Register(e => e.ReturnQty);
        /// <summary>
        ///退货数
        /// </summary>
        public decimal ReturnQty
        {
            // BatchMtlRtnDetailConfig sets its minimum of 0 only on the detail's
            // ReturnQtyProperty, not on this one, so this value has no lower bound of its own.
            get { return GetProperty(ReturnQtyProperty); }
            set { SetProperty(ReturnQtyProperty, value); }
        }
    }
}
