/*
 * Extends the base stock-selection row for batch work feed with three extra fields: the work order
 * BOM quantity, the reservation number and the reservation line number. Each is a registered
 * managed property read and written through GetProperty/SetProperty.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.BaseData.ViewModels
{
    /// <summary>
    /// 批量投料单选择库存：库存行加上工单BOM用量与预留信息
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("批量投料选择库存")]
    public class SelectOnhandBatchWorkFeedViewModel : BaseSelectViewModel
    {
        /// <summary>
        /// Typed as decimal, unlike the two reservation fields, which are stored as text.
        /// </summary>
        [Label("工单BOM用量")]
        public static readonly Property<decimal> WoBomQtyProperty = P<SelectOnhandBatchWorkFeedViewModel>.Register(e => e.WoBomQty);
        public decimal WoBomQty
        {
            get { return GetProperty(WoBomQtyProperty); }
            set { SetProperty(WoBomQtyProperty, value); }
        }

        [Label("预留单号")]
        public static readonly Property<string> ReservationNoProperty = P<SelectOnhandBatchWorkFeedViewModel>.Register(e => e.ReservationNo);
        public string ReservationNo
        {
            get { return GetProperty(ReservationNoProperty); }
            set { SetProperty(ReservationNoProperty, value); }
        }

        /// <summary>
        /// The line number is kept as a string, not a number, so it is compared and sorted as text.
        /// </summary>
        [Label("预留行号")]
        public static readonly Property<string> ReservationLineNoProperty = P<SelectOnhandBatchWorkFeedViewModel>.Register(e => e.ReservationLineNo);
        public string ReservationLineNo
        {
            get { return GetProperty(ReservationLineNoProperty); }
            set { SetProperty(ReservationLineNoProperty, value); }
        }
    }
}
