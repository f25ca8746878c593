/*
 * Query object for listing counting sampling test records. The string fields act as optional
 * substring filters, and CheckedTime is an optional date window. The constructor gives every new
 * criteria a default two-week range measured in days. Fetch hands the criteria to
 * SamplingRtaController.GetSamplingCountingRtaTestConfigs, which turns each filled field into a
 * condition and returns one page of results.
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
    [Label("实时监控(计数)模拟数据查看查询实体")]
    public class SamplingCountingRtaTestCriteria : Criteria
    {

        #region 属性

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SamplingCountingRtaTestCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// A null or empty value adds no condition. Any other text matches rows whose ItemCode
        /// contains it.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 供应商编码
        /// </summary>
        [Label("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty = P<SamplingCountingRtaTestCriteria>.Register(e => e.SupplierCode);
        public string SupplierCode
        {
            get { return GetProperty(SupplierCodeProperty); }
            set { SetProperty(SupplierCodeProperty, value); }
        }

        /// <summary>
        /// 检验项目
        /// </summary>
        [Label("检验项目")]
        public static readonly Property<string> ItemNameProperty = P<SamplingCountingRtaTestCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 检验员
        /// </summary>
        [Label("检验员")]
        public static readonly Property<string> UserCodeProperty = P<SamplingCountingRtaTestCriteria>.Register(e => e.UserCode);
        public string UserCode
        {
            get { return GetProperty(UserCodeProperty); }
            set { SetProperty(UserCodeProperty, value); }
        }

        /// <summary>
        /// 检验时间
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateRange> CheckedTimeProperty = P<SamplingCountingRtaTestCriteria>.Register(e => e.CheckedTime);
        /// <summary>
        /// The controller reads BeginValue and EndValue from this range without a null check, so
        /// CheckedTime must stay non-null when Fetch runs.
        /// </summary>
        public DateRange CheckedTime
        {
            get { return GetProperty(CheckedTimeProperty); }
            set { SetProperty(CheckedTimeProperty, value); }
        }

        #endregion

        #region 方法

        /// <summary>
        /// Seeding CheckedTime keeps the range object non-null, which the controller's date checks
        /// depend on. Users can still clear the bounds so that no date condition is applied.
        /// </summary>
        public SamplingCountingRtaTestCriteria()
        {
            this.CheckedTime = new DateRange()
            {
                DateRangeType = DateRangeType.近两周,
                DateTimePart = DateTimePart.日
            };
        }

        /// <summary>
        /// The controller is resolved from the service container, so a subclass that overrides the
        /// virtual query method can replace the query without changing this class.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<SamplingRtaController>().GetSamplingCountingRtaTestConfigs(this);
        }

        #endregion
    }
}
