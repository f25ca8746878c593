/*
 * Stores the address of a photo taken at a process, either during normal collection or when a
 * defect is registered. IsNg marks photos taken for a defect, and DefectId can name that defect.
 * ProcessId is a plain id with no navigation property. The config maps the entity to table
 * WIP_PRODUCT_PROCESS_PHOTO.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WIP.Products
{
    /// <summary>
    /// 在制品工序照片：采集或不良登记时的图片地址
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("在制品工序照片")]
    public class WipProductProcessPhoto : DataEntity
    {
        [Label("地址")]
        public static readonly Property<string> UrlProperty = P<WipProductProcessPhoto>.Register(e => e.Url);
        /// <summary>
        /// 地址
        /// </summary>
        public string Url
        {
            get { return GetProperty(UrlProperty); }
            set { SetProperty(UrlProperty, value); }
        }

        /// <summary>
        /// True for a photo taken while registering a defect, and false for an ordinary collection
        /// photo.
        /// </summary>
        [Label("是否不良")]
        public static readonly Property<bool> IsNgProperty = P<WipProductProcessPhoto>.Register(e => e.IsNg);
        /// <summary>
        /// 是否不良
        /// </summary>
        public bool IsNg
        {
            get { return GetProperty(IsNgProperty); }
            set { SetProperty(IsNgProperty, value); }
        }

        /// <summary>
        /// Nullable, so a photo with IsNg false can leave it empty. Nothing in this class forces
        /// IsNg and DefectId to agree.
        /// </summary>
        [Label("不良")]
        public static readonly Property<double?> DefectIdProperty = P<WipProductProcessPhoto>.Register(e => e.DefectId);
        /// <summary>
        /// 不良
        /// </summary>
        public double? DefectId
        {
            get { return GetProperty(DefectIdProperty); }
            set { SetProperty(DefectIdProperty, value); }
        }

        [Label("工序")]
        public static readonly Property<double> ProcessIdProperty = P<WipProductProcessPhoto>.Register(e => e.ProcessId);
        /// <summary>
        /// 工序
        /// </summary>
        public double ProcessId
        {
            get { return GetProperty(ProcessIdProperty); }
            set { SetProperty(ProcessIdProperty, value); }
        }
    }

    internal class WipProductProcessPhotoConfig : EntityConfig<WipProductProcessPhoto>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WIP_PRODUCT_PROCESS_PHOTO").MapAllProperties();
        }
    }
}
