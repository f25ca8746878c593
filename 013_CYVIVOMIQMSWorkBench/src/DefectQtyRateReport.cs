/*
 * Quantity-and-ratio report row keyed by a defect. It adds a defect id and the Defect entity that
 * id refers to on top of QtyRateReport's Qty and Rate. ShippingInspBillDefectReport derives from
 * it and maps it to a table.
 */
using System;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MI.QMS.WorkBench
{
    [RootEntity, Serializable, Label("故障数量比列分析报表")]
    public class DefectQtyRateReport : QtyRateReport
    {
        /// <summary>
        /// Protected, so rows are created through derived report types only.
        /// </summary>
        protected DefectQtyRateReport() { }
        
        #region DefectId
        public static readonly IRefIdProperty DefectIdProperty = P<DefectQtyRateReport>.RegisterRefId<double>(e => e.DefectId);
 
        public double DefectId
        {
            get
            {
                return (double)GetRefId(DefectIdProperty);
            }
            set
            {
                SetRefId(DefectIdProperty, value);
            }
        }
        #endregion
 
        #region Defect
        /// <summary>
        /// Registered with DefectIdProperty as its key, which pairs this entity reference with the
        /// id above.
        /// </summary>
        public static readonly RefEntityProperty<Defect> DefectProperty = P<DefectQtyRateReport>.RegisterRef<Defect>(e => e.Defect, DefectIdProperty);
        
        public Defect Defect
        {
            get
            {
                return GetRefEntity(DefectProperty);
            }
            set
            {
                SetRefEntity(DefectProperty, value);
            }
        }
        #endregion
    }
}
