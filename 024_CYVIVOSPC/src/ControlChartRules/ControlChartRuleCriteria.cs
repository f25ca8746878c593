/*
 * Query object for control chart rules. It holds optional code, name, chart type, data mode and
 * update-date filters as registered managed properties. Its Fetch resolves
 * ControlChartRuleController and hands itself to GetControlChartRules, which turns each filled
 * field into a condition. A new instance starts with an update-date range on the date part, set to
 * today.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.SPC.ControlChartRules
{
    /// <summary>
    /// 控制图查询实体
    /// </summary>
    [QueryEntity]
    [Label("控制图查询实体")]
    [DisplayMember("Code")]
    [Serializable]
    public class ControlChartRuleCriteria : Criteria
    {
        /// <summary>
        /// 编码属性
        /// </summary>
        [Label("编码")]
        [MaxLength(25)]
        public static readonly Property<string> CodeProperty = P<ControlChartRuleCriteria>.Register(e => e.Code);
        /// <summary>
        /// 控制图类型属性
        /// </summary>
        [Label("控制图类型")]
        public static readonly Property<string> TypeProperty = P<ControlChartRuleCriteria>.Register(e => e.Type);
        /// <summary>
        /// 规则名称属性
        /// </summary>
        [Label("规则名称")]
        [MaxLength(25)]
        public static readonly Property<string> NameProperty = P<ControlChartRuleCriteria>.Register(e => e.Name);
        /// <summary>
        /// 数据获取方式属性
        /// </summary>
        [Label("数据获取方式")]
        public static readonly Property<Nullable<GetDataMode>> ModeProperty = P<ControlChartRuleCriteria>.Register(e => e.Mode);
        /// <summary>
        /// 制单时间属性
        /// </summary>
        [Label("制单时间")]
        public static readonly Property<DateRange> UpdateDateProperty = P<ControlChartRuleCriteria>.Register(e => e.UpdateDate);

        /// <summary>
        /// 构造函数
        /// </summary>
        public ControlChartRuleCriteria()
        {
            // Uses the date part only, with the Today range type; the controller reads BeginValue
            // and EndValue and adds a bound for each one that has a value.
            UpdateDate = new DateRange();
            UpdateDate.DateTimePart = DateTimePart.DatePart;
            UpdateDate.DateRangeType = DateRangeType.Today;
        }
        /// <summary>
        /// 控制图编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 控制图类型
        /// </summary>
        public string Type
        {
            // Matched by equality in the controller, unlike Code and Name, which are matched as
            // substrings.
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }
        /// <summary>
        /// 控制图名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        /// <summary>
        /// 数据获取方式
        /// </summary>
        public Nullable<GetDataMode> Mode
        {
            // Mode is nullable: null leaves the data mode out of the query, while a value matches
            // only rules with that exact mode.
            get { return GetProperty(ModeProperty); }
            set { SetProperty(ModeProperty, value); }
        }
        /// <summary>
        /// 制单时间
        /// </summary>
        public DateRange UpdateDate
        {
            // Must stay non-null, because the controller reads UpdateDate.BeginValue without a
            // null check.
            get { return GetProperty(UpdateDateProperty); }
            set { SetProperty(UpdateDateProperty, value); }
        }
        /// <summary>
        /// 获取结果
        /// </summary>
        /// <returns>控制图实体列表</returns>
        protected override EntityList Fetch()
        {
            // Resolves the controller from the runtime service container on each fetch and passes
            // this criteria object as the filter.
            return AppRuntime.Service.Resolve<ControlChartRuleController>().GetControlChartRules(this);
        }
    }
}
