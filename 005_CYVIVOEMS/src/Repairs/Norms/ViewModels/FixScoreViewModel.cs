/*
 * Carries the inputs and results of scoring one mechanic's repair as a view model rather than a
 * stored entity. It pairs two references, the employee who did the repair and the RepairTechScore
 * rule that sets the difficulty level, with times entered on screen. It also holds the resulting
 * technical and norm scores and a text form of the scoring formula. The repair request is held
 * only as a numeric id, and overtime and discount time are carried as strings.
 */
using CYVIVO.Domain;
using CYVIVO.EMS.Repairs;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using System;


namespace CYVIVO.EMS.Repairs.Norms.ViewModels
{
    /// <summary>
    /// 机修评分单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("机修评分")]
    public class FixScoreViewModel : ViewModel
    {
        /// <summary>
        /// FixByProperty is registered against this id property, so the Employee reference is
        /// resolved through it. The id is nullable, so the mechanic may be left unset.
        /// </summary>
        [Label("机修评分人")]
        public static readonly IRefIdProperty FixByIdProperty = P<FixScoreViewModel>.RegisterRefId(e => e.FixById);
        public double? FixById
        {
            get { return (double?)GetRefNullableId(FixByIdProperty); }
            set { SetRefNullableId(FixByIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> FixByProperty = P<FixScoreViewModel>.RegisterRef(e => e.FixBy, FixByIdProperty);
        public Employee FixBy
        {
            get { return GetRefEntity(FixByProperty); }
            set { SetRefEntity(FixByProperty, value); }
        }

        /// <summary>
        /// 维修时长————界面输入
        /// </summary>
        [Label("维修时长")]
        public static readonly Property<decimal> FixHoursProperty = P<FixScoreViewModel>.Register(e => e.FixHours);
        /// <summary>
        /// Entered next to StandardFixHours. Nothing in this model compares the two values or
        /// derives IsOverTime from them.
        /// </summary>
        public decimal FixHours
        {
            get { return GetProperty(FixHoursProperty); }
            set { SetProperty(FixHoursProperty, value); }
        }

        /// <summary>
        /// 标准维修时长————界面输入
        /// </summary>
        [Label("标准维修时长")]
        public static readonly Property<decimal> StandardFixHoursProperty = P<FixScoreViewModel>.Register(e => e.StandardFixHours);
        public decimal StandardFixHours
        {
            get { return GetProperty(StandardFixHoursProperty); }
            set { SetProperty(StandardFixHoursProperty, value); }
        }
        /// <summary>
        /// 扣除时长
        /// </summary>
        [Label("其他扣除时长(小时)")]
        public static readonly Property<string> DiscountFixHoursProperty = P<FixScoreViewModel>.Register(e => e.DiscountFixHours);
        /// <summary>
        /// Held as text rather than a number, so any arithmetic with it needs parsing first. This
        /// model does not reject an empty or non-numeric entry.
        /// </summary>
        public string DiscountFixHours
        {
            get { return GetProperty(DiscountFixHoursProperty); }
            set { SetProperty(DiscountFixHoursProperty, value); }
        }
        /// <summary>
        /// 机修备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RepairRemarkProperty = P<FixScoreViewModel>.Register(e => e.RepairRemark);
        public string RepairRemark
        {
            get { return GetProperty(RepairRemarkProperty); }
            set { SetProperty(RepairRemarkProperty, value); }
        }

        /// <summary>
        /// 技术得分————界面输入
        /// </summary>
        [Label("技术评分")]
        public static readonly Property<decimal> FixTotalScoreProperty = P<FixScoreViewModel>.Register(e => e.FixTotalScore);
        public decimal FixTotalScore
        {
            get { return GetProperty(FixTotalScoreProperty); }
            set { SetProperty(FixTotalScoreProperty, value); }
        }

        /// <summary>
        /// 得分
        /// </summary>
        [Label("规范得分")]
        public static readonly Property<decimal> ActionTotalScoreProperty = P<FixScoreViewModel>.Register(e => e.ActionTotalScore);
        public decimal ActionTotalScore
        {
            get { return GetProperty(ActionTotalScoreProperty); }
            set { SetProperty(ActionTotalScoreProperty, value); }
        }

        /// <summary>
        /// 难度等级
        /// </summary>
        [Label("难度等级")]
        public static readonly IRefIdProperty RepairFixScoreRuleIdProperty = P<FixScoreViewModel>.RegisterRefId(e => e.RepairFixScoreRuleId);
        /// <summary>
        /// Unlike FixById, this id is non-nullable and is read through GetRefId, so a rule is
        /// expected to be chosen. The RepairTechScore it points to holds the standard time and the
        /// unit scores.
        /// </summary>
        public double RepairFixScoreRuleId
        {
            get { return (double)GetRefId(RepairFixScoreRuleIdProperty); }
            set { SetRefId(RepairFixScoreRuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<RepairTechScore> RepairFixScoreRuleProperty = P<FixScoreViewModel>.RegisterRef(e => e.RepairFixScoreRule, RepairFixScoreRuleIdProperty);
        public RepairTechScore RepairFixScoreRule
        {
            get { return GetRefEntity(RepairFixScoreRuleProperty); }
            set { SetRefEntity(RepairFixScoreRuleProperty, value); }
        }

        /// <summary>
        /// 维修申请  —— 界面参数无直接输入
        /// </summary>
        [Label("所属维修申请单")]
        public static readonly Property<double> RepairIdProperty = P<FixScoreViewModel>.Register(e => e.RepairId);
        /// <summary>
        /// A plain double property, not a reference, so no repair entity is loaded through it.
        /// </summary>
        public double RepairId
        {
            get { return GetProperty(RepairIdProperty); }
            set { SetProperty(RepairIdProperty, value); }
        }
        /// <summary>
        /// 是否超时————界面输入
        /// </summary>
        [Label("是否超时")]
        public static readonly Property<string> IsOverTimeProperty = P<FixScoreViewModel>.Register(e => e.IsOverTime);
        /// <summary>
        /// A string rather than a bool, so its allowed values are whatever the screen writes into
        /// it.
        /// </summary>
        public string IsOverTime
        {
            get { return GetProperty(IsOverTimeProperty); }
            set { SetProperty(IsOverTimeProperty, value); }
        }

        /// <summary>
        /// 技术评分公式
        /// </summary>
        [Label("技术评分公式")]
        public static readonly Property<string> FixTotalScoreShowFormatProperty = P<FixScoreViewModel>.Register(e => e.FixTotalScoreShowFormat);
        /// <summary>
        /// Text describing how FixTotalScore was reached, for display alongside it. This model
        /// neither builds nor checks it.
        /// </summary>
        public string FixTotalScoreShowFormat
        {
            get { return GetProperty(FixTotalScoreShowFormatProperty); }
            set { SetProperty(FixTotalScoreShowFormatProperty, value); }
        }
    }
}
