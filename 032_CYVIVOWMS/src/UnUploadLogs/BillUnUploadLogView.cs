/*
 * Describes one bill not yet uploaded to ERP, keyed by a double id, with its number, bill id and
 * date. BillUnUploadLogViewCriteria is declared as its condition query type. Rows are built by
 * BillUnUploadLogViewController.GetPage from raw SQL results rather than loaded through the
 * mapping.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.UnUploadLogs
{
    [Serializable]
    [RootEntity]
    [Label("未上传ERP记录")]
    [ConditionQueryType(typeof(BillUnUploadLogViewCriteria))]
    public class BillUnUploadLogView : Entity<double>
    {
        #region String BillNo BillNoProperty
        [Label("单据编号")]
        public static readonly Property<string> BillNoProperty = P<BillUnUploadLogView>.Register(e => e.BillNo);
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }
        #endregion

        #region double BillID BillIDProperty
        [Label("单据ID")]
        public static readonly Property<double> BillIDProperty = P<BillUnUploadLogView>.Register(e => e.BillID);
        /// <summary>
        /// Set from the ID column of the SHIPPING_ORDER or ASN row; GetPage leaves the entity's own
        /// Id unset.
        /// </summary>
        public double BillID
        {
            get { return GetProperty(BillIDProperty); }
            set { SetProperty(BillIDProperty, value); }
        }
        #endregion

        #region DateTime BillDate BillDateProperty
        [Label("单据时间")]
        public static readonly Property<DateTime> BillDateProperty = P<BillUnUploadLogView>.Register(e => e.BillDate);
        /// <summary>
        /// Filled from UPDATE_DATE, the same column the date range filters on.
        /// </summary>
        public DateTime BillDate
        {
            get { return GetProperty(BillDateProperty); }
            set { SetProperty(BillDateProperty, value); }
        }
        #endregion

    }
}
