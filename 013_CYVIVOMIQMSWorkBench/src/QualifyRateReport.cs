/*
 * Base row for qualified-rate reports, holding a qualified count, a total count and a rate as
 * decimals. Nothing here derives the rate from the two counts, so whatever fills the row sets all
 * three. The line, time, process, status and supplier variants each add one grouping column.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MI.QMS.WorkBench
{
    [RootEntity, Serializable, Label("合格率报表")]
    public class QualifyRateReport : DataEntity
    {
        /// <summary>
        /// Protected, so only derived report types create rows.
        /// </summary>
        protected QualifyRateReport() { }
        
        #region QualifiedQty
        [Label("合格数")]
        public static readonly Property<decimal> QualifiedQtyProperty = P<QualifyRateReport>.Register(e => e.QualifiedQty);
 
        public decimal QualifiedQty
        {
            get
            {
                return GetProperty(QualifiedQtyProperty);
            }
            set
            {
                SetProperty(QualifiedQtyProperty, value);
            }
        }
        #endregion
        
        #region TotalQty
        [Label("总数")]
        public static readonly Property<decimal> TotalQtyProperty = P<QualifyRateReport>.Register(e => e.TotalQty);
 
        public decimal TotalQty
        {
            get
            {
                return GetProperty(TotalQtyProperty);
            }
            set
            {
                SetProperty(TotalQtyProperty, value);
            }
        }
        #endregion
        
        #region Rate
        /// <summary>
        /// No code here recomputes this value when QualifiedQty or TotalQty changes; it keeps
        /// whatever was last set.
        /// </summary>
        [Label("合格率")]
        public static readonly Property<decimal> RateProperty = P<QualifyRateReport>.Register(e => e.Rate);
 
        public decimal Rate
        {
            get
            {
                return GetProperty(RateProperty);
            }
            set
            {
                SetProperty(RateProperty, value);
            }
        }
        #endregion
    }
}
