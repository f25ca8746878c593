/*
 * Holds the filter values for searching overdue management rules: code, name, state, lose-process
 * mode, creation date range and creator id. The query framework calls Fetch, which resolves
 * OverDueRuleController and passes this whole object to GetOverDueRules. That controller receives
 * every filter, and none is applied here. State, LoseProcessMode and CreateById are nullable so
 * the criteria can hold no value for them.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.OverDueRules
{
    /// <summary>
    /// 超期管理规则查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("超期管理规则查询")]
    public class OverDueRuleCriteria : Criteria
    {
        public OverDueRuleCriteria()
        {
            // CreateDate starts as an empty DateRange rather than null, so reading it right after
            // construction gives an object whose bounds can be filled or inspected.
            CreateDate = new DateRange();
        }

        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<OverDueRuleCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<OverDueRuleCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State?> StateProperty = P<OverDueRuleCriteria>.Register(e => e.State);
        public State? State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 失效处理方式
        /// </summary>
        [Label("失效处理方式")]
        public static readonly Property<LoseProcessMode?> LoseProcessModeProperty = P<OverDueRuleCriteria>.Register(e => e.LoseProcessMode);
        public LoseProcessMode? LoseProcessMode
        {
            get { return GetProperty(LoseProcessModeProperty); }
            set { SetProperty(LoseProcessModeProperty, value); }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        [Label("创建日期")]
        public static readonly Property<DateRange> CreateDateProperty = P<OverDueRuleCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        [Label("创建人")]
        public static readonly Property<double?> CreateByIdProperty = P<OverDueRuleCriteria>.Register(e => e.CreateById);
        /// <summary>
        /// The creator id is a nullable double, matching the double ids used by the reference
        /// properties in this module; null carries no creator.
        /// </summary>
        public double? CreateById
        {
            get { return GetProperty(CreateByIdProperty); }
            set { SetProperty(CreateByIdProperty, value); }
        }

        protected override EntityList Fetch()
        {
            // Returns the controller's list unchanged and passes this object as the only argument,
            // so a new filter property added here must also be read in GetOverDueRules.
            return Resolve<OverDueRuleController>().GetOverDueRules(this);
        }
    }
}
