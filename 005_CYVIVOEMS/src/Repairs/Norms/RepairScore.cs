/*
 * Defines the stored scoring record for one repair request, identified by the plain RepairId
 * value. It gathers a production scorer's response, follow-up and service scores, a repair
 * scorer's technical score tied to a RepairTechScore difficulty rule, and a child list of
 * RepairNormScore entries, each strand with its own weight, plus an overall total. Each of the two
 * employee references and the rule reference is stored as a nullable id, with an entity property
 * registered against that id. Several code, name and type columns are registered as views through
 * those references, and the config maps everything to one table with phantoms enabled.
 */
using CYVIVO.CSM;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.Repairs.Norms;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using System;
using System.Linq.Expressions;

namespace CYVIVO.EMS.Repairs.Norms
{
    /// <summary>
    /// 维修评分
    /// </summary>
    [RootEntity]
    [Label("维修评分")]
    [Serializable]
    public class RepairScore : DataEntity
    {
        /// <summary>
        /// A new record starts with weights of 30 for norms, 50 for technique and 20 for service,
        /// which add up to 100. They are ordinary stored properties, so a caller or a loaded row
        /// can replace them.
        /// </summary>
        public RepairScore()
        {
            this.ActionScorePercent = 30;
            this.FixScorePercent = 50;
            this.ServicerScorePercent = 20;
        }

        #region properties

        /// <summary>
        /// 属性：生产评分人
        /// </summary>
        [Label("生产评分人")]
        public static readonly IRefIdProperty ScByIdProperty = P<RepairScore>.RegisterRefId<double>(e => e.ScById, ReferenceType.Normal);
        /// <summary>
        /// The id is registered with a double key and ReferenceType.Normal but is exposed as
        /// double?, so a record can exist before any production scorer is chosen. In that case the
        /// getter returns null.
        /// </summary>
        public double? ScById
        {
            get { return this.GetRefNullableId(ScByIdProperty); }
            set { this.SetRefNullableId(ScByIdProperty, value); }
        }

        /// <summary>
        /// This property is registered against ScByIdProperty, so assigning an Employee here and
        /// assigning an id through ScById address the same reference.
        /// </summary>
        public static readonly RefEntityProperty<Employee> ScByProperty = P<RepairScore>.RegisterRef(e => e.ScBy, ScByIdProperty);
        public Employee ScBy
        {
            get { return GetRefEntity(ScByProperty); }
            set { this.SetRefEntity(ScByProperty, value); }
        }

        /// <summary>
        /// 属性：响应时长(分)
        /// </summary>
        [Label("响应时长(分)")]
        public static readonly Property<decimal> ResponseMinutesProperty = P<RepairScore>.Register(e => e.ResponseMinutes);
        public decimal ResponseMinutes
        {
            get { return GetProperty(ResponseMinutesProperty); }
            set { this.SetProperty(ResponseMinutesProperty, value); }
        }

        /// <summary>
        /// 属性：参考响应得分
        /// </summary>
        [Label("参考响应得分")]
        public static readonly Property<decimal> StandardResponseScoreProperty = P<RepairScore>.Register(e => e.StandardResponseScore);
        /// <summary>
        /// This field sits beside ResponseMinutes and holds a reference score. It has no range
        /// attributes, unlike the three service scores below it.
        /// </summary>
        public decimal StandardResponseScore
        {
            get { return GetProperty(StandardResponseScoreProperty); }
            set { this.SetProperty(StandardResponseScoreProperty, value); }
        }


        /// <summary>
        /// 属性：响应得分
        /// </summary>
        [Label("响应得分")]
        [MinValue(0)]
        [MaxValue(10)]
        public static readonly Property<decimal> ServiceResponseScoreProperty = P<RepairScore>.Register(e => e.ServiceResponseScore);
        /// <summary>
        /// MinValue(0) and MaxValue(10) bound this score to the range 0 to 10 inclusive. For
        /// example, 10 is accepted and 10.5 is not.
        /// </summary>
        public decimal ServiceResponseScore
        {
            get { return GetProperty(ServiceResponseScoreProperty); }
            set { this.SetProperty(ServiceResponseScoreProperty, value); }
        }

        /// <summary>
        /// 属性：事后跟进得分
        /// </summary>
        [Label("事后跟进得分")]
        [MinValue(0)]
        [MaxValue(10)]
        public static readonly Property<decimal> ServiceFollowScoreProperty = P<RepairScore>.Register(e => e.ServiceFollowScore);
        public decimal ServiceFollowScore
        {
            get { return GetProperty(ServiceFollowScoreProperty); }
            set { this.SetProperty(ServiceFollowScoreProperty, value); }
        }

