/*
 * Qualified-rate report row tied to a DateTime. The IQC and shipping-inspection batch reports
 * derive from it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MI.QMS.WorkBench
{
    [RootEntity, Serializable, Label("时间合格率报表")]
    public class QualifyRateTimeReport : QualifyRateReport
    {
        protected QualifyRateTimeReport() { }
        
        #region Time
        /// <summary>
        /// GetInspBillReport filters on this value against a seven-day window and orders by it.
        /// </summary>
        [Label("日期")]
        public static readonly Property<DateTime> TimeProperty = P<QualifyRateTimeReport>.Register(e => e.Time);
 
        public DateTime Time
        {
            get
            {
                return GetProperty(TimeProperty);
            }
            set
            {
                SetProperty(TimeProperty, value);
            }
        }
        #endregion
    }
}
