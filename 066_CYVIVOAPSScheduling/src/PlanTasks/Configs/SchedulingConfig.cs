/*
 * Holds the global scheduling-management setting, registered under the key "SchedulingManage", and
 * the value object that stores it. SchedulingConfig supplies one default SchedulingConfigValue per
 * config instance. That default starts with SimilarityLower at 100 and every other setting at its
 * type's default. The review status, BOM value type, transfer type and similarity threshold are
 * registered managed properties read and written through GetProperty/SetProperty. The release and
 * re-scheduling settings at the end are plain auto-properties that the registered-property storage
 * does not handle. Display builds a one-line summary from three of the registered values.
 */
using System;
using System.ComponentModel;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Common.Configs;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Domain;

namespace CYVIVO.APS.Scheduling.PlanTasks.Configs
{
    /// <summary>
    /// 排程配置
    /// </summary>
    [DisplayName("排程管理配置项")]
    [Description("配置排程管理信息")]
    public class SchedulingConfig : GlobalConfig<SchedulingConfigValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        public override SchedulingConfigValue DefaultValue
        {
            // The property initializer creates the default value once per SchedulingConfig, so
            // every read of DefaultValue returns that same object, and any change made to it is
            // seen by later readers.
            get { return defaultValue; }
        }

        /// <summary>
        /// 配置
        /// </summary>
        private SchedulingConfigValue defaultValue { get; set; } = new SchedulingConfigValue();

        /// <summary>
        /// 创建一个默认的新实例
        /// </summary>
        public SchedulingConfig()
           : base("SchedulingManage", "排程管理信息".L10N())
        {

        }
    }

    /// <summary>
    /// 配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("排程管理配置项")]
    public class SchedulingConfigValue : ConfigValue
    {
        /// <summary>
        /// 评审状态
        /// </summary>
        [Label("评审状态")]
        public static readonly Property<ReviewStatus> ReviewStatusProperty =
            P<SchedulingConfigValue>.Register(e => e.ReviewStatus);

        /// <summary>
        /// BomValueType
        /// </summary>
        [Label("BOM取值类型")]
        public static readonly Property<BomValueType> BomValueTypeProperty =
            P<SchedulingConfigValue>.Register(e => e.BomValueType);

        /// <summary>
        /// 转款因素
        /// </summary>
        [Label("转款因素")]
        public static readonly Property<TransferType> TransferTypeProperty =
            P<SchedulingConfigValue>.Register(e => e.TransferType);

        /// <summary>
        /// 相似度临界值
        /// </summary>
        [Label("相似度临界值")]
        public static readonly Property<int> SimilarityLowerProperty =
            P<SchedulingConfigValue>.Register(e => e.SimilarityLower);

        /// <summary>
        /// 构造方法
        /// </summary>
        public SchedulingConfigValue()
        {
            // New values, including the default, start with a similarity threshold of 100;
            // ReviewStatus, BomValueType and TransferType keep their enum defaults.
            SimilarityLower = 100;
        }

        /// <summary>
        /// 评审状态
        /// </summary>
        public ReviewStatus ReviewStatus
        {
            // Each registered property keeps its value in the managed-property store, keyed by its
            // static Property field, not in a backing field; the four settings below Display are
            // ordinary auto-properties instead.
            get { return GetProperty(ReviewStatusProperty); }
            set { SetProperty(ReviewStatusProperty, value); }
        }

        /// <summary>
        /// 取值类型
        /// </summary>
        public BomValueType BomValueType
        {
            get { return GetProperty(BomValueTypeProperty); }
            set { SetProperty(BomValueTypeProperty, value); }
        }

        /// <summary>
        /// 转款因素
        /// </summary>
        public TransferType TransferType
        {
            get { return GetProperty(TransferTypeProperty); }
            set { SetProperty(TransferTypeProperty, value); }
        }

        /// <summary>
        /// 相似度临界值
        /// </summary>
        public int SimilarityLower
        {
            get { return GetProperty(SimilarityLowerProperty); }
            set { SetProperty(SimilarityLowerProperty, value); }
        }


        /// <summary>
        /// 格式化值
        /// </summary>
        /// <returns></returns>
        public override string Display()
        {
            // The summary covers only the review status and transfer type, shown by their labels,
            // and the similarity threshold as a number, placed in the localized template. For a
            // fresh value the last part reads "相似度临界值:100". BomValueType and the release and
            // re-scheduling settings do not appear in it.
            var display =
                "{0};转款因素:{1},相似度临界值:{2}".L10nFormat(ReviewStatus.ToLabel(), TransferType.ToLabel(), SimilarityLower);

            return display;
        }

        /// <summary>
        /// 前后工序冲突时释放方法
        /// </summary>
        [Description("前后工序冲突时释放方法:自动释放=AUTO ,工序内工序前后顺序释放,通过释放之后的工序的排产冲突(前后工序的公差)")]
        public string ReleasePTOrderRule { get; set; }

        /// <summary>
        /// 前后工序冲突时自动释放上道工序
        /// </summary>
        [Description("前后工序冲突时自动释放上道工序")]
        public bool AutoReleaseLastprocessOrder { get; set; }

        /// <summary>
        /// 前后工序冲突时自动释放上道工序次数
        /// </summary>
        [Description("前后工序冲突时自动释放上道工序次数")]
        public int AutoReleaseLastprocessOrderNum { get; set; }

		/// <summary>
		/// 是否重新排程永久排产
		/// </summary>
		[Description("重新排程时进行2次排程")]
		public bool IsReSortScheduling { get; set; }
    }
}
