/*
 * Turns configured rules into query pieces. CreateWhereExp makes a SelectCondition from each
 * usable MrpWhere rule for type T, with its operator, logic word, property type and converted
 * value, and passes the list to GetFilterExpression to build one predicate. CreateOrderExp maps
 * each MrpSort rule to a SeqCondition, one to one and in the same order.
 */
using CYVIVO.APS.Common.Expressions;
using CYVIVO.APS.Kitting.MrpAssignProjects;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Extensions
{
    /// <summary>
    /// 扩展
    /// </summary>
    [Serializable]
    public static class ExtensionObject
    {
        /// <summary>
        /// 生成过滤条件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="whereRuleList"></param>
        /// <returns></returns>
        public static Expression<Func<T, bool>> CreateWhereExp<T>(this List<MrpWhere> whereRuleList)
        {
            // Rules without a property are skipped, and so are rules
            // naming a property that T lacks or whose target cannot be converted, so a bad rule
            // narrows nothing.
            List<SelectCondition> conditionList = new List<SelectCondition>();
            foreach (var whereRule in whereRuleList)
            {
                if (whereRule.Property == null)
                {
                    continue;
                }

                SelectCondition condition = new SelectCondition { Action = whereRule.OperatorType, Property = whereRule.Property };

                // Type.GetProperty(string) finds public properties only and matches the name
                // case-sensitively.
                PropertyInfo prop = typeof(T).GetProperty(condition.Property);
                if (prop == null)
                {
                    continue;
                }
                // LogicalType.None becomes an empty string; any other value is passed on as its
                // enum name.
                condition.Logic = whereRule.LogicalType == LogicalType.None ? "" : whereRule.LogicalType.ToString();
                condition.PropertyType = prop.PropertyType;

                // The rule's TargetCode is converted to the property's type before it is stored as
                // the comparison value.
                object value = ExpressionExtension.GetValue(prop, whereRule.TargetCode);
                if (value == null)
                {
                    continue;
                }

                condition.Value = value;

                conditionList.Add(condition);
            }
            return conditionList.GetFilterExpression<T>();
        }

        /// <summary>
        /// 生成排序条件
        /// </summary>
        /// <param name="sortRuleList"></param>
        /// <returns></returns>
        public static List<SeqCondition> CreateOrderExp(this List<MrpSort> sortRuleList)
        {
            List<SeqCondition> conditionList = new List<SeqCondition>();
            // Unlike CreateWhereExp, no rule is checked or skipped, so the output has exactly as
            // many entries as the input.
            foreach (var sortRule in sortRuleList)
            {
                SeqCondition condition = new SeqCondition { Order = sortRule.OrderByType, Property = sortRule.Property };
                conditionList.Add(condition);
            }
            return conditionList;
        }
    }
}
