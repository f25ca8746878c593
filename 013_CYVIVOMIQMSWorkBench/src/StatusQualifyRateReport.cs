/*
 * Qualified-rate report row broken down by InspectionStatus. It adds one enum-valued column to
 * QualifyRateReport's qualified count, total count and rate.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MI.QMS.WorkBench
{
    [RootEntity, Serializable, Label("每日状态报表")]
    public class StatusQualifyRateReport : QualifyRateReport
    {
        /// <summary>
        /// Protected, so rows are created through derived report types only.
        /// </summary>
        protected StatusQualifyRateReport() { }
        
        #region InspectionStatus
        /// <summary>
        /// One row per status value; the counts and rate belong to that status.
        /// </summary>
        [Label("检验状态")]
        public static readonly Property<InspectionStatus> InspectionStatusProperty = P<StatusQualifyRateReport>.Register(e => e.InspectionStatus);
 
        public InspectionStatus InspectionStatus
        {
            get
            {
                return GetProperty(InspectionStatusProperty);
            }
            set
            {
                SetProperty(InspectionStatusProperty, value);
            }
        }
        #endregion
    }
}
