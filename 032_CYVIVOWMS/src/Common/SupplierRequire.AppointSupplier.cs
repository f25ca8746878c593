/*
 * Adds delivery-requirement fields to SupplierRequire: a nullable flag for whether appointment is
 * enabled, and a supplier reference. SupplierId and the static SupplierProperty share the
 * SupplierIdProperty key, so the stored id and the referenced Supplier entity stay tied together.
 */
using System;

using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.CSM.Suppliers;

namespace CYVIVO.WMS.Common
{
    #region 送货要求
    public partial class SupplierRequire : DataEntity
    {
        #region 属性定义

        #endregion
        #region 属性

        /// <summary>
        /// Nullable, so null means not set rather than false.
        /// </summary>
        public bool? IsEnableAppoint
        {
            get
            {
                return this.GetProperty(IsEnableAppointProperty);
            }
            set
            {
                this.SetProperty(IsEnableAppointProperty, value);
            }
        }

        #endregion

        public double SupplierId
        {
            get { return (double)GetRefId(SupplierIdProperty); }
            set { SetRefId(SupplierIdProperty, value); }
        }

        /// <summary>
        /// 供应商
        /// </summary>		
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<SupplierRequire>.RegisterRef(e => e.Supplier, SupplierIdProperty);
    }
    #endregion
    #region 送货要求

    #endregion
}
