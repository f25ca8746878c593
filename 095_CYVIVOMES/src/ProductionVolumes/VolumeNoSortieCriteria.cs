/*
 * Holds the filter values for a box/volume-number query: production-note number and id, code,
 * grass volume type, merge flag, number segment, merge method and volume type. Every property can
 * hold null, whereas VolumeNoSortieViewModelCriteria keeps its ids as plain double. Fetch resolves
 * VolumeNoSortieController from AppRuntime.Service and passes this object to GetList, so the
 * controller decides how each filter is used.
 */
using System;
using Newtonsoft.Json;
using CYVIVO.Configuration;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.MES.ProductionVolumes.Enums;
using CYVIVO.ObjectModel;

using CYVIVO.Items.Items.Enums;

namespace CYVIVO.MES.ProductionVolumes
{
    [Serializable]
    [QueryEntity]
    [Label("箱号/卷号查询实体")]
    public class VolumeNoSortieCriteria : Criteria
    {
        

        #region 属性

        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<VolumeNoSortieCriteria>.Register(e => e.ProductionNoteNo);
        public string ProductionNoteNo { get { return this.GetProperty(ProductionNoteNoProperty); } set { this.SetProperty(ProductionNoteNoProperty, value); } }
        /// <summary>
        /// 生产通知单id
        /// </summary>
        [Label("生产通知单")]
        public static readonly Property<double?> ProductionNoteIdProperty = P<VolumeNoSortieCriteria>.Register(e => e.ProductionNoteId);
        /// <summary>
        /// Both the note number and the note id can be set at the same time, since each is a
        /// separate property.
        /// </summary>
        public double? ProductionNoteId { get { return this.GetProperty(ProductionNoteIdProperty); } set { this.SetProperty(ProductionNoteIdProperty, value); } }

        /// <summary>
        /// 箱/卷编码
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> NoProperty = P<VolumeNoSortieCriteria>.Register(e => e.No);
        public string No { get { return this.GetProperty(NoProperty); } set { this.SetProperty(NoProperty, value); } }
        /// <summary>
        /// 草卷类型
        /// </summary>
        [Label("草卷类型")]
        public static readonly Property<GrassVolumeType?> GrassVolumeTypeProperty = P<VolumeNoSortieCriteria>.Register(e => e.GrassVolumeType);
        /// <summary>
        /// GrassVolumeType comes from the Items enums, while VolumeType below uses VolumeSortieType
        /// from the ProductionVolumes enums.
        /// </summary>
        public GrassVolumeType? GrassVolumeType { get { return this.GetProperty(GrassVolumeTypeProperty); } set { this.SetProperty(GrassVolumeTypeProperty, value); } }


       

        /// <summary>
        /// 合并标识
        /// </summary>
        [Label("合并标识")]
        public static readonly Property<bool?> IsMergeProperty = P<VolumeNoSortieCriteria>.Register(e => e.IsMerge);
        /// <summary>
        /// A nullable bool gives three states here: true, false or null.
        /// </summary>
        public bool? IsMerge { get { return this.GetProperty(IsMergeProperty); } set { this.SetProperty(IsMergeProperty, value); } }

        /// <summary>
        /// 卷号段
        /// </summary>
        [Label("卷号段")]
        public static readonly Property<string> VolumeNoSegProperty = P<VolumeNoSortieCriteria>.Register(e => e.VolumeNoSeg);
        public string VolumeNoSeg { get { return this.GetProperty(VolumeNoSegProperty); } set { this.SetProperty(VolumeNoSegProperty, value); } }
        /// <summary>
        /// 合并方式
        /// </summary>
        [Label("合并方式")]
        public static readonly Property<string> MergeTypesProperty = P<VolumeNoSortieCriteria>.Register(e => e.MergeTypes);
        /// <summary>
        /// MergeTypes is kept as a free string, not an enum.
        /// </summary>
        public string MergeTypes { get { return this.GetProperty(MergeTypesProperty); } set { this.SetProperty(MergeTypesProperty, value); } }

        /// <summary>
        /// 卷号类型
        /// </summary>
        [Label("类型")]
        public static readonly Property<VolumeSortieType?> VolumeTypeProperty = P<VolumeNoSortieCriteria>.Register(e => e.VolumeType);
        public VolumeSortieType? VolumeType { get { return this.GetProperty(VolumeTypeProperty); } set { this.SetProperty(VolumeTypeProperty, value); } }


        #endregion

        /// <summary>
        /// 获取实体列表
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved again on each call. The list returned is whatever GetList
            // builds from this criteria object.
            return AppRuntime.Service.Resolve<VolumeNoSortieController>().GetList(this);
        }
    }
}
