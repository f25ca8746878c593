/*
 * Qualified-rate report row per line resource. It adds a resource id and the Resource entity that
 * id refers to on top of QualifyRateReport's qualified count, total count and rate.
 * ShippingInspBillLineReport derives from it and maps it to a table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.MI.QMS.WorkBench
{
    [RootEntity, Serializable, Label("线体合格率报表")]
    public class QualifyRateLineReport : QualifyRateReport
    {
        /// <summary>
        /// Protected; instances come from derived types such as ShippingInspBillLineReport.
        /// </summary>
        protected QualifyRateLineReport() { }
        
        #region ResourceId
        public static readonly IRefIdProperty ResourceIdProperty = P<QualifyRateLineReport>.RegisterRefId<double>(e => e.ResourceId);
 
        public double ResourceId
        {
            get
            {
                return (double)GetRefId(ResourceIdProperty);
            }
            set
            {
                SetRefId(ResourceIdProperty, value);
            }
        }
        #endregion
 
        #region Resource
        /// <summary>
        /// Keyed on ResourceIdProperty, which pairs the Resource reference with the id above.
        /// </summary>
        public static readonly RefEntityProperty<Resource> ResourceProperty = P<QualifyRateLineReport>.RegisterRef<Resource>(e => e.Resource, ResourceIdProperty);
        
        public Resource Resource
        {
            get
            {
                return GetRefEntity(ResourceProperty);
            }
            set
            {
                SetRefEntity(ResourceProperty, value);
            }
        }
        #endregion
 
    }
}
