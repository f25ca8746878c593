/*
 * Defines the query criteria behind the volume-number picker named in its label, which mentions
 * tufting patrol inspection and exception tracing. It carries an exception-tracing id, a
 * production-note id and number, and a number segment. Fetch resolves VolumeNoSortieController and
 * calls GetVolumeNoSortieList, a different method from the GetList that VolumeNoSortieCriteria
 * uses.
 */
using System;
using Newtonsoft.Json;
using CYVIVO.Configuration;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items.Items.Enums;

namespace CYVIVO.MES.ProductionVolumes
{
    [Serializable]
    [QueryEntity]
    [Label("簇绒巡检-异常追溯-选择卷号 查询实体")]
    public class VolumeNoSortieViewModelCriteria : Criteria
    {
        

        #region 属性

        /// <summary>
        /// 异常追溯
        /// </summary>
        [Label("异常追溯Id")]
        public static readonly Property<double> ExceptionTracingIdProperty = P<VolumeNoSortieViewModelCriteria>.Register(e => e.ExceptionTracingId);
        /// <summary>
        /// ExceptionTracingId and ProductionNoteId are non-nullable double, so a value is always
        /// passed to the controller even when the caller never set one.
        /// </summary>
        public double ExceptionTracingId { get { return this.GetProperty(ExceptionTracingIdProperty); } set { this.SetProperty(ExceptionTracingIdProperty, value); } }
        /// <summary>
        /// 生产通知单
        /// </summary>
        [Label("通知单Id")]
        public static readonly Property<double> ProductionNoteIdProperty = P<VolumeNoSortieViewModelCriteria>.Register(e => e.ProductionNoteId);
        public double ProductionNoteId { get { return this.GetProperty(ProductionNoteIdProperty); } set { this.SetProperty(ProductionNoteIdProperty, value); } }
        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<VolumeNoSortieViewModelCriteria>.Register(e => e.ProductionNoteNo);
        public string ProductionNoteNo { get { return this.GetProperty(ProductionNoteNoProperty); } set { this.SetProperty(ProductionNoteNoProperty, value); } }
        /// <summary>
        /// 卷号段
        /// </summary>
        [Label("卷号段")]
        public static readonly Property<string> VolumeNoSegProperty = P<VolumeNoSortieViewModelCriteria>.Register(e => e.VolumeNoSeg);
        public string VolumeNoSeg { get { return this.GetProperty(VolumeNoSegProperty); } set { this.SetProperty(VolumeNoSegProperty, value); } }
        #endregion

        /// <summary>
        /// 获取实体列表
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved per call. The result fills the VolumeNoSortieViewModel
            // lists that name this type in ConditionQueryType.
            return AppRuntime.Service.Resolve<VolumeNoSortieController>().GetVolumeNoSortieList(this);
        }
    }
}
