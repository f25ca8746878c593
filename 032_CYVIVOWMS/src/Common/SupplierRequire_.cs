using System;

using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.CSM.Suppliers;

namespace CYVIVO.WMS.Common
{
    #region 送货要求
    [Serializable]
    [RootEntity]
    [Label("送货要求")]
    public partial class SupplierRequire : DataEntity
    {
        #region 属性定义

        /// <summary>
        /// 启用预约
        /// </summary>
        [Label("启用预约")]
        public static readonly Property<bool?> IsEnableAppointProperty = P<SupplierRequire>.Register(e => e.IsEnableAppoint, new PropertyMetadata<bool?>
        {
            PropertyChangedCallBack = (o, e) => (o as SupplierRequire).OnIsEnableAppointChanged(e)
        });
        #endregion
        #region 属性

        /// <summary>
        /// Nullable, so "not set" is distinct from false.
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
        /// <summary>
        /// 自动预约确认
        /// </summary>
        [Label("自动预约确认")]
        public static readonly Property<bool?> IsAutoAppointProperty = P<SupplierRequire>.Register(e => e.IsAutoAppoint);

        public bool? IsAutoAppoint
        {
            get
            {
                return this.GetProperty(IsAutoAppointProperty);
            }
            set
            {
                this.SetProperty(IsAutoAppointProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// 供应商Id
        /// </summary>
        public static readonly IRefIdProperty SupplierIdProperty = P<SupplierRequire>.RegisterRefId(e => e.SupplierId, ReferenceType.Normal);

        /// <summary>
        /// Casts the stored reference id to double, so reading it before an id is assigned depends
        /// on GetRefId returning a value.
        /// </summary>
        public double SupplierId
        {
            get { return (double)GetRefId(SupplierIdProperty); }
            set { SetRefId(SupplierIdProperty, value); }
        }

        /// <summary>
        /// 供应商
        /// </summary>		
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<SupplierRequire>.RegisterRef(e => e.Supplier, SupplierIdProperty);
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

        /// <summary>
        /// 启用预约
        /// </summary>
        /// <param name="e"></param>
        protected void OnIsEnableAppointChanged(ManagedPropertyChangedEventArgs e)
        {
            // Turning booking off forces automatic confirmation off, so auto-confirm never stays
            // true while booking is disabled; turning it back on leaves auto-confirm false.
            if (IsEnableAppoint == false)
            {
                IsAutoAppoint = false;
            }
        }
    }
    #endregion
    #region 送货要求
    partial class SupplierRequire
    {
    }

    partial class SupplierRequireConfig : EntityConfig<SupplierRequire>
    {
        protected override void ConfigMeta()
        {
            // Stored in CSM_SUPPLIER_REQUIRE with phantom support, like the other master data.
            Meta.MapTable("CSM_SUPPLIER_REQUIRE").MapAllProperties().EnablePhantoms();
        }
    }
    #endregion
}
