/*
 * Defines the per-sample child entity stored in SPC_MANUAL_SAMPL_VAL, owned by one
 * ManuallyInputTime through a strong numeric reference. Every measurement field is nullable
 * because which one is filled depends on the parent data's chart type. The rules in this namespace
 * require SamplVal for continuous charts, SamplQty for attribute charts, FailQty for P and np, and
 * DefectQty for C and U. A null therefore means the value was not entered, and those rules, not
 * this class, enforce presence and ranges.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.SPC.InputDatas
{
    /// <summary>
    /// 样本值子实体
    /// </summary>
    [Serializable]
    [DisplayMember("SamplVal")]
    [ChildEntity]
    [Label("手工录入样本值")]
    public class SampleValue : DataEntity
    {
        /// <summary>
        /// 属性定义
        /// </summary>
        [Label("样本值")]
        public static readonly Property<decimal?> SamplValProperty =
            P<SampleValue>.Register(e => e.SamplVal);

        /// <summary>
        /// Sample count. SamplQtyRequiredRule requires it to be at least 1 for attribute charts,
        /// and SamplingQtyRule compares the first value of each sampling time for np and C charts.
        /// </summary>
        [Label("样本数")]
        public static readonly Property<int?> SamplQtyProperty =
           P<SampleValue>.Register(e => e.SamplQty);

        /// <summary>
        /// Nonconforming count. For chart types other than C and U, FailQtyRule rejects it when it
        /// exceeds SamplQty in the same sample.
        /// </summary>
        [Label("不合格数")]
        public static readonly Property<int?> FailQtyProperty =
            P<SampleValue>.Register(e => e.FailQty);

        /// <summary>
        /// Defect count, which must be present and non-negative for C and U charts.
        /// </summary>
        [Label("缺陷数")]
        public static readonly Property<int?> DefectQtyProperty =
            P<SampleValue>.Register(e => e.DefectQty);

        [Label("状态")]
        public static readonly Property<SubmitState> StateProperty =
            P<SampleValue>.Register(e => e.State);

        /// <summary>
        /// The parent id and the entity reference are registered as a pair, with RegisterRef given
        /// this id property.
        /// </summary>
        [Label("数据手工录入")]
        public static readonly IRefIdProperty ManuallyInputTimeIdProperty = P<SampleValue>
            .RegisterRefId<double>(e => e.ManuallyInputTimeId, ReferenceType.Strong);
        public static readonly RefEntityProperty<ManuallyInputTime> ManuallyInputTimeProperty =
            P<SampleValue>.RegisterRef(e => e.ManuallyInputTime, ManuallyInputTimeIdProperty);

        public SampleValue()
        { }

        /// <summary>
        /// 样本值
        /// </summary>
        public decimal? SamplVal
        {
            get { return GetProperty<decimal?>(SamplValProperty); }
            set { this.SetProperty(SamplValProperty, value); }
        }

        /// <summary>
        /// 样本数
        /// </summary>
        public int? SamplQty
        {
            get { return GetProperty<int?>(SamplQtyProperty); }
            set { this.SetProperty(SamplQtyProperty, value); }
        }

        /// <summary>
        /// 不合格数
        /// </summary>
        public int? FailQty
        {
            get { return GetProperty<int?>(FailQtyProperty); }
            set { this.SetProperty(FailQtyProperty, value); }
        }

        /// <summary>
        /// 缺陷数
        /// </summary>
        public int? DefectQty
        {
            get { return GetProperty<int?>(DefectQtyProperty); }
            set { this.SetProperty(DefectQtyProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public SubmitState State
        {
            get { return GetProperty<SubmitState>(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        #region 多对一属性
        /// <summary>
        /// 数据手工录入scr缓存
        /// </summary>
        public double ManuallyInputTimeId
        {
            get { return (double)GetRefId(ManuallyInputTimeIdProperty); }
            set { SetRefId(ManuallyInputTimeIdProperty, value); }
        }

        /// <summary>
        /// 数据手工录入外键关系
        /// </summary>
        public ManuallyInputTime ManuallyInputTime
        {
            get { return GetRefEntity(ManuallyInputTimeProperty); }
            set { SetRefEntity(ManuallyInputTimeProperty, value); }
        }
        #endregion 多对一属性

    }

    internal class SampleValueConfig : EntityConfig<SampleValue>
    {
        protected override void ConfigMeta()
        {
            // 表名
            Meta.MapTable("SPC_MANUAL_SAMPL_VAL").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
