/*
 * Turns a list of assignment rules into a predicate expression over type T. Each rule becomes a
 * condition with operator, property name, logic link and a value converted to the property's type.
 * Rules lacking a property code or target value, naming no property on T, or with a value that
 * cannot be converted are skipped silently. The surviving conditions are combined by
 * GetFilterExpression.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using CYVIVO.APS.Common.Expressions;
using CYVIVO.APS.MRP.DemandAssignPrograms;

namespace CYVIVO.APS.MRP.DemandAnalysis
{
    /// <summary>
    /// 表达式过滤抽象类
    /// </summary>
    public class ExpressionFiltering
    {
        /// <summary>
        /// Protected, so only subclasses can create instances.
        /// </summary>
        protected ExpressionFiltering()
        {
        }

        /// <summary>
        /// 根据过滤规则生成过滤表达式
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="whereRuleList"></param>
        /// <returns></returns>
        protected virtual Expression<Func<T, bool>> CreateWhereExp<T>
            (List<AssignWhere> whereRuleList)
        {
            var selectConditions = new List<SelectCondition>();
            foreach (var whereRule in whereRuleList)
            {
                if (whereRule.PropertyCode == null || whereRule.TargetValue == null)
                {
                    continue;
                }

                var selectCondition = new SelectCondition
                {
                    Action = whereRule.OperatorType,
                    Property = whereRule.PropertyCode
                };

                // Looked up by exact, case-sensitive name among the public properties of T.
                var ptInfo = typeof(T).GetProperty(selectCondition.Property);
                if (ptInfo == null)
                {
                    continue;
                }
                // LogicalType.Null becomes an empty logic string, so that condition carries no
                // and/or link.
                selectCondition.Logic = whereRule.LogicalType != LogicalType.Null
                    ? whereRule.LogicalType.ToString()
                    : "";

                selectCondition.PropertyType = ptInfo.PropertyType;

                var val = ExpressionExtension.GetValue(ptInfo, whereRule.TargetValue);
                if (val == null)
                {
                    continue;
                }

                selectCondition.Value = val;
                selectConditions.Add(selectCondition);
            }

            var expression = selectConditions.GetFilterExpression<T>();
            return expression;
        }
    }
}
