/*
 * Defines the supplier delivery-requirement entity, linked to a supplier by SupplierId. It holds
 * appointment flags, a production-batch switch, role lists for viewing and downloading reports,
 * and an inspection-report flag. Turning appointments off clears automatic appointment
 * confirmation through a property-changed callback.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 供应商送货要求
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("送货要求")]
    public partial class SupplierRequire : DataEntity
    {
        /// <summary>
        /// 启用预约
        /// </summary>
        [Label("启用预约")]
        public static readonly Property<bool?> IsEnableAppointProperty
        = P<SupplierRequire>.Register(e => e.IsEnableAppoint, new PropertyMetadata<bool?>
        {
            PropertyChangedCallBack = (o, e) =>
            {
                (o as SupplierRequire).OnIsEnableAppointChanged(e);
               
            }
        });

        /// <summary>
        /// Runs from the IsEnableAppointProperty change callback, so switching appointments off
        /// also switches off automatic confirmation in the same change.
        /// </summary>
        protected void OnIsEnableAppointChanged(ManagedPropertyChangedEventArgs e)
        {
            // Only an explicit false triggers the reset; a null IsEnableAppoint leaves
            // IsAutoAppoint as it is, because null == false is false for bool?.
            if (IsEnableAppoint == false)
            {
                IsAutoAppoint = false;
            }
        }

        /// <summary>
        /// 自动预约确认
        /// </summary>
        [Label("自动预约确认")]
        public static readonly Property<bool?> IsAutoAppointProperty
        = P<SupplierRequire>.Register(e => e.IsAutoAppoint);
        /// <summary>
        /// Nullable, so an unset value (null) stays distinct from an explicit false.
        /// </summary>
        public bool? IsAutoAppoint
        {
            get { return GetProperty(IsAutoAppointProperty); }
            set { SetProperty(IsAutoAppointProperty, value); }
        }

        /// <summary>
        /// Holds the foreign key to the supplier; the Supplier property below reads and writes the
        /// referenced entity through the reference helpers.
        /// </summary>
        public static readonly IRefIdProperty SupplierIdProperty = P<SupplierRequire>.RegisterRefId(s => s.SupplierId);
        public CYVIVO.CSM.Suppliers.Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
        /// Non-nullable, so a new record starts with production-batch management off (false).
        /// </summary>
        [Label("启用生产批次管理")]
        public static readonly Property<bool> EnableProdBatchProperty = P<SupplierRequire>.Register(e => e.EnableProdBatch);
        public bool EnableProdBatch
        {
            get { return GetProperty(EnableProdBatchProperty); }
            set { SetProperty(EnableProdBatchProperty, value); }
        }

        /// <summary>
        /// The role Ids and the role display names are two independent string properties, and this
        /// class does nothing to keep them in step.
        /// </summary>
        [Label("报告查看角色Id集合")]
        public static readonly Property<string> ViewPersonnelIdsProperty = P<SupplierRequire>.Register(s => s.ViewPersonnelIds);
        public string ViewPersonnelIds
        {
            get { return GetProperty(ViewPersonnelIdsProperty); }
            set { SetProperty(ViewPersonnelIdsProperty, value); }
        }

        [Label("报告查看角色")]
        public static readonly Property<string> ViewPersonnelsProperty = P<SupplierRequire>.Register(s => s.ViewPersonnels);
        public string ViewPersonnels
        {
            get { return GetProperty(ViewPersonnelsProperty); }
            set { SetProperty(ViewPersonnelsProperty, value); }
        }

        /// <summary>
        /// Like the view roles, the download role Ids and names are stored as two separate strings
        /// with no synchronization here.
        /// </summary>
        [Label("报告下载角色Id集合")]
        public static readonly Property<string> DownloadPersonnelIdsProperty = P<SupplierRequire>.Register(s => s.DownloadPersonnelIds);
        public string DownloadPersonnelIds
        {
            get { return GetProperty(DownloadPersonnelIdsProperty); }
            set { SetProperty(DownloadPersonnelIdsProperty, value); }
        }

        [Label("报告下载角色")]
        public static readonly Property<string> DownloadPersonnelsProperty = P<SupplierRequire>.Register(s => s.DownloadPersonnels);
        public string DownloadPersonnels
        {
            get { return GetProperty(DownloadPersonnelsProperty); }
            set { SetProperty(DownloadPersonnelsProperty, value); }
        }

        /// <summary>
        /// Nullable, so an unset inspection-report requirement (null) is distinct from an explicit
        /// false.
        /// </summary>
        [Label("来料出货检验报告")]
        public static readonly Property<bool?> InspectionReportProperty = P<SupplierRequire>.Register(s => s.InspectionReport);
        public bool? InspectionReport
        {
            get { return GetProperty(InspectionReportProperty); }
            set { SetProperty(InspectionReportProperty,value); }
        }
    }

}
