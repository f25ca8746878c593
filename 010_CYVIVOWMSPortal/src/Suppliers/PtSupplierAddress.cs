/*
 * Portal supplier-address child entity. It re-registers the supplier reference so that the parent
 * is typed as PtSupplier, and links to it through a nullable id and a reference property that
 * share one registration.
 */
using CYVIVO.CSM;
using CYVIVO.CSM.Addresses;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Portal.Suppliers
{
    /// <summary>
    /// 供应商地址
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("供应商地址")]
    public class PtSupplierAddress : SupplierAddress
    {
        /// <summary>
        /// 供应商引用属性
        /// </summary>
        public static readonly IRefIdProperty SupplierIdProperty = P<PtSupplierAddress>.RegisterRefId<double>(e => e.SupplierId, ReferenceType.Parent);

        /// <summary>
        /// 供应商引用标识
        /// </summary>
        public double? SupplierId
        {
            get
            {
                // The nullable cast yields null when no supplier id is stored, which matches the
                // double? type registered for the parent reference.
                return (double?)GetRefId(SupplierIdProperty);
            }
            set
            {
                // Setting the id goes through SetRefId, which works on the same registration that
                // the Supplier reference property is built on.
                SetRefId(SupplierIdProperty, value);
            }
        }

        /// <summary>
        /// 供应商引用参考实体
        /// </summary>
        public static readonly RefEntityProperty<PtSupplier> SupplierProperty = P<PtSupplierAddress>.RegisterRef(e => e.Supplier, SupplierIdProperty);

        /// <summary>
        /// 供应商引用参考实体
        /// </summary>
        public PtSupplier Supplier
        {
            get
            {
                // The reference is read through SupplierProperty, which was registered against
                // SupplierIdProperty, so it follows the stored SupplierId.
                return GetRefEntity(SupplierProperty);
            }
            set
            {
                SetRefEntity(SupplierProperty, value);
            }
        }
    }
}
