/*
 * Qualified-rate report row broken down by ProcessMode. It extends QualifyRateReport's counts and
 * rate with one enum-valued column. The IQC and shipping-inspection process reports derive from it
 * and add a Month.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.ObjectModel;

namespace CYVIVO.MI.QMS.WorkBench
{
    [RootEntity, Serializable, Label("处理情况不合格率报表")]
    public class ProcessQualifyRateReport : QualifyRateReport
    {
        protected ProcessQualifyRateReport() { }
        
        #region ProcessMode
        /// <summary>
        /// Held as the ProcessMode enum; GetFailModeRate sorts rows on its underlying values in
        /// descending order.
        /// </summary>
        [Label("处理方式")]
        public static readonly Property<ProcessMode> ProcessModeProperty = P<ProcessQualifyRateReport>.Register(e => e.ProcessMode);
 
        public ProcessMode ProcessMode
        {
            get
            {
                return GetProperty(ProcessModeProperty);
            }
            set
            {
                SetProperty(ProcessModeProperty, value);
            }
        }
        #endregion
    }
}
