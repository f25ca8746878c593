/*
 * Qualified-rate report row keyed by a supplier. It adds a supplier id and the Supplier entity
 * that id refers to on top of QualifyRateReport's qualified count, total count and rate. Derived
 * report types are expected to supply the table mapping.
 */
using System;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MI.QMS.WorkBench
{
    [RootEntity, Serializable, Label("供应商合格率分析报表")]
    public class SuppQualifyRateReport : QualifyRateReport
    {
        /// <summary>
        /// Protected, so rows are created through derived report types rather than directly.
        /// </summary>
        protected SuppQualifyRateReport() { }
        
        #region SupplierId
        public static readonly IRefIdProperty SupplierIdProperty = P<SuppQualifyRateReport>.RegisterRefId<double>(e => e.SupplierId);
 
        public double SupplierId
        {
            get
            {
                return (double)GetRefId(SupplierIdProperty);
            }
            set
            {
                SetRefId(SupplierIdProperty, value);
            }
        }
        #endregion
 
        #region Supplier
        /// <summary>
        /// Registered with SupplierIdProperty as its key, which pairs this Supplier reference with
        /// the id above.
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<SuppQualifyRateReport>.RegisterRef<Supplier>(e => e.Supplier, SupplierIdProperty);
        
        public Supplier Supplier
        {
            get
            {
                return GetRefEntity(SupplierProperty);
            }
            set
            {
                SetRefEntity(SupplierProperty, value);
            }
        }
        #endregion
    }
}
