/*
 * Adds a supplier link to the inherited bill-detail defect relation. SupplierIdProperty holds the
 * raw id, and SupplierProperty is registered on top of it, so the id and the Supplier entity
 * describe one reference.
 */
using System;
using CYVIVO.Common;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Resources.Employees;

namespace CYVIVO.IQC.Common
{
    [Serializable]
    [RootEntity]
    [Label("检验项目明细与缺陷代码关系")]
    public class DefectsInIqcDetails : DefectsInBillDetails
    {
        /// <summary>
        /// Because the parameterless constructor is protected, code outside the class hierarchy
        /// cannot create it with new.
        /// </summary>
        protected DefectsInIqcDetails() { }

        /// <summary>
        /// 供应商
        /// </summary>
        public static readonly IRefIdProperty SupplierIdProperty = P<DefectsInIqcDetails>.RegisterRefId(e => e.SupplierId, ReferenceType.Normal);

        public double SupplierId
        { get { return (double)GetRefId(SupplierIdProperty); } set { this.SetRefId(SupplierIdProperty, value); } }

        /// <summary>
        /// Registered against SupplierIdProperty, which ties the entity to the same stored id.
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<DefectsInIqcDetails>.RegisterRef(e => e.Supplier, SupplierIdProperty);

        public Supplier Supplier
        { get { return this.GetRefEntity(SupplierProperty); } set { this.SetRefEntity(SupplierProperty, value); } }
    }
}
