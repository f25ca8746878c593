/*
 * Base row for quantity-and-ratio reports, holding a decimal Qty and a decimal Rate through
 * registered properties. The customer, defect, item and line reports derive from it and each add
 * the dimension that the quantity belongs to.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MI.QMS.WorkBench
{
    [RootEntity, Serializable, Label("数量比例报表")]
    public class QtyRateReport : DataEntity
    {
        /// <summary>
        /// Protected; only derived report types create rows.
        /// </summary>
        protected QtyRateReport() { }
        
        #region Qty
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<QtyRateReport>.Register(e => e.Qty);
 
        public decimal Qty
        {
            get
            {
                return GetProperty(QtyProperty);
            }
            set
            {
                SetProperty(QtyProperty, value);
            }
        }
        #endregion
        
        #region Rate
        /// <summary>
        /// The shipping-inspection controller sorts derived rows ascending on this value, so the
        /// lowest rate comes first.
        /// </summary>
        [Label("比例")]
        public static readonly Property<decimal> RateProperty = P<QtyRateReport>.Register(e => e.Rate);
 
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
