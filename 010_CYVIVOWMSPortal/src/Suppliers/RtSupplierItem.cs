/*
 * Portal supplier-item relation child entity. It re-registers the supplier reference as a parent
 * link typed to PtSupplier, which lets PtSupplier's ItemList hold these rows.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Portal.Suppliers
{
    /// <summary>
    /// 供应商物料关系
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("供应商与物料关系")]
    public class RtSupplierItem : SupplierItem
    {
        #region 属性

        /// <summary>
        /// 供应商Id引用属性
        /// </summary>
        [Label("供应商Id")]
        public static readonly IRefIdProperty SupplierIdProperty = P<RtSupplierItem>.RegisterRefId(e => e.SupplierId, ReferenceType.Parent);

        /// <summary>
        /// 供应商引用标识
        /// </summary>
        public double SupplierId
        {
            get
            {
                // Unlike PtSupplierAddress, the id here is a non-nullable double. If GetRefId
                // returns null, the unboxing cast throws a NullReferenceException.
                return (double)GetRefId(SupplierIdProperty);
            }
            set
            {
                SetRefId(SupplierIdProperty, value);
            }
        }

        /// <summary>
        /// 供应商引用参考实体
        /// </summary>
        public static readonly RefEntityProperty<PtSupplier> SupplierProperty = P<RtSupplierItem>.RegisterRef(e => e.Supplier, SupplierIdProperty);

        /// <summary>
        /// 供应商
        /// </summary>
        public PtSupplier Supplier
        {
            get
            {
                // The supplier is read through SupplierProperty, which is bound to
                // SupplierIdProperty, so it always follows the current SupplierId.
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
