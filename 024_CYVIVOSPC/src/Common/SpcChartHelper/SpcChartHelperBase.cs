/*
 * Builds one SPC control chart from either an automatic chart definition or manually entered data,
 * holding every input and intermediate result as public or protected state that the steps read and
 * write in turn. A caller sets ChartCriteria, Rule and ChartDefinition or ManuallyInputData, then
 * calls the steps in order. VerifyForCommom checks the configuration. AnalysisSampling samples
 * through SpcController into ProcessData and SampleDatas. CreateStandardValue fills the spec
 * limits, CreateSpcChart picks the chart class for Rule.Type and applies custom control lines, and
 * GetChartRull turns rule or custom-variable flags into warning rules. ConvertToChartSampleGroup
 * maps the sampled groups to chart groups, naming them with the sampleDate field, which it carries
 * across one conversion and resets afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.SPC.ControlChartRules;
using CYVIVO.SPC.DataSources;
using CYVIVO.SPC.InputDatas;
using CYVIVO.SPC.SpcCharts.ViewModels;
using CYVIVO.ControlChart.ChartDatas;
using CYVIVO.ControlChart.Common;
using CYVIVO.ControlChart.ChartDatas.SpcCCharts;
using CYVIVO.ControlChart.ChartDatas.SpcIMRCharts;
using CYVIVO.ControlChart.ChartDatas.SpcMRCharts;
using CYVIVO.ControlChart.ChartDatas.SpcNPCharts;
using CYVIVO.ControlChart.ChartDatas.SpcPCharts;
using CYVIVO.ControlChart.ChartDatas.SpcPCharts2;
using CYVIVO.ControlChart.ChartDatas.SpcUCharts;
using CYVIVO.ControlChart.ChartDatas.SpcXBarRCharts;
using CYVIVO.ControlChart.SpcWarningRull;
using CYVIVO.ControlChart.ChartDatas.SpcXBarSCharts;
using CYVIVO.ControlChart.ChartDatas.SpcLineCharts;
using CYVIVO.ControlChart.SpcUtils;
using CYVIVO.SPC.Common.ControlChartSampling;
using System.Data;
using CYVIVO.SPC.DataBases;
using CYVIVO.SPC.MonitorItems;
using CYVIVO.Domain.Validation;
using ProcessData = CYVIVO.SPC.Common.ControlChartSampling.ProcessData;

namespace CYVIVO.SPC.Common.SpcChartHelper
{
    /// <summary>
    /// 生成共用的类型控制图-开发使用
    /// </summary>
    public class SpcChartHelperBase
    {
        /// <summary>
        /// 长日期时间格式
        /// </summary>
        private const string longDateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// 监控代码
        /// </summary>
        public string MonitorCode { get; set; }

        /// <summary>
        /// 监控项目
        /// </summary>
        public string MonitorProject { get; set; }

        /// <summary>
        /// 监控主题
        /// </summary>
        public string MonitorTopic { get; set; }

        /// <summary>
        /// 自定义变量预警规则
        /// </summary>
        protected CustomVariablesViewModel CustomVariables { get; set; }

        /// <summary>
        /// 标准值
        /// </summary>
        public SpcStandardValue StandardValue { get; set; }

        /// <summary>
        /// 监控定义-自动分析时需要用
        /// </summary>
        public ControlChartDefinition ChartDefinition { get; set; }

        /// <summary>
        /// 是否有自定义规则变更
        /// </summary>
        public bool HasSpcRullsChange { get; set; }

        /// <summary>
        /// 手动录入-手动分析用
        /// </summary>
        public ManuallyInputData ManuallyInputData { get; set; }

        /// <summary>
        /// 控制图规则
        /// </summary>
        public ControlChartRule Rule { get; set; }

        /// <summary>
        /// 控制图
        /// </summary>
        public SpcChartBase iSpcChart { get; set; }

        /// <summary>
        /// 获取数据的条件
        /// </summary>
        public SpcChartCriteria ChartCriteria { get; set; }

        /// <summary>
        /// 样本时间
        /// </summary>
        public DateTime? sampleDate
        {
            // Date of the last group whose name included the day. GetGroupNameByChartDefine
            // compares each group against it, and ConvertToChartSampleGroup sets it back to null
            // so the next conversion starts by labelling its first group with the day again.
            get;
            set;
        }

        /// <summary>
        /// 新请求
        /// </summary>
        public bool isNewRequest
        {
            get;
            set;
        }

        /// <summary>
        /// 剔除点--可视
        /// </summary>
        public bool visibleRejectPoint
        {
            get;
            set;
        }

        /// <summary>
        /// 鼠标位置的时间点
        /// </summary>
        public DateTime? mouseLocalSampleTime { get; set; }

        /// <summary>
        /// 系统里定义的参数名称
        /// </summary>
        public static readonly string ParamNameMode = "数据获取方式";
        /// <summary>
        /// Further system parameter names, kept as static values beside ParamNameMode.
        /// </summary>
        public static readonly string ParamNameInspectionStation = "检验站台";
        public static readonly string ParamNameControlChart = "控制图";


        /// <summary>
        /// 数据抽样分组分析的输入参数时间字段名
        /// </summary>
        protected string InputTimeFieldName = "时间".L10N();
        /// <summary>
        /// 样本信息
        /// </summary>
        public List<SimpleGroup> SampleDatas { get; set; } = new List<SimpleGroup>();
        /// <summary>
        /// 入选记录
        /// </summary>
        public List<SimpleGroup> TakeRecordSampleDatas { get; set; } = new List<SimpleGroup>();
        /// <summary>
        /// 超出规格
        /// </summary>
        public List<SimpleGroup> ExceedRuleSampleDatas { get; set; } = new List<SimpleGroup>();
        /// <summary>
        /// 样本加工后的信息
        /// </summary>
        public ProcessData ProcessData { get; set; } = new ProcessData();

        /// <summary>
        /// 已选择的样本
        /// </summary>
        public List<SimpleGroup> SelectedSampleDatas { get; set; } = new List<SimpleGroup>();

        /// <summary>
        /// 入参的查询值
        /// </summary>
        public Dictionary<object, object> QueryValues { get; set; } = new Dictionary<object, object>();
        /// <summary>
        /// 点击的一个样本数据
        /// </summary>
        public SimpleGroup OneSampleDatas { get; set; } = new SimpleGroup();
        /// <summary>
        /// 不同视图的缓存KEY用于自动刷新
        /// </summary>
        protected readonly string spcAnalysisCacheKey = "SpcAnalysisCache";

        /// <summary>
        /// Does no setup of its own; every input arrives through property setters. ChartCriteria
        /// must be assigned before any member that reads Mode, and Rule before CreateSpcChart or
        /// GetChartRull, or those calls dereference null.
        /// </summary>
        public SpcChartHelperBase()
        {

        }

        /// <summary>
        /// 当前定义ID
        /// </summary>
        protected double? ChartDefinitionId
        {
            get
            {
                // Gives a definition id only in automatic mode; in manual mode, or when the
                // criteria carry no id, the result is null.
                if (this.ChartCriteria.Mode == GetDataMode.Automatic)
                {
                    if (!this.ChartCriteria.ControlChartDefinitionId.HasValue)
                        return null;
                    return this.ChartCriteria.ControlChartDefinitionId.Value;
                }
                return null;
            }
        }
        /// <summary>
        /// 手工输入数据ID
        /// </summary>
        protected double? ManuallyInputDataId
        {
            get
            {
                // The mirror of ChartDefinitionId: the manual input id is exposed only in manual
                // mode, otherwise null.
                if (this.ChartCriteria.Mode == GetDataMode.Manual)
                {
                    return this.ChartCriteria.ManuallyInputDataId;
                }
                return null;
            }
        }

        /// <summary>
        /// 转换为图规则
        /// </summary>
        /// <returns></returns>
        protected List<SpcRull> GetChartRull()
        {
            List<SpcRull> spcRulls = null;
            // Custom variables win only when present and enabled. SetCustomVariables already
            // stores null otherwise, but this check also covers a value assigned straight to the
            // protected property. Both branches still read this.Rule.Type for the zone rules, so
            // Rule must be set either way.
            if (this.CustomVariables != null && this.CustomVariables.EnableCustomRules)
                spcRulls = ConvertToChartRull(this.CustomVariables);
            else
                spcRulls = ConvertToChartRull();
            return spcRulls;
        }

        /// <summary>
        /// 转换为图规则
        /// </summary>
        /// <returns></returns>
        private List<SpcRull> ConvertToChartRull()
        {
            // Each rule is added only when its flag is on and its K value is present. A flag whose
            // K is empty is skipped silently rather than rejected, so an empty list is a valid
            // result.
            List<SpcRull> spcRulls = new List<SpcRull>();
            ControlChartRule rule = this.Rule;
            // 连续侧 A、B
            if (SpcChartType.IsContinuousCharType(this.Rule.Type))
            {
                if (rule.ContinuousSideInC && rule.ContinuousSideInCK.HasValue)
                    spcRulls.Add(new SpcKeepSideInCRull(rule.ContinuousSideInCK.Value));
                if (rule.ContinuousSideOutC && rule.ContinuousSideOutCK.HasValue)
                    spcRulls.Add(new SpcKeepSideOutCRull(rule.ContinuousSideOutCK.Value));
                // The rule receives K+1 and K. With SideInAK = 2 it is built as (3, 2). The same
                // pattern applies to the SideOutC rule below.
                if (rule.SideInA && rule.SideInAK.HasValue)
                    spcRulls.Add(new SpcKeepOneSideOutBRull(rule.SideInAK.Value + 1, rule.SideInAK.Value));
                if (rule.SideOutC && rule.SideOutCK.HasValue)
                    spcRulls.Add(new SpcKeepOneSideOutCRull(rule.SideOutCK.Value + 1, rule.SideOutCK.Value));
            }


            // 均值连续上升或下降
            if (rule.ContinuousUpOrDown && rule.ContinuousUpOrDownK.HasValue)
            {
                // One K value drives two rules, a rising run and a falling run, so enabling this
                // flag adds two entries.
                spcRulls.Add(new SpcKeepUpRull(rule.ContinuousUpOrDownK.Value));

                spcRulls.Add(new SpcKeepDownRull(rule.ContinuousUpOrDownK.Value));
            }
            // 超出受控线
            if (rule.OutOfControlLine && rule.OutOfControlLineK.HasValue)
            {
                // Single rule for points beyond the control line, parameterised by
                // OutOfControlLineK.
                spcRulls.Add(new SpcOverValueRull(rule.OutOfControlLineK.Value));
            }

            // 中心线连续一侧
            if (rule.ContinuousSideOfCenterLine && rule.ContinuousSideCenterLineK.HasValue)
            {
                // As with the up/down runs, the centre-line flag produces one rule for each side
                // of the centre line, both with the same K.
                spcRulls.Add(new SpcKeepUpOfCLRull(rule.ContinuousSideCenterLineK.Value));
                spcRulls.Add(new SpcKeepDownOfCLRull(rule.ContinuousSideCenterLineK.Value));
            }

            // 交替出现上升下降
            if (rule.ContinuousStaggered && rule.ContinuousStaggeredK.HasValue)
            {
                // Alternating up/down rule; it is the last one added, so list order follows the
                // flag order in this method.
                spcRulls.Add(new SpcKeepStaggeredRull(rule.ContinuousStaggeredK.Value));
            }
            return spcRulls;
        }

        /// <summary>
        /// 转换为图规则
        /// </summary>
        /// <returns></returns>
        private List<SpcRull> ConvertToChartRull(CustomVariablesViewModel customVariables)
        {
            // Mirrors the rule-based conversion flag for flag, reading every flag and K from the
            // custom variables. The chart-type test, though, still uses this.Rule.Type.
            List<SpcRull> spcRulls = new List<SpcRull>();
            // 连续侧 A、B
            if (SpcChartType.IsContinuousCharType(this.Rule.Type))
            {
                if (customVariables.ContinuousSideInC && customVariables.ContinuousSideInCK.HasValue)
                    spcRulls.Add(new SpcKeepSideInCRull(customVariables.ContinuousSideInCK.Value));
                if (customVariables.ContinuousSideOutC && customVariables.ContinuousSideOutCK.HasValue)
                    spcRulls.Add(new SpcKeepSideOutCRull(customVariables.ContinuousSideOutCK.Value));
                if (customVariables.SideInA && customVariables.SideInAK.HasValue)
                    spcRulls.Add(new SpcKeepOneSideOutBRull(customVariables.SideInAK.Value + 1, customVariables.SideInAK.Value));
                if (customVariables.SideOutC && customVariables.SideOutCK.HasValue)
                    spcRulls.Add(new SpcKeepOneSideOutCRull(customVariables.SideOutCK.Value + 1, customVariables.SideOutCK.Value));
            }

            // 均值连续上升或下降
            if (customVariables.ContinuousUpOrDown && customVariables.ContinuousUpOrDownK.HasValue)
            {
                spcRulls.Add(new SpcKeepUpRull(customVariables.ContinuousUpOrDownK.Value));

                spcRulls.Add(new SpcKeepDownRull(customVariables.ContinuousUpOrDownK.Value));
            }
            // 超出受控线
            if (customVariables.OutOfControlLine && customVariables.OutOfControlLineK.HasValue)
            {
                spcRulls.Add(new SpcOverValueRull(customVariables.OutOfControlLineK.Value));
            }

            // 中心线连续一侧
            if (customVariables.ContinuousSideOfCenterLine && customVariables.ContinuousSideCenterLineK.HasValue)
            {
                spcRulls.Add(new SpcKeepUpOfCLRull(customVariables.ContinuousSideCenterLineK.Value));
                spcRulls.Add(new SpcKeepDownOfCLRull(customVariables.ContinuousSideCenterLineK.Value));
            }

            // 交替出现上升下降
            if (customVariables.ContinuousStaggered && customVariables.ContinuousStaggeredK.HasValue)
            {
                spcRulls.Add(new SpcKeepStaggeredRull(customVariables.ContinuousStaggeredK.Value));
            }
            return spcRulls;
        }

        /// <summary>
        /// 获取控制图定义
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        protected ControlChartDefinition GetControlChartDefinition(double id)
        {
            // Resolves the controller from the service container on each call and returns whatever
            // definition it yields for the id.
            return AppRuntime.Service.Resolve<ControlChartDefinitionController>().GetControlChartDefinition(id);
        }


        /// <summary>
        /// 判断入选参数是否为空
        /// </summary>
        protected void VerifyQueryRequired()
        {
            // 保存未输入项
            List<string> nullValueFields = this.QueryValues.TryGetValue("nullValueFields") as List<string>;
            // The query values may carry a "nullValueFields" entry listing required inputs left
            // empty. Any other value type becomes null through the as-cast and passes. Each name
            // gets the localized suffix and a CRLF, so two names produce two lines in one
            // ValidationException message.
            if (nullValueFields != null && nullValueFields.Count > 0)
            {
                string nullValueFieldsMsg = string.Join("", nullValueFields.Select(d => d + " 不能为空".L10N() + "\r\n").ToArray());
                throw new ValidationException(nullValueFieldsMsg);
            }
        }

        /// <summary>
        /// 创建控制图
        /// </summary>
        protected void CreateSpcChart(bool SameSubGroupSize = false)
        {
            // The chart object is chosen from the exact, case-sensitive Rule.Type string.
            SpcChartBase spcChart = null;
            // 根据控制图类型生成图控制图
            string type = this.Rule.Type;
            // Any type string not listed below, including a different casing such as "xbar-r",
            // falls to the default branch and throws a ValidationException naming the type.
            switch (type)
            {
                case "Xbar-R":
                    spcChart = new XBarRCharts();
                    break;
                case "Xbar-S":
                    spcChart = new XBarSCharts();
                    break;
                case "Me-R":
                    spcChart = new MRCharts();
                    break;
                case "I-MR":
                    spcChart = new ImrCharts();
                    break;
                case "P":
                    // With the default SameSubGroupSize = false, a P chart uses PCharts2. Only a
                    // caller that states equal subgroup sizes gets PCharts.
                    if (!SameSubGroupSize)
                        spcChart = new PCharts2();
                    else
                        spcChart = new PCharts();
                    break;
                case "np":
                    spcChart = new NPCharts();
                    break;
                case "C":
                    spcChart = new CCharts();
                    break;
                case "U":
                    spcChart = new UCharts();
                    break;
                default:
                    throw new ValidationException("控制图类型[" + type + "]不存在，无法生成控制图。".L10N());
            }
            // The new chart must be stored before SetDefineControlLine runs, because that method
            // reads iSpcChart to decide which overrides to apply.
            this.iSpcChart = spcChart;
            SetDefineControlLine();
        }

        /// <summary>
        /// 设置定制的受控线
        /// </summary>
        protected void SetDefineControlLine()
        {
            // Both custom lines are cleared before any rule is applied, so overrides from an
            // earlier rule do not carry over to a sample-group chart built again.
            if (this.iSpcChart is SpcSampleGroupCharts)
            {
                SpcSampleGroupCharts sampleGroupCharts = this.iSpcChart as SpcSampleGroupCharts;
                sampleGroupCharts.DefineUpChartControlLine = null;
                sampleGroupCharts.DefineDownChartControlLine = null;
                // Custom control lines apply only when the rule's Variable flag is set; otherwise
                // the chart keeps the lines it computes itself.
                if (this.Rule.Variable)
                {
                    // 如果设置均值、标准差，那么覆盖上图受控线
                    if (this.Rule.IsCustomStdDeviation && this.Rule.MeanValue.HasValue && this.Rule.StandardDeviation.HasValue)
                    {
                        // The upper chart becomes mean ± 3 standard deviations. With mean 10 and
                        // deviation 0.5 this gives CL 10, UCL 11.5 and LCL 8.5.
                        ControlLine uc = new ControlLine();
                        uc.Cl = Convert.ToDouble(this.Rule.MeanValue.Value);
                        uc.Ucl = uc.Cl + Convert.ToDouble(this.Rule.StandardDeviation.Value) * 3;
                        uc.Lcl = uc.Cl - Convert.ToDouble(this.Rule.StandardDeviation.Value) * 3;
                        sampleGroupCharts.DefineUpChartControlLine = uc;
                    }

                    // 如果设置上下限值，那么覆盖上、下图受控线
                    if (this.Rule.IsCustomLimitValue)
                    {
                        // The limit pair replaces the mean/deviation line set above because it is
                        // assigned later. Equal max and min are ignored, since they would give a
                        // zero-width band.
                        if (this.Rule.LimitMax.HasValue && this.Rule.LimitMin.HasValue && this.Rule.LimitMax.Value != this.Rule.LimitMin.Value)
                        {
                            ControlLine uc = new ControlLine();
                            uc.Ucl = Convert.ToDouble(this.Rule.LimitMax.Value);
                            uc.Lcl = Convert.ToDouble(this.Rule.LimitMin.Value);
                            // The centre line is the midpoint of the limits: LimitMax 12 and
                            // LimitMin 8 give CL 10.
                            uc.Cl = uc.Lcl + (uc.Ucl - uc.Lcl) / 2;
                            sampleGroupCharts.DefineUpChartControlLine = uc;
                        }
                        // A separate pair, LimitUpper and LimitLower, sets the lower chart with
                        // the same midpoint rule.
                        if (this.Rule.LimitUpper.HasValue && this.Rule.LimitLower.HasValue && this.Rule.LimitUpper.Value != this.Rule.LimitLower.Value)
                        {
                            ControlLine lc = new ControlLine();
                            lc.Ucl = Convert.ToDouble(this.Rule.LimitUpper.Value);
                            lc.Lcl = Convert.ToDouble(this.Rule.LimitLower.Value);
                            lc.Cl = lc.Lcl + (lc.Ucl - lc.Lcl) / 2;
                            sampleGroupCharts.DefineDownChartControlLine = lc;
                        }
                    }
                }
            }
            else if (this.iSpcChart is SpcNgCharts)
            {
                // 不良率不良数
                SpcNgCharts ngCharts = this.iSpcChart as SpcNgCharts;
                // Attribute charts take a single DefineControlLine. Each override below replaces
                // the previous one, so the limit-value case has the final say when several are
                // enabled.
                if (this.Rule.Variable)
                {
                    if (SpcChartType.IsFailQtyType(this.Rule.Type) && this.Rule.IsCustomRate)
                    {
                        ControlLine cl = new ControlLine();
                        if (this.Rule.Type == "np")
                        {
                            // For np the rate is used unscaled. Rate must hold a value when
                            // IsCustomRate is set, since .Value on an empty nullable throws
                            // InvalidOperationException.
                            cl.Cl = Convert.ToDouble(this.Rule.Rate.Value);
                            cl.Ucl = Double.MinValue;
                            cl.Lcl = Double.MinValue;
                            ngCharts.DefineControlLine = cl;
                        }
                        else
                        {
                            // For the other fail-quantity type the rate is divided by 100, so Rate
                            // 5 becomes a centre line of 0.05. Only the centre line carries a rule
                            // value here; UCL and LCL are set to Double.MinValue.
                            cl.Cl = Convert.ToDouble(this.Rule.Rate.Value) / 100;
                            cl.Ucl = Double.MinValue;
                            cl.Lcl = Double.MinValue;
                            ngCharts.DefineControlLine = cl;
                        }
                    }
                    if (SpcChartType.IsDefectQtyType(this.Rule.Type) && this.Rule.IsCustomMeanValue)
                    {
                        ControlLine cl = new ControlLine();
                        // Defect-quantity charts take AverageValue unscaled as the centre line,
                        // and it too must have a value when IsCustomMeanValue is set.
                        cl.Cl = Convert.ToDouble(this.Rule.AverageValue.Value);
                        cl.Ucl = Double.MinValue;
                        cl.Lcl = Double.MinValue;
                        ngCharts.DefineControlLine = cl;
                    }

                    // 如果设置上下限值，那么覆盖上、下图受控线
                    if (this.Rule.IsCustomLimitValue && this.Rule.LimitMax.HasValue && this.Rule.LimitMin.HasValue && this.Rule.LimitMax.Value != this.Rule.LimitMin.Value)
                    {
                        ControlLine cl = new ControlLine();
                        // Here the roles swap: UCL and LCL come from LimitMax and LimitMin, and
                        // the centre line is set to Double.MinValue. Equal limits skip this block.
                        cl.Ucl = Convert.ToDouble(this.Rule.LimitMax.Value);
                        cl.Lcl = Convert.ToDouble(this.Rule.LimitMin.Value);
                        cl.Cl = Double.MinValue;
                        ngCharts.DefineControlLine = cl;
                    }
                }
            }
        }

        /// <summary>
        /// 设置标准值
        /// </summary>
        /// <param name="source">样本数据的一行</param>
        public void CreateStandardValue(Dictionary<object, object> source)
        {
            // Cleared first so a value from an earlier request never survives. The checks below
            // run in order of precedence, and each successful branch returns early.
            this.StandardValue = null;
            // 手动录入是直接采用监控项目的上下限
            if (this.ChartCriteria.Mode == GetDataMode.Manual)
            {
                // Manual mode takes the monitor item's limits directly and ignores the source row;
                // ManuallyInputData and its MonitorItem must be non-null. A missing limit leaves
                // that side at its default.
                MonitorItem monitorItem = this.ManuallyInputData.MonitorItem;
                this.StandardValue = new SpcStandardValue();
                if (monitorItem.LimitMax.HasValue)
                    this.StandardValue.Max = Convert.ToDouble(monitorItem.LimitMax.Value);
                if (monitorItem.LimitLow.HasValue)
                    this.StandardValue.Min = Convert.ToDouble(monitorItem.LimitLow.Value);
                return;
            }
            // 当控制图定义配置了上下限时，直接使用它们作为重合的上下限
            if (this.ChartDefinition.OtherConfig.SpecLimitMax.HasValue || this.ChartDefinition.OtherConfig.SpecLimitLow.HasValue)
            {
                this.StandardValue = new SpcStandardValue();
                if (this.ChartDefinition.OtherConfig.SpecLimitMax.HasValue)
                    this.StandardValue.Max = Convert.ToDouble(this.ChartDefinition.OtherConfig.SpecLimitMax.Value);
                if (this.ChartDefinition.OtherConfig.SpecLimitLow.HasValue)
                    this.StandardValue.Min = Convert.ToDouble(this.ChartDefinition.OtherConfig.SpecLimitLow.Value);
                return;
            }

            // 自动分析需要获取标准值--实时监控自时交给采样那要完成
            if (this.ChartCriteria.Mode == GetDataMode.Automatic && this.ChartDefinition.DataSource.Source != DataSource.Queue && source != null)
                this.StandardValue = AppRuntime.Service.Resolve<SpcController>().GetStandard(this.ChartDefinition, source);

            // Callers can rely on a non-null StandardValue after this method, even when no limits
            // were found.
            if (this.StandardValue == null)
                this.StandardValue = new SpcStandardValue();
        }

        /// <summary>
        /// 将样本组转换为控制图样本组
        /// </summary>
        /// <param name="groups"></param>
        /// <returns></returns>
        protected List<SampleGroup> ConvertToChartSampleGroup(List<SimpleGroup> groups)
        {
            // Datas is copied to an array per group. GroupName depends on sampleDate, which
            // changes as groups are visited, and ToList runs the projection in list order, so each
            // name depends on the group before it.
            List<SampleGroup> sampleGroups = groups.Select(g => new SampleGroup
            {
                Datas = g.Datas.ToArray(),
                GroupName = GetGroupNameByChartDefine(g),
                SamplingTime = g.SamplingTime,
                Source = g.Source,
                Cp = g.Cp,
                Cpk = g.Cpk,
                Number = g.Number
            }).ToList();
            // Reset so the next conversion labels its first time-based group with the day again.
            sampleDate = null;
            return sampleGroups;
        }

        /// <summary>
        /// 按当前图定义的时间配置格式化组名
        /// </summary>
        /// <param name="sample">样本数据</param>
        /// <returns>时间的组需要重新定义</returns>
        protected string GetGroupNameByChartDefine(SimpleGroup sample)
        {
            string groupName = sample.GroupName;
            // Without a definition, as in manual mode, the group name is kept as sampled, for
            // example the sequence number from SamplingForManual.
            if (this.ChartDefinition == null)
                return groupName;
            OtherConfig otherconfig = this.ChartDefinition.OtherConfig;
            if (otherconfig.ChartXAreaType == ChartXAreaType.SampleTime)
            {
                // Only the first group of each new calendar day gets the day-of-month suffix, for
                // example "08:30:00(dd)", and later groups on the same day show just "HH:mm:ss".
                // When both dates are null they compare equal and the formatted name is an empty
                // string.
                if (this.sampleDate?.Date != sample.SamplingTime?.Date)
                {
                    groupName = string.Format("{0:HH:mm:ss(dd)}", sample.SamplingTime);
                    // A group without a sampling time moves the stored date to the current time,
                    // so the next dated group is compared against today.
                    this.sampleDate = sample.SamplingTime ?? DateTime.Now;
                }
                else
                {
                    groupName = string.Format("{0:HH:mm:ss}", sample.SamplingTime);
                }
            }
            else if (otherconfig.ChartXAreaType == ChartXAreaType.Number)
            {
                // The number axis shows the group's Number instead of its sampled name.
                groupName = sample.Number.ToString();
            }
            return groupName;
        }


        /// <summary>
        /// 分析前先进行采样
        /// </summary>
        protected void AnalysisSampling()
        {
            // Automatic mode passes the whole query dictionary to the definition's sampling.
            // Manual mode reads its time range from keys built from the localized time field name
            // plus "_Start" and "_End". Values that are not boxed DateTime become null, and
            // real-time grouping is turned off.
            try
            {
                if (this.ChartCriteria.Mode == GetDataMode.Automatic)
                {
                    this.ProcessData = SamplingForAuto(this.ChartDefinition, this.QueryValues);
                    this.SampleDatas = this.ProcessData.SimpleGroups;
                }
                else
                {
                    this.ProcessData = SamplingForManual(this.ManuallyInputData, YesNo.No, this.QueryValues.TryGetValue(InputTimeFieldName + "_Start") as DateTime?, this.QueryValues.TryGetValue(InputTimeFieldName + "_End") as DateTime?);
                    this.SampleDatas = this.ProcessData.SimpleGroups;
                }
            }
            catch (Exception ex)
            {
                // Every failure, including a ValidationException, is routed to ExceptionHandle,
                // which by default rethrows it wrapped in a PlatformException.
                ExceptionHandle(ex);
            }
        }

        /// <summary>
        /// 自动分析前采样
        /// </summary>
        /// <param name="chartDef">控制图定义</param>
        /// <param name="hsValue">入参的查询值--时间轴类别时需要用到</param>
        /// <param name="start">开始时间--在自动且时间类别时需要用到</param>
        /// <param name="end">结束时间--在自动且时间类别时需要用到</param>
        public ProcessData SamplingForAuto(ControlChartDefinition chartDef, Dictionary<object, object> hsValue, DateTime? start = null, DateTime? end = null)
        {
            ProcessData processData = null;
            SpcController spcController = AppRuntime.Service.Resolve<SpcController>();
            // Raw rows are fetched first and handed to the OnGetSourceDatas hook before any
            // real-time keys are added to them.
            List<Dictionary<object, object>> datas = spcController.Sampling(chartDef, hsValue, start, end);
            OnGetSourceDatas(datas);
            // Real-time slot grouping applies only when the definition is real-time and an end
            // time is supplied; otherwise the rows go to sampling unchanged.
            if (chartDef.RealTimeAnalyzer == YesNo.Yes && end.HasValue)
            {
                // Slot length in seconds is computed once for all rows. The base GetTimeSlot
                // ignores it, but overrides receive it.
                int freq = GetFrequency(chartDef.Rule);
                datas.ForEach(d =>
                {
                    // The first time field is taken. For database sources, VerifyDefinitionField
                    // requires exactly one when real-time analysis is on.
                    CYVIVO.SPC.ControlChartDefinitions.GroupField timeGroupField = chartDef.GroupFieldList.FirstOrDefault(p => p.IsTimeField);
                    DateTime slotEndTime = GetTimeSlot(freq, d, timeGroupField, end);
                    // The group key starts with the slot time, formatted in the current culture's
                    // default pattern, and each non-time field value is appended with a trailing
                    // "_". Fields L1 and A give the slot text followed by "L1_A_".
                    StringBuilder sb = new StringBuilder(slotEndTime.ToString());
                    if (d.ContainsKey("SPC_RTA_SAMP_TIME"))
                        d["SPC_RTA_SAMP_TIME"] = slotEndTime;
                    else
                        d.Add("SPC_RTA_SAMP_TIME", slotEndTime);
                    foreach (var field in chartDef.GroupFieldList.Where(p => !p.IsTimeField))
                    {
                        string value = GetKey(d, field);
                        sb.Append(value + "_");
                    }

                    // The indexer adds or replaces the key, so rows already carrying RTA_GROUP are
                    // overwritten.
                    d["RTA_GROUP"] = sb.ToString();
                });
            }
            processData = spcController.SampleForAutoMode(datas, chartDef);
            // Every returned group's SamplingTime is overwritten with the current time after
            // grouping. ExceedStandardDatas may be null, hence the null-conditional call.
            processData.SimpleGroups.ForEach(group => group.SamplingTime = DateTime.Now);
            processData.ExceedStandardDatas?.ForEach(group => group.SamplingTime = DateTime.Now);
            return processData;
        }

        /// <summary>
        /// 获取大于或小于采样时间的时间转换到特定采样频率组中的时间
        /// </summary>
        /// <param name="freq"></param>
        /// <param name="d"></param>
        /// <param name="field"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        protected virtual DateTime GetTimeSlot(int freq, Dictionary<object, object> d, CYVIVO.SPC.ControlChartDefinitions.GroupField field, DateTime? end)
        {
            // Base slot: every row falls into the slot ending at end, or at the current time when
            // end is null.
            return end ?? DateTime.Now;
        }

        /// <summary>
        /// 得到采样的数据源
        /// </summary>
        /// <param name="datas"></param>
        protected virtual void OnGetSourceDatas(List<Dictionary<object, object>> datas)
        {
        }

        /// <summary>
        /// 根据过滤器字段从数据中得到Key
        /// </summary>
        /// <param name="dataRow">数据行</param>
        /// <param name="groupField">过滤器</param>
        /// <returns>字符串</returns>
        protected virtual string GetKey(Dictionary<object, object> dataRow, CYVIVO.SPC.ControlChartDefinitions.GroupField groupField)
        {
            // A null group field is reported as a missing grouping dimension rather than a null
            // dereference.
            if (groupField == null)
                throw new ValidationException("分组维度未维护".L10N());

            // A row without the field's column throws KeyNotFoundException from the indexer; a
            // null value converts to an empty string.
            return Convert.ToString(dataRow[groupField.Name]);
        }

        /// <summary>
        /// 获取规则的频率-单位为秒
        /// </summary>
        /// <param name="rule"></param>
        /// <returns></returns>
        private int GetFrequency(CYVIVO.SPC.ControlChartRules.ControlChartRule rule)
        {
            // Units other than minute, hour and day keep the multiplier at 1, meaning seconds.
            int value = 1;
            switch (rule.Unit)
            {
                case SpcSamplUnitType.Minute:
                    value = 60;
                    break;
                case SpcSamplUnitType.Hour:
                    value = 3600;
                    break;
                case SpcSamplUnitType.Day:
                    value = 86400;
                    break;
            }
            // Frequency must have a value. Minute with Frequency 5 gives 300 seconds, and Day with
            // 2 gives 172800.
            value = value * rule.Frequency.Value;
            return value;
        }

        /// <summary>
        /// 公共验证
        /// </summary>
        /// <returns></returns>
        protected bool VerifyForCommom()
        {
            // Returns true or throws a ValidationException; it never returns false. Checks run in
            // order, so the first missing piece is the one reported.
            if (this.ChartCriteria.Mode == GetDataMode.Automatic)
            {
                if (this.ChartDefinition == null)
                    throw new ValidationException("控制图定义已经被删除。".L10N());
                if (this.ChartDefinition.Rule == null)
                    throw new ValidationException("控制图定义的规则已经被删除。".L10N());
                if (this.ChartDefinition.DataSource == null)
                    throw new ValidationException("控制图定义的数据源已经被删除。".L10N());
                // Field-level checks run only after the definition, its rule and its data source
                // are known to be non-null.
                VerifyDefinitionField();
            }
            else
            {
                if (this.ManuallyInputData == null)
                    throw new ValidationException("手工录入的数据源已经被删除。".L10N());
                if (this.ManuallyInputData.MonitorItem == null)
                    throw new ValidationException("手工录入数据源的监控项目已经被删除。".L10N());
                if (this.ManuallyInputData.ControlChartRule == null)
                    throw new ValidationException("手工录入数据源的控制图规则已经被删除。".L10N());
                if (this.ManuallyInputData.InspectionStation == null)
                    throw new ValidationException("手工录入数据源的检验站台已经被删除。".L10N());
            }
            return true;

        }

        /// <summary>
        /// 控制图定义字段验证
        /// </summary>
        private void VerifyDefinitionField()
        {
            // Analysis fields depend on the type: continuous types need CheckValue, fail types
            // need SamplQty and FailQty, and defect types need SamplQty and DefectQty. A type
            // matching none of these leaves the list empty and skips the blank check.
            List<string> fieldNames = new List<string>();
            if (SpcChartType.IsContinuousCharType(this.ChartDefinition.Rule.Type))
                fieldNames.Add(this.ChartDefinition.CheckValue);
            else if (SpcChartType.IsFailQtyType(this.ChartDefinition.Rule.Type))
            {
                fieldNames.Add(this.ChartDefinition.SamplQty);
                fieldNames.Add(this.ChartDefinition.FailQty);
            }
            else if (SpcChartType.IsDefectQtyType(this.ChartDefinition.Rule.Type))
            {
                fieldNames.Add(this.ChartDefinition.SamplQty);
                fieldNames.Add(this.ChartDefinition.DefectQty);
            }

            fieldNames.ForEach(f =>
            {
                if (string.IsNullOrWhiteSpace(f))
                    throw new ValidationException("控制图定义的分析维度字段不可空。".L10N());
            });

            // Column existence is checked only for database sources; other sources pass after the
            // blank-field check.
            if (this.ChartDefinition.DataSource.Source == DataSource.Database)
            {
                if (this.ChartDefinition.GroupFieldList.Count == 0)
                    throw new ValidationException("控制图定义的分组维度没有选择分组字段。".L10N());
                // Real-time analysis needs exactly one time grouping field, whether there are zero
                // or several.
                if (this.ChartDefinition.GroupFieldList.Count(p => p.IsTimeField) != 1 && this.ChartDefinition.RealTimeAnalyzer == YesNo.Yes)
                    throw new ValidationException("当控制图为实时监控时，控制图定义中分组维度只能选择一个时间维度分组字段。".L10N());
                // The column list is fetched once and reused. Names are compared with ==, so a
                // case difference fails the check.
                List<SpcColumn> fields = AppRuntime.Service.Resolve<DataBaseController>().GetColumns(this.ChartDefinition.DataSource.Database, this.ChartDefinition.DataSource.DataTable).ToList();
                fieldNames.ForEach(f =>
                {
                    if (!fields.Exists(df => df.Name == f))
                        throw new ValidationException("控制图定义的分析维度字段[{0}]在数据中不存在。".L10nFormat(f));
                });
                this.ChartDefinition.GroupFieldList.ForEach(f =>
                {
                    if (!fields.Exists(df => df.Name == f.Name))
                        throw new ValidationException("控制图定义的分组维度字段[{0}]在数据中不存在。".L10nFormat(f.Name));
                });
                this.ChartDefinition.SortFieldList.ForEach(f =>
                {
                    if (!fields.Exists(df => df.Name == f.Name))
                        throw new ValidationException("控制图定义的数据排序字段[{0}]在数据中不存在。".L10nFormat(f.Name));
                });
                this.ChartDefinition.DataSourceFieldList.ForEach(f =>
                {
                    if (!fields.Exists(df => df.Name == f.DataField))
                        throw new ValidationException("控制图定义的数据关联维度字段[{0}]在数据中不存在。".L10nFormat(f.DataField));
                });
                // 如果有标准数据表，判断关联字段在标准数据中是否存在
                if (this.ChartDefinition.DataSource.StandardDatabase != null && !this.ChartDefinition.DataSource.StandardTable.IsNullOrWhiteSpace())
                {
                    fields = AppRuntime.Service.Resolve<DataBaseController>().GetColumns(this.ChartDefinition.DataSource.StandardDatabase, this.ChartDefinition.DataSource.StandardTable).ToList();
                    this.ChartDefinition.DataSourceFieldList.ForEach(f =>
                    {
                        if (!fields.Exists(df => df.Name == f.StandardField))
                            throw new ValidationException("控制图定义的数据关联维度字段[{0}]在标准数据中不存在。".L10nFormat(f.StandardField));
                    });
                }
            }
        }

        /// <summary>
        /// 手动录入的花分析
        /// </summary>
        /// <param name="manuallyInputData">手动录入配置数据</param>
        /// <param name="realTimeAnalyzer">实时监控</param>
        /// <param name="start">当实时监控时的开始</param>
        /// <param name="end">当实时监控时的结束</param>
        public ProcessData SamplingForManual(ManuallyInputData manuallyInputData, YesNo realTimeAnalyzer, DateTime? start = null, DateTime? end = null)
        {
            ProcessData processData = null;
            SpcController spcController = AppRuntime.Service.Resolve<SpcController>();
            // Manual rows come from the controller for the optional time range.
            List<Dictionary<object, object>> datas = spcController.SamplingForManual(manuallyInputData, start, end);
            if (realTimeAnalyzer == YesNo.Yes && end.HasValue)
            {
                // In real-time mode every row shares one group key, the end time in yyyy-MM-dd
                // HH:mm:ss, so the whole range forms one group.
                datas.ForEach(d => d["RTA_GROUP"] = end.Value.ToString(longDateTimeFormat));
            }

            // The standard value is built only if not already set. In manual mode
            // CreateStandardValue ignores the row, so an empty result (a null first row) is
            // harmless there.
            if (this.StandardValue == null)
            {
                CreateStandardValue(datas.FirstOrDefault());
            }
            // The monitor item's limits are passed to the controller along with the rule, with its
            // final flag fixed to No.
            processData = spcController.SampleForManualMode(datas, manuallyInputData.ControlChartRule, manuallyInputData.MonitorItem.LimitMax, manuallyInputData.MonitorItem.LimitLow, YesNo.No);
            // 样本组 - 手动录入的组名为序号
            for (int i = 0; i < processData.SimpleGroups.Count; i++)
            {
                SimpleGroup group = processData.SimpleGroups[i];
                // Names continue after the samples already held. With 4 existing samples and 2 new
                // groups the names are "5" and "6". AnalysisSampling replaces SampleDatas only
                // after this returns, so the count comes from the previous sampling.
                group.GroupName = (this.SampleDatas.Count + i + 1).ToString();
                group.SamplingTime = DateTime.Now;
            }
            return processData;
        }

   

        /// <summary>
        /// Disabled or null custom variables are stored as null, so GetChartRull falls back to the
        /// rule. The change flag is set in either case, even when custom rules are being switched
        /// off.
        /// </summary>
        public virtual void SetCustomVariables(CustomVariablesViewModel customVal)
        {
            if (customVal != null && customVal.EnableCustomRules)
                CustomVariables = customVal;
            else
                CustomVariables = null;
            HasSpcRullsChange = true;
        }

        /// <summary>
        /// Default handling wraps any exception in a PlatformException with a generic chart
        /// message; subclasses can override it to log or show the error instead.
        /// </summary>
        protected virtual void ExceptionHandle(Exception e)
        {
            throw new PlatformException("控制图异常".L10N(), e);
        }

        /// <summary>
        /// A plain message becomes a ValidationException unless a subclass overrides this.
        /// </summary>
        protected virtual void ExceptionHandle(string exMsg)
        {
            throw new ValidationException(exMsg);
        }

        /// <summary>
        /// Copies only the estimate method, histogram group count, subgroup size and type; other
        /// rule settings are left out of the simple form.
        /// </summary>
        protected SimpleControlChartRule GetSimpleRule(ControlChartRule rule)
        {
            return new SimpleControlChartRule()
            {
                EstimateStdDeviation = rule.EstimateStdDeviation,
                HistogramGroups = rule.HistogramGroups,
                SubGroupSize = rule.SubGroupSize,
                Type = rule.Type
            };
        }

        /// <summary>
        /// Only the chart, standard value and rule are carried to the view info; other members of
        /// SpcChartInfo are left out unless an override copies them.
        /// </summary>
        protected virtual SpcChartViewInfo ConvertSpcChartInfoToSimple(SpcChartInfo data)
        {
            SpcChartViewInfo spcChart = new SpcChartViewInfo();
            spcChart.Chart = data.Chart;
            spcChart.StandardValue = data.StandardValue;
            spcChart.Rule = data.Rule;
            return spcChart;
        }
    }
}
