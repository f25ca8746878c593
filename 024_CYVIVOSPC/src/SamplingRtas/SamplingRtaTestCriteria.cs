/*
 * Query object for listing sampling test records that hold measured values. Optional string fields
 * become substring filters, and CheckedTime is a date window that defaults to the last two weeks
 * in whole days. Fetch hands the criteria to SamplingRtaController.GetSamplingRtaTestConfigs,
 * which adds one condition per filled field, sorts newest first, and returns the requested page.
 */
using System;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.SPC.SamplingRtas;

namespace CYVIVO.SPC.SamplingRtas
{
    /// <summary>
    /// 查询实体
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("实时监控模拟数据查看查询实体")]
    public class SamplingRtaTestCriteria : Criteria
    {

        #region 属性

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SamplingRtaTestCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 供应商编码
        /// </summary>
        [Label("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty = P<SamplingRtaTestCriteria>.Register(e => e.SupplierCode);
        public string SupplierCode
        {
            get { return GetProperty(SupplierCodeProperty); }
            set { SetProperty(SupplierCodeProperty, value); }
        }

        /// <summary>
        /// 检验项目
        /// </summary>
        [Label("检验项目")]
        public static readonly Property<string> ItemNameProperty = P<SamplingRtaTestCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 检验员
        /// </summary>
        [Label("检验员")]
        public static readonly Property<string> UserCodeProperty = P<SamplingRtaTestCriteria>.Register(e => e.UserCode);
        public string UserCode
        {
            get { return GetProperty(UserCodeProperty); }
            set { SetProperty(UserCodeProperty, value); }
        }

        /// <summary>
        /// 检验时间
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateRange> CheckedTimeProperty = P<SamplingRtaTestCriteria>.Register(e => e.CheckedTime);
        /// <summary>
        /// The controller dereferences this range to read BeginValue and EndValue, so it must not
        /// be null when Fetch is called.
        /// </summary>
        public DateRange CheckedTime
        {
            get { return GetProperty(CheckedTimeProperty); }
            set { SetProperty(CheckedTimeProperty, value); }
        }

        #endregion

        #region 方法

        /// <summary>
        /// The default two-week, day-part range means a newly created criteria limits results by
        /// date unless the range is changed.
        /// </summary>
        public SamplingRtaTestCriteria()
        {
            this.CheckedTime = new DateRange()
            {
                DateRangeType = DateRangeType.近两周,
                DateTimePart = DateTimePart.日
            };
        }

        /// <summary>
        /// The controller comes from the service container, so an override of its virtual query
        /// method takes effect here.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<SamplingRtaController>().GetSamplingRtaTestConfigs(this);
        }
        #endregion
    }
}