        /// <summary>
        /// 属性：服务得分
        /// </summary>
        [Label("服务得分")]
        [MinValue(0)]
        [MaxValue(10)]
        public static readonly Property<decimal> ServicerTotalScoreProperty = P<RepairScore>.Register(e => e.ServicerTotalScore);
        /// <summary>
        /// This score has the same 0 to 10 bounds as the response and follow-up scores, so the
        /// three service scores share one scale.
        /// </summary>
        public decimal ServicerTotalScore
        {
            get { return GetProperty(ServicerTotalScoreProperty); }
            set { this.SetProperty(ServicerTotalScoreProperty, value); }
        }

        /// <summary>
        /// 属性：机修评分人
        /// </summary>
        [Label("机修评分人")]
        public static readonly IRefIdProperty FixByIdProperty = P<RepairScore>.RegisterRefId<double>(e => e.FixById, ReferenceType.Normal);
        /// <summary>
        /// This is the nullable id of the repair scorer, kept separately from ScById so production
        /// and repair scoring can be assigned to different employees.
        /// </summary>
        public double? FixById
        {
            get { return this.GetRefNullableId(FixByIdProperty); }
            set { this.SetRefNullableId(FixByIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> FixByProperty = P<RepairScore>.RegisterRef(e => e.FixBy, FixByIdProperty);
        public Employee FixBy
        {
            get { return GetRefEntity(FixByProperty); }
            set { this.SetRefEntity(FixByProperty, value); }
        }

        /// <summary>
        /// 属性：维修时长
        /// </summary>
        [Label("维修时长")]
        public static readonly Property<decimal> FixHoursProperty = P<RepairScore>.Register(e => e.FixHours);
        /// <summary>
        /// FixHours and StandardFixHours are both plain decimals with no range rules, so nothing on
        /// this entity stops a zero or negative duration.
        /// </summary>
        public decimal FixHours
        {
            get { return GetProperty(FixHoursProperty); }
            set { this.SetProperty(FixHoursProperty, value); }
        }

        /// <summary>
        /// 属性：标准维修时长
        /// </summary>
        [Label("标准维修时长")]
        public static readonly Property<decimal> StandardFixHoursProperty = P<RepairScore>.Register(e => e.StandardFixHours);
        public decimal StandardFixHours
        {
            get { return GetProperty(StandardFixHoursProperty); }
            set { this.SetProperty(StandardFixHoursProperty, value); }
        }

        /// <summary>
        /// 属性：其他扣除时长
        /// </summary>
        [Label("其他扣除时长")]
        public static readonly Property<string> DiscountFixHoursProperty = P<RepairScore>.Register(e => e.DiscountFixHours);
        /// <summary>
        /// Unlike the other durations, this is stored as a string, so any numeric use of it has to
        /// parse the text first.
        /// </summary>
        public string DiscountFixHours
        {
            get { return GetProperty(DiscountFixHoursProperty); }
            set { this.SetProperty(DiscountFixHoursProperty, value); }
        }

        /// <summary>
        /// 属性：备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RepairRemarkProperty = P<RepairScore>.Register(e => e.RepairRemark);
        public string RepairRemark
        {
            get { return GetProperty(RepairRemarkProperty); }
            set { this.SetProperty(RepairRemarkProperty, value); }
        }

        /// <summary>
        /// 属性：技术得分
        /// </summary>
        [Label("技术得分")]
        public static readonly Property<decimal> FixTotalScoreProperty = P<RepairScore>.Register(e => e.FixTotalScore);
        /// <summary>
        /// The technical score has no MinValue or MaxValue attribute, unlike the service scores, so
        /// its range is not enforced by this entity.
        /// </summary>
        public decimal FixTotalScore
        {
            get { return GetProperty(FixTotalScoreProperty); }
            set { this.SetProperty(FixTotalScoreProperty, value); }
        }
        /// <summary>
        /// 属性：技术评分公式
        /// </summary>
        [Label("技术评分公式")]
        public static readonly Property<string> FixTotalScoreShowFormatProperty = P<RepairScore>.Register(e => e.FixTotalScoreShowFormat);
        /// <summary>
        /// This is stored as text next to FixTotalScore, separately from the numeric score.
        /// </summary>
        public string FixTotalScoreShowFormat
        {
            get { return GetProperty(FixTotalScoreShowFormatProperty); }
            set { this.SetProperty(FixTotalScoreShowFormatProperty, value); }
        }
        /// <summary>
        /// 属性：规范得分
        /// </summary>
        [Label("规范得分")]
        public static readonly Property<decimal> ActionTotalScoreProperty = P<RepairScore>.Register(e => e.ActionTotalScore);
        public decimal ActionTotalScore
        {
            get { return GetProperty(ActionTotalScoreProperty); }
            set { this.SetProperty(ActionTotalScoreProperty, value); }
        }
        /// <summary>
        /// 属性：IT评分
        /// </summary>
        [Label("IT评分")]
        public static readonly Property<int?> ItScoreProperty = P<RepairScore>.Register(e => e.ItScore);
        /// <summary>
        /// The nullable int lets an unset IT score be stored as null and told apart from a score of
        /// 0.
        /// </summary>
        public int? ItScore
        {
            get { return GetProperty(ItScoreProperty); }
            set { this.SetProperty(ItScoreProperty, value); }
        }

        /// <summary>
        /// 属性：难度等级
        /// </summary>
        [Label("难度等级")]
        public static readonly IRefIdProperty RepairFixScoreRuleIdProperty = P<RepairScore>.RegisterRefId<double>(e => e.RepairFixScoreRuleId, ReferenceType.Normal);
        /// <summary>
        /// The nullable id of the RepairTechScore row chosen as the difficulty rule. The rule's
        /// LevelName is surfaced through RuleLevelName below.
        /// </summary>
        public double? RepairFixScoreRuleId
        {
            get { return this.GetRefNullableId(RepairFixScoreRuleIdProperty); }
            set { this.SetRefNullableId(RepairFixScoreRuleIdProperty, value); }
        }

        public static readonly RefEntityProperty<RepairTechScore> RepairFixScoreRuleProperty = P<RepairScore>.RegisterRef(e => e.RepairFixScoreRule, RepairFixScoreRuleIdProperty);
        public RepairTechScore RepairFixScoreRule
        {
            get { return GetRefEntity(RepairFixScoreRuleProperty); }
            set { this.SetRefEntity(RepairFixScoreRuleProperty, value); }
        }

        /// <summary>
        /// The list has only a getter and is obtained through GetLazyList, so callers change its
        /// contents in place rather than assigning a new list.
        /// </summary>
        public static readonly ListProperty<EntityList<RepairNormScore>> ActionListProperty = P<RepairScore>.RegisterList(e => e.ActionList);
        public EntityList<RepairNormScore> ActionList
        {
            get { return this.GetLazyList(ActionListProperty); }
        }

        /// <summary>
        /// 属性：技术得分权重
        /// </summary>
        [Label("技术得分权重")]
        public static readonly Property<decimal> FixScorePercentProperty = P<RepairScore>.Register(e => e.FixScorePercent);
        /// <summary>
        /// The technical weight defaults to 50 in the constructor, the largest of the three
        /// weights.
        /// </summary>
        public decimal FixScorePercent
        {
            get { return GetProperty(FixScorePercentProperty); }
            set { this.SetProperty(FixScorePercentProperty, value); }
        }

        /// <summary>
        /// 属性：规范得分权重
        /// </summary>
        [Label("规范得分权重")]
        public static readonly Property<decimal> ActionScorePercentProperty = P<RepairScore>.Register(e => e.ActionScorePercent);
        /// <summary>
        /// The norm weight defaults to 30 in the constructor.
        /// </summary>
        public decimal ActionScorePercent
        {
            get { return GetProperty(ActionScorePercentProperty); }
            set { this.SetProperty(ActionScorePercentProperty, value); }
        }
        /// <summary>
        /// 属性：服务得分权重
        /// </summary>
        [Label("服务得分权重")]
        public static readonly Property<decimal> ServicerScorePercentProperty = P<RepairScore>.Register(e => e.ServicerScorePercent);
        /// <summary>
        /// The service weight defaults to 20 in the constructor.
        /// </summary>
        public decimal ServicerScorePercent
        {
            get { return GetProperty(ServicerScorePercentProperty); }
            set { this.SetProperty(ServicerScorePercentProperty, value); }
        }

        /// <summary>
        /// 属性：总得分
        /// </summary>
        [Label("总得分")]
        public static readonly Property<decimal?> TotalScoreProperty = P<RepairScore>.Register(e => e.TotalScore);
        /// <summary>
        /// The total is decimal?, unlike the component scores, so a record can be stored with no
        /// total yet, and null then differs from a total of 0.
        /// </summary>
        public decimal? TotalScore
        {
            get { return GetProperty(TotalScoreProperty); }
            set { this.SetProperty(TotalScoreProperty, value); }
        }

        /// <summary>
        /// 属性：所属维修申请单
        /// </summary>
        [Label("所属维修申请单")]
        public static readonly Property<double> RepairIdProperty = P<RepairScore>.Register(e => e.RepairId);
        /// <summary>
        /// RepairId is registered as a plain double property, not as a reference, so no parent
        /// entity can be navigated from here and the value has no null state.
        /// </summary>
        public double RepairId
        {
            get { return GetProperty(RepairIdProperty); }
            set { this.SetProperty(RepairIdProperty, value); }
        }

        /// <summary>
        /// 属性：生产评分人员工号
        /// </summary>
        [Label("生产评分人员工号")]
        public static readonly Property<string> ScByCodeProperty = P<RepairScore>.RegisterView(e => e.ScByCode, e => e.ScBy.Code);
        /// <summary>
        /// Registered as a view over the path e.ScBy.Code, so its value comes from the referenced
        /// employee and depends on ScBy being set.
        /// </summary>
        public string ScByCode
        {
            get { return GetProperty(ScByCodeProperty); }
            set { this.SetProperty(ScByCodeProperty, value); }
        }

        /// <summary>
        /// 属性：生产评分人
        /// </summary>
        [Label("生产评分人")]
        public static readonly Property<string> ScByNameProperty = P<RepairScore>.RegisterView(e => e.ScByName, e => e.ScBy.Name);
        /// <summary>
        /// The view path is e.ScBy.Name, so this column follows whichever employee ScById points
        /// to.
        /// </summary>
        public string ScByName
        {
            get { return GetProperty(ScByNameProperty); }
            set { this.SetProperty(ScByNameProperty, value); }
        }

        /// <summary>
        /// 属性：生产评分人员职位
        /// </summary>
        [Label("生产评分人员职位")]
        public static readonly Property<EmployeeType?> ScByEmployeeTypeProperty = P<RepairScore>.RegisterView(e => e.ScByEmployeeType, e => e.ScBy.EmployeeType);
        /// <summary>
        /// The view path is e.ScBy.EmployeeType. The property is nullable, so it can be empty when
        /// no production scorer is set.
        /// </summary>
        public EmployeeType? ScByEmployeeType
        {
            get { return GetProperty(ScByEmployeeTypeProperty); }
            set { this.SetProperty(ScByEmployeeTypeProperty, value); }
        }

        /// <summary>
        /// 属性：维修评分人员工号
        /// </summary>
        [Label("维修评分人员工号")]
        public static readonly Property<string> FixByCodeProperty = P<RepairScore>.RegisterView(e => e.FixByCode, e => e.FixBy.Code);
        /// <summary>
        /// This mirrors ScByCode but resolves through FixBy, the repair scorer reference.
        /// </summary>
        public string FixByCode
        {
            get { return GetProperty(FixByCodeProperty); }
            set { this.SetProperty(FixByCodeProperty, value); }
        }

        /// <summary>
        /// 属性：维修评分人
        /// </summary>
        [Label("维修评分人")]
        public static readonly Property<string> FixByNameProperty = P<RepairScore>.RegisterView(e => e.FixByName, e => e.FixBy.Name);
        public string FixByName
        {
            get { return GetProperty(FixByNameProperty); }
            set { this.SetProperty(FixByNameProperty, value); }
        }

        /// <summary>
        /// 属性：维修评分人员职位
        /// </summary>
        [Label("维修评分人员职位")]
        public static readonly Property<EmployeeType?> FixByEmployeeTypeProperty = P<RepairScore>.RegisterView(e => e.FixByEmployeeType, e => e.FixBy.EmployeeType);
        /// <summary>
        /// The view path is e.FixBy.EmployeeType, nullable for the same reason as ScByEmployeeType.
        /// </summary>
        public EmployeeType? FixByEmployeeType
        {
            get { return GetProperty(FixByEmployeeTypeProperty); }
            set { this.SetProperty(FixByEmployeeTypeProperty, value); }
        }

        /// <summary>
        /// 属性：难度等级名称
        /// </summary>
        [Label("难度等级名称")]
        public static readonly Property<string> RuleLevelNameProperty = P<RepairScore>.RegisterView(e => e.RuleLevelName, e => e.RepairFixScoreRule.LevelName);
        /// <summary>
        /// This resolves through RepairFixScoreRule to the rule's LevelName, so it depends on
        /// RepairFixScoreRuleId being set.
        /// </summary>
        public string RuleLevelName
        {
            get { return GetProperty(RuleLevelNameProperty); }
            set { this.SetProperty(RuleLevelNameProperty, value); }
        }

        #endregion
    }

    class RepairScoreConfig : EntityConfig<RepairScore>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property to table EMS_REPAIR_SCORE, including
            // the view-registered columns declared above.
            Meta.MapTable("EMS_REPAIR_SCORE").MapAllProperties();
            // Only phantoms are enabled here, with no sorting, unlike the response score
            // configuration.
            Meta.EnablePhantoms();
        }
    }
}
