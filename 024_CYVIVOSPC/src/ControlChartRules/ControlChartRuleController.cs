/*
 * Serves queries over control chart rules. Two methods count the chart definitions or manual input
 * records that point at a rule id, and one loads a single rule. Two overloads list rules: one by
 * keyword plus a counting or measure data type, the other by a criteria object.
 * ControlChartRuleCriteria.Fetch calls the criteria overload, so that object's fields drive the
 * query.
 */
using System;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.Domain;
using System.Linq;
using CYVIVO.ManagedProperty;
using System.Linq.Expressions;
using CYVIVO.SPC.InputDatas;
using CYVIVO.SPC.MonitorItems;

namespace CYVIVO.SPC.ControlChartRules
{
    /// <summary>
    /// 控制图判异规则
    /// </summary>
    public class ControlChartRuleController : DomainController
    {
        /// <summary>
        /// 控制图规则是否被引用
        /// </summary>
        /// <param name="ruleId">控制图规则ID</param>
        /// <returns>引用条数</returns>
        public virtual int ControlChartRuleHasReference(double ruleId)
        {
            // Counts the definitions whose RuleId equals the given id; a result above zero means
            // the rule is still referenced by a chart definition.
            return Query<ControlChartDefinition>().Where(p => p.RuleId == ruleId).Count();
        }

        /// <summary>
        /// 是否有对手输入的引用
        /// </summary>
        /// <param name="ruleId">控制图规则ID</param>
        /// <returns>引用条数</returns>
        public virtual int HasReferenceToManualInput(double ruleId)
        {
            // Counts the manual input records that carry this rule id in ControlChartRuleId.
            return Query<ManuallyInputData>().Where(p => p.ControlChartRuleId == ruleId).Count();
        }

        #region 获取控制图规则

        /// <summary>
        /// 获取控制图规则
        /// </summary>
        /// <param name="controlChartRuleId">控制图ID</param>
        /// <returns>控制图规则</returns>
        public virtual ControlChartRule GetControlChartRule(double controlChartRuleId)
        {
            // Returns null when no rule has the given id.
            return Query<ControlChartRule>().Where(p => p.Id == controlChartRuleId).FirstOrDefault();
        }
        #endregion

        /// <summary>
        /// 获取控制图规则
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <param name="type">检测项目类型</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <returns>控制图规则列表</returns>
        public virtual EntityList<ControlChartRule> GetControlChartRules(string keyword, Nullable<DataType> type, PagingInfo pagingInfo = null)
        {
            var infos = Query<ControlChartRule>();
            // Both checks are made, so the keyword condition over Code or Name is only built when
            // the keyword holds some non-whitespace text.
            if (!keyword.IsNullOrEmpty() && !keyword.IsNullOrWhiteSpace())
                infos.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            infos.Where(p => p.Mode == GetDataMode.Manual);
            if (type != null)
            {
                // Counting type keeps the P, np, C and U charts, and measure type keeps Xbar-R,
                // Xbar-S, I-MR and Me-R. A null type or any other DataType value falls through to
                // the plain list at the end.
                if (type == DataType.CountingType)
                    return infos.Where(p => (p.Type == "P" || p.Type == "np" || p.Type == "C" || p.Type == "U")).ToList(pagingInfo);
                else if (type == DataType.MeasureType)
                    return infos.Where(p => (p.Type == "Xbar-R" || p.Type == "Xbar-S" || p.Type == "I-MR" || p.Type == "Me-R")).ToList(pagingInfo);
            }
            // A null pagingInfo is the parameter's default and is passed on to ToList as is.
            return infos.ToList(pagingInfo);
        }

        /// <summary>
        /// 获取控制图规则
        /// </summary>
        /// <param name="criteria">查询实体</param>
        /// <returns>控制图规则列表</returns>
        /// <exception cref="ArgumentNullException"><paramref name="criteria"/> is null.</exception>
        public virtual EntityList<ControlChartRule> GetControlChartRules(ControlChartRuleCriteria criteria)
        {
            // Null criteria is rejected with a localized message before any query is built.
            if (criteria == null)
                throw new ArgumentNullException("criteria", "查询实体参数不能为空".L10N());

            var infos = Query<ControlChartRule>();
            if (criteria.Code.IsNotEmpty())
                infos.Where(p => p.Code.Contains(criteria.Code));
            if (criteria.Name.IsNotEmpty())
                infos.Where(p => p.Name.Contains(criteria.Name));
            if (criteria.Type.IsNotEmpty())
                infos.Where(p => p.Type == criteria.Type);
            if (criteria.Mode != null)
                infos.Where(p => p.Mode == criteria.Mode);
            if (criteria.UpdateDate.BeginValue.HasValue)
                infos.Where(p => p.UpdateDate >= criteria.UpdateDate.BeginValue);
            if (criteria.UpdateDate.EndValue.HasValue)
                infos.Where(p => p.UpdateDate <= criteria.UpdateDate.EndValue);

            // Ordering is only applied when the criteria carries at least one order entry.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0)
                infos.OrderBy(criteria.OrderInfoList);

            // Pages by criteria.PagingInfo and loads view properties eagerly along with the rules.
            return infos.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

    }
}
